/*
 * Checks MainWindow's package lister. Each filter button refills the lister's store with the
 * matching packages, and the category dialog narrows the list by section. Update either fetches
 * indexes from a local archive or reports that there is no sources list. Tests reach private
 * widgets through Gui.Field and wait on the store's row count with Gui.WaitFor while GTK's loop
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	public class MainWindowTests
	{
		/// <summary>The names the lister shows once it has listed count packages.</summary>
		static string[] Listed (MainWindow window, int count)
		{
			Gtk.ListStore store = Gui.Field<Gtk.ListStore> (Gui.Field<PackageListerWidget> (window, "lister"), "lstStore");
			// Waits up to 10 seconds for exactly count rows, then returns column 2, which holds
			// the names.
			Assert.True (Gui.WaitFor (() => store.IterNChildren () == count, 10));
			return Gui.Column (store, 2);
		}

		/// <summary>
		/// Clicks a lister button named by its field and returns the names once the expected count
		/// is listed.
		/// </summary>
		static string[] Click (MainWindow window, string button, int count)
		{
			Gui.Field<Gtk.Button> (Gui.Field<PackageListerWidget> (window, "lister"), button).Click ();
			return Listed (window, count);
		}

		[Fact]
		public void ListerRequestsAreAnsweredWithTheirPackages ()
		{
			Gui.Init ();
			SampleProject s = new SampleProject ();
			s.Installed ("current", "1.0");
			s.Installed ("older", "1.0");
			// A 2.0 entry over the installed 1.0 makes older the one upgradable package.
			s.Available ("older", "2.0", "Section: net\n");
			s.Available ("downloaded", "1.0", "Section: utils\n");
			// These bytes equal Available's default content, so downloaded is complete; broken
			// gets one byte, which mismatches its entry.
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("downloaded", "1.0"), new byte[] { 1, 2, 3 });
			s.Available ("broken", "1.0", "Section: web\n");
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("broken", "1.0"), new byte[] { 1 });
			// oldnet is expected to fall under Network with net, since that category later lists
			// both new and older.
			s.Available ("new", "1.0", "Section: oldnet\n");
			s.Process.LoadPackages ();
			MainWindow window = new MainWindow (s.Process);

			Assert.Equal (new[] { "broken", "current", "downloaded", "new", "older" }, Listed (window, 5));
			PackageListerWidget lister = Gui.Field<PackageListerWidget> (window, "lister");
			int finishedWith = -1;
			// Records the row count when loading finishes, showing the event comes after the store
			// is full.
			lister.PackageLoadingFinished += delegate { finishedWith = Gui.Field<Gtk.ListStore> (lister, "lstStore").IterNChildren (); };
			Assert.Equal (new[] { "current", "older" }, Click (window, "btnInstalled", 2));
			Assert.Equal (2, finishedWith);
			Assert.Equal (new[] { "older" }, Click (window, "btnUpgradable", 1));
			Assert.Equal (new[] { "downloaded" }, Click (window, "btnDownloaded", 1));
			Assert.Equal (new[] { "broken" }, Click (window, "btnBroken", 1));
			Assert.Equal (new[] { "broken", "current", "downloaded", "new", "older" }, Click (window, "btnAll", 5));

			Gui.Field<Gtk.Button> (Gui.Field<PackageListerWidget> (window, "lister"), "btnCategory").Click ();
			CategoriesDialog categories = Gtk.Window.ListToplevels ().OfType<CategoriesDialog> ().Single ();
			// dicSections is a SortedList, and its key's index is used as the row to activate in
			// the dialog's tree.
			int network = Gui.Field<System.Collections.Generic.SortedList<string, string>> (categories, "dicSections").IndexOfKey ("Network");
			Gui.Field<Gtk.TreeView> (categories, "treeCategories").ActivateRow (new Gtk.TreePath (network.ToString ()), null);
			Assert.Equal (new[] { "new", "older" }, Listed (window, 2));
			window.Destroy ();
		}

		[Fact]
		public void UpdateFetchesTheIndexesFromTheArchive ()
		{
			Gui.Init ();
			SampleProject s = new SampleProject ();
			// A second sources file adds a PPA line, so Update must also fetch that repository's
			// index, checked by its list file below.
			File.WriteAllText (CubeProcess.SourcesDirectoryOf (s.Project) + "ppa.list", "deb http://ppa.launchpad.net/example/tools/ubuntu jammy main\n");
			// Installed at 1.0-1 so the archive's entry is expected to mark libhello1 upgradable
			// (-1).
			s.Installed ("libhello1", "1.0-1");
			s.Process.LoadPackages ();
			using (TestServer archive = new TestServer ("stubs/archive.py {0} \"" + Path.Combine (s.Project.ProjectDirectory, "archive") + "\"", TestServer.RepositoryRoot))
			using (Gui.Settings ("aria-http", archive.Url)) {
				MainWindow window = new MainWindow (s.Process);
				window.Update ();

				// The list file name is the repository URL with slashes as underscores, followed
				// by the distribution, component, architecture and Packages.
				Assert.True (File.Exists (s.Project.ListDirectory + "ppa.launchpad.net_example_tools_ubuntu_dists_jammy_main_binary-" + s.Project.Architecture + "_Packages"));
				CubePackage tools = s.Process.Packages ["hello-tools"];
				Assert.Equal ("1.2-1", tools.GetValue ("Version"));
				Assert.Equal ("1", tools.GetValue ("Status"));
				// Filename is stored as a full URL: the repository root joined with the index's
				// pool path.
				Assert.Equal ("http://archive.example.org/ubuntu/pool/main/h/hello-tools/hello-tools_1.2-1_all.deb", tools.GetValue ("Filename"));
				Assert.Equal ("-1", s.Process.Packages ["libhello1"].GetValue ("Status"));
				Assert.Equal (new[] { "hello-doc", "hello-extra", "hello-greeter", "hello-tools", "libhello1" }, Listed (window, 5));
				window.Destroy ();
			}
		}

		[Fact]
		public void UpdateWithoutASourcesListTellsSo ()
		{
			Gui.Init ();
			SampleProject s = new SampleProject ();
			// Without the sources list, Update shows a message dialog instead of fetching.
			File.Delete (CubeProcess.SourcesListOf (s.Project));
			MainWindow window = new MainWindow (s.Process);
			window.Update ();
			Gtk.MessageDialog message = Gtk.Window.ListToplevels ().OfType<Gtk.MessageDialog> ().Single (m => m.Visible);
			Assert.Contains ("no sources list", message.Text);
			message.Destroy ();
			window.Destroy ();
		}
	}
}
