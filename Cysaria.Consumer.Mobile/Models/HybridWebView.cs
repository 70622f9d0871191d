using System;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Models
{
    /// <summary>
    /// A web view whose pages call back into the app: the platform runs Javascript after each page
    /// load, and its script bridge hands what the page passes to invokeCSharpAction on to
    /// InvokeAction.
    /// </summary>
    public class HybridWebView : WebView
    {
        private Action<string> _action;

        /// <summary>
        /// Setting another address loads it; setting the same address again does not reload.
        /// </summary>
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(HybridWebView),
                propertyChanged: (bindable, oldValue, newValue) => ((HybridWebView)bindable).Load((Uri)newValue));

        public Uri Uri
        {
            get => (Uri)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public string Javascript { get; set; }

        /// <summary>
        /// The address last set or navigated to.
        /// </summary>
        public string CurrentUrl { get; private set; }

        public HybridWebView()
        {
            Navigated += (sender, e) => CurrentUrl = e.Url;
        }

        public void RegisterAction(Action<string> callback)
        {
            _action = callback;
        }

        public void InvokeAction(string data)
        {
            _action?.Invoke(data);
        }

        private void Load(Uri uri)
        {
            CurrentUrl = uri?.AbsoluteUri;
            Source = CurrentUrl;
        }
    }
}
