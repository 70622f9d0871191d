/*
 * Holds the device registration id kept in the local registration database.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class RegistrationData
    {
        public string RegistrationId { get; set; }
    }
}
