/*
 * The payload FatalExceptionService posts to and reads back from the exceptions route; details
 * travel as plain strings, and OccuredOn may be null.
 */
using System;

namespace ZalmeVan.WebConnector.Models
{
    public class FatalException
    {
        public int Id { get; set; }
        public string FirmwareVersion { get; set; }
        public string Message { get; set; }
        public string BaseException { get; set; }
        public string StackTrace { get; set; }
        public DateTime? OccuredOn { get; set; }
        public string ConfiguratorVersion { get; set; }
    }
}
