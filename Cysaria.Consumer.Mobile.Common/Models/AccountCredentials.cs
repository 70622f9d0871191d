/*
 * Holds the phone number and PIN sent to the SSO client for a new token.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class AccountCredentials
    {
        public string PhoneNumber { get; set; }
        public string Pin { get; set; }
    }
}
