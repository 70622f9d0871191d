/*
 * Hosts a web view whose string actions drive native photo handling: opening the camera page,
 * picking a gallery image, returning to the index or switching to the home tab. The constructor
 * wraps the web view in a view model, publishes it through ViewModelLocator, binds it and
 * registers HandleAction, and the view model's ReselectPhoto event reopens the picker. A picked
 * image is read into bytes, saved, resized and passed as a PhotoConfirmationRequest to
 * PhotoConfirmationPage. Web view navigation events toggle the busy indicators, and a redirect to
 * sign-in cancels the navigation and signs the user out.
 */
using System;
using System.IO;
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.Service;
using Cysaria.Consumer.Mobile.ViewModels;
using Cysaria.Consumer.Mobile.Views.Photos;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views.TabViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakePhotoPage : BaseContentView
    {
        private IFileService _fileService { get; set; }

        public TakePhotoPage()
        {
            InitializeComponent();
            _fileService = DependencyService.Get<IFileService>();
            var vm = new TakePhotoViewModel(TakePhotoWebView);
            // The locator must hold this instance before the ReselectPhoto subscription below,
            // which reads it back from the locator.
            ViewModelLocator.TakePhotoViewModel = vm;
            BindingContext = vm;
            TakePhotoWebView.RegisterAction(HandleAction);
            ViewModelLocator.TakePhotoViewModel.ReselectPhoto += TakePhotoViewModel_ReselectPhoto;
        }

        /// <summary>
        /// Each known action string schedules its handler on the main thread without awaiting it,
        /// and an unknown string does nothing. The strings are distinct, so at most one branch
        /// runs.
        /// </summary>
        private void HandleAction(string data)
        {
            try
            {
                if (data == "TakePhoto")
                {
                    Device.InvokeOnMainThreadAsync(TakePhoto);
                }
                if (data == "SelectExistingPhoto")
                {
                    Device.InvokeOnMainThreadAsync(SelectExistingPhoto);
                }
                if (data == "SendPhoto")
                {
                    Device.InvokeOnMainThreadAsync(SendPhoto);
                }
                if (data == "CancelSend")
                {
                    Device.InvokeOnMainThreadAsync(ReturnToIndex);
                }
                if (data == "GoHome")
                {
                    Device.InvokeOnMainThreadAsync(ReturnHome);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the action name and then rethrown.
                App.LogRuntimeData(LogLevel.Error, LogScope.Payment, "Error in action " + data + ".", ex);
                throw;
            }
        }

        private void TakePhotoViewModel_ReselectPhoto(object sender, EventArgs e)
        {
            try
            {
                // Reselecting reuses the gallery picker path.
                Device.InvokeOnMainThreadAsync(SelectExistingPhoto);
            }
            catch (Exception ex)
            {
                App.LogRuntimeData(LogLevel.Error, LogScope.Payment, "Error starting photo reselect.", ex);
                throw;
            }
        }

        private async void TakePhoto()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new CameraPage());
        }

        private async void SelectExistingPhoto()
        {
            var result =
                await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "Please select an image" });
            // The picker returns null when the user cancels, and then nothing is shown.
            if (result != null)
            {
                using var stream = await result.OpenReadAsync();

                // The buffer is sized from stream.Length and ReadAsync is repeated until it is full,
                // as one read may return fewer bytes; the stream must report its length and the
                // length must fit in an int.
                byte[] imageData = new byte[stream.Length];
                int count = Convert.ToInt32(stream.Length);
                int read = 0, chunk;
                // If the stream ends early, ReadAsync returns 0 and the loop stops, and the unread
                // tail of the buffer stays zero.
                while (read < count && (chunk = await stream.ReadAsync(imageData, read, count - read)) > 0)
                {
                    read += chunk;
                }

                var contentType = ContentTypes.ToEquivalent(result.ContentType);

                string filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // SaveImage's return value replaces the folder path and becomes the request's
                // FileName.
                filePath = _fileService.SaveImage(filePath, imageData);

                // When no path comes back, the resize is skipped and the request keeps the
                // unresized bytes.
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The bytes are resized with MaxPhotoSize as the size limit, and the result replaces
                    // imageData, so the preview and the request both use the resized data.
                    imageData = _fileService.ResizeImage(filePath, imageData, contentType, GeneralSettings.MaxPhotoSize);
                }

                // The lambda builds a new MemoryStream on each load and captures imageData after
                // any resize.
                ImageSource imageSource = ImageSource.FromStream(() => new MemoryStream(imageData));
                var request = new PhotoConfirmationRequest()
                { ContentType = contentType, FileName = filePath, ImageData = imageData, ImageSource = imageSource, IsExisting = true };

                await Application.Current.MainPage.Navigation.PushAsync(new PhotoConfirmationPage(request), true);
            }
        }

        private async void SendPhoto()
        {
            ActivityIndicator.IsRunning = true;
        }

        private async void ReturnToIndex()
        {
            // The view model's source is reset before the stack is popped to the root.
            ViewModelLocator.TakePhotoViewModel.SetSourceIndex();
            await Application.Current.MainPage.Navigation.PopToRootAsync(true);
        }

        private void ReturnHome()
        {
            // Going home switches the selected tab instead of pushing or popping pages.
            ViewModelLocator.CustomTabbedViewModel.SelectedIndex = (int)PageIndex.Home;
        }

        private async void TakePhotoWebView_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            ActivityIndicator.IsRunning = true;

            // This is a substring match, so any URL containing the send-photo index path resets
            // the source.
            if (e.Url.Contains("/SendPhoto/Index"))
            {
                ViewModelLocator.TakePhotoViewModel.SetSourceIndex();
            }

            if (e.Url.Contains("signin.vendor.example"))
            {
                // Cancelling stops the web view from loading the sign-in page, and the alert is
                // awaited so the user dismisses it before SignOut runs.
                e.Cancel = true;
                App.LogRuntimeData(LogLevel.Information, LogScope.Payment,
                    "TakePhotoPage has navigated to SSO. Signing the user out.");
                await Application.Current.MainPage.DisplayAlert("Error", "Session has expired. Please sign in.", "OK");
                SignOut();
            }
        }

        private void TakePhotoWebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Both indicators are cleared after every completed navigation, whichever event
            // started them.
            ActivityIndicator.IsRunning = false;
            RefreshView.IsRefreshing = false;
        }
    }
}
