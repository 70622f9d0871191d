/*
 * Holds the query parameter name that carries a tablet's serial number.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class TabletApiQueryParams
    {
        public const string SerialNumber = "serialNumber";
    }
}
