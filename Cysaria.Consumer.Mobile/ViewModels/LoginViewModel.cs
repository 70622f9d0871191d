/*
 * Signs a user in with a phone number and PIN, then sets up the main app. The steps run in a fixed
 * order: get an access token and load the environment configuration. If this build is below the
 * minimum version, login stops at an update page. Otherwise it registers the device if needed,
 * fetches the unread count, updates the badge and shows the tabbed shell. Failures become alerts
 * chosen by exception type. The shared IsBusy flag also guards the help and sign-up links, so only
 * one of these actions runs at a time.
 */
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Exceptions;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using Cysaria.Consumer.Mobile.Views;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// These bound input fields are read when the token request is built.
        /// </summary>
        public string PhoneNumber { get; set; }

        public string Pin { get; set; }

        public ICommand LoginCommand => new Command(async () => await ExecuteLogin());

        private async Task ExecuteLogin()
        {

            // A second tap while a login or link opening is in progress returns at once.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Gets Access Token via CysariaSSO
                App.AccessToken = await GetAccessToken();

                // The token is stored on App first, because every later call in this method passes
                // App.AccessToken.
                EnvironmentConfiguration environmentConfiguration = await EnvironmentService.GetEnvironmentConfiguration(App.AccessToken);

                // Check if the device meets minimum requirement
                if (environmentConfiguration.MinSupportedMobileVersion > Constants.AppVersion)
                {
                    // The update page replaces the main page. The return skips registration and
                    // the tabbed shell, and the finally block still clears IsBusy.
                    Application.Current.MainPage = new UpdateRequiredPage();
                    return;
                }

                // Device registration
                await RegisterDevice();

                // Reached only after registration succeeded or was not needed.
                UnreadMessages unreadMessages = await ConsumerWebService.UnreadMessagesAsync(App.AccessToken);

                DeviceService.UpdateNativeBadge(unreadMessages.Count);

                // Replacing MainPage removes the login page, and the new tabbed page receives the
                // fetched unread count.
                Application.Current.MainPage = new CustomNavigationPage(new CustomTabbedPage(unreadMessages));
            }
            catch (BadRequestException bad)
            {
                // A rejected sign-in request is logged at trace level and shown to the user as
                // wrong credentials.
                App.LogRuntimeData(LogLevel.Trace, LogScope.Login, "ExecuteLogin: BadRequestException", bad);
                await Application.Current.MainPage.DisplayAlert("Error", "Incorrect username or password. Please try again.", "OK");
            }
            catch (HttpRequestException http) when (http.InnerException == null)
            {
                // A server that answered with an error status shows the unknown-phone message; one
                // that could not be reached carries the connection error and lands below.
                App.LogRuntimeData(LogLevel.Trace, LogScope.Login, "ExecuteLogin: BadRequestException", http);
                await Application.Current.MainPage.DisplayAlert("Error", "The phone you entered doesn't appear to belong to an account. Please check the number you entered and try again.", "OK");
            }
            catch (Exception ex)
            {
                App.LogRuntimeData(LogLevel.Error, LogScope.Login, "ExecuteLogin: Exception", ex);
                await Application.Current.MainPage.DisplayAlert("Error", "Something went wrong.", "OK");
            }
            finally
            {
                IsBusy = false;

                App.LogRuntimeData(LogLevel.Trace, LogScope.Login, "ExecuteLogin: END");
            }
        }

        /// <summary>
        /// Builds credentials from the bound PhoneNumber and Pin and returns the token from the SSO
        /// service. Every exception leaves the method unchanged, so ExecuteLogin sees the original
        /// type.
        /// </summary>
        private async Task<string> GetAccessToken()
        {
            try
            {
                AccountCredentials credentials = new AccountCredentials
                {
                    PhoneNumber = PhoneNumber,
                    Pin = Pin
                };

                return await CysariaSsoService.GetAccessTokenAsync(credentials);
            }
            catch (BadRequestException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Registers only when the service reports this device as unregistered. Any failure is
        /// rethrown as a plain Exception with the same message. ExecuteLogin therefore sends it to
        /// the general catch and shows "Something went wrong.", never the credential or phone
        /// messages.
        /// </summary>
        private async Task RegisterDevice()
        {
            try
            {
                var isRegistered = await ConsumerWebService.IsRegisteredAsync();

                if (!isRegistered)
                {
                    await ConsumerWebService.RegisterAsync(App.AccessToken);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public ICommand ForgotPinCommand
        {
            get
            {
                return new Command(async () => await ExecuteOpenUrl("https://www.vendor.example/family-and-friends/faqs/"));
            }
        }

        public ICommand SignUpCommand
        {
            get
            {
                return new Command(async () => await ExecuteOpenUrl("https://www.vendor.example/family-and-friends/customer-calling-plans/"));
            }
        }

        /// <summary>
        /// Opens the URL in the system's preferred browser. IsBusy blocks it while another action
        /// runs, and a failure shows a generic alert.
        /// </summary>
        private async Task ExecuteOpenUrl(string url)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Something went wrong.", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ImageSource CysaRiaLogo
        {
            get
            {
                // This PNG logo is embedded in the assembly that holds App, unlike the SVG logos
                // on the other screens.
                return ImageSource.FromResource("Cysaria.Consumer.Mobile.Images.cysaria-logo.png", typeof(App));
            }
        }
    }
}
