/*
 * View class registered as "PrintJobItem"; both its native-handle and coder constructors run the
 * same Initialize method.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;

namespace QuaveRen.Client.macOS.Views
{
	[Register ("PrintJobItem")]
	public class PrintJobItem : NSView
	{
	    public PrintJobItem (IntPtr handle) : base (handle)
		{
		    Initialize ();
		}
	
		[Export ("initWithCoder:")]
		public PrintJobItem (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		private void Initialize()
		{
		}
    }
}
