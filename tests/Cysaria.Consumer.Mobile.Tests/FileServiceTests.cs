/*
 * Tests FileService's photo steps directly on files in a temporary folder. Each result is decoded
 * with SkiaSharp and checked twice, once in the returned bytes and once in the file the service
 * rewrote.
 */
using System.IO;
using Cysaria.Consumer.Mobile.Service;
using SkiaSharp;
using Xunit;

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// The rules the photo jobs rest on: resizing and rotating a saved photo.
    /// </summary>
    public class FileServiceTests
    {
        private readonly FileService _fileService = new FileService();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random folder.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private static SKBitmap Decode(byte[] data) => SKBitmap.Decode(data);

        /// <summary>
        /// With a 1200 limit on the long side: 2400x1600 scales by 0.5 to 1200x800, 1000x3000 by
        /// 0.4 to 400x1200, and 300x200 is already inside the limit and stays as it is.
        /// </summary>
        [Theory]
        [InlineData(2400, 1600, 1200, 800)]
        [InlineData(1000, 3000, 400, 1200)]
        [InlineData(300, 200, 300, 200)]
        public void ResizeKeepsTheAspectRatioAndNeverScalesUp(int width, int height, int expectedWidth, int expectedHeight)
        {
            var image = PhotoTests.Image(width, height, SKColors.Teal);
            var path = _fileService.SaveImage(_directory, image);

            var resized = Decode(_fileService.ResizeImage(path, image, "image/jpeg", 1200));

            Assert.Equal((expectedWidth, expectedHeight), (resized.Width, resized.Height));
            // The saved file at path must hold the resized image too.
            Assert.Equal((expectedWidth, expectedHeight), (Decode(File.ReadAllBytes(path)).Width, Decode(File.ReadAllBytes(path)).Height));
        }

        [Theory]
        [InlineData("image/png", SKEncodedImageFormat.Png)]
        [InlineData("image/jpeg", SKEncodedImageFormat.Jpeg)]
        public void ResizeEncodesInTheContentType(string contentType, SKEncodedImageFormat format)
        {
            // The source is PNG in both cases, so a JPEG result shows the output follows the
            // content type and not the input format.
            var image = PhotoTests.Image(100, 100, SKColors.Teal, SKEncodedImageFormat.Png);
            var path = _fileService.SaveImage(_directory, image);

            using var codec = SKCodec.Create(new MemoryStream(_fileService.ResizeImage(path, image, contentType, 1200)));

            Assert.Equal(format, codec.EncodedFormat);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void RotationTurnsClockwiseAndMirrorsTheFrontCamera(bool isFrontCamera, bool leftSideOnTop)
        {
            // A 200x100 image whose left half is red and right half blue.
            using var bitmap = new SKBitmap(200, 100);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Blue);
                canvas.DrawRect(0, 0, 100, 100, new SKPaint { Color = SKColors.Red });
            }
            var path = Path.Combine(_directory, "photo.png");
            Directory.CreateDirectory(_directory);
            File.WriteAllBytes(path, SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray());

            var rotated = Decode(_fileService.ApplyRotation(path, isFrontCamera, 90));

            // A quarter turn clockwise brings the left edge to the top, giving 100x200 with red
            // above; for the front camera the image is also mirrored, so blue ends up on top.
            Assert.Equal((100, 200), (rotated.Width, rotated.Height));
            Assert.Equal(leftSideOnTop ? SKColors.Red : SKColors.Blue, rotated.GetPixel(50, 20));
            Assert.Equal(leftSideOnTop ? SKColors.Blue : SKColors.Red, rotated.GetPixel(50, 180));
            Assert.Equal((100, 200), (Decode(File.ReadAllBytes(path)).Width, Decode(File.ReadAllBytes(path)).Height));
        }
    }
}
