/*
 * Serves one LPR exchange on an already opened context. Communicate reads a single command
 * message, dispatches on its Type to one handler, and each handler answers through the context
 * with a success or error response. Only the receive-job command does real work. It creates a job
 * in storage and acknowledges it. It then reads subcommands (control file, data file, abort) one
 * at a time and acknowledges each until storage reports the job ready for transmission. All
 * handlers share the context and the storage, and the context is the only resource this class
 * disposes.
 */
using System;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Data.Storage;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon
{
    public class LprClient : IDisposable
    {
        private static Logger Logger = LoggerManager.For<LprClient>();
        
        private readonly LprContext _context;
        private readonly IPrintJobStorage _storage;

        public LprClient(LprContext context, IPrintJobStorage storage)
        {
            _context = context;
            _storage = storage;
        }
        
        /// <summary>
        /// Handles exactly one command per call. Each branch casts with as, so the Type must agree
        /// with the concrete message class; a mismatch would hand null to the handler. A type
        /// matched by no branch throws, and no response is sent for it.
        /// </summary>
        public void Communicate()
        {
            Logger.Info("Start of LPR communication...");
            LprCommandMessage message = _context.ReadLprCommandMessage();
            Logger.Info("Received LPR command: " + message);
            if (message.Type == LprCommandMessageType.PrintWaitingJobs)
            {
                HandlePrintWaitingJobsMessage(message as LprCommandPrintWaitingJobsMessage);
                return;
            }
            
            if (message.Type == LprCommandMessageType.ReceivePrinterJob)
            {
                HandleReceivePrinterJobMessage(message as LprCommandReceivePrinterJobMessage);
                return;
            }
            
            if (message.Type == LprCommandMessageType.RemoveJobs)
            {
                HandleRemoveJobsMessage(message as LprCommandRemoveJobsMessage);
                return;
            }
            
            if (message.Type == LprCommandMessageType.SendLongQueueState)
            {
                HandleSendLongQueueStateMessage(message as LprCommandSendLongQueueStateMessage);
                return;
            }
            
            if (message.Type == LprCommandMessageType.SendShortQueueState)
            {
                HandleSendShortQueueStateMessage(message as LprCommandSendShortQueueStateMessage);
                return;
            }

            throw new QuaveRenClientLprException("Received unknown LPR command message of type: " + message);
        }

        /// <summary>
        /// Acknowledges the print-waiting-jobs command without touching storage. If sending the
        /// success response throws, an error response is attempted instead, and a failure there
        /// propagates.
        /// </summary>
        private void HandlePrintWaitingJobsMessage(LprCommandPrintWaitingJobsMessage message)
        {
            Logger.Info("Sending LPR printjobs for queue: {0} to server", message.Queue);
            try
            {
                _context.SendSuccessResponse();
            }
            catch (Exception e)
            {
                Logger.Error("Could not mark print jobs for transmission, reason: " +  e.Message);
                _context.SendErrorResponse();
            }
        }
        
        /// <summary>
        /// The job is created before the success response, so the sender only starts streaming
        /// subcommands once storage holds the job. The loop runs at least once, and every pass
        /// consumes exactly one receive subcommand.
        /// </summary>
        private void HandleReceivePrinterJobMessage(LprCommandReceivePrinterJobMessage message)
        {
            Logger.Info("Received printer job message request for queue: {0}", message.Queue);
            PrintJob job = _storage.StartNewPrintJob(message.Queue);
            Logger.Info("New LPR job created in state: {0}", job.State);
            _context.SendSuccessResponse();
            do {
                HandleReceiveMessagesForPendingJob(job);
            } while (!_storage.IsPrintJobReadyForTransmit(job));
        }

        /// <summary>
        /// Removing jobs and both queue-state queries are answered with an error response only; the
        /// message contents are ignored.
        /// </summary>
        private void HandleRemoveJobsMessage(LprCommandRemoveJobsMessage message)
        {
            Logger.Warning("LprCommandRemoveJobsMessage is currently not supported. Will report error back to client...");
            _context.SendErrorResponse();
        }
        
        private void HandleSendLongQueueStateMessage(LprCommandSendLongQueueStateMessage message)
        {
            Logger.Warning("LprCommandSendLongQueueStateMessage is currently not supported. Will report error back to client...");
            _context.SendErrorResponse();
        }
        
        private void HandleSendShortQueueStateMessage(LprCommandSendShortQueueStateMessage message)
        {
            Logger.Warning("LprCommandSendShortQueueStateMessage is currently not supported. Will report error back to client...");
            _context.SendErrorResponse();
        }
        
        /// <summary>
        /// Reads one receive subcommand and ends with a success response unless it throws. Control
        /// and data files get an end-of-message check on the context before that response; an abort
        /// goes straight to the response.
        /// </summary>
        private void HandleReceiveMessagesForPendingJob(PrintJob job)
        {
            LprReceiveMessage message = _context.ReadLprReceiveMessage();
            if (message.Type == LprReceiveMessageType.AbortJob)
            {
                Logger.Info("Received abort job command. Will abort job now...");
                _storage.AbortPrintJob(job);
            } else if (message.Type == LprReceiveMessageType.ReceiveControlFile)
            {
                Logger.Info("Received control file, will update job infos now...");
                LprReceiveControlFileMessage controlFile = message as LprReceiveControlFileMessage;
                _storage.UpdatePrintJob(job, controlFile.ControlFileName, controlFile.User, controlFile.Hostname, controlFile.JobName);
                _context.ValidateEndOfReceiveMessage();
            } else if (message.Type == LprReceiveMessageType.ReceiveDataFile)
            {
                Logger.Info("Received data file, will store job data now...");
                LprReceiveDataFileMessage data = message as LprReceiveDataFileMessage;
                // Storage receives the payload only through the callback the context invokes with
                // the input, together with the announced data file name and length.
                _context.OnInput(input => {
                    _storage.StorePrintJobData(job, data.DataFileName, data.DataFileLength, input);
                });
                _context.ValidateEndOfReceiveMessage();
            }
            else
            {
                // An unrecognised subcommand ends the receive loop and Communicate with this
                // exception; no acknowledgement is sent.
                throw new QuaveRenClientLprException("Unknown LPR receive message: " + message);   
            }
            _context.SendSuccessResponse();
        }

        /// <summary>
        /// Disposes only the context; the storage passed to the constructor is not disposed here.
        /// </summary>
        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
