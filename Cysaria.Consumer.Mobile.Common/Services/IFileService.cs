namespace Cysaria.Consumer.Mobile.Common.Services
{
    /// <summary>
    /// Saves and prepares photos before they are confirmed and sent.
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Writes the bytes to a new file in directory and returns its path.
        /// </summary>
        string SaveImage(string directory, byte[] imageData);
        /// <summary>
        /// Scales the image so its longer side is at most maxSize, writes it to filePath and
        /// returns the bytes.
        /// </summary>
        byte[] ResizeImage(string filePath, byte[] imageData, string contentType, int maxSize);
        /// <summary>
        /// Rotates the image at filePath by rotation degrees, mirroring a front-camera image,
        /// writes it back and returns the bytes.
        /// </summary>
        byte[] ApplyRotation(string filePath, bool isFrontCamera, double rotation);
    }
}
