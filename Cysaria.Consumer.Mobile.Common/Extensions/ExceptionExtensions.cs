/*
 * Formats an exception for logs as its message followed by its full ToString output, set between
 * dashed separator lines.
 */
using System;

namespace Cysaria.Consumer.Mobile.Common.Extensions
{
    public static class ExceptionExtensions
    {
        public static string LogMessage(this Exception ex)
        {
            return $"{ex.Message} \n --------- \n {ex} \n ---------";
        }
    }
}
