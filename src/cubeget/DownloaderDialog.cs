/*
 * Downloads a queue of files one at a time through an aria2-based downloader, showing each item's
 * status and progress in a details tree and the overall progress in a bar. A caller fills the
 * queue with SetPackagesToDownload or SetSourcesToDownload. Each builds one AriaData per item,
 * appends a matching store row in the same order, and starts the first download. The shared index
 * intCount links the store row, the lstData entry and the package, release or source behind it.
 * Each finish or error callback marks the row on the GTK thread, raises Finished or ErrorOccured
 * with that item as sender, advances intCount and starts the next download. When the queue runs
 * out, the Cancel button is activated to end the dialog.
 */
using System;
using Mono.Unix;
using Gtk;
using Cube;
using Aria;
using System.Collections.Generic;

namespace cubeget
{
	public class DownloaderDialog : Gtk.Dialog
	{
		private Gtk.VBox vbox2;
		private Gtk.HBox hbox1;
		private Gtk.Image imgDownload;
		private Gtk.VBox vbox3;
		private Gtk.Label lblMessage;
		private Gtk.ProgressBar prgProgress;
		private Gtk.Expander expander1;
		private Gtk.ScrolledWindow GtkScrolledWindow;
		private Gtk.TreeView treeDownload;
		private Gtk.Label GtkLabel2;
		private Gtk.Button buttonCancel;
		
		/// <summary>
		/// Both events are raised with the CubePackage, CubeReleaseGPG or CubeSource being handled
		/// as sender, not with the dialog.
		/// </summary>
		public event EventHandler Finished;
		public event EventHandler ErrorOccured;
		/// <summary>
		/// Set only when the last queued item finishes; a failure of an earlier item does not clear
		/// it, and a failure of the last item leaves it false.
		/// </summary>
		public bool Success = false;
		/// <summary>
		/// Only HandleShown checks this, so a download already running still reports back, but no
		/// further item is started.
		/// </summary>
		public bool StopAllDownloads = false;
		private CubeConfiguration config = new CubeConfiguration();
		
		Aria.AriaDownloader aria;
		/// <summary>
		/// Indexed directly by intCount in package mode; s is indexed by intCount minus
		/// intSourceStart.
		/// </summary>
		CubePackage[] p;
		CubeSource[] s;
		string strMessage;
		
		/// <summary>
		/// Stays -1 until a Set method runs; 1 means packages and 2 means release files plus
		/// sources, and the callbacks use it to pick which array to index.
		/// </summary>
		int intMode = -1;
		/// <summary>
		/// Index of the item now downloading, used for lstData, the store row and the item arrays;
		/// advances once per finished or failed item.
		/// </summary>
		int intCount = 0;
		/// <summary>
		/// Count of release entries queued ahead of the sources, e.g. 2 releases and 3 sources give
		/// 2, so lstData index 3 maps to s[1].
		/// </summary>
		int intSourceStart = 0;
		/// <summary>
		/// Columns are name, progress percent, size text and status text, matching the indices 0 to
		/// 3 used in InitializeTree and the callbacks.
		/// </summary>
		ListStore lstrStatus = new ListStore(typeof(string),typeof(int),typeof(string),typeof(string));
		
		List<AriaData> lstData;
		List<CubeReleaseGPG> lstReleases;
		
		List<CubePackage> lstFailedToDownloadPackages;
		List<CubeSource> lstFailedToDownloadSources;
		
		/// <summary>
		/// strMessage becomes the window title, while strInnerMessage is kept as the prefix of the
		/// "(n of m)" label that HandleFinished writes.
		/// </summary>
		public DownloaderDialog (string strMessage, string strInnerMessage)
		{
			this.Build ();
			
			Title = strMessage;
			this.strMessage = strInnerMessage;
			
			// HandleShown is both this handler and the step that starts the item at intCount.
			Shown += HandleShown;
			
			imgDownload.Pixbuf = CubeResources.LoadIcon("big","download");
			lblMessage.Text = strInnerMessage;
			
			lstFailedToDownloadPackages = new List<CubePackage> ();
			lstFailedToDownloadSources = new List<CubeSource> ();
			
			InitializeTree ();
			Show ();
		}
		
		/// <summary>
		/// Lays out the icon beside a message and progress column, an expander holding the details
		/// tree packed at the end, and a Cancel button in the action area.
		/// </summary>
		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			
			Name = "cubeget.DownloaderDialog";
			Icon = Gdk.Pixbuf.LoadFromResource ("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			WindowPosition = Gtk.WindowPosition.CenterOnParent;
			AllowGrow = false;
			Gravity = Gdk.Gravity.Center;
			
			Gtk.VBox dialogBox = VBox;
			dialogBox.Name = "dialog1_VBox";
			dialogBox.BorderWidth = 2;
			
			vbox2 = new Gtk.VBox ();
			vbox2.Name = "vbox2";
			vbox2.Spacing = 6;
			
			hbox1 = new Gtk.HBox ();
			hbox1.WidthRequest = 400;
			hbox1.Name = "hbox1";
			hbox1.Spacing = 6;
			hbox1.BorderWidth = 11;
			
			imgDownload = new Gtk.Image ();
			imgDownload.Name = "imgDownload";
			imgDownload.Pixbuf = Stetic.IconLoader.LoadIcon (this, "gtk-go-down", Gtk.IconSize.Dialog);
			hbox1.Add (imgDownload);
			Gtk.Box.BoxChild imgDownloadChild = (Gtk.Box.BoxChild)hbox1 [imgDownload];
			imgDownloadChild.Position = 0;
			imgDownloadChild.Expand = false;
			
			vbox3 = new Gtk.VBox ();
			vbox3.Name = "vbox3";
			vbox3.Spacing = 6;
			
			lblMessage = new Gtk.Label ();
			lblMessage.Name = "lblMessage";
			lblMessage.Xalign = 0f;
			vbox3.Add (lblMessage);
			Gtk.Box.BoxChild lblMessageChild = (Gtk.Box.BoxChild)vbox3 [lblMessage];
			lblMessageChild.Position = 0;
			lblMessageChild.Expand = false;
			lblMessageChild.Fill = false;
			
			prgProgress = new Gtk.ProgressBar ();
			prgProgress.HeightRequest = 24;
			prgProgress.Name = "prgProgress";
			vbox3.Add (prgProgress);
			Gtk.Box.BoxChild prgProgressChild = (Gtk.Box.BoxChild)vbox3 [prgProgress];
			prgProgressChild.Position = 1;
			prgProgressChild.Expand = false;
			prgProgressChild.Fill = false;
			
			hbox1.Add (vbox3);
			Gtk.Box.BoxChild vbox3Child = (Gtk.Box.BoxChild)hbox1 [vbox3];
			vbox3Child.Position = 1;
			vbox3Child.Padding = 9;
			
			vbox2.Add (hbox1);
			Gtk.Box.BoxChild hbox1Child = (Gtk.Box.BoxChild)vbox2 [hbox1];
			hbox1Child.Position = 0;
			
			expander1 = new Gtk.Expander (null);
			expander1.CanFocus = true;
			expander1.Name = "expander1";
			expander1.Expanded = true;
			expander1.BorderWidth = 5;
			
			GtkScrolledWindow = new Gtk.ScrolledWindow ();
			GtkScrolledWindow.HeightRequest = 285;
			GtkScrolledWindow.Name = "GtkScrolledWindow";
			GtkScrolledWindow.ShadowType = Gtk.ShadowType.In;
			
			treeDownload = new Gtk.TreeView ();
			treeDownload.CanFocus = true;
			treeDownload.Name = "treeDownload";
			GtkScrolledWindow.Add (treeDownload);
			expander1.Add (GtkScrolledWindow);
			
			GtkLabel2 = new Gtk.Label ();
			GtkLabel2.Name = "GtkLabel2";
			GtkLabel2.LabelProp = Catalog.GetString ("Show details");
			GtkLabel2.UseUnderline = true;
			expander1.LabelWidget = GtkLabel2;
			
			vbox2.Add (expander1);
			Gtk.Box.BoxChild expander1Child = (Gtk.Box.BoxChild)vbox2 [expander1];
			expander1Child.PackType = Gtk.PackType.End;
			expander1Child.Position = 1;
			expander1Child.Expand = false;
			expander1Child.Fill = false;
			
			dialogBox.Add (vbox2);
			Gtk.Box.BoxChild vbox2Child = (Gtk.Box.BoxChild)dialogBox [vbox2];
			vbox2Child.Position = 0;
			
			Gtk.HButtonBox actionArea = ActionArea;
			actionArea.Name = "dialog1_ActionArea";
			actionArea.Spacing = 10;
			actionArea.BorderWidth = 5;
			actionArea.LayoutStyle = Gtk.ButtonBoxStyle.End;
			
			buttonCancel = new Gtk.Button ();
			buttonCancel.CanDefault = true;
			buttonCancel.CanFocus = true;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseStock = true;
			buttonCancel.UseUnderline = true;
			buttonCancel.Label = "gtk-cancel";
			// The callbacks activate this button once the queue is done, so the dialog ends with a
			// Cancel response whether or not the downloads succeeded; callers need Success and the
			// failed lists to tell the outcomes apart.
			AddActionWidget (buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild buttonCancelChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea [buttonCancel];
			buttonCancelChild.Expand = false;
			buttonCancelChild.Fill = false;
			
			if (Child != null)
				Child.ShowAll ();
			
			DefaultWidth = 406;
			DefaultHeight = 466;
			Show ();
		}
		
		/// <summary>
		/// Each package's Filename value is used as the URL, and no File_Name is set, so naming is
		/// left to the downloader.
		/// </summary>
		public void SetPackagesToDownload(CubePackage[] pks, string strDownloadDir){
			intMode = 1;
			
			p = pks;
			lstData = new List<AriaData>();
			
			foreach(CubePackage pk in pks){
				AriaData d = new AriaData();
				d.File_Path = strDownloadDir;
				d.URL = pk.GetValue("Filename");
				d.Is_Asynchronous = true;
				
				if (config.IsAtLinuxSystem) {
					d.Application_Name = "aria2c";
					d.Application_Path = config.BinDirectory;
				}
				
				// Read again for each item; a null value leaves the downloader's own default in
				// place.
				string strParameters = CubeSConfigurationManager.GetValue ("config", "aria-parameters");
				string strHTTP = CubeSConfigurationManager.GetValue ("config", "aria-http");
				
				if (strParameters != null)
					d.Arguments = strParameters;
				
				if (strHTTP != null)
					d.HTTP_Proxy = strHTTP;
				
				// The package's Size value is turned into display text, e.g. "2048" becomes "2
				// kb".
				string size = ConvertSize (pk.GetValue("Size"));
				lstrStatus.AppendValues(pk.GetValue("Package"),0,size,"Queued");
				lstData.Add(d);
			}
			HandleShown(null,EventArgs.Empty);
		}
		
		/// <summary>
		/// Release files are queued first, then the sources, all with Delete_Existing set so older
		/// copies are replaced.
		/// </summary>
		public void SetSourcesToDownload(CubeSource[] s, CubeReleaseGPG[] r, string strDownloadDir){
			intMode = 2;
			this.s = s;
			
			lstReleases = new List<CubeReleaseGPG>();
			lstData = new List<AriaData>();
			
			// We'll download Release and Release.gpg first IF NEEDED ONLY
			if (r != null) {
				foreach (CubeReleaseGPG g in r) {
					AriaData d = new AriaData();
					d.File_Path = strDownloadDir;
					d.File_Name = g.ReleaseFilename;
					d.URL = g.ReleaseLink;
					d.Delete_Existing = true;
					d.Is_Asynchronous = true;
					
					if (config.IsAtLinuxSystem) {
						d.Application_Name = "aria2c";
						d.Application_Path = config.BinDirectory;
					}
					
					string strParameters = CubeSConfigurationManager.GetValue ("config", "aria-parameters");
					string strHTTP = CubeSConfigurationManager.GetValue ("config", "aria-http");
				
					if (strParameters != null)
						d.Arguments = strParameters;
				
					if (strHTTP != null)
						d.HTTP_Proxy = strHTTP;
					
					// Rows are labelled by link and have an empty size column.
					lstrStatus.AppendValues (g.ReleaseLink, 0, "", "Queued");
					
					lstReleases.Add (g);
					lstData.Add (d);
				}
			}
			
			// Marks where the sources begin in lstData, which the callbacks use to map intCount
			// back into s.
			intSourceStart = lstData.Count;
			
			for(int i=0; i<s.Length; i++){
				AriaData d = new AriaData();
				d.File_Path = strDownloadDir;
				d.File_Name = s[i].Filename;
				
				d.URL = s[i].Link;
				d.Delete_Existing = true;
				d.Is_Asynchronous = true;
				
				if (config.IsAtLinuxSystem) {
					d.Application_Name = "aria2c";
					d.Application_Path = config.BinDirectory;
				}
				
				string strParameters = CubeSConfigurationManager.GetValue ("config", "aria-parameters");
				string strHTTP = CubeSConfigurationManager.GetValue ("config", "aria-http");
				
				if (strParameters != null)
					d.Arguments = strParameters;
				
				if (strHTTP != null)
					d.HTTP_Proxy = strHTTP;
				
				lstrStatus.AppendValues (s [i].Link, 0, "", "Queued");
				
				lstData.Add(d);
			}
			HandleShown(null,EventArgs.Empty);
		}
		
		/// <summary>
		/// The progress helper renders the int in store column 1, and the text helpers render
		/// columns 0, 2 and 3.
		/// </summary>
		public void InitializeTree(){
			List<TreeColumnHelper> helpers = new List<TreeColumnHelper> ();
			
			helpers.Add (new TreeColumnHelper (Catalog.GetString ("Package"), 0, "text",true));
			helpers.Add (new TreeColumnHelper (Catalog.GetString ("Progress"), 1, "progress",true));
			helpers.Add (new TreeColumnHelper (Catalog.GetString ("Size"), 2, "text",true));
			helpers.Add (new TreeColumnHelper (Catalog.GetString ("Status"), 3, "text",true));
			
			TreeHelper th = new TreeHelper (treeDownload, lstrStatus, helpers.ToArray ());
			th.Initialize ();
		}
		
		/// <summary>
		/// A new AriaDownloader is made for each item and replaces the field, so Aria and
		/// StopAllDownload always refer to the current one.
		/// </summary>
		public void HandleShown(object sender, EventArgs e){
			if (StopAllDownloads)
				return;
			
			Console.WriteLine (Catalog.GetString ("Starting download..."));
			TreeIter iter = new TreeIter ();
			
			// Moves iter to row intCount, which lines up with lstData because rows and data were
			// appended together.
			lstrStatus.IterNthChild(out iter, intCount);
			lstrStatus.SetValue(iter,3, Catalog.GetString("Downloading"));
			
			Console.WriteLine ("Starting download " + lstData[intCount].File_Name);
			aria = new AriaDownloader(lstData[intCount]);
			
			aria.ProgressChanged += HandleProgressChanged;
			aria.Finished += HandleFinished;
			aria.ErrorOccured += HandleErrorOccured;
			
			aria.StartDownload();
		}

		void HandleErrorOccured (object sender, EventArgs e)
		{
			// Application.Invoke runs the body on the GTK main loop, so the store and widget
			// updates and the next HandleShown happen there.
			Application.Invoke (delegate {
				TreeIter iter = new TreeIter ();
			
				lstrStatus.IterNthChild (out iter, intCount);
				lstrStatus.SetValue (iter, 3, Catalog.GetString ("Failed"));
			
				Console.WriteLine ("Error occured!" + aria.Error_Message);
				
				// Delete the file if not fully downloaded
				try {
					// Removes a partial file; any exception, such as the file not existing, is
					// ignored.
					System.IO.File.Delete (lstData[intCount].Full_File_Path);
				} catch {
				}
			
				if (intMode == 1) {
					if (ErrorOccured != null)
						ErrorOccured (p[intCount], EventArgs.Empty);

					lstFailedToDownloadPackages.Add (p [intCount]);
				}
				else if (intMode == 2) {
					// Release files are recognised by file name suffix, and lstReleases is indexed
					// with intCount directly because releases occupy the first indices.
					if (lstData[intCount].File_Name.EndsWith("Release") || lstData[intCount].File_Name.EndsWith(".gpg")) {
						if (ErrorOccured != null)
							ErrorOccured(lstReleases[intCount],EventArgs.Empty);
					} else{
						if (ErrorOccured != null)
							ErrorOccured (s [intCount-intSourceStart], EventArgs.Empty);
						// Only failed sources are recorded; a failed release file is reported
						// through the event but kept in no list.
						lstFailedToDownloadSources.Add(s [intCount-intSourceStart]);
					}
				}
				
				intCount++;
				// The cast keeps integer division from giving 0, e.g. 1 of 4 done gives 0.25.
				prgProgress.Fraction = (float)intCount / lstData.Count;

				// The label is not updated on this path, so only successful items advance the "(n
				// of m)" text.
				if (intCount < lstData.Count) {
					HandleShown (null, EventArgs.Empty);
				}
				else
					buttonCancel.Activate();
			});
		}

		void HandleFinished (object sender, EventArgs e)
		{
			Application.Invoke (delegate {
				TreeIter iter = new TreeIter ();
			
				lstrStatus.IterNthChild(out iter, intCount);
				lstrStatus.SetValue(iter,3, Catalog.GetString("Done"));
			
				if (Finished != null) {
					if(intMode == 1) 
						Finished(p[intCount],EventArgs.Empty);
					else if(intMode == 2) {
						if(lstData[intCount].File_Name.EndsWith("Release") || lstData[intCount].File_Name.EndsWith(".gpg")) 
							Finished(lstReleases[intCount],EventArgs.Empty);
						else {
							Console.WriteLine("Finished download {0}", s[intCount-intSourceStart].Filename);
							Finished(s[intCount-intSourceStart], EventArgs.Empty);
						}
					}
				}
				intCount++;
				// strMessage is inserted as markup, e.g. "Downloading <i>(2 of 5)</i>".
				lblMessage.Markup = strMessage + " <i>(" + intCount + " of " + lstData.Count + ")</i>";
				prgProgress.Fraction = (float)intCount / lstData.Count;
				
				if (intCount < lstData.Count) {
					HandleShown (null, EventArgs.Empty);
				}
				else
				{
					// Success is set before activating Cancel so handlers of the response already
					// see it.
					Success = true;
					buttonCancel.Activate();
				}
			});
		}

		void HandleProgressChanged (object sender, EventArgs e)
		{
			Application.Invoke (delegate {
				TreeIter iter = new TreeIter ();
				
				lstrStatus.IterNthChild(out iter, intCount);
				// Writes the downloader's current Progress into the int progress column of the
				// active row.
				lstrStatus.SetValue(iter,1,aria.Progress);
				
				QueueDraw ();
			});
		}

		/// <summary>
		/// Add characters, turns string lengths into kb, mb and gb
		/// </summary>
		/// <returns>
		/// The size.
		/// </returns>
		/// <param name='size'>
		/// Size.
		/// </param>
		string ConvertSize(string size){
			// Picks the unit by digit count in powers of 1000, then formats with at least two
			// integer digits, e.g. "1400" gives 1.4, then "01 kb", and the trim below gives "1
			// kb"; "512" becomes "512 bytes".
			if(size.Length <= 3)
				size += " bytes"; // isn't kb, string is too small
			else if(size.Length <= 6)
				size = string.Format("{0:00} kb",(Convert.ToDouble(size)/1000)); // convert into KB
			else if (size.Length <= 9)
				size = string.Format ("{0:00} mb", (Convert.ToDouble (size) / 1000000)); // convert into MB
			else
				size = string.Format("{0:00} gb",(Convert.ToDouble(size)/1000000000)); // convert into GB
			
			// already added more characters than needed, trim that pesky 0
			size = size.TrimStart (new char[] { '0' });
			// Restores a lone zero that the trim removed, e.g. "0 bytes" trimmed to " bytes"
			// becomes "0 bytes" again.
			if (size.StartsWith (" ")) size = "0" + size;
			return size;
		}
		
		public void StopAllDownload(){
			// The flag is set before Kill so that, if a callback for the killed download goes on
			// to call HandleShown, it returns at once.
			StopAllDownloads = true;
			aria.Kill ();
		}
		
		/// <summary>
		/// Null until the first download has started.
		/// </summary>
		public Aria.AriaDownloader Aria {
			get {
				return aria;
			}
		}
		
		public CubePackage[] PackagesFailedToDownload {
			get {
				// Returns a copy, so callers cannot change the internal list.
				return lstFailedToDownloadPackages.ToArray ();
			}
		}
		
		public CubeSource[] SourcesFailedToDownload {
			get {
				return lstFailedToDownloadSources.ToArray ();
			}
		}
	}
}
