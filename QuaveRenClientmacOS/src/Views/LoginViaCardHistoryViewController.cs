/*
 * Login dialog that uses card numbers from a stored list. A pop-up lists every number in the app's
 * card number storage, a text field adds a new one, and the selected entry can be removed or used
 * to log in. Each add or remove writes to storage first and then rebuilds the pop-up from it, so
 * the list mirrors storage. OK hands the selected item's title to the base class, which raises
 * Login and closes the dialog.
 */
using System;
using System.Linq;

using AppKit;
using Foundation;
using QuaveRen.Client.Core;
using QuaveRen.Client.macOS.Runtime.Localization;

namespace QuaveRen.Client.macOS.Views
{
	[Register("LoginViaCardHistoryViewController")]
	public class LoginViaCardHistoryViewController: LoginViewController
	{
		public const string SegueName = "LoginViaCardHistorySegue";

		/// <summary>
		/// While the text field outlet is not connected, the getter returns null and the setter is
		/// ignored.
		/// </summary>
		public string NewCardNumberValue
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
		private NSButton AddButtonView { get; set; }

		[Outlet]
		private NSButton CancelButtonView { get; set; }

        [Outlet]
        private NSPopUpButton CardNumberHistoryView { get; set; }

        [Outlet]
		private NSTextField CardNumberView { get; set; }

		[Outlet]
		private NSButton OkButtonView { get; set; }

		[Outlet]
		private NSButton RemoveButtonView { get; set; }

		public LoginViaCardHistoryViewController (IntPtr handle) : base (handle)
		{
		}

		public override void ViewWillAppear()
		{
		 	base.ViewWillAppear();

		 	MacOsViewLocalizer.LocalizePlaceholder(CardNumberView);
			MacOsViewLocalizer.LocalizeTitle(CancelButtonView);
			MacOsViewLocalizer.LocalizeTitle(OkButtonView);

			SynchronizeDropDownWithStorage();
		}

		private void SynchronizeDropDownWithStorage()
		{
			// Menu item titles are the stored numbers themselves; OkClicked and
			// RemoveCardNumberClicked read them back through Title.
			var menuItems = App.Current.CardNumberStorage.GetAllCardNumbers().Select (n => new NSMenuItem (n)).ToArray();
			CardNumberHistoryView.Menu.Items = menuItems;
		}

		[Action("AddCardNumberClicked:")]
        void AddCardNumberClicked (NSObject sender)
        {
			var cardNumberToAdd = NewCardNumberValue;
            // Null or empty input is ignored, so no blank entry reaches storage.
            if (string.IsNullOrEmpty (cardNumberToAdd)) return;

			App.Current.CardNumberStorage.AddCardNumber (cardNumberToAdd);

			SynchronizeDropDownWithStorage();
			// Selecting by title finds the new number only because the menu was rebuilt on the
			// line above.
			CardNumberHistoryView.SelectItem (cardNumberToAdd);

            // The field is cleared only after a number was added, ready for the next one.
            NewCardNumberValue = string.Empty;
        }

        [Action("CancelClicked:")]
        void CancelClicked (NSObject sender)
        {
			OnCancel();
		}

        [Action("OkClicked:")]
        void OkClicked (NSObject sender)
        {
			var selectedNumber = CardNumberHistoryView.SelectedItem;
			// With an empty list nothing is selected, so OK does nothing.
			if (selectedNumber == null) return; 
			OnCardNumberLogin (selectedNumber.Title);
        }

        [Action("RemoveCardNumberClicked:")]
        void RemoveCardNumberClicked (NSObject sender)
        {
			var selectedNumber = CardNumberHistoryView.SelectedItem;
			// Nothing selected means nothing to remove.
			if (selectedNumber == null) return;

			App.Current.CardNumberStorage.RemoveCardNumber (selectedNumber.Title);

			SynchronizeDropDownWithStorage();
        }
        
		void ReleaseDesignerOutlets ()
		{
			if (CardNumberHistoryView != null)
			{
				CardNumberHistoryView.Dispose ();
				CardNumberHistoryView = null;
			}
			if (CardNumberView != null)
			{
				CardNumberView.Dispose ();
				CardNumberView = null;
			}
			if (AddButtonView != null)
			{
				AddButtonView.Dispose ();
				AddButtonView = null;
			}
			if (RemoveButtonView != null)
			{
				RemoveButtonView.Dispose ();
				RemoveButtonView = null;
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
