/*
 * Stores print jobs as LiteDB documents and their data as LiteDB files, and moves each job through
 * its states. StartNewPrintJob creates a job as Initiated. The control-file fields and the data
 * then arrive in either order, and the job becomes Added once both are there. Later it is set to
 * other states or deleted. Every database access holds _mutex, and LocalJobsChanged is raised
 * afterwards with a fresh list of all jobs ordered by Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Data.Storage.Internals;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Binary;

namespace QuaveRen.Client.Core.Data.Storage
{
    /// <summary>
    /// Print jobs in LiteDB; their data lives in LiteDB's file storage.
    /// </summary>
    public class PrintJobStorage : IPrintJobStorage
    {
        private static readonly Logger Logger = LoggerManager.For<PrintJobStorage>();

        /// <summary>
        /// Serializes every use of the job collection and the file storage among the threads that
        /// share this instance.
        /// </summary>
        private readonly object _mutex = new object();
        private readonly LiteDatabase _database;

        public event EventHandler<List<PrintJob>> LocalJobsChanged;

        public static PrintJobStorage PersistentStorage()
        {
            return new PrintJobStorage(Database.Shared);
        }

        private PrintJobStorage(LiteDatabase database)
        {
            _database = database;
        }

        private ILiteCollection<PrintJob> Jobs => _database.GetCollection<PrintJob>("printjobs");

        private static string DataId(PrintJob job)
        {
            return "printjob-" + job.Id;
        }

        public PrintJob StartNewPrintJob(string queue)
        {
            var job = new PrintJob
            {
                QueueName = queue,
                State = PrintJob.States.Initiated,
                Received = DateTime.Now
            };
            lock (_mutex)
            {
                // Insert must come before any other use of the job: DataId, Update and FindById
                // all rely on the Id it stores.
                Jobs.Insert(job);
            }
            NotifyAboutChangedPrintJobs();
            return job;
        }

        public void UpdatePrintJob(PrintJob job, string controlFileName, string user, string hostname, string jobName)
        {
            // The caller's job object is changed in place, so the caller sees the new fields too.
            lock (_mutex)
            {
                job.ControlFileName = controlFileName;
                job.User = user;
                job.HostName = hostname;
                job.JobName = jobName;
                SaveReceivedJob(job);
            }
            NotifyAboutChangedPrintJobs();
        }

        public void StorePrintJobData(PrintJob job, string dataFileName, int length, Stream input)
        {
            // Only the announced length is read: the LPR stream goes on after the data.
            var data = new BinaryStream(input, Endianness.BigEndian).ReadBytes(length);
            // The bytes are read before the lock is taken, so a slow transfer does not block other
            // storage calls; the data of job 7 is stored under the id printjob-7.
            lock (_mutex)
            {
                _database.FileStorage.Upload(DataId(job), dataFileName, new MemoryStream(data));
                job.FileName = dataFileName;
                job.FileSize = length;
                SaveReceivedJob(job);
            }
            NotifyAboutChangedPrintJobs();
        }

        /// <summary>
        /// Callers already hold _mutex. Example: if the control file comes first, FileName is still
        /// null and the job stays Initiated; when the data arrives FileName is set and the job
        /// turns Added.
        /// </summary>
        private void SaveReceivedJob(PrintJob job)
        {
            // Control file and data may come in either order; with both the job is complete.
            if (job.ControlFileName != null && job.FileName != null)
            {
                job.State = PrintJob.States.Added;
                Logger.Info("Print job {0} received completely", job.Id);
            }
            // Update replaces the stored document with the whole object and stores nothing if the
            // job was deleted in the meantime.
            Jobs.Update(job);
        }

        public byte[] GetPrintJobData(PrintJob job)
        {
            using (var output = new MemoryStream())
            {
                lock (_mutex)
                {
                    _database.FileStorage.Download(DataId(job), output);
                }
                return output.ToArray();
            }
        }

        public bool IsPrintJobReadyForTransmit(PrintJob job)
        {
            lock (_mutex)
            {
                // An aborted job is gone, which ends its transmission too.
                var stored = Jobs.FindById(job.Id);
                return stored == null || stored.State == PrintJob.States.Added;
            }
        }

        public void AbortPrintJob(PrintJob job)
        {
            Logger.Info("Aborting print job {0}", job.Id);
            DeletePrintJob(job);
        }

        public void DeletePrintJob(PrintJob job)
        {
            lock (_mutex)
            {
                Delete(job);
            }
            NotifyAboutChangedPrintJobs();
        }

        public void DeletePrintJobs(PrintJob.States state)
        {
            lock (_mutex)
            {
                // GetAllJobs takes _mutex again; C# locks are reentrant on the same thread, so
                // this does not deadlock.
                foreach (var job in GetAllJobs(state))
                {
                    Delete(job);
                }
            }
            NotifyAboutChangedPrintJobs();
        }

        private void Delete(PrintJob job)
        {
            // Removes both the data file and the document; callers hold _mutex.
            _database.FileStorage.Delete(DataId(job));
            Jobs.Delete(job.Id);
        }

        public List<PrintJob> GetAllJobs(PrintJob.States state)
        {
            lock (_mutex)
            {
                return FindAll().Where(j => j.State == state).ToList();
            }
        }

        private List<PrintJob> FindAll()
        {
            // Ordering by Id gives every listing and every LocalJobsChanged the same order.
            return Jobs.FindAll().OrderBy(j => j.Id).ToList();
        }

        public void SetJobState(PrintJob job, PrintJob.States state)
        {
            lock (_mutex)
            {
                job.State = state;
                // Like SaveReceivedJob, this writes every field of the passed object, not just
                // State.
                Jobs.Update(job);
            }
            NotifyAboutChangedPrintJobs();
        }

        public void NotifyAboutChangedPrintJobs()
        {
            List<PrintJob> jobs;
            lock (_mutex)
            {
                jobs = FindAll();
            }
            // Raised outside the lock, so handlers may call back into the storage.
            LocalJobsChanged?.Invoke(this, jobs);
        }
    }
}
