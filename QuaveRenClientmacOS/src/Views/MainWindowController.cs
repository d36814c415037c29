/*
 * Window controller whose Upload action asks the content view controller to start user
 * authentication. If the content controller is not a ViewController, the click does nothing.
 */
using AppKit;
using Foundation;

namespace QuaveRen.Client.macOS.Views
{
	[Register ("MainWindowController")]
	public class MainWindowController : NSWindowController
	{
		public MainWindowController (System.IntPtr handle) : base (handle)
		{
		}

		[Action ("UploadClicked:")]
		void UploadClicked (NSObject sender) => (ContentViewController as ViewController)?.HandleUserAuthentication ();

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
