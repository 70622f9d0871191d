/*
 * Hosts the messaging tab's web view. The constructor wraps the web view in a MessagingViewModel,
 * shares it through ViewModelLocator and binds to it. The navigation handlers switch the loading
 * indicators and sign the user out when the page is sent to the SSO host.
 */
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.Services;
using Cysaria.Consumer.Mobile.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views.TabViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagingPage : BaseContentView
    {
        public MessagingPage()
        {
            InitializeComponent();

            MessagingViewModel messagingViewModel = new MessagingViewModel(MessagingWebView);
            ViewModelLocator.MessagingViewModel = messagingViewModel;
            BindingContext = messagingViewModel;
        }

        private async void MessagingWebView_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            ActivityIndicator.IsRunning = true;
            // Being redirected to the SSO host is read as an expired session. Cancelling the
            // navigation keeps the login page out of the tab.
            if (e.Url.Contains("sso.apps.example"))
            {
                e.Cancel = true;

                App.LogRuntimeData(Common.Models.LogLevel.Error, Common.Models.LogScope.UI, "MessagePage has navigated to SSO. Signing the user out.");
                await Application.Current.MainPage.DisplayAlert("Error", "Session has expired. Please sign in.", "OK");

                // Sign-out waits until the user has dismissed the alert.
                SignOut();
            }
        }

        private void MessagingWebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Both the spinner and the pull-to-refresh state are cleared once a page finishes
            // loading.
            ActivityIndicator.IsRunning = false;
            RefreshView.IsRefreshing = false;
        }
    }
}
