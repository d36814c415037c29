// Stand-in for Apple's Foundation (no macOS here): the few Foundation types the macOS client
// uses, plus the main-thread work queue that stands in for the Cocoa run loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; }
	}

	[AttributeUsage (AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) { Selector = selector; }
		public string Selector { get; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public sealed class OutletAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class ActionAttribute : Attribute
	{
		public ActionAttribute (string selector) { Selector = selector; }
		public string Selector { get; }
	}

	public class NSObject : IDisposable
	{
		public NSObject ()
		{
		}

		public NSObject (IntPtr handle)
		{
		}

		public void InvokeOnMainThread (Action action) => MainLoop.Invoke (action);

		public void WillChangeValue (string key)
		{
		}

		public void DidChangeValue (string key)
		{
		}

		public void Dispose ()
		{
			Dispose (true);
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}

	public class NSString : NSObject
	{
		private readonly string _value;
		public NSString (string value) { _value = value; }
		public override string ToString () => _value;
	}

	public class NSDictionary : NSObject
	{
		private readonly Dictionary<string, NSObject> _values = new Dictionary<string, NSObject> ();

		internal NSDictionary (Dictionary<string, string> values)
		{
			foreach (var pair in values)
				_values[pair.Key] = new NSString (pair.Value);
		}

		public NSObject this[string key] => _values.TryGetValue (key, out var value) ? value : null;
	}

	public class NSBundle : NSObject
	{
		private static NSBundle _main;
		private NSDictionary _info;

		public static NSBundle MainBundle => _main ?? (_main = new NSBundle ());

		/// <summary>The folder of the program, where a macOS bundle keeps its resources.</summary>
		public string ResourcePath => AppContext.BaseDirectory;

		/// <summary>Read from Info.plist next to the program: a plain XML plist dict of strings.</summary>
		public NSDictionary InfoDictionary => _info ?? (_info = new NSDictionary (ReadPlist (Path.Combine (ResourcePath, "Info.plist"))));

		internal static Dictionary<string, string> ReadPlist (string path)
		{
			var values = new Dictionary<string, string> ();
			if (!File.Exists (path)) return values;
			var dict = XDocument.Load (path).Root.Element ("dict");
			foreach (var key in dict.Elements ("key"))
				values[key.Value] = (key.ElementsAfterSelf ().FirstOrDefault ()?.Value ?? "");
			return values;
		}
	}

	public class NSNotification : NSObject
	{
	}

	public class NSCoder : NSObject
	{
	}

	public class NSLocale : NSObject
	{
		/// <summary>From LANG: "de_DE.UTF-8" gives "de-DE"; empty, C and POSIX give none.</summary>
		public static string[] PreferredLanguages
		{
			get
			{
				var lang = (Environment.GetEnvironmentVariable ("LANG") ?? "").Split ('.', '@')[0];
				if (lang == "" || lang == "C" || lang == "POSIX") return new string[0];
				return new[] { lang.Replace ('_', '-') };
			}
		}
	}

	public class NSIndexPath : NSObject
	{
		public nint Item { get; private set; }
		public nint Section { get; private set; }

		public static NSIndexPath FromItemSection (nint item, nint section) => new NSIndexPath { Item = item, Section = section };
	}

	/// <summary>The work queue of the main thread, standing in for the Cocoa run loop.</summary>
	internal static class MainLoop
	{
		private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action> ();
		private static Thread _mainThread;

		/// <summary>Called after each work item ran (the screen refresh).</summary>
		internal static Action AfterEachItem;

		internal static bool IsMainThread => _mainThread == null || Thread.CurrentThread == _mainThread;

		internal static void SetMainThread () => _mainThread = Thread.CurrentThread;

		internal static void EnsureMainThread ()
		{
			if (!IsMainThread) throw new InvalidOperationException ("AppKit called off the main thread");
		}

		/// <summary>Runs at once on the main thread, otherwise posts and waits until it ran.</summary>
		internal static void Invoke (Action action)
		{
			if (IsMainThread)
			{
				action ();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim ())
			{
				Post (() =>
				{
					try { action (); }
					catch (Exception e) { error = e; }
					finally { done.Set (); }
				});
				done.Wait ();
			}
			if (error != null) ExceptionDispatchInfo.Capture (error).Throw ();
		}

		internal static void Post (Action action) => Queue.Add (action);

		internal static void Stop () => Queue.CompleteAdding ();

		internal static void Run ()
		{
			foreach (var action in Queue.GetConsumingEnumerable ())
			{
				try
				{
					action ();
				}
				catch (Exception e)
				{
					Console.WriteLine ("[error] {0}", e);
				}
				AfterEachItem?.Invoke ();
			}
		}
	}
}
