/*
 * Holds image resource names. The svg entries are bare file names, while the png entries get the
 * images namespace as a prefix, forming embedded-resource names.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class ResourcePaths
    {
        /// <summary>
        /// Concatenated at compile time, e.g. CameraIcon becomes
        /// Cysaria.Consumer.Mobile.Images.camera-icon.png.
        /// </summary>
        const string ImagesPath = "Cysaria.Consumer.Mobile.Images";
        public const string CysaRiaLogoSvg = "cysaria-logo.svg";
        public const string BackIconSvg = "back-icon.svg";
        public const string BackIconLightSvg = "back-icon-light.svg";
        public const string BlueCameraIconSvg = "blue-camera-icon.svg";
        public const string ReloadIconSvg = "reload-icon.svg";
        public const string CysaRiaLogo = ImagesPath + ".cysaria-logo.png";
        public const string HomeIcon = ImagesPath + ".home-icon.png";
        public const string CameraIcon = ImagesPath + ".camera-icon.png";
        public const string MessageIcon = ImagesPath + ".message-icon.png";
        public const string VideoIcon = ImagesPath + ".video-icon.png";
    }
}
