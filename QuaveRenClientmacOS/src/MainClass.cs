/*
 * Entry point: it sets up AppKit, then hands control to the application's run loop.
 */
using AppKit;

namespace QuaveRen.Client.macOS
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init ();
			NSApplication.Main (args);
		}
	}
}
