/*
 * Pairs a facility id with its client id.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class Facility
    {
        public int FacilityId { get; set; }
        public int ClientId { get; set; }
    }
}
