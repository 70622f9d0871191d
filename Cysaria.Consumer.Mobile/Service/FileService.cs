/*
 * Handles photo files with SkiaSharp. It saves raw bytes under a random name and scales down or
 * turns images, and each of those two rewrites the file and returns the encoded bytes. Resizing
 * and rotating share one encoder, Write, which applies GeneralSettings.PhotoQuality and produces
 * only PNG or JPEG. The assembly attribute registers it with DependencyService for the shared
 * IFileService.
 */
using System;
using System.IO;
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Service;
using SkiaSharp;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileService))]
namespace Cysaria.Consumer.Mobile.Service
{
    /// <summary>
    /// Saves, resizes and rotates photos with SkiaSharp.
    /// </summary>
    public class FileService : IFileService
    {
        public string SaveImage(string directory, byte[] imageData)
        {
            // Creates the folder when it is missing; an existing folder is left as it is.
            Directory.CreateDirectory(directory);
            // The N format gives 32 hex digits without dashes, a fresh name for each save; the
            // .img extension does not reflect the image format.
            var filePath = Path.Combine(directory, $"{Guid.NewGuid():N}.img");
            File.WriteAllBytes(filePath, imageData);
            return filePath;
        }

        /// <summary>
        /// Never scales up; keeps the aspect ratio. PNG stays PNG, anything else is JPEG.
        /// </summary>
        public byte[] ResizeImage(string filePath, byte[] imageData, string contentType, int maxSize)
        {
            using var original = SKBitmap.Decode(imageData);
            // Example: 4000×3000 with maxSize 1000 gives a scale of 0.25 and a 1000×750 result;
            // 800×600 gives 1.25, which is capped at 1.0, so the size stays the same.
            var scale = Math.Min(1.0, (double)maxSize / Math.Max(original.Width, original.Height));
            var info = new SKImageInfo((int)Math.Round(original.Width * scale), (int)Math.Round(original.Height * scale));
            using var resized = original.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
            var format = ContentTypes.ToEquivalent(contentType) == ContentTypes.png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
            return Write(filePath, resized, format);
        }

        /// <summary>
        /// Turns the image clockwise by rotation degrees; a front-camera image is mirrored too, as
        /// the lens sees it the other way round.
        /// </summary>
        public byte[] ApplyRotation(string filePath, bool isFrontCamera, double rotation)
        {
            // The codec is kept open so that the source's encoded format can be read when writing
            // at the end.
            using var codec = SKCodec.Create(filePath);
            using var original = SKBitmap.Decode(codec);
            // Rounds to whole quarter turns and wraps them into 0 to 3, negatives included: -90
            // gives -1, then (-1 + 4) % 4 = 3; 450 gives 5 % 4 = 1.
            var quarterTurns = ((int)Math.Round(rotation / 90) % 4 + 4) % 4;
            var sideways = quarterTurns % 2 == 1;
            // A quarter or three-quarter turn swaps the sides, so a 4000×3000 photo becomes
            // 3000×4000.
            using var rotated = new SKBitmap(sideways ? original.Height : original.Width, sideways ? original.Width : original.Height);
            using (var canvas = new SKCanvas(rotated))
            {
                // Moves the origin to the centre of the new bitmap, so that turning about it and
                // then drawing the source centred on the origin keeps the image filling the
                // canvas.
                canvas.Translate(rotated.Width / 2f, rotated.Height / 2f);
                canvas.RotateDegrees(quarterTurns * 90);
                if (isFrontCamera)
                {
                    // Comes after the rotation in the canvas matrix, so the image is flipped left
                    // to right in its own axes before it is turned.
                    canvas.Scale(-1, 1);
                }
                canvas.DrawBitmap(original, -original.Width / 2f, -original.Height / 2f);
            }
            // Decides the format by the file's actual encoding, not by a content type string as
            // ResizeImage does.
            return Write(filePath, rotated, codec.EncodedFormat == SKEncodedImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg);
        }

        private static byte[] Write(string filePath, SKBitmap bitmap, SKEncodedImageFormat format)
        {
            using var image = SKImage.FromBitmap(bitmap);
            using var data = image.Encode(format, GeneralSettings.PhotoQuality);
            // The same bytes overwrite filePath and are returned to the caller.
            var bytes = data.ToArray();
            File.WriteAllBytes(filePath, bytes);
            return bytes;
        }
    }
}
