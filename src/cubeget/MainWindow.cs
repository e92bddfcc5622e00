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

		public MainWindow (CubeProcess process) : base (Gtk.WindowType.Toplevel)
		{
			this.Build ();
			this.process = process;
			this.Title = String.Format (Catalog.GetString ("Cube - {0}"), process.Project.ProjectName);

			lister.InitializeTree ();
			lister.RequestForAllPackages += delegate { ListPackages (process.Packages.Values); };
			lister.RequestForInstalledPackages += delegate {
				ListPackages (CubePackageFinder.FindByStatus ("0", process.Packages).Concat (CubePackageFinder.FindByStatus ("-1", process.Packages)));
			};
			lister.RequestForUpgradablePackages += delegate { ListPackages (CubePackageFinder.FindUpdates (process.Packages)); };
			lister.RequestForDownloadedPackages += delegate { ListPackages (CubePackageFinder.FindByStatus ("-2", process.Packages)); };
			lister.RequestForBrokenPackages += delegate { ListPackages (CubePackageFinder.FindByStatus ("-3", process.Packages)); };
			lister.RequestForCategoryFilter += delegate {
				CategoriesDialog categories = new CategoriesDialog ();
				categories.TransientFor = this;
				categories.CategorySelected += delegate {
					ListPackages (CubePackageFinder.FindByCategory ("Section", categories.Category, process.Packages));
				};
			};
			lister.PackageSelected += delegate(object sender, EventArgs e) { ShowPackage ((CubePackage)sender); };
			lister.Show ();

			btnUpdate.Clicked += delegate { Update (); };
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
			ListPackages (process.Packages.Values);
		}

		/// <summary>
		/// Lists the packages, by name.
		/// </summary>
		private void ListPackages (IEnumerable<CubePackage> packages)
		{
			lister.LoadPackages_Start (packages.OrderBy (p => p.GetValue ("Package"), StringComparer.Ordinal).ToList ());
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
			info = new PackageInformationWidget (process);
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
			// Failed sources are collected only while someone listens.
			downloader.ErrorOccured += delegate { };
			downloader.SetSourcesToDownload (sources.Sources, sources.Releases, process.Project.ListDirectory);
			downloader.Run ();
			downloader.StopAllDownload ();
			downloader.Destroy ();

			process.DecompressIndexes (sources.Sources);
			process.LoadPackages ();
			ListPackages (process.Packages.Values);
			if (downloader.SourcesFailedToDownload.Length > 0)
				Tell (MessageType.Warning, Catalog.GetString ("These repository indexes could not be downloaded:") + "\n" +
					String.Join ("\n", downloader.SourcesFailedToDownload.Select (s => s.Link).ToArray ()));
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
