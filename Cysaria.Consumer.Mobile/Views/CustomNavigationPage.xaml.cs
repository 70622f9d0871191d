/*
 * Compiled-XAML page code-behind: the constructor passes the given root page to its base, then
 * loads the page's markup.
 */
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationPage
    {
        public CustomNavigationPage(Xamarin.Forms.Page root) : base(root)
        {
            InitializeComponent();
        }
    }
}
