/*
 * Adapts either a remote job record or a local print job into one Cocoa row object whose name,
 * description and icon are exported for AppKit bindings. Each of the two factory methods builds
 * the display text and picks an icon, then hands everything to the private constructor. The
 * constructor keeps the source object and a Local or Remote tag, so callers can cast JobObject
 * back to its real type.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;

namespace QuaveRen.Client.macOS.Views.Models
{
    /// <summary>
    /// Register makes the class known to the Objective-C runtime under this name, so the exported
    /// properties can be read through key-value bindings.
    /// </summary>
    [Register("PrintJobViewModel")]
    public class PrintJobViewModel : NSObject
    {
        public enum Sources
        {
            Local,
            Remote
        }
        
        public Object JobObject { get; }
        
        public Sources JobSource { get; }
        
        [Export("JobIcon")]
        public NSImage JobIcon { get; }

        [Export("JobName")]
        public string JobName { get; }

        [Export("JobDescription")]
        public string JobDescription { get; }
        
        private PrintJobViewModel(Object job, Sources source, string name, string description, NSImage icon)
        {
            JobObject = job;
            JobSource = source;
            JobName = name;
            JobDescription = description;
            JobIcon = icon;
        }

        public static PrintJobViewModel ByRemoteJob(ClientJobInfo info)
        {
            var name = info.DocumentName;

            var description = new System.Text.StringBuilder();
            description.Append(info.Color ? "Color " : "Black/White ");
            description.Append(info.Printed ? "Printed " : "Unprinted ");
            // For a color, printed job of 3 pages the text is "Color Printed 3 pages". PageCount 1
            // and PageCount 0 both give "page", since only counts above 1 are plural.
            description.Append($"{info.PageCount} {(info.PageCount > 1 ? "pages" : "page")}");

            var icon = NSImage.ImageNamed(info.Printed ? "Success" : "NotPrinted");
            
            return new PrintJobViewModel(info, Sources.Remote, name, description.ToString(), icon);
        }
        
        public static PrintJobViewModel ByLocalJob(PrintJob job)
        {
            var name = string.IsNullOrEmpty(job.JobName) ? job.FileName : job.JobName;

            var description = $"Queue: {job.QueueName}, State: {job.State}";

            var icon = GetIconByJobState(job.State);
            
            return new PrintJobViewModel(job, Sources.Local, name, description, icon);
        }
        
        private static NSImage GetIconByJobState(PrintJob.States state)
        {
            // Stored, Failed, Uploading and Scheduled have dedicated image names, and every other
            // state shows the "InProgress" image.
            switch (state)
            {
                case PrintJob.States.Stored:
                    return NSImage.ImageNamed("LocalyStored");
                case PrintJob.States.Failed:
                    return NSImage.ImageNamed("Warning");
                case PrintJob.States.Uploading:
                case PrintJob.States.Scheduled:
                    return NSImage.ImageNamed("Uploading");
                default:
                    return NSImage.ImageNamed("InProgress");
            }
        }
    }
}
