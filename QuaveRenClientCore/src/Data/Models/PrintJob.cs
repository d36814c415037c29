using System;

namespace QuaveRen.Client.Core.Data.Models
{
    /// <summary>
    /// A print job received over LPR
    /// </summary>
    public class PrintJob
    {
        public enum States
        {
            /// <summary>
            /// Receiving; control file or data still missing
            /// </summary>
            Initiated,

            /// <summary>
            /// Completely received, waiting to be sent
            /// </summary>
            Added,
            Uploading,
            Accepted,
            Done,
            Error,
            AuthenticationPending
        }

        public int Id { get; set; }

        public string QueueName { get; set; }

        public string ControlFileName { get; set; }

        public string User { get; set; }

        public string HostName { get; set; }

        public string JobName { get; set; }

        /// <summary>
        /// The name of the data file
        /// </summary>
        public string FileName { get; set; }

        public long FileSize { get; set; }

        public States State { get; set; }

        public DateTime Received { get; set; }
    }
}
