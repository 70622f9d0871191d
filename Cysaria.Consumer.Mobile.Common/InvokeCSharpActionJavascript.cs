/*
 * Holds JavaScript snippets that wire page buttons to invokeCSharpAction calls, each passing one
 * of the action names listed in InvokeCSharpActionNames. Each snippet looks elements up by id, so
 * it only works on a page that carries every id it names.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class InvokeCSharpActionJavascript
    {
        /// <summary>
        /// Needs both signout and try-it-out on the page; getElementById returns null for a missing
        /// id, so addEventListener throws and the snippet's later lines do not run.
        /// </summary>
        public const string HomePage =
            @" 
             document.getElementById('signout').addEventListener('click', (e) => { invokeCSharpAction('SignOut') });
             document.getElementById('try-it-out').addEventListener('click', (e) => { invokeCSharpAction('TryItOut') });";

        /// <summary>
        /// Needs take-photo-button, select-existing-button and go-home-button, bound in that order.
        /// </summary>
        public const string SendPhotoIndexPage =
            @" 
             document.getElementById('take-photo-button').addEventListener('click', (e) => { invokeCSharpAction('TakePhoto') }); 
             document.getElementById('select-existing-button').addEventListener('click', (e) => { invokeCSharpAction('SelectExistingPhoto') });
             document.getElementById('go-home-button').addEventListener('click', (e) => { invokeCSharpAction('GoHome') });";

        /// <summary>
        /// Placeholders {base64}, {contentType} and {CysaRiaUserDocumentId} are replaced before
        /// injection; values land inside single quotes, so they must not contain a quote.
        /// </summary>
        public const string SendPhotoConfirmationPageTemplate =
            @" 
             document.getElementById('Base64Image').value = '{base64}'; 
             document.getElementById('ContentType').value = '{contentType}'; 
             document.getElementById('CysaRiaUserDocumentId').value = '{CysaRiaUserDocumentId}'
             document.getElementById('btnSend').addEventListener('click', (e) => { invokeCSharpAction('SendPhoto') }); 
             document.getElementById('btnCancel').addEventListener('click', (e) => { invokeCSharpAction('CancelSend') }); ";
    }
}
