// Stand-in for Apple's AppKit (no macOS here): the AppKit types and members the macOS client
// calls, with plain behaviour; the window is "drawn" as text on standard output (see
// AppKitRuntime.cs for the storyboard/xib loading, the main loop and the stdin commands).
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSApplication : NSObject
	{
		private static NSApplication _shared;

		public static NSApplication SharedApplication => _shared ?? (_shared = new NSApplication ());

		public static void Init () => _ = SharedApplication;

		/// <summary>Loads Main.storyboard next to the program and runs the main loop.</summary>
		public static void Main (string[] args) => AppKitRuntime.Run (args);

		public NSApplicationDelegate Delegate { get; set; }
		public NSWindow MainWindow { get; internal set; }
		public NSDockTile DockTile { get; } = new NSDockTile ();
		internal bool IsHidden;

		public void Hide (NSObject sender) => IsHidden = true;
		public void Unhide (NSObject sender) => IsHidden = false;
		public void ActivateIgnoringOtherApps (bool flag) => IsHidden = false;

		/// <summary>Ends the program with exit code 0 after WillTerminate.</summary>
		public void Terminate (NSObject sender)
		{
			// Unlike AppKit, the delegate is never asked whether to terminate; WillTerminate is
			// called and the process exits at once.
			Delegate?.WillTerminate (new NSNotification ());
			Console.WriteLine ("[app] terminated");
			Console.Out.Flush ();
			Environment.Exit (0);
		}
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification)
		{
		}

		public virtual void WillTerminate (NSNotification notification)
		{
		}
	}

	public class NSDockTile : NSObject
	{
		public string BadgeLabel { get; set; }
		public bool ShowsApplicationBadge { get; set; }
	}

	public class NSWindow : NSObject
	{
		public NSWindowDelegate Delegate { get; set; }
		public string Title { get; set; }
		public NSViewController ContentViewController { get; set; }
		internal bool IsClosed;
	}

	public class NSWindowDelegate : NSObject
	{
		public virtual bool WindowShouldClose (NSObject sender) => true;
	}

	public class NSWindowController : NSObject
	{
		public NSWindowController (IntPtr handle) : base (handle)
		{
		}

		public NSWindow Window { get; set; }
		public NSViewController ContentViewController { get; set; }
	}

	public class NSViewController : NSObject
	{
		public NSViewController ()
		{
		}

		public NSViewController (IntPtr handle) : base (handle)
		{
		}

		public NSViewController (NSCoder coder)
		{
		}

		/// <summary>
		/// Both arguments are ignored here; AppKit keeps them and loads the view from that nib when
		/// the view is first needed.
		/// </summary>
		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull)
		{
		}

		/// <summary>
		/// A plain property in this stub; in AppKit, reading View loads the view and calls
		/// ViewDidLoad.
		/// </summary>
		public NSView View { get; set; }
		public virtual NSObject RepresentedObject { get; set; }

		public virtual void ViewDidLoad ()
		{
		}

		public virtual void ViewWillAppear ()
		{
		}

		public virtual void ViewDidAppear ()
		{
		}

		public virtual void ViewWillDisappear ()
		{
		}

		public virtual void ViewDidDisappear ()
		{
		}

		public virtual void PrepareForSegue (NSStoryboardSegue segue, NSObject sender)
		{
		}

		/// <summary>Shows the segue's destination as a sheet; throws off the main thread, as AppKit's binding does.</summary>
		public void PerformSegue (string identifier, NSObject sender)
		{
			MainLoop.EnsureMainThread ();
			AppKitRuntime.PerformSegue (this, identifier, sender);
		}

		public void DismissViewController (NSViewController viewController)
		{
			MainLoop.EnsureMainThread ();
			AppKitRuntime.Dismiss (viewController);
		}
	}

	public class NSStoryboardSegue : NSObject
	{
		public NSStoryboardSegue (NSObject destinationController)
		{
			DestinationController = destinationController;
		}

		public NSObject DestinationController { get; }
	}

	public class NSView : NSObject
	{
		public NSView ()
		{
		}

		public NSView (IntPtr handle) : base (handle)
		{
		}

		public NSView (NSCoder coder)
		{
		}

		public bool Hidden { get; set; }
		public bool WantsLayer { get; set; }
	}

	public class NSControl : NSView
	{
		public string StringValue { get; set; } = "";
	}

	public class NSTextField : NSControl
	{
		public string PlaceholderString { get; set; }
		public NSColor BackgroundColor { get; set; }
	}

	public class NSSecureTextField : NSTextField
	{
	}

	public class NSButton : NSControl
	{
		public string Title { get; set; } = "";
	}

	public class NSPopUpButton : NSButton
	{
		private NSMenuItem _selected;

		public NSMenu Menu { get; set; } = new NSMenu ();

		public void SelectItem (string title) => _selected = Menu.Items.FirstOrDefault (i => i.Title == title);

		/// <summary>The chosen item while it is in the menu, else the first item, else null.</summary>
		public NSMenuItem SelectedItem => Menu.Items.Contains (_selected) ? _selected : Menu.Items.FirstOrDefault ();
	}

	public class NSMenu : NSObject
	{
		public NSMenuItem[] Items { get; set; } = new NSMenuItem[0];
	}

	public class NSMenuItem : NSObject
	{
		public NSMenuItem (string title) { Title = title; }
		public string Title { get; set; }
	}

	public struct NSEdgeInsets
	{
		public float Top, Left, Bottom, Right;

		public NSEdgeInsets (float top, float left, float bottom, float right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}
	}

	public class NSCollectionViewLayout : NSObject
	{
	}

	public class NSCollectionViewFlowLayout : NSCollectionViewLayout
	{
		public CGSize ItemSize { get; set; }
		public NSEdgeInsets SectionInset { get; set; }
		public float MinimumInteritemSpacing { get; set; }
		public float MinimumLineSpacing { get; set; }
	}

	public abstract class NSCollectionViewDataSource : NSObject
	{
		public virtual nint GetNumberOfSections (NSCollectionView collectionView) => 1;
		public abstract nint GetNumberofItems (NSCollectionView collectionView, nint section);
		public abstract NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath);
	}

	public class NSCollectionView : NSView
	{
		private readonly Dictionary<string, Type> _itemTypes = new Dictionary<string, Type> ();
		internal List<NSCollectionViewItem> Items = new List<NSCollectionViewItem> ();

		public NSCollectionViewLayout CollectionViewLayout { get; set; }
		public NSCollectionViewDataSource DataSource { get; set; }

		public void RegisterClassForItem (Type itemClass, string identifier) => _itemTypes[identifier] = itemClass;

		/// <summary>
		/// A new item is made on every call and the index path is ignored, unlike AppKit, which
		/// reuses items.
		/// </summary>
		public NSCollectionViewItem MakeItem (string identifier, NSIndexPath indexPath)
			=> (NSCollectionViewItem) Activator.CreateInstance (_itemTypes[identifier]);

		/// <summary>Asks the data source for all items and keeps them.</summary>
		public void ReloadData ()
		{
			// All items are created at once here, while AppKit makes only the visible ones, when
			// they are needed.
			var items = new List<NSCollectionViewItem> ();
			var sections = DataSource?.GetNumberOfSections (this) ?? 0;
			for (nint section = 0; section < sections; section++)
			{
				var count = DataSource.GetNumberofItems (this, section);
				for (nint item = 0; item < count; item++)
					items.Add (DataSource.GetItem (this, NSIndexPath.FromItemSection (item, section)));
			}
			Items = items;
		}
	}

	public class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem (IntPtr handle) : base (handle)
		{
		}

		public NSCollectionViewItem (NSCoder coder) : base (coder)
		{
		}

		/// <summary>Loads {nibName}.xib from the bundle: the view, and its bindings and actions.</summary>
		public NSCollectionViewItem (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
			AppKitRuntime.LoadNib (this, nibName, bundle ?? NSBundle.MainBundle);
		}
	}

	public enum NSAlertStyle
	{
		Warning,
		Informational,
		Critical
	}

	public class NSAlert : NSObject
	{
		public NSAlertStyle AlertStyle { get; set; }
		public string MessageText { get; set; }
		public string InformativeText { get; set; }

		/// <summary>Prints the alert; returns NSAlertFirstButtonReturn (1000) as if OK was pressed.</summary>
		public nint RunModal ()
		{
			Console.WriteLine ("[alert] {0}: \"{1}\" \"{2}\"", AlertStyle, MessageText, InformativeText);
			return 1000;
		}
	}

	public class NSColor : NSObject
	{
		private readonly string _name;
		private readonly float _alpha;

		private NSColor (string name, float alpha)
		{
			_name = name;
			_alpha = alpha;
		}

		public static NSColor Red { get; } = new NSColor ("Red", 1);
		public static NSColor Control { get; } = new NSColor ("Control", 1);

		public NSColor ColorWithAlphaComponent (float alpha) => new NSColor (_name, alpha);

		public override string ToString () => _alpha == 1 ? _name : $"{_name}({_alpha})";
	}

	public class NSImage : NSObject
	{
		public string Name { get; private set; }

		/// <summary>{name}.png next to the program or in its Images/ folder, else null.</summary>
		public static NSImage ImageNamed (string name)
		{
			var folder = NSBundle.MainBundle.ResourcePath;
			// AppKit also searches asset catalogs and other image types; here only PNG files
			// count.
			var found = System.IO.File.Exists (System.IO.Path.Combine (folder, name + ".png"))
				|| System.IO.File.Exists (System.IO.Path.Combine (folder, "Images", name + ".png"));
			return found ? new NSImage { Name = name } : null;
		}
	}
}
