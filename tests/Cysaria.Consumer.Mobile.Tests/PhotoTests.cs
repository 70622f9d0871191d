/*
 * Drives the photo flow through the running app. Each test starts the servers, launches signed in
 * and fires the photo tab web view's actions with InvokeAction. Pictures come in through
 * MediaPicker.NextPick or CameraView.Frame. Results are read from the confirmation page's image
 * file, the web view's address and script, the locator's view models and the servers' output
 * lines. Image also builds the flat-color pictures that FileServiceTests uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.Views;
using Cysaria.Consumer.Mobile.Views.Photos;
using SkiaSharp;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Cysaria.Consumer.Mobile.Tests.AppHost;

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// Jobs 7 to 10: taking, picking, confirming and sending a photo, from the photo tab's web
    /// actions as the page's script bridge hands them on.
    /// </summary>
    public class PhotoTests
    {
        /// <summary>
        /// Sky is the color the approval test expects to pass with a 0.00 moderation line; Skin is
        /// the one the denial test expects to be refused.
        /// </summary>
        private static readonly SKColor Sky = new SKColor(60, 120, 220);
        private static readonly SKColor Skin = new SKColor(220, 170, 140);

        /// <summary>
        /// A single flat color, so any pixel of a processed result can be compared with it.
        /// </summary>
        public static byte[] Image(int width, int height, SKColor color, SKEncodedImageFormat format = SKEncodedImageFormat.Jpeg)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(color);
            using var data = SKImage.FromBitmap(bitmap).Encode(format, 90);
            return data.ToArray();
        }

        /// <summary>
        /// Resolved through the locator on every access, not cached.
        /// </summary>
        private static HybridWebView PhotoWebView => Locator.TakePhotoViewModel.TakePhotoWebView;

        private static FileResult Picked(byte[] image, string contentType)
        {
            // Written to a random temp file so the FileResult points at real bytes with the given
            // content type.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllBytes(path, image);
            return new FileResult(path, contentType);
        }

        private static PhotoConfirmationPage PickPhoto(byte[] image, string contentType = "image/jpeg")
        {
            LaunchSignedIn();
            // The next picker call hands back this file.
            MediaPicker.NextPick = Picked(image, contentType);
            PhotoWebView.InvokeAction(InvokeCSharpActionNames.SelectExistingPhoto);
            return WaitForScreen<PhotoConfirmationPage>();
        }

        [Fact]
        public void TakenPhotoIsResizedRotatedAndConfirmedWithRetake()
        {
            StartServers();
            LaunchSignedIn();
            PhotoWebView.InvokeAction(InvokeCSharpActionNames.TakePhoto);
            var camera = WaitForScreen<CameraPage>();
            WaitFor(() => Locator.CameraViewModel.PermissionsGranted, "the camera permission");
            // The camera delivers this 1600x1200 frame with a 90 degree rotation: fitted to 1200
            // on its long side and turned a quarter, it becomes the 900x1200 image checked below.
            CameraView.Frame = Image(1600, 1200, Sky);
            CameraView.FrameRotation = 90;

            // The fourth button in declaration order, the one that takes the picture.
            Tap(Find<Button>(camera)[3]);

            var confirmation = WaitForScreen<PhotoConfirmationPage>();
            // The page shows the processed image from a file, so that file is decoded to check its
            // size.
            var shown = SKBitmap.Decode(File.ReadAllBytes(((FileImageSource)confirmation.FindByName<Image>("ConfirmationImage").Source).File));
            Assert.Equal((900, 1200), (shown.Width, shown.Height));
            Tap(ButtonWithText(confirmation, "Retake"));
            WaitForScreen<CameraPage>();
        }

        [Fact]
        public void CameraWithoutPermissionNamesItAndAllowAccessOpensSettings()
        {
            StartServers();
            LaunchSignedIn();
            // Set after launching, because Launch clears the permission answers; the camera page
            // then meets a denial.
            Permissions.Answers[typeof(Permissions.Camera)] = PermissionStatus.Denied;
            PhotoWebView.InvokeAction(InvokeCSharpActionNames.TakePhoto);
            var camera = WaitForScreen<CameraPage>();

            WaitFor(() => Locator.CameraViewModel.PermissionsRequestMessage == "Sending a photo required camera permissions.", "the message");
            Tap(ButtonWithText(camera, "Allow Access"));

            Assert.False(camera.FindByName<CameraView>("CameraView").IsVisible);
            // Allow Access must open the app settings exactly once, with the camera preview left
            // hidden.
            Assert.Equal(1, AppInfo.SettingsOpened);
        }

        [Fact]
        public void LensButtonSwitchesAndCancelReturnsToThePhotoTab()
        {
            StartServers();
            LaunchSignedIn();
            PhotoWebView.InvokeAction(InvokeCSharpActionNames.TakePhoto);
            var camera = WaitForScreen<CameraPage>();
            var cameraView = camera.FindByName<CameraView>("CameraView");
            var buttons = Find<Button>(camera);
            var reloads = 0;
            // Subscribed only once the camera page is up, so only the reload caused by cancelling
            // is counted.
            PhotoWebView.ReloadRequested += (sender, e) => reloads++;

            // The fifth button toggles the lens: the first tap gives Back, the second Front again.
            Tap(buttons[4]);
            Assert.Equal(CameraOptions.Back, cameraView.CameraOptions);
            Tap(buttons[4]);
            Assert.Equal(CameraOptions.Front, cameraView.CameraOptions);
            // The third button cancels, returning to the tabs and reloading the photo web view
            // once.
            Tap(buttons[2]);

            WaitForScreen<CustomTabbedPage>();
            Assert.Equal(1, reloads);
        }

        [Fact]
        public void PickedPhotoIsConfirmedAndReselectOpensThePickerAgain()
        {
            StartServers();
            // A 3000x1000 PNG, fitted to 1200 on its long side, becomes 1200x400.
            var confirmation = PickPhoto(Image(3000, 1000, Sky, SKEncodedImageFormat.Png), "image/png");
            var opened = MediaPicker.Opened;

            // With no next pick, the reopened picker comes back empty, so Reselect ends on the
            // tabs.
            MediaPicker.NextPick = null;
            Tap(ButtonWithText(confirmation, "Reselect"));

            WaitForScreen<CustomTabbedPage>();
            Assert.Equal(opened + 1, MediaPicker.Opened);
            // The confirmation page's file is read after leaving the page, to check the size it
            // held.
            var resized = SKBitmap.Decode(File.ReadAllBytes(((FileImageSource)confirmation.FindByName<Image>("ConfirmationImage").Source).File));
            Assert.Equal((1200, 400), (resized.Width, resized.Height));
        }

        /// <summary>
        /// A picked photo whose stream hands over at most 1000 bytes a read, as a content stream may.
        /// </summary>
        private class PickedInChunks : FileResult
        {
            /// <summary>
            /// Handed to a new stream on each OpenReadAsync, so each open reads from the start.
            /// </summary>
            private readonly byte[] _image;

            public PickedInChunks(byte[] image) : base("picked.png", "image/png")
            {
                _image = image;
            }

            public override Task<Stream> OpenReadAsync()
            {
                return Task.FromResult<Stream>(new ChunkedStream(_image));
            }

            private class ChunkedStream : MemoryStream
            {
                public ChunkedStream(byte[] data) : base(data)
                {
                }

                public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
                {
                    // Caps each read at 1000 bytes, so a reader that takes one read as the whole
                    // stream gets only the start of the picture.
                    return base.ReadAsync(buffer, offset, Math.Min(count, 1000), cancellationToken);
                }
            }
        }

        [Fact]
        public void PhotoPickedInChunksArrivesWhole()
        {
            StartServers();
            LaunchSignedIn();
            // A 1600x1200 PNG, which the 1200 limit turns into 1200x900.
            MediaPicker.NextPick = new PickedInChunks(Image(1600, 1200, Sky, SKEncodedImageFormat.Png));

            PhotoWebView.InvokeAction(InvokeCSharpActionNames.SelectExistingPhoto);

            var confirmation = WaitForScreen<PhotoConfirmationPage>();
            var resized = SKBitmap.Decode(File.ReadAllBytes(((FileImageSource)confirmation.FindByName<Image>("ConfirmationImage").Source).File));
            Assert.Equal((1200, 900), (resized.Width, resized.Height));
            // The bottom-right pixel comes from the last rows of the PNG, so it only matches the
            // sky blue, within 5 either way, when every chunk was read.
            Assert.InRange(resized.GetPixel(1199, 899).Blue, Sky.Blue - 5, Sky.Blue + 5);
        }

        [Fact]
        public void CancelledPickChangesNothing()
        {
            StartServers();
            LaunchSignedIn();
            // The picker opens and returns nothing.
            MediaPicker.NextPick = null;
            var opened = MediaPicker.Opened;

            PhotoWebView.InvokeAction(InvokeCSharpActionNames.SelectExistingPhoto);

            Assert.Equal(opened + 1, MediaPicker.Opened);
            // Nothing navigates, so the tabs stay on screen.
            Assert.IsType<CustomTabbedPage>(Screen);
        }

        [Fact]
        public void ApprovedPhotoLoadsTheConfirmationPageWithItsDocument()
        {
            StartServers();
            var image = Image(800, 600, Sky);
            var confirmation = PickPhoto(image);

            Tap(ButtonWithText(confirmation, "Continue"));

            WaitForScreen<CustomTabbedPage>();
            // The document is the last space-separated field of the servers' evaluation line for
            // this phone.
            var document = ServerSaid("SendPhotoEvaluation 5550100").Single().Split(' ').Last();
            Assert.Contains(WebAppPageRoutes.SendPhotoConfirmation, PhotoWebView.Uri.ToString());
            Assert.Contains($"'{document}'", PhotoWebView.Javascript);
            // The script must carry the type spelled image/jpg, and the servers must have logged a
            // 0.00 moderation score for the 800x600 picture.
            Assert.Contains("'image/jpg'", PhotoWebView.Javascript);
            Assert.Contains(ServerSaid("moderation: 800x600"), l => l.EndsWith("0.00"));
        }

        [Fact]
        public void SkinTonePhotoIsDeniedAndCannotContinue()
        {
            StartServers();
            var confirmation = PickPhoto(Image(800, 600, Skin));
            var continueButton = ButtonWithText(confirmation, "Continue");

            Tap(continueButton);

            WaitFor(() => Locator.PhotoConfirmationViewModel.IsPhotoDenied, "the denial");
            // A denied photo hides Continue and shows the denial label; the label's parent is
            // checked because that is the element whose visibility changes.
            Assert.False(continueButton.IsVisible);
            Assert.Contains(Find<Label>(confirmation), l => l.Text == "This photo has been denied." && ((VisualElement)l.Parent).IsVisible);
            Assert.Contains(WebAppPageRoutes.SendPhotoIndex, PhotoWebView.Uri.ToString());
        }

        [Fact]
        public void PhotoPageActionsSpinCancelAndGoHome()
        {
            StartServers();
            var tabs = LaunchSignedIn();
            // Gives the photo page a confirmed source first, so SendPhoto has one to work with.
            Locator.TakePhotoViewModel.SetSourceConfirmation("AAAA", "image/jpg", 7);
            var photoPage = Find<Views.TabViews.TakePhotoPage>(tabs).Single();

            PhotoWebView.InvokeAction(InvokeCSharpActionNames.SendPhoto);
            // Checked without waiting, so SendPhoto must start the spinner before it returns.
            Assert.True(photoPage.FindByName<ActivityIndicator>("ActivityIndicator").IsRunning);

            // CancelSend must load the send-photo index route and its script.
            PhotoWebView.InvokeAction(InvokeCSharpActionNames.CancelSend);
            Assert.Contains(WebAppPageRoutes.SendPhotoIndex, PhotoWebView.Uri.ToString());
            Assert.Equal(InvokeCSharpActionJavascript.SendPhotoIndexPage, PhotoWebView.Javascript);

            // From the second tab, GoHome must select the first.
            Locator.CustomTabbedViewModel.SelectedIndex = 1;
            PhotoWebView.InvokeAction(InvokeCSharpActionNames.GoHome);
            Assert.Equal(0, Locator.CustomTabbedViewModel.SelectedIndex);
        }
    }
}
