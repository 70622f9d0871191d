using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Services;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Models
{
    /// <summary>
    /// A tab's view, with the view model locator and sign-out.
    /// </summary>
    public class BaseContentView : ContentView
    {
        protected ViewModelLocator ViewModelLocator => DependencyService.Get<ViewModelLocator>();

        protected Task SignOut()
        {
            return DependencyService.Get<NavigationService>().SignOut();
        }
    }
}
