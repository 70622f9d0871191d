/*
 * A ContentPage with a bindable StatusBarColor, defaulting to Color.Default, and a bindable
 * IsStatusIconDark, defaulting to false, plus the ViewModelLocator registered with
 * DependencyService.
 */
using Cysaria.Consumer.Mobile.Services;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Models
{
    /// <summary>
    /// A page that sets the colour of the status bar above it.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
        public static readonly BindableProperty StatusBarColorProperty =
            BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(BaseContentPage), Color.Default);

        public static readonly BindableProperty IsStatusIconDarkProperty =
            BindableProperty.Create(nameof(IsStatusIconDark), typeof(bool), typeof(BaseContentPage), false);

        public Color StatusBarColor
        {
            // The value is stored through the bindable-property system, so styles and bindings in
            // XAML can set it.
            get => (Color)GetValue(StatusBarColorProperty);
            set => SetValue(StatusBarColorProperty, value);
        }

        public bool IsStatusIconDark
        {
            get => (bool)GetValue(IsStatusIconDarkProperty);
            set => SetValue(IsStatusIconDarkProperty, value);
        }

        /// <summary>
        /// Fetched on every access rather than cached; every page gets the same registered
        /// instance.
        /// </summary>
        protected ViewModelLocator ViewModelLocator => DependencyService.Get<ViewModelLocator>();
    }
}
