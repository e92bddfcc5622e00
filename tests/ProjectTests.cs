/*
 * Checks project creation and loading through CubeProcess and a configuration file's round trip
 * through CubeConfigurationManager. It also checks that PreferencesDialog writes its choices to
 * the shared config. Each instance uses a random project name, and Dispose deletes that project's
 * folder if it was created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	public class ProjectTests : IDisposable
	{
		string name = "test-" + Path.GetRandomFileName ().Replace (".", "");

		public void Dispose ()
		{
			string dir = new CubeConfiguration ().ProjectsDirectory + name;
			if (Directory.Exists (dir))
				Directory.Delete (dir, true);
		}

		[Fact]
		public void CreatedProjectIsLoadedBackAndNotCreatedTwice ()
		{
			CubeProcess process = new CubeProcess ();
			List<double> progress = new List<double> ();
			// The sender carries progress as text, parsed here; the last value reported must be
			// 1.0.
			process.ProgressChanged += (sender, e) => progress.Add (double.Parse (sender.ToString ()));
			// CreateProject returns 0 on success; a second call for the same name must return
			// nonzero.
			Assert.Equal (0, process.CreateProject (name));
			Assert.Equal (1.0, progress.Last ());
			Assert.True (File.Exists (CubeProcess.StatusFileOf (process.Project)));
			Assert.True (Directory.Exists (process.Project.PackagesDirectory));
			Assert.True (Directory.Exists (CubeProcess.SourcesDirectoryOf (process.Project)));

			CubeProcess again = new CubeProcess ();
			again.LoadProjects ();
			CubeProject p = again.Projects.Single (x => x.ProjectName == name);
			Assert.Equal (CubeProcess.HostArchitecture, p.Architecture);
			Assert.False (string.IsNullOrEmpty (p.OperatingSystem));
			// Only the year prefix is checked, so other parts of the date format don't matter.
			Assert.StartsWith (DateTime.Now.ToString ("yyyy-"), p.DateCreated);
			Assert.Equal (process.Project.ProjectDirectory, p.ProjectDirectory);
			again.Project = p;
			Assert.True (again.HostAndProjectCompatible);

			Assert.NotEqual (0, again.CreateProject (name));
		}

		[Fact]
		public void SettingsAreSavedAndReadBack ()
		{
			string dir = Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ());
			CubeConfigurationManager manager = new CubeConfigurationManager (dir);
			// Opening a configuration that doesn't exist yet returns false.
			Assert.False (manager.OpenConfiguration ("config"));
			manager.CreateConfiguration ("config");
			manager.AddValue ("aria-http", "http://127.0.0.1:3128", true);
			// With false, the second add must not replace the aria-http value already set.
			manager.AddValue ("aria-http", "ignored", false);
			// The value holds spaces and = signs, which must survive the save and reread intact.
			manager.AddValue ("aria-parameters", "--timeout=5 --dry-run=false", false);
			manager.Save ();

			CubeConfigurationManager reread = new CubeConfigurationManager (dir);
			Assert.True (reread.OpenConfiguration ("config"));
			Assert.Equal ("http://127.0.0.1:3128", reread.GetValue ("aria-http"));
			Assert.Equal ("--timeout=5 --dry-run=false", reread.GetValue ("aria-parameters"));
			Assert.Null (reread.GetValue ("absent"));
		}

		[Fact]
		public void PreferencesDialogSavesWhatItLoads ()
		{
			Gui.Init ();
			// With no pairs nothing is written, but the config file is still restored afterwards.
			using (Gui.Settings ()) {
				PreferencesDialog dialog = new PreferencesDialog ();
				Gui.Field<Gtk.RadioButton> (dialog, "radAxel").Active = true;
				Gui.Field<Gtk.CheckButton> (dialog, "chkReverseDep").Active = true;
				Gui.Field<Gtk.Button> (dialog, "buttonOk").Click ();
				dialog.Destroy ();

				Assert.Equal ("axel", CubeSConfigurationManager.GetValue ("config", "default-downloader"));
				Assert.Equal ("true", CubeSConfigurationManager.GetValue ("config", "enable-reverse-dependency-check"));
				// gtk-theme was not touched, yet saving writes Default for it.
				Assert.Equal ("Default", CubeSConfigurationManager.GetValue ("config", "gtk-theme"));
			}
		}
	}
}
