/*
 * Each test drives the app from a fresh launch through the AppHost helpers, then checks the screen
 * reached, the pages shown, alerts, the badge and the lines ServerSaid returns from the test
 * servers. The servers are started or stopped before Launch, since sign-in and the start-up checks
 * call them during launch. Launch(keepData: true) relaunches over what an earlier launch stored.
 * ClearTable can remove just the stored tokens, which sets up a second sign-in on a device that
 * already registered.
 */
using System.Linq;
using Cysaria.Consumer.Mobile.Views;
using ME.Leolin.Shortcutbadger;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static Cysaria.Consumer.Mobile.Tests.AppHost;

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// Jobs 1 and 2: the start and signing in, run from the launch.
    /// </summary>
    public class StartAndSignInTests
    {
        [Fact]
        public void StartWithoutStoredTokenShowsSignIn()
        {
            StartServers();
            Launch();

            WaitForScreen<LoginPage>();
            // PagesShown keeps the order of pages, so the splash must come first and be followed
            // only by the sign-in page.
            Assert.Equal(new[] { "SplashPage", "LoginPage" }, FormsAppCompatActivity.PagesShown.ToArray());
        }

        [Fact]
        public void SignInShowsTabsRegistersOnceAndSetsBadge()
        {
            StartServers();
            LaunchSignedIn();

            // Assert.Single requires exactly one registration line for this phone, device id and
            // push channel, so a repeated registration during the first sign-in fails.
            Assert.Single(ServerSaid("RegisterDevice 5550100: 5d1e0b7a9c3f2e41 fcm"));
            // The launcher badge and the unread list must both hold three, so the badge is set
            // from the same unread messages.
            Assert.Equal(3, ShortcutBadger.Count);
            Assert.Equal(3, Locator.CustomTabbedViewModel.UnreadMessages.Count);
            Assert.Empty(Forms.Alerts);
        }

        [Fact]
        public void SecondSignInDoesNotRegisterAgain()
        {
            StartServers();
            LaunchSignedIn();
            // Only the token table is emptied, so the relaunch has to sign in again while the rest
            // of the stored data remains.
            ClearTable("TokensDatabaseV1.db3", "TokensData");

            Launch(keepData: true);
            SignIn();

            WaitForScreen<CustomTabbedPage>();
            Assert.Empty(ServerSaid("RegisterDevice"));
        }

        [Fact]
        public void StoredTokenGoesStraightToTabs()
        {
            StartServers();
            LaunchSignedIn();

            Launch(keepData: true);

            WaitForScreen<CustomTabbedPage>();
            Assert.Equal("SplashPage", FormsAppCompatActivity.PagesShown.First());
            Assert.Empty(ServerSaid("sign-in"));
            Assert.Empty(ServerSaid("token refresh"));
        }

        [Fact]
        public void ExpiredStoredTokenIsRefreshedBeforeTheTabs()
        {
            // A lifetime within the app's 10-minute margin counts as expired at once.
            StartServers("--token-lifetime", "300");
            // Expiry is Created + ExpiresIn − 10 minutes, so 300 s gives 300 − 600 = −300 s,
            // already past; by the same rule a 3600 s token lasts 50 minutes.
            LaunchSignedIn();

            Launch(keepData: true);

            WaitForScreen<CustomTabbedPage>();
            Assert.NotEmpty(ServerSaid("token refresh: 5550100"));
            // The home address must carry the refreshed access token, which shows the refresh
            // finished before the tabs were built.
            Assert.Contains(App.AccessToken, Locator.HomeViewModel.HomeWebView.Uri.ToString());
        }

        [Fact]
        public void ServerMinimumAboveThisVersionShowsUpdateRequired()
        {
            // The home address ends with version=4, so a server minimum of 5 is above this
            // version.
            StartServers("--min-version", "5");
            Launch();
            SignIn();

            WaitForScreen<UpdateRequiredPage>();
            Assert.Empty(ServerSaid("RegisterDevice"));

            // The relaunch keeps stored data and must still stop at the update page.
            Launch(keepData: true);
            WaitForScreen<UpdateRequiredPage>();
        }

        [Theory]
        [InlineData("5550100", "0000", "Incorrect username or password. Please try again.")]
        [InlineData("5550777", "0000", "The phone you entered doesn't appear to belong to an account.")]
        public void RefusedSignInAlertsAndStaysOnSignIn(string phone, string pin, string alert)
        {
            StartServers();
            Launch();
            SignIn(phone, pin);

            WaitForAlert(alert);
            Assert.IsType<LoginPage>(Screen);
            Assert.Single(Forms.Alerts);
        }

        [Fact]
        public void StoppedServerAlertsSomethingWentWrong()
        {
            StopServers();
            Launch();
            SignIn();

            WaitForAlert("Something went wrong.");
            Assert.IsType<LoginPage>(Screen);
        }
    }
}
