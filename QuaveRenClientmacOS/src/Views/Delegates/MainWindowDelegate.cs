/*
 * Window delegate that answers a close request by hiding the whole application and returning
 * false, so the window stays open.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace QuaveRen.Client.macOS.Views.Delegates
{
	public class MainWindowDelegate : NSWindowDelegate
	{
		[Export ("windowShouldClose:")]
		public override bool WindowShouldClose (NSObject sender)
		{
		 	NSApplication.SharedApplication.Hide(sender);
			return false;
		}
	}
}
