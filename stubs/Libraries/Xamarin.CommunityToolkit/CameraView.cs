// Stand-in for Xamarin.CommunityToolkit's CameraView: no camera here, so the frame the camera
// sees and its rotation are set on CameraView.Frame and CameraView.FrameRotation, and Shutter
// hands them on as the real view hands on a shot.
using System;
using System.IO;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum CameraOptions
    {
        Default,
        Front,
        Back,
        External
    }

    public enum CameraCaptureMode
    {
        Default,
        Photo,
        Video
    }

    public class MediaCapturedEventArgs : EventArgs
    {
        public MediaCapturedEventArgs(ImageSource image, byte[] imageData, double rotation)
        {
            Image = image;
            ImageData = imageData;
            Rotation = rotation;
        }

        public ImageSource Image { get; }
        public byte[] ImageData { get; }
        public double Rotation { get; }
    }

    public class CameraView : View
    {
        public static byte[] Frame { get; set; }
        public static double FrameRotation { get; set; }

        public static readonly BindableProperty CameraOptionsProperty =
            BindableProperty.Create(nameof(CameraOptions), typeof(CameraOptions), typeof(CameraView), CameraOptions.Default);

        public static readonly BindableProperty CaptureModeProperty =
            BindableProperty.Create(nameof(CaptureMode), typeof(CameraCaptureMode), typeof(CameraView), CameraCaptureMode.Default);

        public CameraOptions CameraOptions
        {
            get => (CameraOptions)GetValue(CameraOptionsProperty);
            set => SetValue(CameraOptionsProperty, value);
        }

        public CameraCaptureMode CaptureMode
        {
            get => (CameraCaptureMode)GetValue(CaptureModeProperty);
            set => SetValue(CaptureModeProperty, value);
        }

        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;

#pragma warning disable CS0067 // no camera here comes or goes
        /// <summary>
        /// Never raised here; the toolkit raises it when the camera becomes available or
        /// unavailable.
        /// </summary>
        public event EventHandler<bool> OnAvailable;
#pragma warning restore CS0067

        public void Shutter()
        {
            var frame = Frame;
            Console.WriteLine($"[device] camera shutter: {frame?.Length ?? 0} bytes, rotation {FrameRotation}");
            // Raised synchronously inside Shutter, whereas the toolkit raises it once the platform
            // has taken the shot.
            MediaCaptured?.Invoke(this, new MediaCapturedEventArgs(frame == null ? null : ImageSource.FromStream(() => new MemoryStream(frame)), frame, FrameRotation));
        }
    }
}
