/*
 * Sign-in page code-behind: builds the XAML and binds it to a new LoginViewModel each time a page
 * is created.
 */
using Cysaria.Consumer.Mobile.ViewModels;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage
    {
        public LoginPage()
        {
            InitializeComponent();

            BindingContext = new LoginViewModel();
        }
    }
}
