/*
 * Names three image MIME types and normalizes a content type string.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class ContentTypes
    {
        public const string jpeg = "image/jpeg";
        public const string jpg = "image/jpg";
        public const string png = "image/png";

        /// <summary>
        /// Maps both jpeg spellings to image/jpg, and returns png or any other value, including
        /// null, unchanged.
        /// </summary>
        public static string ToEquivalent(string ContentType)
        {
            return ContentType switch
            {
                jpeg => jpg,
                jpg => jpg,
                png => png,
                _ => ContentType,
            };
        }
    }
}
