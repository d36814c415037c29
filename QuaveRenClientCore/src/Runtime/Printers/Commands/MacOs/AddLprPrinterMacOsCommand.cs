/*
 * Registers an LPR queue with the macOS print system that sends its jobs to the local LPD endpoint
 * on the printer's port, then enables the queue and lets it accept jobs; all three steps go
 * through the given authorization's GroupExecute.
 */
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Commands.Common;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.MacOs
{
    public class AddLprPrinterMacOsCommand : AddLprPrinterCommand
    {
        private static Logger Logger = LoggerManager.For<AddLprPrinterMacOsCommand>();

        private readonly Printer _printer;
        private readonly PrinterDriver _driver;

        public AddLprPrinterMacOsCommand(Printer printer, PrinterDriver driver)
        {
            _printer = printer;
            _driver = driver;
        }

        /// <summary>
        /// Returns the Printer given to the constructor unchanged; the steps run in this order
        /// because the queue must exist before cupsenable and cupsaccept can act on it.
        /// </summary>
        public override Printer Execute(IAuthorization authorization)
        {
            Logger.Info("Adding printer: {0} with driver: {1} via MacOs runtime...", _printer, _driver);
            var queueName = _printer.QueueName;
            var port = _printer.Port;
            var description = _printer.Description;
            var driver = _driver.Path;
            var driverOption = "\"" + driver + "\"";

            // lpadmin requires root
            authorization.GroupExecute(
                "lpadmin",
                "/usr/sbin/lpadmin",
                new[]{
                    "-p", queueName,
                    "-E",
                    "-v", string.Format("lpd://localhost:{0}/{1}", port, queueName),
                    "-m", driverOption,
                    "-D", description,
                    "-o", "printer-is-shared=true",
                    "-o", "job-sheets-default=none,none"
                });

            // enabling queue as user is possible
            authorization.GroupExecute(
                "lpadmin",
                "/usr/sbin/cupsenable",
                new []{queueName});

            // ready to accept new requests
            authorization.GroupExecute(
                "lpadmin",
                "/usr/sbin/cupsaccept",
                new []{queueName});

            // returns printer
            return _printer;
        }
    }
}
