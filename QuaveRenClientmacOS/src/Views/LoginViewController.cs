using System;
using AppKit;
using Foundation;
using QuaveRen.Client.macOS.Views.Models;

namespace QuaveRen.Client.macOS.Views
{
	public abstract class LoginViewController : NSViewController
	{
		public event EventHandler Cancel;
		public event EventHandler<LoginModel> Login;

		public NSViewController Presenter { get; set; }

		protected LoginViewController (IntPtr handle) : base (handle)
		{
		}

        protected void OnCancel ()
        {
            // Listeners hear about it before the dialog closes; without Presenter the dialog stays
            // open.
            Cancel?.Invoke (this, EventArgs.Empty);

			// Close modal dialog
			Presenter?.DismissViewController (this);
		}

        protected void OnCredentialsLogin (string username, string password)
		{
			// Empty input raises no event and keeps the dialog open.
			if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) return;

			Login?.Invoke (this, LoginModel.ForCredentials (username, password));

			// Close modal dialog
			Presenter?.DismissViewController (this);
		}

        protected void OnCardNumberLogin (string number)
		{
		 	if (string.IsNullOrEmpty(number)) return;
			Login?.Invoke (this, LoginModel.ForCardNumber (number));

			// Close modal dialog
			Presenter?.DismissViewController (this);
		}
    }
}
