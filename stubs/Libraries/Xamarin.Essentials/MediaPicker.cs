// Stand-in for Xamarin.Essentials.MediaPicker: the photo the user picks is set on
// MediaPicker.NextPick (null: the user cancels); a test may hand its own stream.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }
        public string ContentType { get; }

        public virtual Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public static class MediaPicker
    {
        public static FileResult NextPick { get; set; }

        /// <summary>
        /// How often the app opened the picker.
        /// </summary>
        public static int Opened { get; set; }

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            Opened++;
            Console.WriteLine($"[device] photo picker opened: {options?.Title}; picked {NextPick?.FullPath ?? "nothing"}");
            return Task.FromResult(NextPick);
        }
    }
}
