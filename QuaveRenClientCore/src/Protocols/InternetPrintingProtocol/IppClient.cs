/*
 * Turns a stored print job into an IPP Print-Job request, posts it through the IIppHttpClient, and
 * sets the job's state in IPrintJobStorage from the outcome. SendPrintJob marks the job Uploading
 * and calls Send. Send encodes the request, posts it, and maps the HTTP and IPP status to an
 * IppClientResult. SendPrintJob then sets Accepted, Added or Error. Encode writes the request
 * header and the operation attributes, then appends the job data read back from storage.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Data.Storage;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;
using QuaveRen.Client.Core.Runtime.Binary;

namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol
{
    /// <summary>
    /// Sends stored print jobs as IPP/1.1 Print-Job requests (RFC 8010, 8011)
    /// </summary>
    public class IppClient
    {
        private static readonly Logger Logger = LoggerManager.For<IppClient>();

        /// <summary>
        /// IPP operation id and attribute tags, written as they are into the request by Encode and
        /// WriteAttribute.
        /// </summary>
        private const short PrintJobOperation = 0x0002;
        private const byte OperationAttributesTag = 0x01;
        private const byte EndOfAttributesTag = 0x03;
        private const byte UriTag = 0x45;
        private const byte NameWithoutLanguageTag = 0x42;
        private const byte CharsetTag = 0x47;
        private const byte NaturalLanguageTag = 0x48;
        private const byte MimeMediaTypeTag = 0x49;

        /// <summary>
        /// Static, so request ids rise across all IppClient instances; Interlocked keeps them
        /// distinct when several jobs are sent at once, and the first id is 1.
        /// </summary>
        private static int _requestId;

        private readonly IIppHttpClient _client;
        private readonly IPrintJobStorage _storage;

        public IppClient(IIppHttpClient client, IPrintJobStorage storage)
        {
            _client = client;
            _storage = storage;
        }

        public IppClientResult SendPrintJob(IppClientMessage message)
        {
            var job = message.Job;
            // While the job is Uploading, IsPrintJobReadyForTransmit reports it as not ready.
            _storage.SetJobState(job, PrintJob.States.Uploading);
            var result = Send(message);
            if (result == IppClientResult.IppSuccess)
            {
                _storage.SetJobState(job, PrintJob.States.Accepted);
            }
            else if (result == IppClientResult.IppAuthenticationRequired)
            {
                // Back to Added, so the send after the login picks it up again.
                _storage.SetJobState(job, PrintJob.States.Added);
            }
            else
            {
                // Every other outcome, including exceptions caught in Send, leaves the job in
                // Error.
                _storage.SetJobState(job, PrintJob.States.Error);
            }
            return result;
        }

        private IppClientResult Send(IppClientMessage message)
        {
            try
            {
                // Encode runs inside the try, so a failure to read the job data also ends as
                // IppError; exceptions from Post land in the catch below as well.
                var response = _client.Post(message.Uri, Encode(message), message.Credentials);
                // A 401 is mapped before any body is read; by now Post has already dropped the
                // stored token.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    Logger.Warning("IPP server asks for authentication (HTTP 401)");
                    return IppClientResult.IppAuthenticationRequired;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    Logger.Error("IPP server answered with HTTP status: " + response.StatusCode);
                    return IppClientResult.IppError;
                }

                // version (2 bytes), status-code, request-id
                var answer = new BinaryStream(new MemoryStream(response.Body), Endianness.BigEndian);
                answer.ReadBytes(2);
                var status = answer.ReadInt16();
                Logger.Info("IPP server answered with status: 0x{0:X4}", status);
                // ReadInt16 is signed, so statuses from 0x8000 up come out negative and count as
                // errors. Example: 0x0000 or 0x0001 is success, 0x0402 asks for credentials, and
                // 0x0500 is an error.
                if (status >= 0x0000 && status <= 0x00FF)
                {
                    return IppClientResult.IppSuccess;
                }
                if (status >= 0x0401 && status <= 0x0403)
                {
                    return IppClientResult.IppAuthenticationRequired;
                }
                return IppClientResult.IppError;
            }
            catch (Exception e)
            {
                Logger.Error("Could not send print job, reason: " + e.Message);
                return IppClientResult.IppError;
            }
        }

        private byte[] Encode(IppClientMessage message)
        {
            var job = message.Job;
            using (var memory = new MemoryStream())
            {
                var request = new BinaryStream(memory, Endianness.BigEndian);
                // The header is version 1.1 in two bytes, then the operation id and the request
                // id, big-endian: for request id 3 it reads 01 01 00 02 00 00 00 03.
                request.Write((byte)1);
                request.Write((byte)1);
                request.Write(PrintJobOperation);
                request.Write(Interlocked.Increment(ref _requestId));
                request.Write(OperationAttributesTag);
                WriteAttribute(request, CharsetTag, "attributes-charset", "utf-8");
                WriteAttribute(request, NaturalLanguageTag, "attributes-natural-language", "en");
                // printer-uri carries the same Uri that the request is posted to.
                WriteAttribute(request, UriTag, "printer-uri", message.Uri);
                WriteAttribute(request, NameWithoutLanguageTag, "requesting-user-name", message.Credentials.UserName);
                // job-name falls back to the data file name when no job name was given; if both
                // are missing, an empty name is written.
                WriteAttribute(request, NameWithoutLanguageTag, "job-name", string.IsNullOrEmpty(job.JobName) ? job.FileName : job.JobName);
                WriteAttribute(request, MimeMediaTypeTag, "document-format", "application/octet-stream");
                request.Write(EndOfAttributesTag);
                // The document data follows the end-of-attributes tag directly, without a length.
                request.Write(_storage.GetPrintJobData(job));
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Layout: tag, 2-byte name length, name, 2-byte value length, value. Example: the charset
        /// attribute is 0x47, 00 12 (18 bytes of attributes-charset), the name, 00 05, utf-8. A
        /// null value is written with length 0.
        /// </summary>
        private static void WriteAttribute(BinaryStream request, byte tag, string name, string value)
        {
            var nameBytes = Encoding.UTF8.GetBytes(name);
            var valueBytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            request.Write(tag);
            request.Write((short)nameBytes.Length);
            request.Write(nameBytes);
            request.Write((short)valueBytes.Length);
            request.Write(valueBytes);
        }
    }
}
