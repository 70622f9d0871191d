/*
 * Holds the route name for the payment response page.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class PaymentsWebRoutes
    {
        public const string PaymentResponse = "PaymentResponse";
    }
}
