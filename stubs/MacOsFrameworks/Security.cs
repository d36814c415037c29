// Stand-in for Apple's Security framework (no macOS here): "privileged" execution runs the
// program as the current user, in place of macOS's administrator prompt.
using System;
using System.Diagnostics;

namespace Security
{
	[Flags]
	public enum AuthorizationFlags
	{
		Defaults = 0
	}

	public class Authorization : IDisposable
	{
		private Authorization ()
		{
		}

		public static Authorization Create (AuthorizationFlags flags) => new Authorization ();

		/// <summary>Runs the program and returns its exit code; one that can't be started gives
		/// -60031 (macOS's errAuthorizationToolExecuteFailure).</summary>
		public int ExecuteWithPrivileges (string pathToTool, AuthorizationFlags flags, string[] args)
		{
			var info = new ProcessStartInfo (pathToTool) { UseShellExecute = false };
			foreach (var arg in args ?? Array.Empty<string> ())
				info.ArgumentList.Add (arg);
			try
			{
				using (var process = Process.Start (info))
				{
					process.WaitForExit ();
					return process.ExitCode;
				}
			}
			catch (System.ComponentModel.Win32Exception)
			{
				return -60031;
			}
		}

		public void Dispose ()
		{
		}
	}
}
