/*
 * Hosts a scheduling web view and a view model built around it. The view model is published
 * through ViewModelLocator so the navigation handlers reach the same instance. Each navigation
 * starts the spinner and each completed one stops it. A session-expired URL reloads the view
 * model's source, and a redirect to the sign-in host signs the user out.
 */
using System;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LogLevel = Cysaria.Consumer.Mobile.Common.Models.LogLevel;
using LogScope = Cysaria.Consumer.Mobile.Common.Models.LogScope;

namespace Cysaria.Consumer.Mobile.Views.TabViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteleVisitSchedulerPage : BaseContentView
    {
        public InteleVisitSchedulerPage()
        {
            InitializeComponent();
            var vm = new InteleVisitSchedulerViewModel(InteleVisitSchedulerWebView);
            ViewModelLocator.InteleVisitSchedulerViewModel = vm;
            BindingContext = vm;
        }

        private async void InteleVisitSchedulerWebView_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            ActivityIndicator.IsRunning = true;
            // Pull-to-refresh is off while the target URL contains "/CustomerVideo" and back on
            // for any other URL.
            RefreshView.IsEnabled = !e.Url.Contains("/CustomerVideo");

            if (e.Url.EndsWith("/SessionExpired"))
            {
                // The expired page is not loaded; the source is cleared and set again instead.
                e.Cancel = true;
                ViewModelLocator.InteleVisitSchedulerViewModel.ClearSource();
                ViewModelLocator.InteleVisitSchedulerViewModel.SetSource();
            }

            if (e.Url.Contains("ssov2.apps.identity.example"))
            {
                // The alert is awaited, so SignOut runs only after the user dismisses it.
                e.Cancel = true;
                App.LogRuntimeData(LogLevel.Information, LogScope.Empty,
                    "InteleVisitSchedulerPage has navigated to SSO. Signing the user out.");
                await Application.Current.MainPage.DisplayAlert("Error", "Session has expired. Please sign in.", "OK");
                SignOut();
            }
        }

        private void InteleVisitSchedulerWebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            ActivityIndicator.IsRunning = false;
            // This also ends a pull-to-refresh gesture, which would otherwise keep showing as
            // refreshing.
            RefreshView.IsRefreshing = false;
        }
    }
}
