/*
 * Holds token request fields, named as sent on the wire, and serializes them to a form-encoded
 * string.
 */
using System.Linq;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class LoginData
    {
        public string username { get; set; }
        public string password { get; set; }
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string grant_type { get; set; }
        public string scope { get; set; }
        public string acr_values { get; set; }

        /// <summary>
        /// Joins each non-null property as name=escaped value with &amp;, e.g. username "a b" and
        /// grant_type "password" give username=a%20b&amp;grant_type=password; the order comes from
        /// GetProperties.
        /// </summary>
        public string ToQueryString()
        {
            return string.Join("&",
                GetType().GetProperties()
                    .Where(p => p.GetValue(this, null) != null)
                    .Select(p => $"{p.Name}={System.Uri.EscapeDataString(p.GetValue(this).ToString())}"));
        }
    }
}
