/*
 * Captures a photo with the camera view, processes it and hands it to a confirmation page. The
 * constructor creates a CameraViewModel, stores it in ViewModelLocator and binds it as the page's
 * context, and OnAppearing runs that model's appearing command. The shutter button fires
 * MediaCaptured, which saves the bytes through the file service, resizes and rotates them when a
 * file name comes back, and pushes PhotoConfirmationPage. Cancel reloads the take-photo model and
 * pops back to the root page on the main thread.
 */
using System;
using System.IO;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.Xaml;
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels;

namespace Cysaria.Consumer.Mobile.Views.Photos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : BaseContentPage
    {
        private readonly CameraViewModel model;
        private IFileService _fileService { get; set; }

        public CameraPage()
        {
            InitializeComponent();
            
            this.On<iOS>().SetUseSafeArea(true);
            
            _fileService = DependencyService.Get<IFileService>();

            model = new CameraViewModel(this);
            ViewModelLocator.CameraViewModel = model;
            BindingContext = model;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            model.OnAppearingCommand.Execute(null);
        }
        
        private async void CameraView_MediaCaptured(object sender, MediaCapturedEventArgs e)
        {
            // A capture missing either the image or its bytes is dropped, so no confirmation page
            // opens.
            if (e.Image == null || e.ImageData == null)
            {
                return;
            }
                
            var imageData = e.ImageData;
            var contentType = "image/jpg";

            var myPhotosDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var fileName = _fileService.SaveImage(myPhotosDirectoryPath, imageData);

            // The camera side is read now and later passed to ApplyRotation along with the
            // rotation reported by the event.
            var isFrontCamera = CameraView.CameraOptions == CameraOptions.Front;
            
            // If saving returned no file name, the raw captured bytes go to confirmation without
            // resizing or rotation.
            if(!string.IsNullOrEmpty(fileName))
            {
                imageData = _fileService.ResizeImage(fileName, imageData, contentType, GeneralSettings.MaxPhotoSize);

                // The bytes returned by ApplyRotation replace the resized ones and are what the
                // request carries.
                imageData = _fileService.ApplyRotation(fileName, isFrontCamera, e.Rotation);
            }

            // The factory builds a new stream on each read, so the source can be loaded more than
            // once.
            var imageSource = ImageSource.FromStream(() => new MemoryStream(imageData));

            var request = new PhotoConfirmationRequest
            {
                ContentType = contentType,
                FileName = fileName,
                ImageData = imageData,
                ImageSource = imageSource,
                IsExisting = false
            };
            
            await Application.Current.MainPage.Navigation.PushAsync(new PhotoConfirmationPage(request));
        }

        private async void ReturnToIndex()
        {
            ViewModelLocator.TakePhotoViewModel.Reload();
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private void CameraView_OnAvailable(object sender, bool available)
        {
        }

        private void TakePhotoButton_OnClicked(object sender, EventArgs e)
        {
            CameraView.Shutter();
            
            App.LogRuntimeData(LogLevel.Info, LogScope.PhotoCaptured, "Photo Captured - CameraOptions: " + CameraView.CameraOptions.ToString());
        }
        
        private void RotateCamera_OnClicked(object sender, EventArgs e)
        {
            // Back becomes Front and every other option becomes Back.
            CameraView.CameraOptions = CameraView.CameraOptions == CameraOptions.Back ? CameraOptions.Front : CameraOptions.Back;
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            // Runs ReturnToIndex on the main thread, where the reload and navigation happen.
            Device.InvokeOnMainThreadAsync(ReturnToIndex);
        }
    }
}
