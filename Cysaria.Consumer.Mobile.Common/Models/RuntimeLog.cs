/*
 * One log entry, stored locally by Logger and uploaded in batches by ConsumerWebService.
 */
using System;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class RuntimeLog
    {
        public DateTime LogDate { get; set; }
        public string LogOrigin { get; set; }
        public string LogLevel { get; set; }
        public string LogScope { get; set; }
        public string LogMessage { get; set; }
    }
}
