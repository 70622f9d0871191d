/*
 * Hosts the home tab, a web view whose model is created here and also published through
 * ViewModelLocator. Strings passed to the action registered on the web view either sign the user
 * out or switch the parent tab switcher to the photo tab. Navigation to the messaging or scheduler
 * portal is cancelled and shown as the matching tab instead, and a redirect to the sign-in portal
 * is treated as an expired session. The activity indicator runs from navigation start until
 * navigation ends.
 */
using System;
using Cysaria.Consumer.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views.TabViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : BaseContentView
	{
		public HomePage()
		{
			InitializeComponent ();
            
            var model = new ViewModels.HomeViewModel(this.HomeWebView);
            ViewModelLocator.HomeViewModel = model;
            this.BindingContext = model;
            // Only the exact strings "SignOut" and "TryItOut" trigger anything; any other value is
            // ignored.
            this.HomeWebView.RegisterAction(async (string data) =>
            {
                try
                {
                    if (data == "SignOut")
                    {
                        SignOut();
                    }

                    if (data == "TryItOut")
                    {
                        OpenSendPhoto();
                    }
                }
                catch (Exception ex)
                {
                    App.LogRuntimeData(Common.Models.LogLevel.Error, Common.Models.LogScope.AndroidApp, $"Error in action {data}", ex);
                    throw;
                }
            });
		}
		
		private void OpenSendPhoto()
		{
			 // The tab index change is marshalled onto the main thread, and the returned task is
			 // not awaited.
			 Device.InvokeOnMainThreadAsync(()=>{
                (Parent as Sharpnado.Tabs.ViewSwitcher).SelectedIndex = (int)Common.Models.PageIndex.TakePhoto;
            });
		}
		
		private async void HomeWebView_OnNavigating(object sender, WebNavigatingEventArgs e)
		{
			try
            {
                if (e.Url.Contains("messaging.portal.example"))
                {
                    (Parent as Sharpnado.Tabs.ViewSwitcher).SelectedIndex = (int)Common.Models.PageIndex.Messages;
                    // Cancelling keeps the web view on its current page while the matching tab is
                    // shown.
                    e.Cancel = true;
                }

                if (e.Url.Contains("scheduler.portal.example"))
                {
                    (Parent as Sharpnado.Tabs.ViewSwitcher).SelectedIndex = (int)Common.Models.PageIndex.InteleVisitScheduler;
                    e.Cancel = true;
                }

                if (e.Url.Contains("signin.portal.example"))
                {
                    // Cancel is set before the first await, because the handler returns to the
                    // raising code at that await and a later change would not be seen.
                    e.Cancel = true;
                    App.LogRuntimeData(Common.Models.LogLevel.Information, Common.Models.LogScope.AndroidApp, "HomePage has navigated to SSO. Signing the user out.");
                    await Application.Current.MainPage.DisplayAlert("Error", "Session has expired. Please sign in.", "OK");
                    SignOut();
                }

                this.ActivityIndicator.IsRunning = true;
            }
            catch (Exception exception)
            {
                App.LogRuntimeData(Common.Models.LogLevel.Error, Common.Models.LogScope.AndroidApp, $"Error during navigation.", exception);
                throw;
            }
		}
		
		private void HomeWebView_OnNavigated(object sender, WebNavigatedEventArgs e)
		{
			this.ActivityIndicator.IsRunning = false;
            // Navigation completing also ends a pull-to-refresh, so its spinner stops once the
            // reload finishes.
            this.RefreshView.IsRefreshing = false;
		}
	}
}
