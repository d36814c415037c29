// Stand-in for Apple's AppKit (no macOS here): what Cocoa does behind the app's back. Loads
// Main.storyboard and nibs (*.xib) next to the program, creates controllers by their customClass,
// fills [Outlet] properties, runs the main loop, takes standard-input lines in place of mouse and
// keyboard, and prints what the window shows after each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	internal static class AppKitRuntime
	{
		/// <summary>Where an object came from in a storyboard or xib, and the outlets filled on it.</summary>
		private class Origin
		{
			public XElement Element;
			public readonly List<KeyValuePair<string, NSObject>> Outlets = new List<KeyValuePair<string, NSObject>> ();
		}

		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly ConditionalWeakTable<NSObject, Origin> Origins = new ConditionalWeakTable<NSObject, Origin> ();
		private static readonly Dictionary<string, XDocument> Nibs = new Dictionary<string, XDocument> ();
		private static readonly List<NSViewController> Sheets = new List<NSViewController> ();
		private static NSWindowController _windowController;
		private static string _lastScreen;

		internal static void Run (string[] args)
		{
			MainLoop.SetMainThread ();
			var app = NSApplication.SharedApplication;
			var name = NSBundle.MainBundle.InfoDictionary["NSMainStoryboardFile"]?.ToString () ?? "Main";
			var storyboard = XDocument.Load (Path.Combine (NSBundle.MainBundle.ResourcePath, name + ".storyboard"));

			var appDelegateId = Outlet (storyboard.Descendants ("application").First (), "delegate");
			app.Delegate = (NSApplicationDelegate) Create (ById (storyboard, appDelegateId));

			var windowControllerElement = ById (storyboard, (string) storyboard.Root.Attribute ("initialViewController"));
			_windowController = (NSWindowController) CreateController (windowControllerElement);
			// The window gets only its title from the storyboard; AppKit decodes the whole window
			// and its settings.
			_windowController.Window = new NSWindow { Title = (string) windowControllerElement.Element ("window")?.Attribute ("title") };
			var contentSegue = Connections (windowControllerElement).Elements ("segue").First (s => (string) s.Attribute ("kind") == "relationship");
			var content = (NSViewController) CreateController (ById (storyboard, (string) contentSegue.Attribute ("destination")));
			_windowController.ContentViewController = content;
			_windowController.Window.ContentViewController = content;
			app.MainWindow = _windowController.Window;

			content.ViewDidLoad ();
			app.Delegate?.DidFinishLaunching (new NSNotification ());
			content.ViewWillAppear ();
			content.ViewDidAppear ();
			Refresh (true);

			MainLoop.AfterEachItem = () => Refresh (false);
			new Thread (ReadCommands) { IsBackground = true, Name = "stdin commands" }.Start ();
			MainLoop.Run ();
		}

		// ---- storyboard and nib loading ----

		private static XElement ById (XDocument document, string id)
			=> document.Descendants ().First (e => (string) e.Attribute ("id") == id);

		private static XElement Connections (XElement element)
			=> element.Element ("connections") ?? new XElement ("connections");

		private static string Outlet (XElement element, string property)
			=> (string) Connections (element).Elements ("outlet").FirstOrDefault (o => (string) o.Attribute ("property") == property)?.Attribute ("destination");

		/// <summary>The class registered under that name in the app (or an AppKit class of that name).</summary>
		private static Type FindType (string registeredName)
		{
			var type = Assembly.GetEntryAssembly ().GetTypes ()
				.FirstOrDefault (t => t.GetCustomAttribute<RegisterAttribute> ()?.Name == registeredName);
			return type ?? typeof (NSObject).Assembly.GetType ("AppKit." + registeredName, true);
		}

		/// <summary>Creates the element's customClass with its (IntPtr) constructor, else the parameterless one.</summary>
		private static NSObject Create (XElement element)
		{
			var type = FindType ((string) element.Attribute ("customClass"));
			var withHandle = type.GetConstructor (new[] { typeof (IntPtr) });
			// IntPtr.Zero is passed where the macOS binding hands over the native object's handle.
			var instance = withHandle != null ? withHandle.Invoke (new object[] { IntPtr.Zero }) : Activator.CreateInstance (type);
			Origins.Add ((NSObject) instance, new Origin { Element = element });
			return (NSObject) instance;
		}

		private static NSObject CreateController (XElement element)
		{
			var controller = Create (element);
			var viewElement = element.Elements ("view").FirstOrDefault (v => (string) v.Attribute ("key") == "view");
			if (controller is NSViewController viewController && viewElement != null)
				viewController.View = CreateView (viewElement);
			FillOutlets (controller);
			return controller;
		}

		private static NSView CreateView (XElement element)
		{
			var view = element.Attribute ("customClass") != null ? (NSView) Create (element) : new NSView ();
			// Only the hidden attribute is read; subviews and frames of the view element are
			// ignored, unlike AppKit.
			view.Hidden = (string) element.Attribute ("hidden") == "YES";
			return view;
		}

		/// <summary>Sets each [Outlet] property the element connects to a new control of the property's type.</summary>
		private static void FillOutlets (NSObject owner)
		{
			var origin = Origins.GetValue (owner, _ => new Origin ());
			foreach (var outlet in Connections (origin.Element).Elements ("outlet"))
			{
				var name = (string) outlet.Attribute ("property");
				var target = ById (origin.Element.Document, (string) outlet.Attribute ("destination"));
				if (name == "view" && owner is NSViewController viewController)
				{
					viewController.View = CreateView (target);
					continue;
				}
				var property = Hierarchy (owner.GetType ()).SelectMany (t => t.GetProperties (AnyInstance))
					.FirstOrDefault (p => p.Name == name && p.GetCustomAttribute<OutletAttribute> () != null);
				if (property == null) continue;
				// Each outlet gets a new object of the property's declared type with a few
				// attributes copied; AppKit connects the object the nib itself creates, of its own
				// class and with all its settings.
				var control = CreateControl (property.PropertyType, target);
				property.SetValue (owner, control);
				origin.Outlets.Add (new KeyValuePair<string, NSObject> (name, control));
			}
		}

		private static NSObject CreateControl (Type type, XElement element)
		{
			var control = (NSObject) Activator.CreateInstance (type);
			var cell = element.Elements ().FirstOrDefault (e => (string) e.Attribute ("key") == "cell");
			string Attribute (string name) => (string) element.Attribute (name) ?? (string) cell?.Attribute (name);

			if (control is NSView view) view.Hidden = Attribute ("hidden") == "YES";
			if (control is NSButton button) button.Title = Attribute ("title") ?? "";
			else if (control is NSControl field) field.StringValue = Attribute ("stringValue") ?? Attribute ("title") ?? "";
			if (control is NSTextField textField) textField.PlaceholderString = Attribute ("placeholderString");
			if (control is NSPopUpButton popUp)
				popUp.Menu.Items = element.Descendants ("menuItem").Select (m => new NSMenuItem ((string) m.Attribute ("title"))).ToArray ();
			return control;
		}

		internal static void LoadNib (NSCollectionViewItem owner, string nibName, NSBundle bundle)
		{
			var path = Path.Combine (bundle.ResourcePath, nibName + ".xib");
			XDocument nib;
			lock (Nibs)
			{
				if (!Nibs.TryGetValue (path, out nib)) Nibs[path] = nib = XDocument.Load (path);
			}
			Origins.AddOrUpdate (owner, new Origin { Element = ById (nib, "-2") }); // -2 is the File's Owner
			FillOutlets (owner);
		}

		private static IEnumerable<Type> Hierarchy (Type type)
		{
			for (; type != null; type = type.BaseType) yield return type;
		}

		// ---- segues and sheets ----

		internal static void PerformSegue (NSViewController source, string identifier, NSObject sender)
		{
			var element = Origins.GetValue (source, _ => new Origin ()).Element;
			// An unknown identifier throws InvalidOperationException here; AppKit raises an
			// Objective-C exception instead.
			var segue = element?.Ancestors ("scene").Descendants ("segue").FirstOrDefault (s => (string) s.Attribute ("identifier") == identifier)
				?? throw new InvalidOperationException ($"{source.GetType ().Name} has no segue with identifier '{identifier}'");
			var destination = (NSViewController) CreateController (ById (element.Document, (string) segue.Attribute ("destination")));

			source.PrepareForSegue (new NSStoryboardSegue (destination), sender);
			destination.ViewDidLoad ();
			destination.ViewWillAppear ();
			Sheets.Add (destination);
			destination.ViewDidAppear ();
		}

		internal static void Dismiss (NSViewController viewController)
		{
			viewController.ViewWillDisappear ();
			Sheets.Remove (viewController);
			viewController.ViewDidDisappear ();
		}

		// ---- actions and stdin commands ----

		/// <summary>Calls the [Action] method, if the storyboard/xib connects that selector to the owner.</summary>
		private static bool SendAction (NSObject owner, string selector, NSObject sender)
		{
			if (owner == null || !Origins.TryGetValue (owner, out var origin)) return false;
			var ownerId = (string) origin.Element.Attribute ("id");
			var connected = origin.Element.Document.Descendants ("action")
				.Any (a => (string) a.Attribute ("selector") == selector && (string) a.Attribute ("target") == ownerId);
			var method = Hierarchy (owner.GetType ()).SelectMany (t => t.GetMethods (AnyInstance))
				.FirstOrDefault (m => m.GetCustomAttribute<ActionAttribute> ()?.Selector == selector);
			if (!connected || method == null) return false;
			method.Invoke (owner, BindingFlags.DoNotWrapExceptions, null, new object[] { sender }, null);
			return true;
		}

		private static NSViewController FrontController => Sheets.LastOrDefault () ?? _windowController.ContentViewController;

		private static NSObject FrontOutlet (string name)
			=> Origins.TryGetValue (FrontController, out var origin) ? origin.Outlets.FirstOrDefault (o => o.Key == name).Value : null;

		private static void ReadCommands ()
		{
			string line;
			while ((line = Console.ReadLine ()) != null)
			{
				var command = line;
				MainLoop.Post (() =>
				{
					Console.WriteLine ("> " + command);
					Execute (command.Trim ().Split (' ', 3));
					Refresh (true);
				});
			}
			MainLoop.Post (() => NSApplication.SharedApplication.Terminate (null));
		}

		private static void Execute (string[] words)
		{
			var argument = words.Length > 1 ? words[1] : "";
			var text = words.Length > 2 ? words[2] : "";
			var done = false;
			switch (words[0])
			{
				case "type":
					if (FrontOutlet (argument) is NSControl control)
					{
						control.StringValue = text;
						done = true;
					}
					break;
				case "select":
					if (FrontOutlet (argument) is NSPopUpButton popUp)
					{
						popUp.SelectItem (text);
						done = true;
					}
					break;
				case "click":
					var selector = argument.TrimEnd (':') + ":";
					done = Sheets.Count > 0
						? SendAction (Sheets.Last (), selector, null)
						: SendAction (_windowController, selector, null) || SendAction (_windowController.ContentViewController, selector, null);
					break;
				case "delete":
					var items = Origins.TryGetValue (_windowController.ContentViewController, out var origin)
						? origin.Outlets.Select (o => o.Value).OfType<NSCollectionView> ().SelectMany (v => v.Items).ToList ()
						: new List<NSCollectionViewItem> ();
					done = int.TryParse (argument, out var index) && index >= 0 && index < items.Count
						&& SendAction (items[index], "DeleteClicked:", null);
					break;
				case "close":
					var window = NSApplication.SharedApplication.MainWindow;
					// Only WindowShouldClose is asked and its answer recorded; no WillClose or
					// other delegate call follows, unlike AppKit.
					window.IsClosed = window.Delegate?.WindowShouldClose (window) ?? true;
					done = true;
					break;
				case "quit":
					NSApplication.SharedApplication.Terminate (null);
					break;
			}
			if (!done) Console.WriteLine ("[error] not possible now: " + string.Join (" ", words));
		}

		// ---- the screen as text ----

		private static void Refresh (bool always)
		{
			var screen = Render ();
			if (!always && screen == _lastScreen) return;
			_lastScreen = screen;
			Console.Out.Write (screen);
		}

		private static string Render ()
		{
			var app = NSApplication.SharedApplication;
			var text = new StringBuilder ();
			var window = app.MainWindow;
			if (window.IsClosed)
				text.AppendLine ("[window] closed");
			else
				RenderController (text, "[window] ", window.ContentViewController);
			foreach (var sheet in Sheets)
				RenderController (text, "[sheet] ", sheet);
			text.AppendLine ("[dock] badge=" + (app.DockTile.ShowsApplicationBadge ? Quote (app.DockTile.BadgeLabel) : "none"));
			text.AppendLine ("[app] hidden=" + app.IsHidden);
			return text.ToString ();
		}

		private static void RenderController (StringBuilder text, string prefix, NSViewController controller)
		{
			text.Append (prefix).AppendLine (controller.GetType ().Name);
			if (!Origins.TryGetValue (controller, out var origin)) return;
			foreach (var outlet in origin.Outlets)
			{
				text.Append ("  ").Append (outlet.Key).Append (":");
				switch (outlet.Value)
				{
					case NSPopUpButton popUp:
						text.Append (" items=[").Append (string.Join (",", popUp.Menu.Items.Select (i => Quote (i.Title))))
							.Append ("] selected=").Append (Quote (popUp.SelectedItem?.Title));
						break;
					case NSButton button:
						text.Append (" ").Append (Quote (button.Title));
						break;
					case NSTextField field:
						text.Append (" ").Append (Quote (field is NSSecureTextField ? new string ('*', field.StringValue?.Length ?? 0) : field.StringValue));
						if (field.PlaceholderString != null) text.Append (" placeholder=").Append (Quote (field.PlaceholderString));
						if (field.BackgroundColor != null) text.Append (" background=").Append (field.BackgroundColor);
						break;
				}
				text.Append (" hidden=").AppendLine (((NSView) outlet.Value).Hidden.ToString ());
				if (outlet.Value is NSCollectionView collection)
					for (var i = 0; i < collection.Items.Count; i++)
						text.Append ("  item ").Append (i).Append (":").AppendLine (RenderItem (collection.Items[i]));
			}
		}

		/// <summary>The item's bound values, from the xib's bindings to the File's Owner.</summary>
		private static string RenderItem (NSCollectionViewItem item)
		{
			var text = new StringBuilder ();
			var element = Origins.TryGetValue (item, out var origin) ? origin.Element : null;
			var bindings = element?.Document.Descendants ("binding").Where (b => (string) b.Attribute ("destination") == "-2") ?? Enumerable.Empty<XElement> ();
			foreach (var binding in bindings)
			{
				var keyPath = (string) binding.Attribute ("keyPath");
				var value = keyPath.Split ('.').Aggregate ((object) item, ValueForKey);
				text.Append (" ").Append (keyPath.Split ('.').Last ()).Append ("=")
					.Append (value is string s ? Quote (s) : value is NSImage image ? image.Name : value?.ToString () ?? "null");
			}
			return text.ToString ();
		}

		/// <summary>The property exported under that key (or named so).</summary>
		private static object ValueForKey (object target, string key)
		{
			if (target == null) return null;
			var properties = Hierarchy (target.GetType ()).SelectMany (t => t.GetProperties (AnyInstance)).ToList ();
			// The case-insensitive name fallback goes beyond key-value coding in the binding,
			// which sees only exported properties.
			var property = properties.FirstOrDefault (p => p.GetCustomAttribute<ExportAttribute> ()?.Selector == key)
				?? properties.FirstOrDefault (p => string.Equals (p.Name, key, StringComparison.OrdinalIgnoreCase));
			return property?.GetValue (target);
		}

		private static string Quote (string value) => value == null ? "null" : "\"" + value + "\"";
	}
}
