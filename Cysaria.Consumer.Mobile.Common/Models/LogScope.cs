namespace Cysaria.Consumer.Mobile.Common.Models
{
    /// <summary>
    /// The part of the app a runtime log entry comes from; stored by name.
    /// </summary>
    public enum LogScope
    {
        ConsumerWebClient,
        CysariaSsoClient,
        CysariaSsoService,
        TabletApiClient,
        UI,
        AndroidApp,
        Payment,
        Camera,
        Messaging,
        Login,
        PhotoUpload,
        PhotoCaptured,
        VideoVisit,
        Empty
    }
}
