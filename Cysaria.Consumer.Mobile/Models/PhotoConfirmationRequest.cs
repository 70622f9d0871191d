using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Models
{
    /// <summary>
    /// A taken or picked photo, handed to the confirmation page.
    /// </summary>
    public class PhotoConfirmationRequest
    {
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public byte[] ImageData { get; set; }
        public ImageSource ImageSource { get; set; }
        /// <summary>
        /// True for a photo picked from storage, false for one taken with the camera.
        /// </summary>
        public bool IsExisting { get; set; }
    }
}
