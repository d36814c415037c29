/*
 * Collection view item for one print job. Setting Job sends key-value change notifications around
 * the store, so observers of "Job" learn when the item shows a different job. The Delete action
 * raises OnDeleted with the job held at that moment, which lets a listener remove it.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;

using QuaveRen.Client.macOS.Views;
using QuaveRen.Client.macOS.Views.Models;

namespace QuaveRen.Client.macOS.Views
{
	[Register ("PrintJobItemController")]
	public class PrintJobItemController : NSCollectionViewItem
	{
	    public PrintJobItemController (IntPtr handle) : base (handle)
		{
		    Initialize ();
		}
	
		[Export ("initWithCoder:")]
		public PrintJobItemController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public PrintJobItemController () : base ("PrintJobItem", NSBundle.MainBundle)
		{
			Initialize ();
		}

		public PrintJobItemController (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
			Initialize ();
		}
		
		private void Initialize()
		{
		}

		[Export ("Job")]
		public PrintJobViewModel Job {
			get { return _job; }
			set
			{
				WillChangeValue ("Job");
				_job = value;
				DidChangeValue ("Job");
			}
		}

		public event EventHandler<PrintJobViewModel> OnDeleted;

		/// <summary>
		/// The cast throws if the loaded view is not a PrintJobItem.
		/// </summary>
		public new PrintJobItem View => (PrintJobItem)base.View;

		[Action ("DeleteClicked:")]
		void DeleteClicked (NSObject sender) => OnDeleted?.Invoke (sender, _job);

		void ReleaseDesignerOutlets ()
		{
		}

		private PrintJobViewModel _job;
    }
}
