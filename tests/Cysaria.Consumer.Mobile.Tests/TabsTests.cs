/*
 * These tests run the signed-in tabs and the sign-in page's links, and they switch tabs by setting
 * the tab bar's SelectedIndex the way a tap would. Navigate stands in for the platform web view.
 * It raises Navigating and then Navigated on a tab's HybridWebView, then returns the arguments so
 * a test can read whether the app's handler set Cancel. WebViews lists the four tab web views in
 * tab order, so an index into it matches a tab index. Permission answers, alert answers and a
 * failing alert subscriber are set before a tab switch so that the switch's on-show code meets
 * them.
 */
using System;
using System.Linq;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels;
using Cysaria.Consumer.Mobile.Views;
using Sharpnado.Tabs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static Cysaria.Consumer.Mobile.Tests.AppHost;

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// Jobs 3 to 6, 11 and 12: the sign-in links, the update page, the main tabs and their web
    /// views, whose navigations reach the pages as the platform's web view raises them.
    /// </summary>
    public class TabsTests
    {
        /// <summary>
        /// The getter reads Locator on every use, so it returns the current views after the tabs
        /// are rebuilt. Index 0 is home, 1 is photo, 2 is messages and 3 is video visits.
        /// </summary>
        private static HybridWebView[] WebViews => new[]
        {
            Locator.HomeViewModel.HomeWebView,
            Locator.TakePhotoViewModel.TakePhotoWebView,
            Locator.MessagingViewModel.MessagingWebView,
            Locator.InteleVisitSchedulerViewModel.InteleVisitSchedulerWebView
        };

        private static WebNavigatingEventArgs Navigate(HybridWebView webView, string url)
        {
            // Navigating is raised first because a handler can only cancel there. Navigated is
            // then sent as a success even if Cancel was set.
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
            ((IWebViewController)webView).SendNavigating(args);
            ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, null, url, WebNavigationResult.Success));
            return args;
        }

        /// <summary>
        /// The tab bar is found by its XAML name, and setting SelectedIndex on it switches the
        /// visible tab.
        /// </summary>
        private static TabHostView TabBar(CustomTabbedPage tabs) => tabs.FindByName<TabHostView>("TabHostView");

        [Fact]
        public void SignInLinksOpenTheBrowserUnlessBusy()
        {
            StartServers();
            Launch();
            var page = WaitForScreen<LoginPage>();

            Tap(page.FindByName<Button>("ForgotPinButton"));
            Tap(page.FindByName<Button>("SignUpButton"));
            ((LoginViewModel)page.BindingContext).IsBusy = true;
            Tap(page.FindByName<Button>("SignUpButton"));

            Assert.Equal(new[] { "https://www.vendor.example/family-and-friends/faqs/", "https://www.vendor.example/family-and-friends/customer-calling-plans/" }, Browser.Opened);
        }

        [Fact]
        public void UpdateButtonOpensTheStorePage()
        {
            StartServers("--min-version", "5");
            Launch();
            SignIn();

            Tap(ButtonWithText(WaitForScreen<UpdateRequiredPage>(), "Update"));

            Assert.Equal(new[] { $"https://play.google.com/store/apps/details?id={AppInfo.PackageName}" }, Browser.Opened);
        }

        [Fact]
        public void SwitchingTabsRunsEachTabsOnShow()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            // The counters are hooked before any switch, so each counts only the reloads caused by
            // these tab changes.
            int homeReloads = 0, photoReloads = 0;
            WebViews[0].ReloadRequested += (sender, e) => homeReloads++;
            WebViews[1].ReloadRequested += (sender, e) => photoReloads++;
            // Home is put on Home/Index first, and returning to tab 0 from there is expected to
            // reload it once.
            Navigate(WebViews[0], "https://app.example/Home/Index");

            TabBar(tabs).SelectedIndex = 1;
            WaitFor(() => photoReloads == 1, "the photo tab's reload");
            TabBar(tabs).SelectedIndex = 2;
            WaitFor(() => WebViews[2].Uri.ToString() == $"https://messaging.example/?id_token={App.AccessToken}&ptdisplay=mobile", "the messages address");
            TabBar(tabs).SelectedIndex = 0;
            WaitFor(() => homeReloads == 1, "the home reload on a refresh route");

            // Leaving the messages tab blanks its web view.
            Assert.Equal("about:blank", WebViews[2].Uri.ToString());
            Assert.Equal(3, ServerSaid("UnreadMessages 5550100").Count);
            // The content switcher has to follow the tab bar back to the first tab.
            Assert.Equal(0, Find<ViewSwitcher>(tabs).Single().SelectedIndex);
        }

        [Fact]
        public void VideoTabDeniedMicrophoneAlertsAndOpensSettings()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            Permissions.Answers[typeof(Permissions.Microphone)] = PermissionStatus.Denied;
            // A yes answer to the alert is what leads to the settings being opened.
            Forms.AlertAnswer = true;

            TabBar(tabs).SelectedIndex = 3;

            WaitForAlert("Video Visitation requires microphone and camera permissions.");
            WaitFor(() => AppInfo.SettingsOpened == 1, "the settings");
            // Only the microphone is requested, so no camera request follows the denial.
            Assert.Equal(new[] { typeof(Permissions.Microphone) }, Permissions.Requested);
        }

        [Fact]
        public void VideoTabAlertThatFailsIsLoggedAndTheTabsStay()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            Permissions.Answers[typeof(Permissions.Microphone)] = PermissionStatus.Denied;
            var logger = DependencyService.Get<ILogger>();
            // The alert fails to show; an error escaping the permission command would end the app.
            var failingAlert = new object();
            // Every alert request throws here, standing in for an activity that has gone away.
            MessagingCenter.Subscribe<Page, AlertArguments>(failingAlert, Page.AlertSignalName, (page, alert) => throw new InvalidOperationException("The activity is gone."));
            try
            {
                TabBar(tabs).SelectedIndex = 3;

                // The test passes only when the failure is written to the log with the method name
                // at its start, rather than escaping.
                WaitFor(() => logger.ListAsync().Result.Any(l => l.LogMessage.StartsWith("AskForPermissionsAsync")), "the failure in the log");
            }
            finally
            {
                // MessagingCenter is static, so the throwing subscriber must be removed even if
                // the wait fails, or later alerts would throw too.
                MessagingCenter.Unsubscribe<Page, AlertArguments>(failingAlert, Page.AlertSignalName);
            }
            Assert.IsType<CustomTabbedPage>(Screen);
            Assert.Equal(0, AppInfo.SettingsOpened);
        }

        [Fact]
        public void TokenGoneDuringOnShowSignsOut()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            // The tokens vanish while the tabs are open, so the next tab's on-show finds no token
            // and has to sign out.
            ClearTable("TokensDatabaseV1.db3", "TokensData");

            TabBar(tabs).SelectedIndex = 1;

            WaitForAlert("Session has expired. Please sign in.");
            WaitForScreen<LoginPage>();
        }

        [Fact]
        public void HomeCarriesTheTokenAndSwitchesTabsForItsLinks()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            var home = WebViews[0];

            Assert.Contains($"access_token={App.AccessToken}&locale=", home.Uri.ToString());
            Assert.EndsWith("&version=4", home.Uri.ToString());
            // The injected script must expose the SignOut action to the page through
            // invokeCSharpAction.
            Assert.Contains("invokeCSharpAction('SignOut')", home.Javascript);
            home.InvokeAction("TryItOut");
            Assert.Equal(1, Locator.CustomTabbedViewModel.SelectedIndex);
            // Links to messaging and scheduler hosts are canceled in the home view and move to
            // tabs 2 and 3 instead. The app's own addresses still load.
            Assert.True(Navigate(home, "https://messaging.portal.example/inbox").Cancel);
            Assert.Equal(2, Locator.CustomTabbedViewModel.SelectedIndex);
            Assert.True(Navigate(home, "https://scheduler.portal.example/visits").Cancel);
            Assert.Equal(3, Locator.CustomTabbedViewModel.SelectedIndex);
            Assert.False(Navigate(home, "https://app.example/Account").Cancel);
        }

        [Fact]
        public void BackFromPaymentResponseRebuildsTheTabs()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            var home = WebViews[0];
            ((IWebViewController)home).CanGoBack = true;
            Navigate(home, "https://app.example/Payments/PaymentResponse?status=ok");

            Tap(Find<Button>(Find<Views.TabViews.HomePage>(tabs).Single()).First());

            var rebuilt = WaitForScreen<CustomTabbedPage>();
            // A new tabbed page instance is required, together with the unread messages loaded
            // again.
            Assert.NotSame(tabs, rebuilt);
            Assert.Equal(3, Locator.CustomTabbedViewModel.UnreadMessages.Count);
        }

        [Theory]
        [InlineData(0, "https://signin.portal.example/login")]
        [InlineData(1, "https://signin.vendor.example/login")]
        [InlineData(2, "https://sso.apps.example/expired")]
        [InlineData(3, "https://ssov2.apps.identity.example/login")]
        public void SignInHostInATabAlertsAndSignsOut(int tab, string url)
        {
            StartServers();
            LaunchSignedIn();

            // Each tab cancels a sign-in host, alerts and returns to sign-in, and the device is
            // unregistered on the way out.
            Assert.True(Navigate(WebViews[tab], url).Cancel);

            WaitForAlert("Session has expired. Please sign in.");
            WaitForScreen<LoginPage>();
            Assert.NotEmpty(ServerSaid("UnregisterDevice 5550100"));
        }

        [Fact]
        public void MessagesBlankOnSleepAndReloadOnResume()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            TabBar(tabs).SelectedIndex = 2;
            WaitFor(() => WebViews[2].Uri.ToString() != "about:blank", "the messages address");
            var address = WebViews[2].Uri;

            // Pausing blanks the messages view at once, and resuming must restore exactly the
            // address it had.
            Activity.PerformPause();
            Assert.Equal("about:blank", WebViews[2].Uri.ToString());
            Activity.PerformResume();

            WaitFor(() => WebViews[2].Uri == address, "the messages address again");
        }

        [Fact]
        public void VideoVisitsRestartOnSessionExpiryAndHoldRefreshDuringAVideo()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            var video = WebViews[3];
            var refreshView = Find<RefreshView>(Find<Views.TabViews.InteleVisitSchedulerPage>(tabs).Single()).Single();
            var loads = 0;
            // Only Source changes are counted, and the two expected must follow the canceled
            // SessionExpired navigation.
            video.PropertyChanged += (sender, e) => loads += e.PropertyName == nameof(WebView.Source) ? 1 : 0;

            // The pattern needs a two-character locale, the consumerApp context and a non-empty
            // time zone after the token.
            Assert.Matches($"^https://scheduler.example/Customer/connect\\?access_token={App.AccessToken}&locale=..&context=consumerApp&timezone=.+", video.Uri.ToString());
            Assert.True(Navigate(video, "https://scheduler.example/Customer/SessionExpired").Cancel);
            Assert.Equal(2, loads);
            Navigate(video, "https://scheduler.example/Customer/CustomerVideo/12");
            // Pull-to-refresh is off while a video address is open and is turned back on by a
            // visits address.
            Assert.False(refreshView.IsEnabled);
            Navigate(video, "https://scheduler.example/Customer/Visits");
            Assert.True(refreshView.IsEnabled);
        }

        [Fact]
        public void MessagesWebViewIsLaidOutBelowItsHeader()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            tabs.Layout(new Rectangle(0, 0, 393, 851));
            var homeHeight = WebViews[0].Height;
            TabBar(tabs).SelectedIndex = 2;

            // The height differs by one from the first layout, so the page gets new bounds after
            // the switch.
            tabs.Layout(new Rectangle(0, 0, 393, 852));

            Assert.True(homeHeight > 65, $"home web view {homeHeight} high");
            // The messages web view must get the same height as home.
            Assert.Equal(homeHeight, WebViews[2].Height);
        }
    }
}
