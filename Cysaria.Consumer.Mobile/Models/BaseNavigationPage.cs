/*
 * A NavigationPage wrapped around a root page, with the same StatusBarColor and IsStatusIconDark
 * bindable properties and defaults as BaseContentPage.
 */
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Models
{
    /// <summary>
    /// A navigation page that sets the colour of the status bar above it.
    /// </summary>
    public class BaseNavigationPage : NavigationPage
    {
        public static readonly BindableProperty StatusBarColorProperty =
            BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(BaseNavigationPage), Color.Default);

        public static readonly BindableProperty IsStatusIconDarkProperty =
            BindableProperty.Create(nameof(IsStatusIconDark), typeof(bool), typeof(BaseNavigationPage), false);

        /// <summary>
        /// Only hands the root to NavigationPage, which shows it as the first page.
        /// </summary>
        public BaseNavigationPage(Page root) : base(root)
        {
        }

        public Color StatusBarColor
        {
            // Read through GetValue, so a value set by a style or a binding comes back here.
            get => (Color)GetValue(StatusBarColorProperty);
            set => SetValue(StatusBarColorProperty, value);
        }

        public bool IsStatusIconDark
        {
            get => (bool)GetValue(IsStatusIconDarkProperty);
            set => SetValue(IsStatusIconDarkProperty, value);
        }
    }
}
