/*
 * Login dialog for username and password. Login first checks the pair with AuthenticateViaIpp on a
 * background task. Only if that call returns without throwing is the pair handed, on the main
 * thread, to the base class, which raises Login and closes the dialog. If the call throws, both
 * fields flash red for one second and the dialog stays open.
 */
using System;
using System.Threading.Tasks;

using AppKit;
using CoreGraphics;
using Foundation;
using QuaveRen.Client.Core;
using QuaveRen.Client.macOS.Runtime.Localization;

namespace QuaveRen.Client.macOS.Views
{
	[Register("LoginViaCredentailsViewController")]
	public class LoginViaCredentailsViewController: LoginViewController
	{
		public const string SegueName = "LoginViaCredentialsSegue";

		/// <summary>
		/// Holds the field colours from before the first flash. It is set once and never cleared,
		/// so every later flash restores these same colours.
		/// </summary>
		private NSColor[] _colorsBeforeFlash;

		public string UsernameValue
		{
			get => UsernameView?.StringValue;
			set
			{
				if (UsernameView != null)
				{
					UsernameView.StringValue = value;
				}
			}
		}

        public string PasswordValue
        {
            get => PasswordView?.StringValue;
            set
            {
                if (PasswordView != null)
                {
                    PasswordView.StringValue = value;
                }
            }
        }

        [Outlet]
		private NSButton CancelButtonView { get; set; }

		[Outlet]
		private NSButton LoginButtonView { get; set; }

	    [Outlet]
		private NSSecureTextField PasswordView { get; set; }

		[Outlet]
		private NSTextField UsernameView { get; set; }

		public LoginViaCredentailsViewController (IntPtr handle) : base (handle)
		{
		}

		public override void ViewWillAppear()
		{
		 	base.ViewWillAppear();

		 	MacOsViewLocalizer.LocalizePlaceholder(UsernameView);
			MacOsViewLocalizer.LocalizePlaceholder(PasswordView);
			MacOsViewLocalizer.LocalizeTitle(CancelButtonView);
			MacOsViewLocalizer.LocalizeTitle(LoginButtonView);
		}

		[Action("CancelClicked:")]
        void CancelClicked (NSObject sender)
        {
			OnCancel();
		}

        [Action("LoginClicked:")]
        void LoginClicked (NSObject sender)
        {
			var username = UsernameValue;
			var password = PasswordValue;
			// If either field is empty, no request is made and nothing visible happens.
			if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) return;

			Task.Run( () =>
			{
				try
				{
					// This blocking call stays off the main thread so the dialog keeps responding;
					// any exception it throws counts as a failed login.
					App.Current.AuthenticateViaIpp(username, password);
					InvokeOnMainThread(() => OnCredentialsLogin(username, password));
				}
				catch (Exception)
				{
					Task.Run(async () =>
					{
					 	var warning = NSColor.Red.ColorWithAlphaComponent(0.5f);
					 	// These values are placeholders: InvokeOnMainThread waits for its block,
					 	// so the saved colours replace them before the delay starts.
					 	var usernameColorBefore = NSColor.Control;
						var passwordColorBefore = NSColor.Control;

						InvokeOnMainThread( () =>
						{
						 	// The colours from before the first flash, so a flash during a flash
						 	// does not keep the warning.
						 	_colorsBeforeFlash ??= new[] { UsernameView.BackgroundColor, PasswordView.BackgroundColor };
						 	usernameColorBefore = _colorsBeforeFlash[0];
							passwordColorBefore = _colorsBeforeFlash[1];

						 	UsernameView.BackgroundColor = warning;
							PasswordView.BackgroundColor = warning;
						});

						// The half-transparent red stays for 1000 ms, then the saved colours
						// return on the main thread.
						await Task.Delay (1000);

						InvokeOnMainThread( () =>
						{
							UsernameView.BackgroundColor = usernameColorBefore;
							PasswordView.BackgroundColor = passwordColorBefore;
                        });
					});
				}
			});
        }

		void ReleaseDesignerOutlets ()
		{
			if (PasswordView != null)
			{
				PasswordView.Dispose ();
				PasswordView = null;
			}
			if (UsernameView != null)
			{
				UsernameView.Dispose ();
				UsernameView = null;
			}
			if (CancelButtonView != null)
			{
				CancelButtonView.Dispose ();
				CancelButtonView = null;
			}
			if (LoginButtonView != null)
			{
				LoginButtonView.Dispose ();
				LoginButtonView = null;
			}
		}
    }
}
