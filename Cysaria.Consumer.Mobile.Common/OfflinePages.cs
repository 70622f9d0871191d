/*
 * Holds static HTML pages, one per app screen, each with a heading and a short label. Some pages
 * also carry buttons and hidden form fields. Their ids match ids that the
 * InvokeCSharpActionJavascript snippets look up, so those scripts can bind to these pages as well.
 * The markup uses single quotes, so it can sit inside verbatim C# strings without escaping.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class OfflinePages
    {
        /// <summary>
        /// Provides the signout button id that the home-page script binds.
        /// </summary>
        public const string HomePage =
            @"
            <html><body>
            <h1>CysaRia Connect</h1>
            <p>Home</p>
            <button id='signout'>Sign out</button>
            </body></html> ";

        public const string FaqPage =
            @"
            <html><body>
            <h1>CysaRia</h1>
            <p>FAQ</p>
            </body></html> ";

        public const string InteleMessagePage =
            @"
            <html><body>
            <h1>CysaRia Connect</h1>
            <p>inteleMessage</p>
            </body></html> ";

        /// <summary>
        /// Provides the take-photo and select-existing button ids that the send-photo script binds.
        /// </summary>
        public const string SendPhotoIndexPage =
            @"
            <html><body>
            <h1>CysaRia Connect</h1>
            <p>Send Photo</p>
            <button id='take-photo-button'>Take Photo</button>
            <button id='select-existing-button'>Select Existing</button>
            </body></html> ";

        /// <summary>
        /// The confirmation-page script fills Base64Image and ContentType; the buttons sit outside
        /// the form, so clicking them does not submit it and only fires the script's handlers.
        /// </summary>
        public const string SendPhotoConfirmationPage =
            @"
            <html><body>
            <h1>CysaRia Connect</h1>
            <p>Select Contact to receive photo</p>
            <form id='sendPhotoForm' enctype='multipart/form-data' method='post'>
                <input id='RecipientId' name='RecipientId' type='hidden' />
                <input id='Base64Image' name='Base64Image' type='hidden' />
                <input id='ContentType' name='ContentType' type='hidden' />   
            </form>
            <button id='btnSend'>Send</button>
            <button id='btnCancel'>Cancel</button>
            </body></html> ";

        public const string SignupPage =
            @"
            <html><body>
            <h1>CysaRia</h1>
            <p>Sign Up</p>
            </body></html> ";

        public const string InteleVisitSchedulerPage =
            @"
            <html><body>
            <h1>Video Visitation</h1>
            <p>Offline Page</p>
            </body></html> ";

        public const string WebVisitPage =
            @"
            <html><body>
            <h1>Web Visit</h1>
            <p>Offline Page</p>
            </body></html> ";
    }
}
