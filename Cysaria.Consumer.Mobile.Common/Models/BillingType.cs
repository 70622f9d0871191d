/*
 * Data model of a billing type: id, name, three flags, and UTC audit stamps with the ids of the
 * creator and the last modifier.
 */
using System;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class BillingType
    {
        public int BillingTypeId { get; set; }
        public string Name { get; set; }

        public bool IsCustomer { get; set; }
        public bool IsInmate { get; set; }
        public bool IsFree { get; set; }

        public DateTime CreatedDateUtc { get; set; }
        public int CreatedBy { get; set; }
        public DateTime ModifiedDateUtc { get; set; }
        public int ModifiedBy { get; set; }
    }
}
