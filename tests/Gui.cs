using System;
using System.Diagnostics;
using System.IO;
using Cube;

// GTK and the program's settings file are shared by all tests, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

namespace cubeget.Tests
{
	/// <summary>GTK's main loop for the tests, and the program's settings kept as they were.</summary>
	public static class Gui
	{
		static bool initialized;

		public static void Init ()
		{
			if (!initialized)
				Gtk.Application.Init ();
			initialized = true;
		}

		/// <summary>Runs the main loop until the condition holds; false after the timeout.</summary>
		public static bool WaitFor (Func<bool> condition, int seconds = 30)
		{
			Init ();
			Stopwatch watch = Stopwatch.StartNew ();
			while (!condition ()) {
				if (watch.Elapsed.TotalSeconds > seconds)
					return false;
				if (Gtk.Application.EventsPending ())
					Gtk.Application.RunIteration (false);
				else
					System.Threading.Thread.Sleep (10);
			}
			while (Gtk.Application.EventsPending ())
				Gtk.Application.RunIteration (false);
			return true;
		}

		/// <summary>A widget's private field, such as a button its Build() made.</summary>
		public static T Field<T> (object o, string name)
		{
			for (System.Type t = o.GetType (); t != null; t = t.BaseType) {
				System.Reflection.FieldInfo f = t.GetField (name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				if (f != null)
					return (T)f.GetValue (o);
			}
			throw new System.MissingFieldException (name);
		}

		/// <summary>The values of one column of a tree's rows.</summary>
		public static string[] Column (Gtk.TreeModel model, int column)
		{
			System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string> ();
			model.Foreach ((m, path, iter) => { values.Add ((string)m.GetValue (iter, column)); return false; });
			return values.ToArray ();
		}

		static string ConfigFile { get { return new CubeConfiguration ().ConfigurationDirectory + "config"; } }

		/// <summary>Sets settings in the program's "config"; Dispose puts the file back.</summary>
		public static IDisposable Settings (params string[] keysAndValues)
		{
			string saved = File.ReadAllText (ConfigFile);
			CubeConfigurationManager manager = new CubeConfigurationManager (new CubeConfiguration ().ConfigurationDirectory);
			manager.OpenConfiguration ("config");
			for (int i = 0; i < keysAndValues.Length; i += 2)
				manager.AddValue (keysAndValues [i], keysAndValues [i + 1], true);
			manager.Save ();
			return new Restore (() => File.WriteAllText (ConfigFile, saved));
		}

		class Restore : IDisposable
		{
			Action action;
			public Restore (Action action) { this.action = action; }
			public void Dispose () { action (); }
		}
	}
}
