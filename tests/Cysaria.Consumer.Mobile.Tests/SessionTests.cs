/*
 * Checks what happens around a session: sign-out, resuming after a pause, the runtime log, and the
 * shared library's service clients. Each test starts the servers and launches the app. Effects are
 * read back from the servers' output lines, App's token, the token and log stores and the web
 * views' addresses.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Clients;
using Cysaria.Consumer.Mobile.Common.Databases.Sqlite;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static Cysaria.Consumer.Mobile.Tests.AppHost;

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// Jobs 13 to 16: sign-out, sleep and resume, the runtime log and Common's library calls.
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public async Task SignOutUnregistersClearsTokensAndShowsSignIn()
        {
            StartServers();
            LaunchSignedIn();

            Locator.HomeViewModel.HomeWebView.InvokeAction("SignOut");

            WaitForScreen<LoginPage>();
            // Exactly one unregister line for this phone, reporting no devices left.
            Assert.Single(ServerSaid("UnregisterDevice 5550100").Where(l => l.EndsWith("(0 registered)")));
            Assert.Null(App.AccessToken);
            // Both the in-memory token and the stored one must be gone.
            Assert.Null(await (await TokensDatabase.Instance).GetAsync());
            Assert.False(await DependencyService.Get<IConsumerWebService>().IsRegisteredAsync());
        }

        [Fact]
        public async Task RuntimeLogIsStoredThenUploadedAndClearedAtSignOut()
        {
            StartServers();
            LaunchSignedIn();
            App.LogRuntimeData(LogLevel.Info, LogScope.UI, "marker line");
            var logger = DependencyService.Get<ILogger>();
            // The line is polled for in the log rather than expected at once.
            WaitFor(() => logger.ListAsync().Result.Any(l => l.LogMessage == "marker line"), "the line in SQLite");
            // Counted before sign-out: the least the upload must report.
            var stored = (await logger.ListAsync()).Count;

            Locator.HomeViewModel.HomeWebView.InvokeAction("SignOut");

            WaitForScreen<LoginPage>();
            var uploaded = ServerSaid("Log 5550100:").Single();
            // The fourth space-separated field of the upload line is read as a number that must
            // cover the entries counted before; the whole line serves as the failure message.
            Assert.True(int.Parse(uploaded.Split(' ')[3]) >= stored, uploaded);
            Assert.DoesNotContain(await logger.ListAsync(), l => l.LogMessage == "marker line");
        }

        [Fact]
        public async Task LogIsKeptToTheNewest500()
        {
            StartServers();
            Launch();
            var logger = DependencyService.Get<ILogger>();
            WaitForScreen<LoginPage>();
            // Starts from an empty log so the counts below are exact.
            await logger.ClearAsync();
            for (int i = 0; i < 520; i++)
            {
                logger.Insert(LogLevel.Info, LogScope.UI, $"line {i}");
            }
            var database = await LogDatabase.Instance;
            WaitFor(() => database.ListAsync().Result.Count >= 520, "520 lines stored");

            var kept = await logger.ListAsync();

            Assert.Equal(500, kept.Count);
            Assert.DoesNotContain(kept, l => l.LogMessage == "line 0");
            Assert.Contains(kept, l => l.LogMessage == "line 519");
        }

        [Fact]
        public void ResumeWithExpiredTokenRefreshesItAndRebuildsTheTabsAddresses()
        {
            // Started with a --token-lifetime option so the token issued at sign-in counts as
            // expired on resume.
            StartServers("--token-lifetime", "300");
            LaunchSignedIn();
            var before = App.AccessToken;
            var refreshes = ServerSaid("token refresh: 5550100").Count;

            // Pausing and resuming the activity is what makes the app check the token.
            Activity.PerformPause();
            Activity.PerformResume();

            WaitFor(() => ServerSaid("token refresh: 5550100").Count > refreshes && App.AccessToken != before, "the refreshed token");
            // The new token must appear in the addresses of all three tab web views.
            Assert.Contains(App.AccessToken, Locator.HomeViewModel.HomeWebView.Uri.ToString());
            Assert.Contains(App.AccessToken, Locator.TakePhotoViewModel.TakePhotoWebView.Uri.ToString());
            Assert.Contains(App.AccessToken, Locator.InteleVisitSchedulerViewModel.InteleVisitSchedulerWebView.Uri.ToString());
            Assert.IsType<CustomTabbedPage>(Screen);
        }

        [Fact]
        public void FailedRefreshOnResumeReturnsToTheSplash()
        {
            StartServers("--token-lifetime", "300");
            LaunchSignedIn();
            // Restarted servers no longer know the refresh token.
            StartServers("--token-lifetime", "301");

            // The option changed from 300 to 301 only so StartServers restarts the servers; the
            // refresh after this pause and resume then fails.
            Activity.PerformPause();
            Activity.PerformResume();

            WaitForScreen<LoginPage>();
            // On the failed refresh the app passes through the splash page before reaching the
            // sign-in page.
            Assert.Contains("SplashPage", FormsAppCompatActivity.PagesShown);
            Assert.NotEmpty(ServerSaid("token refresh: refused"));
        }

        [Fact]
        public async Task LibraryCallsReachTheirServers()
        {
            StartServers();
            LaunchSignedIn("5550199", "1357");
            // Services built directly with new clients rather than taken from DependencyService.
            var consumerWebService = new ConsumerWebService(new ConsumerWebClient());
            var tabletApiService = new TabletApiService(new TabletApiClient());

            // The known kiosk resolves to facility 12; the eligibility and user calls use the
            // signed-in token.
            Assert.Equal(12, (await tabletApiService.GetKioskConfigurationAsync("KSK-20931")).FacilityId);
            Assert.False(await consumerWebService.IsEligibleForVideoVisitation(App.AccessToken));
            Assert.Equal("Okafor", (await consumerWebService.GetCysaRiaUserAsync(App.AccessToken)).LastName);
            // An unknown kiosk makes the call throw; any exception type passes.
            await Assert.ThrowsAnyAsync<Exception>(() => tabletApiService.GetKioskConfigurationAsync("KSK-00000"));
        }
    }
}
