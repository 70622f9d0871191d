namespace Cysaria.Consumer.Mobile.Common.Models
{
    /// <summary>
    /// Severity of a runtime log entry; stored by name.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Trace,
        Info,
        Information,
        Warning,
        Error
    }
}
