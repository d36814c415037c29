/*
 * Login dialog for typing a single card number. In SingleTemporary card number mode, the field is
 * filled on appearing with the number cached in storage. On disappearing, a non-empty entry is
 * written back as that cached number, so the next dialog offers it again. OK passes the field's
 * text to the base class, which ignores an empty value.
 */
using System;

using AppKit;
using Foundation;
using QuaveRen.Client.Core;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.macOS.Runtime.Localization;

namespace QuaveRen.Client.macOS.Views
{
	[Register("LoginViaCardNumberViewController")]
	public class LoginViaCardNumberViewController: LoginViewController
	{
		public const string SegueName = "LoginViaCardNumberSegue";

		public LoginViaCardNumberViewController (IntPtr handle) : base (handle)
		{
		}

		public override void ViewWillAppear()
		{
		 	base.ViewWillAppear();

		 	MacOsViewLocalizer.LocalizePlaceholder(CardNumberView);
			MacOsViewLocalizer.LocalizeTitle(CancelButtonView);
			MacOsViewLocalizer.LocalizeTitle(OkButtonView);


			// In any other mode nothing is prefilled; a null cached number also leaves the field
			// as it is.
			if (App.Current.Configuration.CardNumberMode != CardNumberMode.SingleTemporary) return;
			var cachedCardNumber = App.Current.CardNumberStorage.GetSingleCardNumber();
			if (cachedCardNumber ==null) return;
			CardNumberValue = cachedCardNumber;
		}

		public override void ViewWillDisappear()
		{
			base.ViewWillDisappear();

			// This runs on every disappearance, including after Cancel, so in SingleTemporary mode
			// whatever was typed is cached either way.
			var entered = CardNumberValue;
			if (string.IsNullOrEmpty (entered)) return;
			if (App.Current.Configuration.CardNumberMode != CardNumberMode.SingleTemporary) return;
			App.Current.CardNumberStorage.SetSingleCardNumber (entered);
		}

		public string CardNumberValue
		{
			get => CardNumberView?.StringValue;
			set
			{
				if (CardNumberView != null)
				{
					CardNumberView.StringValue = value;
				}
			}
		}

		[Outlet]
		private NSButton CancelButtonView { get; set; }

		[Outlet]
		private NSTextField CardNumberView { get; set; }

		[Outlet]
		private NSButton OkButtonView { get; set; }

		[Action("CancelClicked:")]
        void CancelClicked (NSObject sender)
        {
			OnCancel();
		}

        [Action("OkClicked:")]
        void OkClicked (NSObject sender)
        {
			OnCardNumberLogin(CardNumberValue);
        }
        
		void ReleaseDesignerOutlets ()
		{
			if (CardNumberView != null)
			{
				CardNumberView.Dispose ();
				CardNumberView = null;
			}
			if (CancelButtonView != null)
			{
				CancelButtonView.Dispose ();
				CancelButtonView = null;
			}
			if (OkButtonView != null)
			{
				OkButtonView.Dispose ();
				OkButtonView = null;
			}
		}
    }
}
