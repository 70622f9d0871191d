/*
 * Backs the screen that confirms a new or existing photo before it is sent. Continue sends the
 * image bytes to a content moderation service and forwards the result to the consumer web service.
 * If the photo is flagged, it is marked as denied. Otherwise the base64 image, its content type
 * and the returned document id go to the take-photo view model, and navigation returns to the root
 * page. Retake pops this page and, for an existing photo, notifies the take-photo view model to
 * reselect.
 */
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Svg;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class PhotoConfirmationViewModel : ViewModelBase
    {
        private IFileService FileService { get; set; }

        /// <summary>
        /// This is the photo being confirmed. It must not be null, because the constructor reads it
        /// right away.
        /// </summary>
        private PhotoConfirmationRequest PhotoConfirmationRequest { get; set; }

        /// <summary>
        /// Set once in the constructor: "Reselect" for an existing photo, "Retake" for a new one.
        /// It raises no change notification, so later assignments would not reach the view.
        /// </summary>
        public string RetakeButtonText { get; set; }

        private bool _isPhotoDenied;
        /// <summary>
        /// True when moderation flags the photo. Every Continue that gets a result sets it, so an
        /// accepted retry clears it.
        /// </summary>
        public bool IsPhotoDenied
        {
            get
            {
                return _isPhotoDenied;
            }
            set
            {
                SetProperty(ref _isPhotoDenied, value);
            }
        }

        public PhotoConfirmationViewModel(PhotoConfirmationRequest photoConfirmationRequest)
        {
            FileService = DependencyService.Get<IFileService>();
            PhotoConfirmationRequest = photoConfirmationRequest;

            if (PhotoConfirmationRequest.IsExisting)
            {
                RetakeButtonText = "Reselect";
            }
            else
            {
                RetakeButtonText = "Retake";
            }
        }

        public ICommand RetakeCommand => new Command(Retake);

        /// <summary>
        /// The pop is awaited before the reselect notice, so the notice is sent only after this
        /// page is gone. A failure is logged and then rethrown.
        /// </summary>
        private async void Retake()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopAsync(true);

                if (PhotoConfirmationRequest.IsExisting)
                {
                    ViewModelLocator.TakePhotoViewModel.NotifyReselectPhoto(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                App.LogRuntimeData(LogLevel.Error, LogScope.PhotoUpload, "Retake failed", ex);
                throw;
            }
        }

        public ICommand ContinueCommand => new Command(EvaluatePhoto);

        private async void EvaluatePhoto()
        {
            try
            {
                IsBusy = true;

                // Moderation runs on the raw image bytes with the current access token.
                var evaluationResult = await ContentModerationService.EvaluateImageDataWithHttpMessagesAsync(PhotoConfirmationRequest.ImageData, App.AccessToken);

                var photoEvaluationRequest = new SendPhotoEvaluationRequest()
                {
                    Evaluate = evaluationResult
                };

                // The evaluation is sent before the decision below, so it goes out for accepted
                // and denied photos alike.
                PhotoEvaluationResponse photoEvaluationResult = await ConsumerWebService.SendPhotoEvaluationAsync(photoEvaluationRequest, App.AccessToken);

                // A flag with no value counts as false. Example: adult null and racy true gives a
                // denial, while both null or false lets the photo through.
                if (evaluationResult.IsImageAdultClassified.GetValueOrDefault(false) || evaluationResult.IsImageRacyClassified.GetValueOrDefault(false))
                {
                    IsPhotoDenied = true;
                }
                else
                {
                    IsPhotoDenied = false;

                    string imageBase64 = Convert.ToBase64String(PhotoConfirmationRequest.ImageData);
                    // The image goes to the take-photo view model as base64 text, along with its
                    // content type and the document id the web service returned.
                    ViewModelLocator.TakePhotoViewModel.SetSourceConfirmation(imageBase64, PhotoConfirmationRequest.ContentType, photoEvaluationResult.CysaRiaUserDocumentId);

                    // Pops every page above the root, including this one.
                    await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and the user is told; the page stays put, so Continue can be
                // tried again.
                App.LogRuntimeData(LogLevel.Error, LogScope.PhotoUpload, "Could not evaluate photo", ex);
                await Application.Current.MainPage.DisplayAlert("Error", "Something went wrong.", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                return new Command(GoBack);
            }
        }

        /// <summary>
        /// Unlike Retake, this pops the page without notifying the take-photo view model.
        /// </summary>
        private async void GoBack()
        {
            await Application.Current.MainPage.Navigation.PopAsync(true);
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
                return SvgImageSource.FromSvgResource("back-icon.svg", 10, 19);
            }
        }
    }
}
