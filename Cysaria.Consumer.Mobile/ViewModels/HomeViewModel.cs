/*
 * Controls the home tab's hybrid web view. Online, it points the view at the home page with the
 * current token, UI language and app version in the query string. Offline, it shows a small
 * built-in page instead. Injected script wires page buttons to C# actions. Reload and the resume
 * handler refresh the current page. The back command walks the web history, except on a payment
 * response page, where it rebuilds the tabbed shell.
 */
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using Cysaria.Consumer.Mobile.Views;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Svg;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        public HybridWebView HomeWebView { get; set; }

        /// <summary>
        /// The source is set here, so the view starts loading as soon as the view model is created.
        /// </summary>
        public HomeViewModel(HybridWebView webView)
        {
            HomeWebView = webView;
            SetSource();
        }

        public void SetSource()
        {
            // With no web view attached, nothing is set. Reload has the same guard.
            if (HomeWebView == null)
            {
                return;
            }

            // The script hooks the page's 'signout' and 'try-it-out' elements to C# actions; the
            // offline page has no 'try-it-out', so that one is hooked only where it exists.
            HomeWebView.Javascript = " \r\n             document.getElementById('signout').addEventListener('click', (e) => { invokeCSharpAction('SignOut') });\r\n             var tryItOut = document.getElementById('try-it-out'); if (tryItOut) { tryItOut.addEventListener('click', (e) => { invokeCSharpAction('TryItOut') }); }";

            // Offline mode uses inline HTML that keeps the 'signout' element the injected script
            // needs.
            if (GeneralSettings.Offline)
            {
                HtmlWebViewSource html = new HtmlWebViewSource();
                html.Html = @"
            <html><body>
            <h1>CysaRia Connect</h1>
            <p>Home</p>
            <button id='signout'>Sign out</button>
            </body></html> ";
                HomeWebView.Source = html;
            }
            else
            {
                // The token, UI language and app version go in the query string, so SetSource must
                // run again after the token changes.
                Uri uri = new Uri($"https://app.example?access_token={App.AccessToken}&locale={CultureInfo.CurrentUICulture.TwoLetterISOLanguageName}&version={Constants.AppVersion}");
                HomeWebView.Uri = uri;
            }
        }

        public ICommand ReloadCommand
        {
            get {
                return new Command(Reload);
            }
        }

        public void Reload()
        {
            if (HomeWebView == null)
            {
                return;
            }

            HomeWebView.Reload();
        }

        public void HandleOnSleep()
        {
        }

        /// <summary>
        /// Coming back to the foreground reloads the current page without rebuilding the source, so
        /// the URL and token stay as they were.
        /// </summary>
        public void HandleOnResume()
        {
            Reload();
        }

        public ICommand GoBackCommand
        {
            get
            {
                return new Command(GoBack);
            }
        }

        /// <summary>
        /// Does nothing when there is no web history. If the URL contains "PaymentResponse" in any
        /// letter case, the main page is replaced instead. The replacement is a new navigation page
        /// and tabbed page built with the current unread count, rather than a step back in history.
        /// </summary>
        private void GoBack()
        {
            if (HomeWebView.CanGoBack)
            {
                if (HomeWebView.CurrentUrl.Contains("PaymentResponse", StringComparison.CurrentCultureIgnoreCase))
                {
                    Application.Current.MainPage = new CustomNavigationPage(new CustomTabbedPage(ViewModelLocator.CustomTabbedViewModel.UnreadMessages));
                }
                else
                {
                    HomeWebView.GoBack();
                }
            }
        }

        public ImageSource CysaRiaLogo
        {
            get
            {
                return SvgImageSource.FromSvgResource("cysaria-logo.svg");
            }
        }

        public ImageSource BackIcon
        {
            get
            {
                // Width 10 and height 19 set the rendered size of the back icon.
                return SvgImageSource.FromSvgResource("back-icon.svg", 10, 19);
            }
        }
    }
}
