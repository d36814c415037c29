/*
 * On launch, sets the localizer culture from the user's first preferred macOS language, keeping
 * only its language part. It then puts a delegate on the main window so that closing the window
 * hides the app.
 */
using System;
using System.Globalization;
using System.Linq;

using AppKit;
using Foundation;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.macOS.Views.Delegates;
using QuaveRen.Client.Localization;

namespace QuaveRen.Client.macOS
{
	[Register ("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public override void DidFinishLaunching (NSNotification notification)
		{
			// Apply culture to all dialogs
			Localizer.Culture = GetBestFittingCulture ();

			NSApplication.SharedApplication.MainWindow.Delegate = new MainWindowDelegate ();
		}

		public override void WillTerminate(NSNotification notification)
		{
		}

		private CultureInfo GetBestFittingCulture()
		{
			var preferredCulture = NSLocale.PreferredLanguages.FirstOrDefault ();
			if (preferredCulture == null) return CultureInfo.CurrentCulture;

			try
			{
				// Example: "de_CH" becomes "de-CH" and splits into "de" and "CH", and the first
				// part "de" picks the culture. A name the runtime rejects, or one with no parts,
				// throws and lands in the catch.
				return CultureInfo.GetCultureInfo (preferredCulture.Replace("_", "-").Split ('-', StringSplitOptions.RemoveEmptyEntries).First ());
			}
			catch
			{
				return CultureInfo.CurrentCulture; // fallback
			}
		}
	}
}
