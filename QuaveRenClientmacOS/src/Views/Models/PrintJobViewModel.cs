using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppKit;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;
using Foundation;

namespace QuaveRen.Client.macOS.Views.Models
{
    /// <summary>
    /// Print job view model for macOS UI (derived from NSObject)
    /// </summary>
    [Register("PrintJobViewModel")]
    public class PrintJobViewModel : NSObject
    {
        /// <summary>
        /// JobSource tells which type JobObject holds: ClientJobInfo for Remote and PrintJob for
        /// Local, as set by the two factory methods.
        /// </summary>
        public enum Sources
        {
            Local,
            Remote
        }
        
        /// <summary>
        /// Initial job object
        /// </summary>
        public object JobObject { get; }
        
        /// <summary>
        /// Job source
        /// </summary>
        public Sources JobSource { get; }
        
        /// <summary>
        /// Job icon
        /// </summary>
        [Export("JobIcon")]
        public NSImage JobIcon { get; }
        
        /// <summary>
        /// Job name
        /// </summary>
        [Export("JobName")]
        public string JobName { get; }
        
        /// <summary>
        /// Job description
        /// </summary>
        [Export("JobDescription")]
        public string JobDescription { get; }
        
        /// <summary>
        /// Create instance of print job view model
        /// </summary>
        /// <param name="job"></param>
        /// <param name="source"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="icon"></param>
        private PrintJobViewModel(
            object job, 
            Sources source, 
            string name, 
            string description, 
            NSImage icon)
        {
            // The original job object is kept so that handlers can cast it back, using JobSource
            // to pick the type.
            JobObject = job;
            JobSource = source;
            JobName = name;
            JobDescription = description;
            JobIcon = icon;
        }

        /// <summary>
        /// Create view model by remote job
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static PrintJobViewModel ByRemoteJob(ClientJobInfo info)
        {
            var name = info.DocumentName;
            var descriptionBuilder = new StringBuilder();
            // With Color, unprinted and 3 pages the text reads "Color Unprinted 3 pages". A count
            // of 1 or less, including 0, takes the singular "page".
            descriptionBuilder.Append(info.Color ? "Color " : "Black/White ");
            descriptionBuilder.Append(info.Printed ? "Printed " : "Unprinted ");
            descriptionBuilder
                .Append(info.PageCount)
                .Append(" ").Append(info.PageCount > 1 ? "pages" : "page");
            
            var description = descriptionBuilder.ToString();
            // The remote icon depends only on the Printed flag, not on the page count or color.
            var icon = NSImage.ImageNamed(info.Printed ? "Success" : "NotPrinted");
            
            return new PrintJobViewModel(info, Sources.Remote, name, description, icon);
        }
        
        /// <summary>
        /// Create view model by local job
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public static PrintJobViewModel ByLocalJob(PrintJob job)
        {
            // The file name is shown when the job name is null or empty.
            var name = string.IsNullOrEmpty(job.JobName) ? job.FileName : job.JobName;
            var description = $"Queue: {job.QueueName}, State: {job.State}";
            var icon = GetIconByJobState(job.State);
            
            return new PrintJobViewModel(job, Sources.Local, name, description, icon);
        }

        /// <summary>
        /// Get icon by job state
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private static NSImage GetIconByJobState(PrintJob.States state)
        {
            // Initiated, Error, Uploading and Accepted have their own icons. Every other state
            // falls through to InProgress.
            switch (state)
            {
                case PrintJob.States.Initiated:
                    return NSImage.ImageNamed("LocalyStored");
                    case PrintJob.States.Error:
                    return NSImage.ImageNamed("Warning");
                case PrintJob.States.Uploading:
                case PrintJob.States.Accepted:
                    return NSImage.ImageNamed("Uploading");
            }

            return NSImage.ImageNamed("InProgress");
        }
    }
}
