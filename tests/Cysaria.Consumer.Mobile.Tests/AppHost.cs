/*
 * Gives the tests one shared app process. The static constructor picks a loopback port and points
 * the home folders and the three service addresses at it. StartServers runs the server build on
 * that port and collects its output lines. Launch wipes stored data and recorded UI state, then
 * starts the main activity. Tests read the current page through Screen, walk it with Find, act
 * through Tap or SignIn, and poll with WaitFor, which each waiting helper goes through with a 20
 * second limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cysaria.Consumer.Mobile.Droid;
using Cysaria.Consumer.Mobile.Services;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Activity = Android.App.Activity;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// Runs the app as stubs/start does: the stand-in servers on a free 127.0.0.1 port, the three
    /// address settings pointed at them, and the head launched through the stand-in Android host.
    /// The app is process-wide, so tests run one at a time.
    /// </summary>
    public static class AppHost
    {
        /// <summary>
        /// Base address of the servers, fixed once per test run; the three address variables are
        /// built from it, and each server restart binds it again.
        /// </summary>
        public static readonly string Url;
        /// <summary>
        /// A fresh folder per run, so database files from earlier runs are never seen.
        /// </summary>
        private static readonly string DataHome = Path.Combine(Path.GetTempPath(), "cysaria-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled from the server process's output thread and read from test threads, so each
        /// access goes through lock(ServerLines).
        /// </summary>
        private static readonly List<string> ServerLines = new List<string>();
        private static Process _servers;
        /// <summary>
        /// The options the running servers were started with; StartServers compares against them to
        /// decide whether a restart is needed.
        /// </summary>
        private static string[] _serverArgs;

        /// <summary>
        /// Replaced on each Launch by the activity LaunchMain returns; tests pause and resume it.
        /// </summary>
        public static Activity Activity { get; private set; }

        static AppHost()
        {
            // Binding port 0 makes the OS pick a free port; the listener is stopped at once so the
            // servers can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            Directory.CreateDirectory(DataHome);
            // Set before any app code asks for folders, so LocalApplicationData, which .NET on
            // Unix derives from HOME and XDG_DATA_HOME, lands inside DataHome; ClearTable relies
            // on this to find the database files.
            Environment.SetEnvironmentVariable("HOME", DataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(DataHome, "data")).FullName);
            Environment.SetEnvironmentVariable("CYSARIA_WEBAPP_URL", Url);
            // The token endpoint and the tablet API are paths on the same base address, so one
            // process answers all three settings.
            Environment.SetEnvironmentVariable("CYSARIA_SSO_TOKEN_URL", Url + "/connect/token");
            Environment.SetEnvironmentVariable("CYSARIA_TABLETAPI_URL", Url + "/tabletapi");
            // Kills the server process when the test process exits, so it does not outlive the
            // run.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => StopServers();
        }

        /// <summary>
        /// Starts the servers with these options, unless they already run with them.
        /// </summary>
        public static void StartServers(params string[] args)
        {
            // SequenceEqual compares in order, so the same options in another order, or a changed
            // value such as 300 to 301, forces a restart.
            if (_servers != null && !_servers.HasExited && _serverArgs.SequenceEqual(args))
            {
                return;
            }
            StopServers();
            // Old lines are dropped so waits and counts only see output from the new process.
            lock (ServerLines)
            {
                ServerLines.Clear();
            }
            var testBin = new DirectoryInfo(AppContext.BaseDirectory);
            var root = testBin;
            // Walks up from the test output folder to the folder holding the solution file, the
            // root the server path is built from.
            while (!File.Exists(Path.Combine(root.FullName, "Cysaria.Consumer.Mobile.sln")))
            {
                root = root.Parent;
            }
            var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            // The server build is taken from the same configuration as the tests: the name of the
            // folder above the test binaries, for example Debug when they run from
            // bin/Debug/<framework>, is reused in the server's bin path.
            startInfo.ArgumentList.Add(Path.Combine(root.FullName, "stubs", "Servers", "bin", testBin.Parent.Name, "net10.0", "Stubs.Servers.dll"));
            startInfo.ArgumentList.Add("--urls");
            startInfo.ArgumentList.Add(Url);
            // Extra options are appended after --urls and the address.
            args.ToList().ForEach(startInfo.ArgumentList.Add);
            _servers = Process.Start(startInfo);
            _serverArgs = args;
            // The handler is attached before BeginOutputReadLine starts the asynchronous reads, so
            // no early line is missed.
            _servers.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    lock (ServerLines)
                    {
                        ServerLines.Add(e.Data);
                    }
                }
            };
            _servers.BeginOutputReadLine();
            // Returns only once the server has printed its listening line, so tests never send
            // requests before it is bound.
            WaitFor(() => ServerSaid("listening on").Any(), "the servers to start");
        }

        public static void StopServers()
        {
            if (_servers != null && !_servers.HasExited)
            {
                // WaitForExit after Kill makes sure the old process has let go of the shared port
                // before a new one binds it.
                _servers.Kill();
                _servers.WaitForExit();
            }
            _servers = null;
        }

        /// <summary>
        /// The server lines printed since the last launch that contain text.
        /// </summary>
        public static List<string> ServerSaid(string text)
        {
            lock (ServerLines)
            {
                // Returns a copy taken under the lock, so the caller can count or enumerate while
                // new lines keep arriving.
                return ServerLines.Where(l => l.Contains(text)).ToList();
            }
        }

        /// <summary>
        /// Launches the app afresh: no stored tokens, registration or logs unless kept, and a
        /// device whose stand-in answers are back to their defaults.
        /// </summary>
        public static void Launch(bool keepData = false)
        {
            // The tables are emptied rather than the files removed; with keepData the app starts
            // with the previous launch's tokens, registration and log.
            if (!keepData)
            {
                ClearTable("TokensDatabaseV1.db3", "TokensData");
                ClearTable("RegistrationDatabase.db3", "RegistrationData");
                ClearTable("LogDatabase.db3", "RuntimeLog");
            }
            lock (ServerLines)
            {
                // Keeps only the listening line, so requests from earlier launches are not
                // counted, as LaunchSignedIn's wait for this launch's unread-message requests
                // needs.
                ServerLines.RemoveAll(l => !l.Contains("listening on"));
            }
            // Resets what the previous test recorded or set: alerts and the answer given to them,
            // pages shown, opened browser addresses, permission answers and requests, and the
            // settings-open count.
            Forms.Alerts.Clear();
            Forms.AlertAnswer = false;
            FormsAppCompatActivity.PagesShown.Clear();
            Browser.Opened.Clear();
            Permissions.Answers.Clear();
            Permissions.Requested.Clear();
            AppInfo.SettingsOpened = 0;
            Activity = Activity.LaunchMain(typeof(MainActivity).Assembly);
        }

        public static void ClearTable(string file, string table)
        {
            // Resolves inside DataHome because of the variables set in the static constructor.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), file);
            using var connection = new SQLiteConnection(path);
            // A database that lacks the table, as before the app has created it, is left alone
            // instead of failing on DELETE.
            if (connection.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ?", table) > 0)
            {
                // The table name is put into the text because SQL parameters carry values, not
                // identifiers.
                connection.Execute($"DELETE FROM {table}");
            }
        }

        /// <summary>
        /// The page the user sees.
        /// </summary>
        public static Page Screen => Application.Current.MainPage is NavigationPage navigationPage ? navigationPage.CurrentPage : Application.Current.MainPage;

        /// <summary>
        /// Looked up through DependencyService on each access rather than cached.
        /// </summary>
        public static ViewModelLocator Locator => DependencyService.Get<ViewModelLocator>();

        public static void WaitFor(Func<bool> condition, string what)
        {
            // The condition is checked first, so one already true returns at once; otherwise it
            // polls every 50 ms for 20 seconds, then throws with the current page type and all
            // alerts to show where the app stopped.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException($"Waited in vain for {what}. Screen: {Screen?.GetType().Name}; alerts: {string.Join(" | ", Forms.Alerts)}");
                }
                Thread.Sleep(50);
            }
        }

        public static T WaitForScreen<T>() where T : Page
        {
            WaitFor(() => Screen is T, typeof(T).Name);
            return (T)Screen;
        }

        public static void WaitForAlert(string text)
        {
            // ToArray takes a snapshot, so the app can add alerts while the list is searched.
            WaitFor(() => Forms.Alerts.ToArray().Any(a => a.Contains(text)), $"the alert \"{text}\"");
        }

        /// <summary>
        /// The views of this kind inside element, in the order the page declares them.
        /// </summary>
        public static List<T> Find<T>(Element element) where T : Element
        {
            var found = new List<T>();
            // Depth first: each child is added before its own descendants, which keeps declaration
            // order; the element passed in is never itself included.
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is T match)
                {
                    found.Add(match);
                }
                found.AddRange(Find<T>(child));
            }
            return found;
        }

        public static Button ButtonWithText(Element element, string text)
        {
            // Single throws when no button or more than one has this text, so a test fails on an
            // ambiguous label instead of tapping the wrong one.
            return Find<Button>(element).Single(b => b.Text == text);
        }

        /// <summary>
        /// SendClicked raises the click as a user tap does, so both the Clicked handlers and the
        /// button's Command run.
        /// </summary>
        public static void Tap(Button button)
        {
            ((IButtonController)button).SendClicked();
        }

        /// <summary>
        /// Types phone and PIN on the sign-in page and taps Log In.
        /// </summary>
        public static void SignIn(string phone = "5550100", string pin = "2468")
        {
            // The fields are found by their x:Name in the sign-in page's markup.
            var page = WaitForScreen<Views.LoginPage>();
            page.FindByName<Entry>("PhoneNumberEntry").Text = phone;
            page.FindByName<Entry>("PinEntry").Text = pin;
            Tap(page.FindByName<Button>("LoginButton"));
        }

        /// <summary>
        /// A fresh launch, signed in, on the main tabs once their first OnShow has run.
        /// </summary>
        public static Views.CustomTabbedPage LaunchSignedIn(string phone = "5550100", string pin = "2468")
        {
            Launch();
            SignIn(phone, pin);
            var tabs = WaitForScreen<Views.CustomTabbedPage>();
            // The servers must have logged at least two unread-message requests for this phone;
            // Launch cleared older lines, so only this launch counts.
            WaitFor(() => ServerSaid($"UnreadMessages {phone}").Count >= 2, "the tabs' first OnShow");
            return tabs;
        }
    }
}
