/*
 * Builds a page that loads its compiled XAML, keeps its content inside the iOS safe area, and
 * binds to a new UpdateRequiredViewModel.
 */
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateRequiredPage : BaseContentPage
    {
        public UpdateRequiredPage()
        {
            InitializeComponent();
            // This is an iOS-only setting; other platforms ignore it.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
            BindingContext = new UpdateRequiredViewModel();
        }
    }
}
