/*
 * Holds root-relative web app page routes for the send-photo index, confirmation and purchase
 * confirmation pages.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class WebAppPageRoutes
    {
        public const string SendPhotoConfirmation = "/SendPhoto/Confirmation";
        public const string PhotoPurchaseConfirmation = "/SendPhoto/PurchaseConfirmation";
        public const string SendPhotoIndex = "/SendPhoto/Index";
    }
}
