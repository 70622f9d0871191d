/*
 * Controls the messaging web view, which holds a page only while it is needed. The view starts
 * blank. SetSource loads the messaging page with the access token in the query string, or an
 * inline page when offline. ClearSource blanks the view again. Going to sleep clears the page and
 * resuming loads it afresh. The tab bar view model also loads it when the Messages tab is shown
 * and clears it for other tabs.
 */
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Svg;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class MessagingViewModel : ViewModelBase
    {
        public HybridWebView MessagingWebView { get; set; }

        public MessagingViewModel(HybridWebView webView)
        {
            MessagingWebView = webView;
            // Starts blank rather than loaded. Loading is left to the tab bar and the resume
            // handler.
            ClearSource();
        }

        public void SetSource()
        {
            if (MessagingWebView == null)
            {
                return;
            }

            if (GeneralSettings.Offline)
            {
                HtmlWebViewSource html = new HtmlWebViewSource();
                html.Html = @"
            <html><body>
            <h1>CysaRia Connect</h1>
            <p>inteleMessage</p>
            </body></html> ";
                MessagingWebView.Source = html;
            }
            else
            {
                Uri uri = new Uri($"https://messaging.example?id_token={App.AccessToken}&ptdisplay=mobile");
                MessagingWebView.Uri = uri;
            }
        }

        public void ClearSource()
        {
            if (MessagingWebView == null)
            {
                return;
            }

            MessagingWebView.Uri = new Uri("about:blank");
        }

        public ICommand ReloadCommand
        {
            get
            {
                return new Command(Reload);
            }
        }

        public void Reload()
        {
            MessagingWebView.Reload();
        }

        public void HandleOnSleep()
        {
            // Dropping the page while the app sleeps means no messaging page stays loaded in the
            // background.
            ClearSource();
        }

        public void HandleOnResume()
        {
            // Rebuilds the source from scratch, picking up the current App.AccessToken.
            SetSource();
        }

        public ImageSource CysaRiaLogo
        {
            get
            {
                return SvgImageSource.FromSvgResource("cysaria-logo.svg");
            }
        }
    }
}
