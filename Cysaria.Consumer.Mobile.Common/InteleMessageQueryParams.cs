/*
 * Holds query parameter names; the access-token key's wire name is id_token.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class InteleMessageQueryParams
    {
        public const string AccessToken = "id_token";
        public const string DisplayType = "ptdisplay";
    }
}
