/*
 * Drives MainWindow through reflection and simulated clicks to mark, download, verify, install and
 * App-Share packages served by a local Python archive. After each step it checks each package's
 * Status. dpkg really installs hello-tools and libhello1, so the constructor and Dispose both
 * purge them and each run starts and ends without them. Select, Click, AnswerOk and Shown reach
 * private widgets through Gui.Field and find dialogs among GTK's toplevel windows. AnswerOk is
 * scheduled before the click that raises a question, so it is pending when the dialog appears.
 */
using System;
using System.IO;
using System.Linq;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	/// <summary>
	/// The package actions, clicked as a user clicks them, against the archive stand-in. Installing
	/// and repacking are real: they change this computer, which the test undoes.
	/// </summary>
	public class JobsTests : IDisposable
	{
		public JobsTests () { Purge (); }
		public void Dispose () { Purge (); }

		static void Purge ()
		{
			// The exit status is ignored, so purging when neither package is present does not fail
			// setup.
			ProcessOutput.Run ("dpkg", "--purge hello-tools libhello1");
		}

		static PackageInformationWidget Select (MainWindow window, CubeProcess process, string name)
		{
			PackageListerWidget lister = Gui.Field<PackageListerWidget> (window, "lister");
			Gtk.ListStore store = Gui.Field<Gtk.ListStore> (lister, "lstStore");
			// Waits up to 10 seconds for the name in the store's column 2, then activates the row
			// at that index; the info widget must then hold the very same CubePackage instance.
			Assert.True (Gui.WaitFor (() => Gui.Column (store, 2).Contains (name), 10));
			Gui.Field<Gtk.TreeView> (lister, "treePackages").ActivateRow (new Gtk.TreePath (Array.IndexOf (Gui.Column (store, 2), name).ToString ()), null);
			PackageInformationWidget info = Gui.Field<PackageInformationWidget> (window, "info");
			Assert.Same (process.Packages [name], Gui.Field<CubePackage> (info, "p"));
			return info;
		}

		static void Click (object widget, string button)
		{
			// A toolbar item wraps its button as Child, so the Gtk.Button is taken from it before
			// clicking.
			Gtk.Widget b = Gui.Field<Gtk.Widget> (widget, button);
			((Gtk.Button)(b is Gtk.ToolButton ? ((Gtk.ToolButton)b).Child : b)).Click ();
		}

		/// <summary>Clicks OK on the next PackageListerDialog that asks a question.</summary>
		static void AnswerOk ()
		{
			// Polls every 200 ms: returning true keeps the timeout while no PackageListerDialog is
			// visible, and false removes it after the single click.
			GLib.Timeout.Add (200, delegate {
				PackageListerDialog dialog = Gtk.Window.ListToplevels ().OfType<PackageListerDialog> ().FirstOrDefault (d => d.Visible);
				if (dialog == null)
					return true;
				dialog.ButtonOK.Click ();
				return false;
			});
		}

		/// <summary>The message of the PackageListerDialog left open, and the packages it lists.</summary>
		static string[] Shown (out string message)
		{
			// Single throws unless exactly one such dialog is visible; destroying it keeps later
			// lookups from finding it again.
			PackageListerDialog dialog = Gtk.Window.ListToplevels ().OfType<PackageListerDialog> ().Single (d => d.Visible);
			message = Gui.Field<Gtk.Label> (dialog, "lblMessage").Text;
			string[] names = Gui.Column (Gui.Field<Gtk.TreeView> (dialog, "treePackages").Model, 0);
			dialog.Destroy ();
			return names.OrderBy (n => n).ToArray ();
		}

		static string Status (CubeProcess process, string name)
		{
			return process.Packages [name].GetValue ("Status");
		}

		[Fact]
		public void ACommandPrintingMoreThanAPipeHoldsIsWaitedFor ()
		{
			// seq prints far more than a pipe buffer holds, and the 10-second limit turns a
			// blocked read into a failed assertion instead of a hung run.
			System.Threading.Tasks.Task<int> run = System.Threading.Tasks.Task.Run (() => ProcessOutput.Run ("seq", "1 100000"));
			Assert.True (run.Wait (10000));
			Assert.Equal (0, run.Result);
		}

		[Fact]
		public void MarkDownloadVerifyInstallAndAppShare ()
		{
			Gui.Init ();
			SampleProject s = new SampleProject ();
			// The archive server serves the project's archive folder; aria-http sends downloads to
			// it, dpkg is the installer and the reverse check is off, so only forward dependencies
			// are chosen.
			using (TestServer archive = new TestServer ("stubs/archive.py {0} \"" + Path.Combine (s.Project.ProjectDirectory, "archive") + "\"", TestServer.RepositoryRoot))
			using (Gui.Settings ("aria-http", archive.Url, "default-installer", "dpkg", "enable-reverse-dependency-check", "false")) {
				MainWindow window = new MainWindow (s.Process);
				window.Update ();
				// Reload is private, so it is fetched once and invoked after each change made to
				// the packages folder outside the window.
				System.Reflection.MethodInfo reload = typeof (MainWindow).GetMethod ("Reload", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

				// A .deb cut short lists as broken, and downloading it again replaces it.
				File.WriteAllBytes (s.Process.DebFileOf (s.Process.Packages ["libhello1"]), new byte[300]);
				reload.Invoke (window, null);
				// The 300-byte file doesn't match its index entry, so Reload gives it -3, the same
				// status the broken cases get in PackageDataTests.
				Assert.Equal ("-3", Status (s.Process, "libhello1"));

				// Mark, unmark and mark again; Download marked fetches it with what it needs.
				Click (Select (window, s.Process, "hello-extra"), "btnMarkThis");
				Assert.Equal ("Unmark this", Gui.Field<Gtk.Button> (Gui.Field<PackageInformationWidget> (window, "info"), "btnMarkThis").Label);
				Click (Gui.Field<PackageInformationWidget> (window, "info"), "btnMarkThis");
				Assert.Empty (Gui.Field<System.Collections.Generic.List<CubePackage>> (window, "lstMarked"));
				Click (Gui.Field<PackageInformationWidget> (window, "info"), "btnMarkThis");
				AnswerOk ();
				Click (window, "btnDownloadMarked");
				foreach (string name in new[] { "hello-extra", "hello-tools", "libhello1", "hello-greeter" })
					Assert.Equal ("-2", Status (s.Process, name));
				// Exactly one libhello1 file must exist, so the truncated copy was replaced, not
				// kept beside the new one.
				Assert.Single (Directory.GetFiles (s.Project.PackagesDirectory, "libhello1_*"));
				// hello-doc is not among what hello-extra needs, so it keeps status 1.
				Assert.Equal ("1", Status (s.Process, "hello-doc"));

				// Verify tells a complete package from one that lacks a dependency.
				string message;
				Click (Select (window, s.Process, "hello-extra"), "btnVerify");
				Assert.Equal (new[] { "hello-extra", "hello-greeter", "hello-tools", "libhello1" }, Shown (out message));
				Assert.Contains ("downloaded or installed", message);
				File.Delete (s.Process.DebFileOf (s.Process.Packages ["hello-greeter"]));
				reload.Invoke (window, null);
				Click (Select (window, s.Process, "hello-extra"), "btnVerify");
				Assert.Equal (new[] { "hello-greeter" }, Shown (out message));

				// Install this installs it with its dependencies and shows the installer's output.
				AnswerOk ();
				Click (Select (window, s.Process, "hello-tools"), "btnDownloadThis");
				ShowTextDialog output = Gtk.Window.ListToplevels ().OfType<ShowTextDialog> ().Single (d => d.Visible);
				Assert.Contains ("Setting up hello-tools", Gui.Field<Gtk.TextView> (output, "txtContent").Buffer.Text);
				// Destroyed so the output window is not left open for the rest of the test.
				output.Destroy ();
				// 0 is the status installed packages get, here for the package and the dependency
				// installed with it.
				Assert.Equal ("0", Status (s.Process, "hello-tools"));
				Assert.Equal ("0", Status (s.Process, "libhello1"));
				window.Destroy ();

				// App Share repacks what another project lacks from this computer.
				SampleProject other = new SampleProject ();
				// The second project shares the index but has an empty status, so it lacks
				// hello-tools, which Host Version shows is now on this computer.
				File.Copy (s.IndexFile, other.IndexFile);
				other.Process.LoadPackages ();
				Assert.Equal ("1.2-1", other.Process.Packages ["hello-tools"].GetValue ("Host Version"));
				MainWindow share = new MainWindow (other.Process);
				Click (Select (share, other.Process, "hello-tools"), "btnAppShare");
				foreach (string name in new[] { "hello-tools", "libhello1" }) {
					Assert.Equal ("-2", Status (other.Process, name));
					// Each repacked package, dependency included, must be ready (-2) and carry a
					// Repacked value.
					Assert.NotNull (other.Process.Packages [name].GetValue ("Repacked"));
				}
				share.Destroy ();
			}
		}
	}
}
