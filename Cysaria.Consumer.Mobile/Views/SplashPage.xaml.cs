/*
 * Builds the splash page's view model, binds it as the page's binding context, and runs the
 * model's load command from the page's appearing handler.
 */
using Cysaria.Consumer.Mobile.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage
    {
        /// <summary>
        /// Kept in a field so the appearing handler runs the command on the same instance that
        /// bindings use.
        /// </summary>
        readonly SplashViewModel model;
        public SplashPage()
        {
            InitializeComponent();

            model = new SplashViewModel();
            BindingContext = model;
        }

        void SplashPage_Appearing(object sender, EventArgs e)
        {
            // No command parameter is supplied.
            model.OnLoadCommand.Execute(null);
        }
    }
}
