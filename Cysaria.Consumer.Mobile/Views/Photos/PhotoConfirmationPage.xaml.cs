/*
 * Shows a photo for the user to confirm: the constructor builds a view model from the request,
 * stores it on ViewModelLocator, binds it, then picks the image source.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels;
using Sharpnado.Tabs;

namespace Cysaria.Consumer.Mobile.Views.Photos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoConfirmationPage : BaseContentPage
    {
		public PhotoConfirmationPage(PhotoConfirmationRequest photoConfirmationRequest)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            var viewModel = new PhotoConfirmationViewModel(photoConfirmationRequest);
			// Each new page overwrites the locator's previous view model, so it always holds the
			// most recent one.
			ViewModelLocator.PhotoConfirmationViewModel = viewModel;
            BindingContext = viewModel;

            // A null or empty FileName falls back to the request's ImageSource.
            if (!string.IsNullOrEmpty(photoConfirmationRequest.FileName))
				ConfirmationImage.Source = ImageSource.FromFile(photoConfirmationRequest.FileName);
            else
                ConfirmationImage.Source = photoConfirmationRequest.ImageSource;
        }
    }
}
