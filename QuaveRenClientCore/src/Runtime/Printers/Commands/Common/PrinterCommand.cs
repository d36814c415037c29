/*
 * Base for platform printer commands. Subclasses implement Execute and may run external programs
 * through the two helpers. The helpers start the program directly without a shell, capture its
 * standard output and wait for it to finish.
 */
using System;
using System.Diagnostics;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core.Runtime.Printers.Commands.Common
{
    public abstract class PrinterCommand<Output>
    {
        public abstract Output Execute(IAuthorization authorization);

        private Process PrepareProcess(string app, string[] args)
        {
            Process process = new Process
            {
                StartInfo =
                {
                    FileName = app,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                }
            };
            // ArgumentList passes each element as one argument, so values containing spaces need
            // no quoting.
            foreach (string arg in args)
            {
                process.StartInfo.ArgumentList.Add(arg);
            }
            process.Start();
            return process;
        }
        
        protected string ExecuteWithResult(string app, params string[] arguments)
        {
            using Process process = PrepareProcess(app, arguments);
            // Standard output is read to the end before WaitForExit, because waiting first could
            // block forever once the child fills the output pipe. The exit code is not checked
            // here.
            string result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return result;
        }
        
        protected void ExecuteWithoutResult(string app, params string[] arguments)
        {
            using Process process = PrepareProcess(app, arguments);
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Output is drained and discarded; only a non-zero exit code is reported, as an
            // exception naming the program and its arguments.
            if (process.ExitCode != 0)
            {
                throw new QuaveRenClientPrinterManagerException("Could not execute command: " + app + " with arguments: " + String.Join(" ", arguments));
            }
        }
    }
}
