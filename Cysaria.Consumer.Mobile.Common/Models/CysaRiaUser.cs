/*
 * Data model of a user as returned by the consumer web service, with names, contact details,
 * active flag, culture and audit fields.
 */
using System;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class CysaRiaUser
    {
        /// <summary>
        /// Nullable, so the empty instance returned offline carries no id.
        /// </summary>
        public int? CysaRiaUserId { get; set; }
        public string UserTypeCode { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool IsActive { get; set; }
        public long SourcePrimaryKey { get; set; }
        public string PreferredCulture { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string Revision { get; set; }
    }
}
