using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cube;
using Gtk;
using Mono.Unix;

namespace cubeget
{
	/// <summary>
	/// The window of an opened project: its packages, the selected package's information, and the
	/// toolbar's jobs.
	/// </summary>
	public partial class MainWindow : Gtk.Window
	{
		private CubeProcess process;
		private PackageInformationWidget info;
		private List<CubePackage> lstMarked = new List<CubePackage> ();
		private List<CubePackage> lstMarkedInstall = new List<CubePackage> ();
		private Func<IEnumerable<CubePackage>> listing;
		private CubePackage selected;

		public MainWindow (CubeProcess process) : base (Gtk.WindowType.Toplevel)
		{
			this.Build ();
			this.process = process;
			this.Title = String.Format (Catalog.GetString ("Cube - {0}"), process.Project.ProjectName);

			lister.InitializeTree ();
			lister.RequestForAllPackages += delegate { ListPackages (() => process.Packages.Values); };
			lister.RequestForInstalledPackages += delegate {
				ListPackages (() => CubePackageFinder.FindByStatus ("0", process.Packages).Concat (CubePackageFinder.FindByStatus ("-1", process.Packages)));
			};
			lister.RequestForUpgradablePackages += delegate { ListPackages (() => CubePackageFinder.FindUpdates (process.Packages)); };
			lister.RequestForDownloadedPackages += delegate { ListPackages (() => CubePackageFinder.FindByStatus ("-2", process.Packages)); };
			lister.RequestForBrokenPackages += delegate { ListPackages (() => CubePackageFinder.FindByStatus ("-3", process.Packages)); };
			lister.RequestForCategoryFilter += delegate {
				CategoriesDialog categories = new CategoriesDialog ();
				categories.TransientFor = this;
				categories.CategorySelected += delegate {
					string category = categories.Category;
					ListPackages (() => CubePackageFinder.FindByCategory ("Section", category, process.Packages));
				};
			};
			lister.PackageSelected += delegate(object sender, EventArgs e) { ShowPackage ((CubePackage)sender); };
			lister.Show ();

			btnUpdate.Clicked += delegate { Update (); };
			btnDownloadMarked.Clicked += delegate { Download (lstMarked.ToArray ()); };
			btnInstallMarked.Clicked += delegate { Install (lstMarkedInstall.ToArray ()); };
			btnAddPPA.Clicked += delegate { AddPPA (); };
			btnPreferences.Clicked += delegate {
				PreferencesDialog preferences = new PreferencesDialog ();
				preferences.TransientFor = this;
				preferences.Run ();
				preferences.Destroy ();
			};
			this.DeleteEvent += delegate(object sender, DeleteEventArgs a) {
				Gtk.Application.Quit ();
				a.RetVal = true;
			};
			ListPackages (() => process.Packages.Values);
		}

		/// <summary>
		/// Lists the packages, by name; the same request lists them again after a reload.
		/// </summary>
		private void ListPackages (Func<IEnumerable<CubePackage>> packages)
		{
			listing = packages;
			lister.LoadPackages_Start (packages ().OrderBy (p => p.GetValue ("Package"), StringComparer.Ordinal).ToList ());
		}

		/// <summary>
		/// Reads the project's packages again, then lists and shows them with their new statuses.
		/// Marked packages stay marked while they still wait to be downloaded or installed.
		/// </summary>
		private void Reload ()
		{
			process.LoadPackages ();
			Func<List<CubePackage>, List<CubePackage>> again = lst => lst.Where (p => process.Packages.ContainsKey (p.GetValue ("Package")))
				.Select (p => process.Packages [p.GetValue ("Package")]).ToList ();
			lstMarked = again (lstMarked).Where (p => p.GetValue ("Status") != "-2" && p.GetValue ("Status") != "0").ToList ();
			lstMarkedInstall = again (lstMarkedInstall).Where (p => p.GetValue ("Status") == "-2").ToList ();
			ListPackages (listing);
			if (selected != null && process.Packages.ContainsKey (selected.GetValue ("Package")))
				ShowPackage (process.Packages [selected.GetValue ("Package")]);
		}

		/// <summary>
		/// Shows the package in a new information widget, whose events this window answers.
		/// </summary>
		private void ShowPackage (CubePackage p)
		{
			if (info != null) {
				info.StopAllDownloader ();
				info.Destroy ();
			}
			selected = p;
			info = new PackageInformationWidget (process);
			info.MarkPackage += delegate(object sender, EventArgs e) { lstMarked.Add ((CubePackage)sender); ShowPackage ((CubePackage)sender); };
			info.UnmarkPackage += delegate(object sender, EventArgs e) { lstMarked.Remove ((CubePackage)sender); ShowPackage ((CubePackage)sender); };
			info.MarkPackageToInstall += delegate(object sender, EventArgs e) { lstMarkedInstall.Add ((CubePackage)sender); ShowPackage ((CubePackage)sender); };
			info.UnmarkPackageToInstall += delegate(object sender, EventArgs e) { lstMarkedInstall.Remove ((CubePackage)sender); ShowPackage ((CubePackage)sender); };
			info.DownloadPackage += delegate(object sender, EventArgs e) { Download (new[] { (CubePackage)sender }); };
			info.InstallPackage += delegate(object sender, EventArgs e) { Install (new[] { (CubePackage)sender }); };
			info.Verify += delegate(object sender, EventArgs e) { Verify ((CubePackage)sender); };
			info.AppSharePackage += delegate(object sender, EventArgs e) { AppShare ((CubePackage)sender); };
			info.InitializeEvents (p, lstMarked, lstMarkedInstall);
			info.Initialize (p, lstMarked, lstMarkedInstall);
			boxInformation.PackStart (info, true, true, 0);
			info.Show ();
		}

		/// <summary>
		/// Shows a message without waiting for it to be closed.
		/// </summary>
		private void Tell (MessageType type, string text)
		{
			MessageDialog dialog = new MessageDialog (this, DialogFlags.DestroyWithParent, type, ButtonsType.Ok, text);
			dialog.Response += delegate { dialog.Destroy (); };
			dialog.Show ();
		}

		/// <summary>
		/// Fetches the indexes of the project's repositories, then reloads and lists its packages.
		/// </summary>
		public void Update ()
		{
			if (!File.Exists (CubeProcess.SourcesListOf (process.Project))) {
				Tell (MessageType.Error, String.Format (Catalog.GetString ("This project has no sources list ({0}), so it has no repositories to update."), CubeProcess.SourcesListOf (process.Project)));
				return;
			}
			CubeSourcesManager sources = process.ScanProjectSources ();
			if (sources.Sources.Length == 0) {
				Tell (MessageType.Error, Catalog.GetString ("This project's sources list names no repositories."));
				return;
			}
			DownloaderDialog downloader = new DownloaderDialog (Catalog.GetString ("Update"), Catalog.GetString ("Downloading the repository indexes"));
			downloader.TransientFor = this;
			downloader.SetSourcesToDownload (sources.Sources, sources.Releases, process.Project.ListDirectory);
			downloader.Run ();
			downloader.StopAllDownload ();
			downloader.Destroy ();

			process.DecompressIndexes (sources.Sources);
			Reload ();
			if (downloader.SourcesFailedToDownload.Length > 0)
				Tell (MessageType.Warning, Catalog.GetString ("These repository indexes could not be downloaded:") + "\n" +
					String.Join ("\n", downloader.SourcesFailedToDownload.Select (s => s.Link).ToArray ()));
		}

		/// <summary>
		/// Lists the packages in a PackageListerDialog and waits for OK (true) or Cancel.
		/// </summary>
		private bool Ask (CubePackage[] packages, bool download, string title, string message)
		{
			PackageListerDialog dialog = new PackageListerDialog (packages, download, title, message, "list-question");
			dialog.TransientFor = this;
			bool ok = dialog.Run () == (int)ResponseType.Ok;
			dialog.Destroy ();
			return ok;
		}

		/// <summary>
		/// Lists the packages in a PackageListerDialog without waiting for it to be closed.
		/// </summary>
		private void ShowList (CubePackage[] packages, bool download, string title, string message, string type)
		{
			PackageListerDialog dialog = new PackageListerDialog (packages, download, title, message, type);
			dialog.TransientFor = this;
			dialog.Response += delegate { dialog.Destroy (); };
		}

		/// <summary>
		/// A row for a need that no package of the project meets.
		/// </summary>
		private static CubePackage Unmet (string need)
		{
			CubePackage p = new CubePackage ();
			p.AddToPackageInfo ("Package", need);
			p.AddToPackageInfo ("Version", Catalog.GetString ("in no repository"));
			return p;
		}

		/// <summary>
		/// Downloads the packages and what they need that is not there yet, once the user agrees.
		/// </summary>
		private void Download (CubePackage[] packages)
		{
			List<string> missing = new List<string> ();
			CubePackage[] download = process.FindDependencies (packages, missing)
				.Where (p => p.GetValue ("Status") != "-2" && p.GetValue ("Status") != "0" && p.GetValue ("Filename") != null).ToArray ();
			if (download.Length == 0) {
				Tell (MessageType.Info, Catalog.GetString ("Nothing is left to download: these packages and what they need are already in the project."));
				return;
			}
			string message = Catalog.GetString ("These packages and what they need will be downloaded.");
			if (missing.Count > 0)
				message += "\n" + Catalog.GetString ("No repository has:") + " " + GLib.Markup.EscapeText (String.Join (", ", missing.ToArray ()));
			if (!Ask (download, true, Catalog.GetString ("Download"), message))
				return;
			// A broken .deb is replaced by the new download, not kept beside a numbered copy.
			foreach (CubePackage p in download.Where (x => x.GetValue ("Status") == "-3"))
				File.Delete (process.DebFileOf (p));
			DownloaderDialog downloader = new DownloaderDialog (Catalog.GetString ("Download"), Catalog.GetString ("Downloading packages"));
			downloader.TransientFor = this;
			downloader.SetPackagesToDownload (download, process.Project.PackagesDirectory);
			downloader.Run ();
			downloader.StopAllDownload ();
			downloader.Destroy ();
			Reload ();
			if (downloader.PackagesFailedToDownload.Length > 0)
				ShowList (downloader.PackagesFailedToDownload, true, Catalog.GetString ("Download failed"), Catalog.GetString ("These packages could not be downloaded."), "list-error");
		}

		/// <summary>
		/// Tells whether all that a downloaded package needs is downloaded or installed.
		/// </summary>
		private void Verify (CubePackage p)
		{
			List<string> missing = new List<string> ();
			List<CubePackage> all = process.FindDependencies (new[] { p }, missing);
			CubePackage[] lack = all.Where (x => x.GetValue ("Status") != "-2").Concat (missing.Select (Unmet)).ToArray ();
			string name = GLib.Markup.EscapeText (p.GetValue ("Package"));
			if (lack.Length == 0)
				ShowList (all.ToArray (), false, Catalog.GetString ("Verify"), String.Format (Catalog.GetString ("<b>{0}</b> and all it needs are downloaded or installed."), name), "list-information");
			else
				ShowList (lack, true, Catalog.GetString ("Verify"), String.Format (Catalog.GetString ("<b>{0}</b> needs these, which are neither downloaded nor installed."), name), "list-error");
		}

		/// <summary>
		/// Installs the downloaded packages and their downloaded dependencies with the default
		/// installer, through sudo in a terminal, then shows the installer's output.
		/// </summary>
		private void Install (CubePackage[] packages)
		{
			List<string> missing = new List<string> ();
			CubePackage[] install = process.FindDependencies (packages, missing).Where (p => p.GetValue ("Status") == "-2").ToArray ();
			if (install.Length == 0) {
				Tell (MessageType.Info, Catalog.GetString ("None of these packages is downloaded, so nothing can be installed."));
				return;
			}
			if (!Ask (install, false, Catalog.GetString ("Install"), Catalog.GetString ("These downloaded packages will be installed.")))
				return;
			string terminal = UbuntuEssentials.FindTerminal ();
			if (terminal == null) {
				Tell (MessageType.Error, Catalog.GetString ("No terminal was found to run the installer in. Install xterm."));
				return;
			}
			string installer = CubeSConfigurationManager.GetValue ("config", "default-installer") == "apt-get" ? "apt-get" : "dpkg";
			string parameters = CubeSConfigurationManager.GetValue ("config", installer + "-parameters") ?? "";
			string files = String.Join (" ", install.Select (p => "'" + (p.GetValue ("Repacked") ?? process.DebFileOf (p)) + "'").ToArray ());
			string script = System.IO.Path.GetTempFileName () + ".sh", log = script + ".log";
			File.WriteAllText (script, "#!/bin/sh\nsudo " + installer + (installer == "dpkg" ? " -i " : " install ") + parameters + " " + files + " 2>&1 | tee '" + log + "'\n");
			ProcessOutput.Run ("chmod", "+x '" + script + "'");
			ProcessOutput.Run (terminal, "-e " + script);

			// The project now has what this computer has installed.
			File.Copy (UbuntuEssentials.StatusFilePath, CubeProcess.StatusFileOf (process.Project), true);
			Reload ();
			ShowTextDialog output = new ShowTextDialog (File.Exists (log) ? File.ReadAllText (log) : Catalog.GetString ("The installer left no output."));
			output.TransientFor = this;
			output.Response += delegate { output.Destroy (); };
		}

		/// <summary>
		/// Repacks the package, and what it needs that the project lacks and this computer has
		/// installed, from this computer into the project's app-share folder.
		/// </summary>
		private void AppShare (CubePackage p)
		{
			List<string> missing = new List<string> ();
			List<string> repacked = new List<string> (), failed = new List<string> ();
			foreach (CubePackage x in process.FindDependencies (new[] { p }, missing))
				if (x.GetValue ("Host Version") != null && x.GetValue ("Status") != "-2") {
					bool ok = ProcessOutput.Run ("fakeroot", "-u dpkg-repack " + x.GetValue ("Package"), process.Project.SharedPackagesDirectory) == 0;
					(ok ? repacked : failed).Add (x.GetValue ("Package"));
				}
			Reload ();
			string message = String.Format (Catalog.GetString ("Repacked from this computer: {0}"), repacked.Count > 0 ? String.Join (", ", repacked.ToArray ()) : Catalog.GetString ("nothing"));
			if (failed.Count > 0)
				message += "\n" + String.Format (Catalog.GetString ("Could not be repacked: {0}"), String.Join (", ", failed.ToArray ()));
			Tell (failed.Count > 0 ? MessageType.Warning : MessageType.Info, message);
		}

		/// <summary>
		/// Asks for a PPA, then for its series, and writes its deb line as a .list file in the
		/// project's sources folder, for the next Update.
		/// </summary>
		public void AddPPA ()
		{
			AddAptRepositoryDialog ppa = new AddAptRepositoryDialog ();
			ppa.TransientFor = this;
			ppa.Response += delegate(object o, ResponseArgs args) { if (args.ResponseId == ResponseType.Cancel) ppa.Destroy (); };
			ppa.Destroyed += delegate {
				if (!ppa.Success)
					return;
				AddAptRepositorySelectDialog select = new AddAptRepositorySelectDialog (process, ppa.Fetcher);
				select.TransientFor = this;
				select.Response += delegate(object o, ResponseArgs args) { if (args.ResponseId == ResponseType.Cancel) select.Destroy (); };
				select.Destroyed += delegate {
					if (!select.Success)
						return;
					string list = CubeProcess.SourcesDirectoryOf (process.Project) + ppa.Fetcher.PPA.Substring ("ppa:".Length).Replace ('/', '-') + "-" + select.CodeName + ".list";
					File.WriteAllText (list, select.AptDebAddress + "\n");
					Tell (MessageType.Info, String.Format (Catalog.GetString ("{0} was added to the project's sources. Update fetches its packages."), select.AptDebAddress));
				};
			};
		}
	}
}
