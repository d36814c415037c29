/*
 * Tests of the LPR server that the app starts. Each test builds RFC 1179 byte sequences, sends
 * them to the local port through TestEnvironment.SendLpr, compares the answer bytes and then
 * checks the print job storage. A zero answer byte acknowledges a command, subcommand or file, and
 * refused input gets none. The other test classes reuse Job to print locally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text;
using QuaveRen.Client.Core;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Runtime;
using Xunit;

namespace QuaveRen.Client.Tests
{
    /// <summary>
    /// Print jobs sent over LPR (RFC 1179) to the server that App starts
    /// </summary>
    public class LprServerTests
    {
        private static byte[] Bytes(string text)
        {
            // ISO-8859-1 maps every char up to 255 to one byte, so the control chars and NUL pass
            // unchanged and the byte count equals the char count.
            return Encoding.GetEncoding("ISO-8859-1").GetBytes(text);
        }

        private static byte[] Concat(byte[] first, params byte[] second)
        {
            // Because of params, Concat(control, 0) appends a single zero byte, which is the end
            // marker after a file's contents.
            return first.Concat(second).ToArray();
        }

        public static byte[][] Job(string jobName, byte[] data, bool dataFirst)
        {
            // Control lines are H host, P user, J job name, and l naming the data file to print.
            // For job name x the control file is 13+6+3+19 = 41 bytes, announced as \x0241
            // cfA042workstation.
            var control = Bytes("Hworkstation\nPjdoe\nJ" + jobName + "\nldfA042workstation\n");
            var controlParts = new[] { Bytes("\x02" + control.Length + " cfA042workstation\n"), Concat(control, 0) };
            var dataParts = new[] { Bytes("\x03" + data.Length + " dfA042workstation\n"), Concat(data, 0) };
            var receive = new[] { Bytes("\x02QuaveRen\n") };
            // The receive command for queue QuaveRen always comes first. dataFirst only swaps the
            // control and data parts, which RFC 1179 allows in either order.
            return receive.Concat(dataFirst ? dataParts.Concat(controlParts) : controlParts.Concat(dataParts)).ToArray();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReceivedJobIsStoredAsAddedWithItsData(bool dataFirst)
        {
            var app = TestEnvironment.StartApp();
            // The {0} checks that a format placeholder in the name arrives exactly as typed.
            var jobName = "report {0} " + dataFirst;
            // The data holds an LF and a NUL, which must not end it early.
            var data = Bytes("%!PS\n\0line {braces}\nend");

            var answer = TestEnvironment.SendLpr(app.LprServer.LocalLprPort, Job(jobName, data, dataFirst));

            // There are five zero bytes: one for the receive command, one for each subcommand line
            // and one for each file's contents.
            Assert.Equal(new byte[5], answer);
            var job = app.PrintJobStorage.GetAllJobs(PrintJob.States.Added).Single(j => j.JobName == jobName);
            Assert.Equal("QuaveRen", job.QueueName);
            Assert.Equal("jdoe", job.User);
            Assert.Equal("workstation", job.HostName);
            Assert.Equal("dfA042workstation", job.FileName);
            Assert.Equal(data, app.PrintJobStorage.GetPrintJobData(job));
        }

        [Fact]
        public void AbortEndsTheJob()
        {
            var app = TestEnvironment.StartApp();
            // Take(3) keeps the receive command, the control subcommand and the control file. \x01
            // then aborts before any data file is sent.
            var parts = Job("aborted", Bytes("data"), false).Take(3).Append(Bytes("\x01\n")).ToArray();

            var answer = TestEnvironment.SendLpr(app.LprServer.LocalLprPort, parts);

            // The answer is four zero bytes: one for each of the three parts and one for the
            // abort.
            Assert.Equal(new byte[4], answer);
            Assert.DoesNotContain(app.PrintJobStorage.GetAllJobs(PrintJob.States.Added), j => j.JobName == "aborted");
            Assert.DoesNotContain(app.PrintJobStorage.GetAllJobs(PrintJob.States.Initiated), j => j.JobName == "aborted");
        }

        [Fact]
        public void ConnectionIsLoggedToAFileWhenEnabled()
        {
            var app = TestEnvironment.StartApp(lprLogging: true);

            TestEnvironment.SendLpr(app.LprServer.LocalLprPort, Job("logged job", Bytes("data"), false));

            // The server closes its log after the last answer, so the file may come a moment later.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            // Polls for an lpr-*.log that holds the control file's J line, and fails after ten
            // seconds.
            while (!AppFolders.AppLogs.GetFiles("lpr-*.log").Any(f => File.ReadAllText(f.FullName).Contains("Jlogged job")))
            {
                Assert.True(DateTime.UtcNow < deadline, "no LPR log with the control file");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The cases are a negative count, a control subcommand without a file name, and an unknown
        /// subcommand code. The second is split because C# reads up to four hex digits after \x, so
        /// "\x0212" would be a single char.
        /// </summary>
        [Theory]
        [InlineData("\x03-5 dfA042workstation\n")]
        [InlineData("\x02" + "12\n")]
        [InlineData("\x07" + "foo\n")]
        public void MalformedSubcommandIsRefusedAndStoresNoFinishedJob(string subcommand)
        {
            var app = TestEnvironment.StartApp();
            var added = app.PrintJobStorage.GetAllJobs(PrintJob.States.Added).Count;

            var answer = TestEnvironment.SendLpr(app.LprServer.LocalLprPort, Bytes("\x02QuaveRen\n"), Bytes(subcommand));

            // Only the receive command is acknowledged, and the refused subcommand gets no byte.
            // Counts are compared before and after because the storage may hold jobs from other
            // tests.
            Assert.Equal(new byte[1], answer);
            Assert.Equal(added, app.PrintJobStorage.GetAllJobs(PrintJob.States.Added).Count);
        }

        [Fact]
        public void UnknownCommandIsRefused()
        {
            var app = TestEnvironment.StartApp();
            var initiated = app.PrintJobStorage.GetAllJobs(PrintJob.States.Initiated).Count;

            // \x09 is no LPR command, so nothing at all is answered and no job is initiated.
            var answer = TestEnvironment.SendLpr(app.LprServer.LocalLprPort, Bytes("\x09QuaveRen\n"));

            Assert.Empty(answer);
            Assert.Equal(initiated, app.PrintJobStorage.GetAllJobs(PrintJob.States.Initiated).Count);
        }
    }
}
