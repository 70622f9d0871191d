using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Models
{
    /// <summary>
    /// The sign-in page's entry, styled by LoginEntry.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
