/*
 * Holds a single display-type value string for the mobile view.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class InteleMessageDisplayTypes
    {
        public const string Mobile = "mobile";
    }
}
