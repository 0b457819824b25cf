using System;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    /// <summary>
    /// Logged error with its processing status and source.
    /// </summary>
    public class Error : ModelBase
    {
        public string Type { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public DateTime TimeStamp { get; set; }

        public ErrorStatus Status { get; set; }

        public ErrorSource.Source Source { get; set; }

        public bool ProcessAutoEmail { get; set; }
        public string MobileVersion { get; set; }

        /// <summary>
        /// Values are stored as integers, so existing numbers must stay fixed.
        /// </summary>
        public enum ErrorStatus
        {
            Unprocessed = 0,
            Read = 1,
            EmailSent = 2,
            // The automatic email was tried: Emailed is EmailSent under the name the error wrapper
            // uses, NotEmailed (a failed attempt) shows as NoAction.
            Emailed = EmailSent,
            NotEmailed = Read,
            // The names the error log list shows: a new error is Pending, a read one NoAction.
            Pending = Unprocessed,
            NoAction = Read,
            Sent = EmailSent,
        }
    }
}
