/*
 * Holds the document id returned after a photo evaluation; it is zero offline.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{

    public class PhotoEvaluationResponse
    {
        public long CysaRiaUserDocumentId { get; set; }
    }
}
