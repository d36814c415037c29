using System;
using System.Collections.Generic;
using System.IO;
using QuaveRen.Client.Core.Data.Models;

namespace QuaveRen.Client.Core.Data.Storage
{
    public interface IPrintJobStorage
    {
        /// <summary>
        /// Carries all stored jobs after every change
        /// </summary>
        event EventHandler<List<PrintJob>> LocalJobsChanged;

        PrintJob StartNewPrintJob(string queue);

        void UpdatePrintJob(PrintJob job, string controlFileName, string user, string hostname, string jobName);

        /// <summary>
        /// Reads exactly length bytes of the input and keeps them as the job's data
        /// </summary>
        void StorePrintJobData(PrintJob job, string dataFileName, int length, Stream input);

        byte[] GetPrintJobData(PrintJob job);

        bool IsPrintJobReadyForTransmit(PrintJob job);

        void AbortPrintJob(PrintJob job);

        void DeletePrintJob(PrintJob job);

        void DeletePrintJobs(PrintJob.States state);

        List<PrintJob> GetAllJobs(PrintJob.States state);

        void SetJobState(PrintJob job, PrintJob.States state);

        void NotifyAboutChangedPrintJobs();
    }
}
