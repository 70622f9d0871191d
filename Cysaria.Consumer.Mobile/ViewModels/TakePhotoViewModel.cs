/*
 * Drives the photo tab's HybridWebView. It picks which page to show, either the send-photo start
 * page or the confirmation page, and sets the Javascript the view runs after each load. With
 * GeneralSettings.Offline set it loads bundled HTML; otherwise it sets Uri to a web-app address
 * that carries the token, the UI language and the version. With a null view, each load and reload
 * method returns without doing anything. Reload serves both the reload command and resuming, and
 * NotifyReselectPhoto raises ReselectPhoto for whoever subscribed.
 */
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Svg;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    /// <summary>
    /// Photo tab: the web app's send-photo pages, whose buttons start taking or picking a photo.
    /// </summary>
    public class TakePhotoViewModel : ViewModelBase
    {
        public HybridWebView TakePhotoWebView { get; set; }

        /// <summary>
        /// Raised when the confirmation page asks to pick another photo.
        /// </summary>
        public event EventHandler ReselectPhoto;

        public TakePhotoViewModel(HybridWebView webView)
        {
            TakePhotoWebView = webView;
            // Loads the start page at once, so the tab has content before any command runs.
            SetSourceIndex();
        }

        public void SetSourceIndex()
        {
            if (TakePhotoWebView == null)
            {
                return;
            }

            // Set before the page loads, because the view runs it after each page load.
            TakePhotoWebView.Javascript = InvokeCSharpActionJavascript.SendPhotoIndexPage;

            if (GeneralSettings.Offline)
            {
                TakePhotoWebView.Source = new HtmlWebViewSource { Html = OfflinePages.SendPhotoIndexPage };
            }
            else
            {
                // The address includes the current token, so a token that has changed since the
                // last load gives a new address and a fresh load.
                TakePhotoWebView.Uri = PageUri(WebAppPageRoutes.SendPhotoIndex);
            }
        }

        /// <summary>
        /// Loads the confirmation page, whose script fills in the approved photo and its document
        /// id.
        /// </summary>
        public void SetSourceConfirmation(string base64, string contentType, long cysaRiaUserDocumentId)
        {
            if (TakePhotoWebView == null)
            {
                return;
            }

            // Each placeholder is replaced wherever it appears in the template; the id is
            // formatted with the invariant culture, so the script gets plain digits whatever the
            // phone's locale.
            TakePhotoWebView.Javascript = InvokeCSharpActionJavascript.SendPhotoConfirmationPageTemplate
                .Replace("{base64}", base64)
                .Replace("{contentType}", contentType)
                .Replace("{CysaRiaUserDocumentId}", cysaRiaUserDocumentId.ToString(CultureInfo.InvariantCulture));

            if (GeneralSettings.Offline)
            {
                TakePhotoWebView.Source = new HtmlWebViewSource { Html = OfflinePages.SendPhotoConfirmationPage };
            }
            else
            {
                // Uses the same query string as the start page, built from the token as it is now.
                TakePhotoWebView.Uri = PageUri(WebAppPageRoutes.SendPhotoConfirmation);
            }
        }

        /// <summary>
        /// The token, UI language and app version go in the query string, as on the home page.
        /// </summary>
        private Uri PageUri(string route)
        {
            // Example: with the UI culture fr-FR, the locale parameter is fr, the two-letter ISO
            // language code.
            return new Uri($"{ServiceSettings.WebAppUrl}{route}?{WebAppQueryParams.AccessToken}={App.AccessToken}&{WebAppQueryParams.Locale}={CultureInfo.CurrentUICulture.TwoLetterISOLanguageName}&{WebAppQueryParams.Version}={Constants.AppVersion}");
        }

        public ICommand ReloadCommand
        {
            get
            {
                // A new Command is created on each read of the property, and each one calls
                // Reload.
                return new Command(Reload);
            }
        }

        public void Reload()
        {
            if (TakePhotoWebView == null)
            {
                return;
            }

            TakePhotoWebView.Reload();
        }

        public void HandleOnSleep()
        {
        }

        public void HandleOnResume()
        {
            // Resuming reloads the current web page rather than loading the start page again.
            Reload();
        }

        public void NotifyReselectPhoto(EventArgs e)
        {
            // The event is null when nothing has subscribed, and the ?. then skips raising it.
            ReselectPhoto?.Invoke(this, e);
        }

        public ICommand GoBackCommand
        {
            get
            {
                return new Command(GoBack);
            }
        }

        private void GoBack()
        {
            // Stays on the current page when the web view has no history to go back to.
            if (TakePhotoWebView.CanGoBack)
            {
                TakePhotoWebView.GoBack();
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
                // Renders back-icon.svg at a size of 10 by 19.
                return SvgImageSource.FromSvgResource("back-icon.svg", 10, 19);
            }
        }
    }
}
