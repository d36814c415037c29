/*
 * Controller for the main window: it shows local print jobs in a collection view, starts the core
 * app, and drives login when jobs wait for authentication. On each LocalJobsChanged report it
 * updates, on the main thread, the list, the empty label, the dock badge and the app's visibility.
 * When a job is AuthenticationPending, it opens the login dialog the configuration selects.
 * PrepareForSegue wires the dialog's Login event to sending pending jobs in the background, and a
 * send that needs authentication starts the login flow again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AppKit;
using CoreGraphics;
using Foundation;
using QuaveRen.Client.Core;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol;
using QuaveRen.Client.macOS.Runtime.Localization;
using QuaveRen.Client.macOS.Runtime.Authorization;
using QuaveRen.Client.macOS.Views.Models;

namespace QuaveRen.Client.macOS.Views
{
	[Register ("ViewController")]
	public class ViewController : NSViewController
	{
		/// <summary>
		/// Set when a login flow starts and cleared by the dialog's Cancel or when a send finishes;
		/// HandleUserAuthentication returns at once while it is set.
		/// </summary>
		private bool _authenticationPending;

		public PrintJobDataSource PrintJobDataSource { get; set; }

		public ViewController (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Set version number
			VersionView.StringValue = $"4.{NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"]}";

			PrintJobs.RegisterClassForItem (typeof(PrintJobItemController), "PrintJobItem");
			PrintJobs.CollectionViewLayout = new NSCollectionViewFlowLayout {
				ItemSize = new CGSize (415.0f, 30.0f),
				SectionInset = new NSEdgeInsets (2.0f, 2.0f, 2.0f, 2.0f),
				MinimumInteritemSpacing = 2.0f,
				MinimumLineSpacing = 2.0f
			};
			PrintJobs.WantsLayer = true;
			PrintJobDataSource = new PrintJobDataSource (PrintJobs);

			// Initialize QuaveRen-Core
			try
			{
				// If the core fails to start, the error message is shown in a modal alert and the
				// application terminates.
				App.Current.Start (new MacOsAuthorizer());
			}
			catch (Exception e)
			{
				var alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Critical,
					MessageText = "Application error",
					InformativeText = e.Message
				};

				alert.RunModal();

				NSApplication.SharedApplication.Terminate(this);
			}

		}

		public override void ViewDidAppear ()
		{
			base.ViewDidAppear ();

			// Current window is loaded
			MacOsViewLocalizer.LocalizeTitle (NoPrintJobsView);

			// Removed before adding, so a later appear keeps a single handler.
			App.Current.PrintJobStorage.LocalJobsChanged -= PrintJobStorage_LocalJobsChanged;
			App.Current.PrintJobStorage.LocalJobsChanged += PrintJobStorage_LocalJobsChanged;

			// This call comes after subscribing, so any change notification it raises reaches the
			// handler above.
			App.Current.PrintJobStorage.NotifyAboutChangedPrintJobs ();

			// Same remove-then-add pattern as above, so each delete click is forwarded to storage
			// only once.
			PrintJobDataSource.OnPrintJobDeleted -= PrintJobDataSource_OnPrintJobDeleted;
			PrintJobDataSource.OnPrintJobDeleted += PrintJobDataSource_OnPrintJobDeleted;
		}

		private void PrintJobStorage_LocalJobsChanged (object sender, List<Core.Data.Models.PrintJob> jobs)
			=> SetPrintJobDependentProperties (jobs);

		private void PrintJobDataSource_OnPrintJobDeleted (object sender, PrintJobViewModel job)
			=> App.Current.PrintJobStorage.DeletePrintJob (job.JobObject as Core.Data.Models.PrintJob);

		public void HandleUserAuthenticationForPrintJobs(List<Core.Data.Models.PrintJob> jobs)
		{
		 	// Only a list with at least one AuthenticationPending job starts the login flow; an
		 	// empty list never does.
		 	var pending = jobs.Any(j => j.State == Core.Data.Models.PrintJob.States.AuthenticationPending);
			if (!pending)
			{
			 	return;
			}

			HandleUserAuthentication();
		}

		public void HandleUserAuthentication()
		{
		 	if (_authenticationPending) return;
			_authenticationPending = true;
            var loginMode = App.Current.Configuration.LoginMode;
			var cardNumberMode = App.Current.Configuration.CardNumberMode;

			// Depending on the configured credentials mode, we have to get the appropriate login data
			if (loginMode == LoginMode.UsernameAndPassword)
			{
				// Username and password
				var cachedLoginData = App.Current.GetCachedIppLoginData();

				// With no cached login, the credentials dialog opens, and sending waits for its
				// Login event, which is wired in PrepareForSegue.
				if (cachedLoginData == null)
				{
                    PerformSegue(LoginViaCredentailsViewController.SegueName, this);
					return;
				}

				// We have cached login data
				SendPrintjobs(LoginModel.ForCacheLoginToken(cachedLoginData));
			}
			else if (loginMode == LoginMode.KeyNumber)
			{
				// Both modes use the single-number dialog, which in SingleTemporary mode also
				// fills in the cached number.
				if (cardNumberMode == CardNumberMode.NoCache
					|| cardNumberMode == CardNumberMode.SingleTemporary)
				{
					PerformSegue(LoginViaCardNumberViewController.SegueName, this);
				}
				else if (cardNumberMode == CardNumberMode.MutiplePermanent)
				{
					PerformSegue(LoginViaCardHistoryViewController.SegueName, this);
				}
			}
		}

	    public override void PrepareForSegue (NSStoryboardSegue segue, NSObject sender)
		{
			base.PrepareForSegue (segue, sender);

			// The handlers are attached to the dialog this segue presents, so that dialog reports
			// its Login or Cancel back here.
			var viewController = segue.DestinationController as LoginViewController;

			viewController.Login += (_, credentials) =>
			{
				SendPrintjobs(credentials);
			};

			viewController.Cancel += (_, __) =>
			{
				_authenticationPending = false;
			};

			// Gives the dialog the controller that closes it after Login or Cancel.
			viewController.Presenter = this;
		}

		private void SendPrintjobs (LoginModel credentials)
		{
		 	Task.Run(async () =>
		 	{
				// Runs on a thread-pool thread so sending and refreshing do not block the UI.
				var sendResult = await App.Current.SendPendingPrintJobsAndRefreshAfterwardsAsync(credentials.ToIppCredentials(), 2000);

				// Cleared before the result check, so the HandleUserAuthentication call below is
				// not stopped by the flag.
				_authenticationPending = false;

				// A rejected login opens a new login dialog, on the main thread as AppKit needs.
				if (sendResult == IppClientResult.IppAuthenticationRequired)
				{
					// IPP authentication resulted in unauthorized, or cached data does not work anymore
					InvokeOnMainThread(HandleUserAuthentication);
					return;
				}
		 	});
		}

		private void SetPrintJobDependentProperties (List<Core.Data.Models.PrintJob> jobs)
		{
			InvokeOnMainThread(() =>
			{
				PrintJobDataSource.Update(jobs.Select(j => PrintJobViewModel.ByLocalJob(j)));

				// PrintJob view
				PrintJobs.Hidden = jobs.Count <= 0;
				NoPrintJobsView.Hidden = jobs.Count > 0;

				// Dock-Icon
				var app = NSApplication.SharedApplication;
				var dock = app.DockTile;
				if (jobs.Count > 0)
				{
				    // New jobs bring the app forward: it is unhidden and activated even if another
				    // app is frontmost, and the dock badge shows the count, e.g. "3" for three
				    // jobs.
				    app.Unhide(this);
					app.ActivateIgnoringOtherApps(true);

					// Update badge
					dock.BadgeLabel = jobs.Count.ToString();
					dock.ShowsApplicationBadge = true;

					// Runs on every change that has jobs; the _authenticationPending flag keeps a
					// second dialog from opening while one is already open.
					HandleUserAuthenticationForPrintJobs(jobs);
				}
				else
				{
				 	// Hide our app after 3 seconds, unless jobs came in meanwhile
					Task.Run( async () =>
					{
					 	await Task.Delay(3000);

						InvokeOnMainThread(() =>
						{
							// Data.Count reflects the latest Update call, which may have happened
							// during the 3000 ms wait, so newly arrived jobs keep the app visible.
							if (PrintJobDataSource.Data.Count > 0) return;
							app.Hide(this);
							dock.BadgeLabel = null;
							dock.ShowsApplicationBadge = false;
						});
					});
				}
            });
		}

		/// <summary>
		/// Passes straight through to the base class with no added behaviour.
		/// </summary>
		public override NSObject RepresentedObject
		{
			get { return base.RepresentedObject; }
			set
			{
				base.RepresentedObject = value;
			}
		}

		[Outlet]
		private NSTextField NoPrintJobsView { get; set; }

		[Outlet] 
		private NSCollectionView PrintJobs { get; set; }

		[Outlet] 
		private NSTextField VersionView { get; set; }

		/// <summary>
		/// Disposes and nulls each connected outlet; outlets that are null are skipped.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (NoPrintJobsView != null)
			{
				NoPrintJobsView.Dispose ();
				NoPrintJobsView = null;
			}
			if (PrintJobs != null)
			{
				PrintJobs.Dispose ();
				PrintJobs = null;
			}
			if (VersionView != null)
			{
				VersionView.Dispose ();
				VersionView = null;
			}
		}
	}
}
