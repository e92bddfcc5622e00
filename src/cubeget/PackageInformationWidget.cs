/*
 * Shows one package in a GTK panel. The panel has a header with name, version, size and
 * description, a status label and icon, a two-column table of every package field, a screenshot
 * area and a row of action buttons. The constructor builds the widgets and dims the download
 * button for a root computer name. Initialize then fills the display from a CubePackage, and
 * InitializeEvents wires the buttons to this widget's events, passing the package as sender.
 * Screenshots are fetched into the project's screenshot directory by an axel or aria downloader
 * chosen from configuration, and their callbacks update the widgets through the GTK main loop.
 */
using System;
using System.Collections.Generic;
using Gtk;
using Gdk;
using Mono.Unix;

namespace cubeget
{
	[System.ComponentModel.ToolboxItem(true)]
	public class PackageInformationWidget : Gtk.Bin
	{
		/* --------------------- Events ------------------ */
		public event EventHandler MarkPackage;
		/// <summary>
		/// Each event is raised from a button handler with the displayed CubePackage as sender and
		/// EventArgs.Empty, so a subscriber reads the package from sender. InitializeEvents wires
		/// MarkPackage, UnmarkPackage, DownloadPackage, InstallPackage and the two install-marking
		/// events only if they already have handlers when it runs, so subscribe before calling it.
		/// </summary>
		public event EventHandler MarkPackageToInstall;
		public event EventHandler UnmarkPackage;
		public event EventHandler UnmarkPackageToInstall;
		public event EventHandler DownloadPackage;
		public event EventHandler InstallPackage;
		public event EventHandler AppSharePackage;
		public event EventHandler Verify;
		/* -------------------------------------------------*/
		
		/*---Local Variables --- */
		Aria.AriaDownloader ariaDownloader;
		/// <summary>
		/// These hold the most recent downloaders started by the screenshot button. Each new
		/// download replaces the reference, so StopAllDownloader reaches only these.
		/// </summary>
		Axel.AxelDownloader axelDownloader;
		/// <summary>
		/// This is the handler currently attached to the Zoom button. It is kept so a finished
		/// download can detach it before attaching one for the new file.
		/// </summary>
		EventHandler imgClicked;
		/// <summary>
		/// InitializeEvents sets this package, and the screenshot download methods read it for the
		/// file name and URL, so InitializeEvents must have run before View Screenshot is used.
		/// </summary>
		Cube.CubePackage p;
		/// <summary>
		/// The process context from the constructor supplies the project's screenshot directory and
		/// the host checks that gate the App Share button.
		/// </summary>
		Cube.CubeProcess proc;
		
		/*--- Widgets --- */
		private Gtk.VBox vbox4;
		private Gtk.HBox hbox3;
		private Gtk.VBox vbox1;
		private Gtk.Label lblPackageName;
		private Gtk.HSeparator hseparator2;
		private Gtk.Label lblPackageDesk;
		private Gtk.Label lblStatus;
		private Gtk.Image imgStatus;
		private Gtk.HSeparator hseparator4;
		private Gtk.HBox hbox8;
		private Gtk.ScrolledWindow GtkScrolledWindow;
		private Gtk.TreeView treeInfo;
		private Gtk.VBox vbox5;
		private Gtk.Image imgScreenShot;
		private Gtk.Label lblScreenShotLabel;
		private Gtk.HBox hbox2;
		private Gtk.Button btnViewScreenShot;
		private Gtk.Button btnViewFullImage;
		private Gtk.HBox hbox9;
		private Gtk.Button btnMarkThis;
		private Gtk.Button btnVerify;
		private Gtk.Button btnDownloadThis;
		private Gtk.Button btnAppShare;
		
		// Initialization
		protected virtual void Build ()
		{
			// vbox4 stacks the header row (name and description column, status label, status
			// icon), a separator, the row holding the info tree beside the screenshot column, and
			// the button row packed at the bottom.
			global::Stetic.Gui.Initialize (this);
			global::Stetic.BinContainer.Attach (this);
			this.WidthRequest = 300;
			this.Name = "cubeget.PackageInformationWidget";
			// Container child cubeget.PackageInformationWidget.Gtk.Container+ContainerChild
			this.vbox4 = new global::Gtk.VBox ();
			this.vbox4.Name = "vbox4";
			this.vbox4.Spacing = 6;
			this.vbox4.BorderWidth = ((uint)(6));
			// Container child vbox4.Gtk.Box+BoxChild
			this.hbox3 = new global::Gtk.HBox ();
			this.hbox3.Name = "hbox3";
			this.hbox3.Spacing = 6;
			// Container child hbox3.Gtk.Box+BoxChild
			this.vbox1 = new global::Gtk.VBox ();
			this.vbox1.Name = "vbox1";
			this.vbox1.Spacing = 6;
			// Container child vbox1.Gtk.Box+BoxChild
			this.lblPackageName = new global::Gtk.Label ();
			this.lblPackageName.Name = "lblPackageName";
			this.lblPackageName.Xalign = 0F;
			// Initialize replaces this placeholder markup with the real name, version and size.
			this.lblPackageName.LabelProp = global::Mono.Unix.Catalog.GetString ("<b>Sample Package</b> (1.1.1)");
			this.lblPackageName.UseMarkup = true;
			this.vbox1.Add (this.lblPackageName);
			global::Gtk.Box.BoxChild w2 = ((global::Gtk.Box.BoxChild)(this.vbox1 [this.lblPackageName]));
			w2.Position = 0;
			// Container child vbox1.Gtk.Box+BoxChild
			this.hseparator2 = new global::Gtk.HSeparator ();
			this.hseparator2.Name = "hseparator2";
			this.vbox1.Add (this.hseparator2);
			global::Gtk.Box.BoxChild w3 = ((global::Gtk.Box.BoxChild)(this.vbox1 [this.hseparator2]));
			w3.Position = 1;
			w3.Expand = false;
			w3.Fill = false;
			// Container child vbox1.Gtk.Box+BoxChild
			this.lblPackageDesk = new global::Gtk.Label ();
			this.lblPackageDesk.Name = "lblPackageDesk";
			this.lblPackageDesk.Xalign = 0F;
			this.lblPackageDesk.LabelProp = global::Mono.Unix.Catalog.GetString ("<i>Description</i>");
			this.lblPackageDesk.UseMarkup = true;
			this.vbox1.Add (this.lblPackageDesk);
			global::Gtk.Box.BoxChild w4 = ((global::Gtk.Box.BoxChild)(this.vbox1 [this.lblPackageDesk]));
			w4.Position = 2;
			this.hbox3.Add (this.vbox1);
			global::Gtk.Box.BoxChild w5 = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.vbox1]));
			w5.Position = 0;
			// Container child hbox3.Gtk.Box+BoxChild
			this.lblStatus = new global::Gtk.Label ();
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.LabelProp = global::Mono.Unix.Catalog.GetString ("<i>Status</i>");
			this.lblStatus.UseMarkup = true;
			this.hbox3.Add (this.lblStatus);
			global::Gtk.Box.BoxChild w6 = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.lblStatus]));
			w6.Position = 1;
			w6.Expand = false;
			w6.Fill = false;
			// Container child hbox3.Gtk.Box+BoxChild
			this.imgStatus = new global::Gtk.Image ();
			this.imgStatus.Name = "imgStatus";
			// The stock missing-image icon stays until Initialize loads an icon for the package
			// status.
			this.imgStatus.Pixbuf = global::Stetic.IconLoader.LoadIcon (this, "gtk-missing-image", global::Gtk.IconSize.Dialog);
			this.hbox3.Add (this.imgStatus);
			global::Gtk.Box.BoxChild w7 = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.imgStatus]));
			w7.Position = 2;
			w7.Expand = false;
			w7.Fill = false;
			this.vbox4.Add (this.hbox3);
			global::Gtk.Box.BoxChild w8 = ((global::Gtk.Box.BoxChild)(this.vbox4 [this.hbox3]));
			w8.Position = 0;
			w8.Expand = false;
			w8.Fill = false;
			// Container child vbox4.Gtk.Box+BoxChild
			this.hseparator4 = new global::Gtk.HSeparator ();
			this.hseparator4.Name = "hseparator4";
			this.vbox4.Add (this.hseparator4);
			global::Gtk.Box.BoxChild w9 = ((global::Gtk.Box.BoxChild)(this.vbox4 [this.hseparator4]));
			w9.Position = 1;
			w9.Expand = false;
			w9.Fill = false;
			// Container child vbox4.Gtk.Box+BoxChild
			this.hbox8 = new global::Gtk.HBox ();
			this.hbox8.Name = "hbox8";
			this.hbox8.Spacing = 6;
			// Container child hbox8.Gtk.Box+BoxChild
			this.GtkScrolledWindow = new global::Gtk.ScrolledWindow ();
			this.GtkScrolledWindow.Name = "GtkScrolledWindow";
			this.GtkScrolledWindow.ShadowType = global::Gtk.ShadowType.In;
			// Container child GtkScrolledWindow.Gtk.Container+ContainerChild
			this.treeInfo = new global::Gtk.TreeView ();
			this.treeInfo.CanFocus = true;
			this.treeInfo.Name = "treeInfo";
			this.GtkScrolledWindow.Add (this.treeInfo);
			this.hbox8.Add (this.GtkScrolledWindow);
			global::Gtk.Box.BoxChild w11 = ((global::Gtk.Box.BoxChild)(this.hbox8 [this.GtkScrolledWindow]));
			w11.Position = 0;
			// Container child hbox8.Gtk.Box+BoxChild
			this.vbox5 = new global::Gtk.VBox ();
			this.vbox5.Name = "vbox5";
			this.vbox5.Spacing = 6;
			// Container child vbox5.Gtk.Box+BoxChild
			this.imgScreenShot = new global::Gtk.Image ();
			// The fixed 200 by 200 request matches the size screenshots are scaled to when loaded,
			// so the column keeps its size when an image arrives.
			this.imgScreenShot.WidthRequest = 200;
			this.imgScreenShot.HeightRequest = 200;
			this.imgScreenShot.Name = "imgScreenShot";
			this.imgScreenShot.Pixbuf = global::Stetic.IconLoader.LoadIcon (this, "gtk-missing-image", global::Gtk.IconSize.Dialog);
			this.vbox5.Add (this.imgScreenShot);
			global::Gtk.Box.BoxChild w12 = ((global::Gtk.Box.BoxChild)(this.vbox5 [this.imgScreenShot]));
			w12.Position = 0;
			w12.Expand = false;
			w12.Fill = false;
			// Container child vbox5.Gtk.Box+BoxChild
			this.lblScreenShotLabel = new global::Gtk.Label ();
			this.lblScreenShotLabel.Name = "lblScreenShotLabel";
			// This label is replaced by the bold package name once a screenshot is loaded.
			this.lblScreenShotLabel.LabelProp = global::Mono.Unix.Catalog.GetString ("No Screenshot Available");
			this.lblScreenShotLabel.UseMarkup = true;
			this.vbox5.Add (this.lblScreenShotLabel);
			global::Gtk.Box.BoxChild w13 = ((global::Gtk.Box.BoxChild)(this.vbox5 [this.lblScreenShotLabel]));
			w13.Position = 1;
			w13.Expand = false;
			w13.Fill = false;
			// Container child vbox5.Gtk.Box+BoxChild
			this.hbox2 = new global::Gtk.HBox ();
			this.hbox2.Name = "hbox2";
			this.hbox2.Spacing = 6;
			// Container child hbox2.Gtk.Box+BoxChild
			this.btnViewScreenShot = new global::Gtk.Button ();
			this.btnViewScreenShot.TooltipMarkup = "Checks for available screenshot of this package.";
			this.btnViewScreenShot.CanFocus = true;
			this.btnViewScreenShot.Name = "btnViewScreenShot";
			this.btnViewScreenShot.UseUnderline = true;
			this.btnViewScreenShot.Label = global::Mono.Unix.Catalog.GetString ("View Screenshot");
			this.hbox2.Add (this.btnViewScreenShot);
			global::Gtk.Box.BoxChild w14 = ((global::Gtk.Box.BoxChild)(this.hbox2 [this.btnViewScreenShot]));
			w14.Position = 0;
			w14.Expand = false;
			w14.Fill = false;
			// Container child hbox2.Gtk.Box+BoxChild
			this.btnViewFullImage = new global::Gtk.Button ();
			this.btnViewFullImage.TooltipMarkup = "Shows the available screenshot in a separate and large window.";
			this.btnViewFullImage.CanFocus = true;
			this.btnViewFullImage.Name = "btnViewFullImage";
			this.btnViewFullImage.UseUnderline = true;
			// Container child btnViewFullImage.Gtk.Container+ContainerChild
			global::Gtk.Alignment w15 = new global::Gtk.Alignment (0.5F, 0.5F, 0F, 0F);
			// Container child GtkAlignment.Gtk.Container+ContainerChild
			global::Gtk.HBox w16 = new global::Gtk.HBox ();
			w16.Spacing = 2;
			// Container child GtkHBox.Gtk.Container+ContainerChild
			global::Gtk.Image w17 = new global::Gtk.Image ();
			w17.Pixbuf = global::Stetic.IconLoader.LoadIcon (this, "gtk-zoom-in", global::Gtk.IconSize.Menu);
			w16.Add (w17);
			// Container child GtkHBox.Gtk.Container+ContainerChild
			global::Gtk.Label w19 = new global::Gtk.Label ();
			w19.LabelProp = global::Mono.Unix.Catalog.GetString ("Zoom");
			w19.UseUnderline = true;
			w16.Add (w19);
			w15.Add (w16);
			this.btnViewFullImage.Add (w15);
			this.hbox2.Add (this.btnViewFullImage);
			global::Gtk.Box.BoxChild w23 = ((global::Gtk.Box.BoxChild)(this.hbox2 [this.btnViewFullImage]));
			w23.Position = 1;
			w23.Expand = false;
			w23.Fill = false;
			this.vbox5.Add (this.hbox2);
			global::Gtk.Box.BoxChild w24 = ((global::Gtk.Box.BoxChild)(this.vbox5 [this.hbox2]));
			w24.Position = 2;
			w24.Expand = false;
			w24.Fill = false;
			this.hbox8.Add (this.vbox5);
			global::Gtk.Box.BoxChild w25 = ((global::Gtk.Box.BoxChild)(this.hbox8 [this.vbox5]));
			w25.Position = 1;
			// With Expand cleared, the screenshot column takes no extra width, which goes to the
			// info tree's scrolled window instead.
			w25.Expand = false;
			this.vbox4.Add (this.hbox8);
			global::Gtk.Box.BoxChild w26 = ((global::Gtk.Box.BoxChild)(this.vbox4 [this.hbox8]));
			w26.Position = 2;
			// Container child vbox4.Gtk.Box+BoxChild
			this.hbox9 = new global::Gtk.HBox ();
			this.hbox9.Name = "hbox9";
			this.hbox9.Spacing = 6;
			// Container child hbox9.Gtk.Box+BoxChild
			this.btnMarkThis = new global::Gtk.Button ();
			this.btnMarkThis.TooltipMarkup = "Add/Remove this package to the <b>To download</b> section and download it later by clicking <b>Download All Marked </b>.";
			this.btnMarkThis.CanFocus = true;
			this.btnMarkThis.Name = "btnMarkThis";
			this.btnMarkThis.UseUnderline = true;
			// InitializeEvents replaces this label for downloaded packages and for packages
			// already marked.
			this.btnMarkThis.Label = "Mark this package";
			this.hbox9.Add (this.btnMarkThis);
			global::Gtk.Box.BoxChild w27 = ((global::Gtk.Box.BoxChild)(this.hbox9 [this.btnMarkThis]));
			w27.Position = 0;
			w27.Expand = false;
			w27.Fill = false;
			// Container child hbox9.Gtk.Box+BoxChild
			this.btnVerify = new global::Gtk.Button ();
			this.btnVerify.TooltipMarkup = "Checks if all dependencies of this package is all downloaded";
			this.btnVerify.CanFocus = true;
			this.btnVerify.Name = "btnVerify";
			this.btnVerify.UseUnderline = true;
			this.btnVerify.Label = global::Mono.Unix.Catalog.GetString ("Verify");
			this.hbox9.Add (this.btnVerify);
			global::Gtk.Box.BoxChild w28 = ((global::Gtk.Box.BoxChild)(this.hbox9 [this.btnVerify]));
			w28.Position = 1;
			w28.Expand = false;
			w28.Fill = false;
			// Container child hbox9.Gtk.Box+BoxChild
			this.btnDownloadThis = new global::Gtk.Button ();
			this.btnDownloadThis.TooltipMarkup = "Find all dependencies of this package and download it now.";
			this.btnDownloadThis.CanFocus = true;
			this.btnDownloadThis.Name = "btnDownloadThis";
			this.btnDownloadThis.UseUnderline = true;
			this.btnDownloadThis.Label = global::Mono.Unix.Catalog.GetString ("Download this package now");
			this.hbox9.Add (this.btnDownloadThis);
			global::Gtk.Box.BoxChild w29 = ((global::Gtk.Box.BoxChild)(this.hbox9 [this.btnDownloadThis]));
			w29.Position = 2;
			w29.Expand = false;
			w29.Fill = false;
			// Container child hbox9.Gtk.Box+BoxChild
			this.btnAppShare = new global::Gtk.Button ();
			this.btnAppShare.TooltipMarkup = "Cube App Share. Gets the current package and all of its dependencies in the host" +
				" computer.";
			this.btnAppShare.CanFocus = true;
			this.btnAppShare.Name = "btnAppShare";
			this.btnAppShare.UseUnderline = true;
			this.btnAppShare.Label = global::Mono.Unix.Catalog.GetString ("Get package in this computer");
			this.hbox9.Add (this.btnAppShare);
			global::Gtk.Box.BoxChild w30 = ((global::Gtk.Box.BoxChild)(this.hbox9 [this.btnAppShare]));
			// Packed from the end, App Share sits at the right edge, apart from the other three
			// buttons.
			w30.PackType = global::Gtk.PackType.End;
			w30.Position = 3;
			w30.Expand = false;
			this.vbox4.Add (this.hbox9);
			global::Gtk.Box.BoxChild w31 = ((global::Gtk.Box.BoxChild)(this.vbox4 [this.hbox9]));
			// Packing the button row at the end keeps it at the bottom, below the row that holds
			// the tree.
			w31.PackType = global::Gtk.PackType.End;
			w31.Position = 3;
			w31.Expand = false;
			w31.Fill = false;
			this.Add (this.vbox4);
			// ShowAll runs first so every child becomes visible. The two Hide calls after it keep
			// Verify hidden until InitializeEvents shows it and keep the whole widget hidden until
			// its owner shows it.
			if ((this.Child != null)) {
				this.Child.ShowAll ();
			}
			this.btnVerify.Hide ();
			this.Hide ();
		}
		
		public PackageInformationWidget (Cube.CubeProcess proc)
		{
			// Build must run first, because CheckForRootRestrictions touches btnDownloadThis,
			// which Build creates.
			this.Build ();
			this.proc = proc;
			this.CheckForRootRestrictions ();
		}
		
		/* -------------------- Class Methods ----------------- */
		public void InitializeEvents (Cube.CubePackage p, List<Cube.CubePackage> pcksMarked, List<Cube.CubePackage> pcksMarkedInstall)
		{
			// The package is stored for later screenshot downloads. The three state-dependent
			// buttons are hidden so that only the matching branch below shows them; a status of
			// "0" leaves all three hidden.
			this.p = p;
			btnDownloadThis.Visible = false;
			btnMarkThis.Visible = false;
			btnVerify.Visible = false;
			
			/* ---- IF PACKAGE IS ONLY AVAILABLE ---- */
			if (p.GetValue ("Status") != "0" && p.GetValue ("Status") != "-2") {
				// Statuses other than "0" and "-2" offer marking and immediate download; for
				// example, "-1" takes this branch.
				btnMarkThis.Visible = true;
				btnDownloadThis.Visible = true;

				// A package not in pcksMarked, as decided by List.Contains, gets a Mark action;
				// one already in it gets the Unmark label and action.
				if (!pcksMarked.Contains (p) && MarkPackage != null) {
		            btnMarkThis.Clicked += delegate(object sender, EventArgs e) {MarkPackage (p, EventArgs.Empty);};
				} else if (UnmarkPackage != null) {
					btnMarkThis.Label = Catalog.GetString("Unmark this");
					btnMarkThis.Clicked += delegate(object sender, EventArgs e) {UnmarkPackage (p, EventArgs.Empty);};
				}
				
				if (DownloadPackage != null) {
					btnDownloadThis.Clicked += delegate(object sender, EventArgs e) { DownloadPackage (p, EventArgs.Empty); };
				}
			} else if(p.GetValue ("Status") == "-2") {
				// Status "-2" is the downloaded state shown by Initialize. Here the download
				// button becomes Install this, Verify is shown, and marking works against
				// pcksMarkedInstall instead of pcksMarked.
				btnMarkThis.Visible = true;
				btnMarkThis.Label = Catalog.GetString("Mark this");
				btnDownloadThis.Visible = true;
				btnVerify.Visible = true;
				
				btnVerify.Clicked += delegate(object sender, EventArgs e) { Verify(p, EventArgs.Empty); };
				
				btnDownloadThis.Label = Catalog.GetString("Install this");
				// Sensitive is set back to true, so the root-computer lock set in the constructor
				// does not apply to Install this.
				btnDownloadThis.Sensitive = true;
				if (InstallPackage != null) { btnDownloadThis.Clicked += delegate(object sender, EventArgs e) {	InstallPackage (p, EventArgs.Empty); }; }
				
				if (!pcksMarkedInstall.Contains (p) && MarkPackageToInstall != null) {
		            btnMarkThis.Label = Catalog.GetString("Mark this");
					btnMarkThis.Clicked += delegate(object sender, EventArgs e) {MarkPackageToInstall (p, EventArgs.Empty);};
				} else if (UnmarkPackageToInstall != null) {
					btnMarkThis.Label = Catalog.GetString("Unmark this");
					btnMarkThis.Clicked += delegate(object sender, EventArgs e) {UnmarkPackageToInstall (p, EventArgs.Empty);};
				}
			}
			
			// App Share is wired for every status. The checks below then disable it off Linux,
			// when host and project are not compatible, or for an installed package.
			btnAppShare.Clicked += delegate(object sender, EventArgs e) { AppSharePackage(p, EventArgs.Empty); };
			
			/* ----- DISALBE AppShare BUTTON IF NOT IN LINUX / TARGET CPU ARCH MIX ---- */
			if (!proc.Configuration.IsAtLinuxSystem) { btnAppShare.Sensitive = false; }
			if (!proc.HostAndProjectCompatible) { btnAppShare.Sensitive = false; }
			// ContainsKey guards this lookup, so a package without a Status entry keeps App Share
			// enabled if the earlier checks passed.
			if (p.PackageDictionary.ContainsKey ("Status")) { if (p.GetValue ("Status") == "0") { btnAppShare.Sensitive = false; } }
		}
		
		public void Initialize (Cube.CubePackage p, List<Cube.CubePackage> pcksMarked, List<Cube.CubePackage> pcksMarkedInstall)
		{
			// The header is the upper-cased package name in bold, the version in parentheses and
			// the size text from ConvertSize; for example, a size of "2048" shows as "2 KB".
			lblPackageName.Markup = "<b>" + p.GetValue ("Package").ToUpperInvariant () + "</b> (" + 
									p.GetValue ("Version") + ") " + ConvertSize (p.GetValue ("Size"));
			// The description is escaped because it is free text placed inside markup, where
			// characters such as & or < would otherwise break the label.
			lblPackageDesk.Markup = "<i>" + GLib.Markup.EscapeText (p.GetValue ("Description")) + "</i>";
			
			/* ---------------------- Initialize info tree view ---------------- */
			Gtk.ListStore infoModel = new Gtk.ListStore (typeof (string), typeof (string));
			
			var helper = new List<Cube.TreeColumnHelper>();
			helper.Add (new Cube.TreeColumnHelper(Catalog.GetString("Category"), 0, "text", true));
			helper.Add (new Cube.TreeColumnHelper(Catalog.GetString("Value"), 1, "text", true));
			
			Cube.TreeHelper treeHelper = new Cube.TreeHelper (treeInfo, infoModel, helper.ToArray());
			treeHelper.Initialize ();
			
			foreach (string key in p.PackageDictionary.Keys) {
				infoModel.AppendValues (key, p.GetValue (key));
			}
			
			// IF PACKAGE IS ALREADY INSTALLED
			if (p.GetValue ("Status") == "0") { 
				// Status checks run in a fixed order: installed first, then a Broken key, then
				// "-1", then "-2", and anything else counts as available. A package with both a
				// Broken key and status "-1" therefore shows as Broken.
				imgStatus.Pixbuf = Cube.CubeResources.LoadIcon ("big", "package-install");
				lblStatus.Markup = Catalog.GetString ("<i>Installed</i>");
			}
				
			// IF PACKAGE IS BROKEN
			else if (p.PackageDictionary.ContainsKey ("Broken")) { 
				imgStatus.Pixbuf = Cube.CubeResources.LoadIcon ("big", "package-broken");
				lblStatus.Markup = Catalog.GetString ("<b>Broken</b>");
			}
				
			// IF PACKAGE IS AVAILABLE TO THE PROJECT
			else if (p.GetValue ("Status") == "-1") { 
				
				// IF PACKAGE IS ALSO AVAILABLE TO THIS COMPUTER
				if (p.PackageDictionary.ContainsKey ("Host Version")) { 		
					// A Host Version key marks a package the host computer also has, so status
					// "-1" with that key shows both the need to update and host availability.
					imgStatus.Pixbuf = Cube.CubeResources.LoadIcon ("big", "host-available");
					lblStatus.Markup = Catalog.GetString ("<i>Needs Update\nAvailable to this computer</i>");
				} else {
					imgStatus.Pixbuf = Cube.CubeResources.LoadIcon ("big", "package-upgrade");
					lblStatus.Markup = Catalog.GetString ("<i>Needs update</i>");
				}
			}
			
			// IF PACKAGE IS ALREADY IN CACHE / DOWNLOADED
			else if (p.GetValue ("Status") == "-2") {
				if (p.PackageDictionary.ContainsKey("Repacked")) {
					imgStatus.Pixbuf = Cube.CubeResources.LoadIcon("big", "repacked");
					lblStatus.Markup = Catalog.GetString ("<i>Repacked</i>");
					// A repacked package re-enables App Share. If InitializeEvents runs after
					// Initialize, its checks can disable the button again, since whichever runs
					// last sets Sensitive.
					btnAppShare.Sensitive = true;
				} else {
					imgStatus.Pixbuf = Cube.CubeResources.LoadIcon("big", "download");
					lblStatus.Markup = Catalog.GetString ("<i>Downloaded</i>");
				}
			}
				
			// IF PACKAGE IS AVAILABLE TO THIS COMPUTER
			else { 
				if(p.PackageDictionary.ContainsKey("Host Version")) {
					imgStatus.Pixbuf = Cube.CubeResources.LoadIcon ("big", "host-available");
					lblStatus.Markup = Catalog.GetString ("<i>Available to this computer</i>");
				} else {
					imgStatus.Pixbuf = Cube.CubeResources.LoadIcon ("big", "package-available");
					lblStatus.Markup = Catalog.GetString ("<i>Available</i>");
				}
			}
			
			// View Screenshot always starts a new download through HandleClicked, even when a
			// cached file was loaded below, which is why its label then reads Reload screenshot.
			btnViewScreenShot.Clicked += new EventHandler(HandleClicked);
            
			// Any failure while checking or loading a cached screenshot is swallowed, leaving the
			// placeholder image and default labels.
			try {
				// The path is the directory string with the package name appended directly, so the
				// directory value must end in a separator for the file to land inside it. The
				// downloaders write to that same directory and name.
				string img = proc.Project.ScreenshotsDirectory + p.GetValue("Package");
				
				if(System.IO.File.Exists(img)) {
					// The cached file is loaded scaled to fit 200 by 200, with its aspect ratio
					// kept.
					imgScreenShot.Pixbuf = new Gdk.Pixbuf(img, 200, 200, true);
					btnViewScreenShot.Label = Catalog.GetString ("Reload screenshot");
					lblScreenShotLabel.Markup = "<b>" + p.GetValue ("Package").ToUpper () + "</b>";
					
					// The zoom handler opens the unscaled file in an ImageViewer and is stored in
					// imgClicked so a later download can swap it.
					imgClicked = delegate(object sender, EventArgs e) {
						new ImageViewer() { Label = p.GetValue ("Package").ToUpper (), 
						Image = new Gdk.Pixbuf (img) }.Show (); };
						
					btnViewFullImage.Clicked += imgClicked;
				}
			} catch {}
		}
		
		/// <summary>
		/// Creates the screenshot directory if it is absent, then picks the downloader from the
		/// default-downloader config value: "axel" uses axel, any other non-null value uses aria,
		/// and a null value does nothing.
		/// </summary>
		void HandleClicked (object sender, EventArgs e)
		{
			/* ---- Check ScreensHot directory if available ---- */
			if( !System.IO.Directory.Exists(proc.Project.ScreenshotsDirectory) ) System.IO.Directory.CreateDirectory(proc.Project.ScreenshotsDirectory);
			
			string name = Cube.CubeSConfigurationManager.GetValue("config", "default-downloader");
			if(name != null)
			{	if(name == "axel") DownloadScreenshotAxel();
				else DownloadScreenshotAria();	}
		}
		
		/// <summary>
		/// Starts an asynchronous axel download of the current package's screenshot with three
		/// connections, deleting any existing file of that name. The button stays disabled and
		/// shows progress until Finished or ErrorOccured re-enables it.
		/// </summary>
		public void DownloadScreenshotAxel ()
		{
			Cube.CubeConfiguration conf = new Cube.CubeConfiguration();
			
			Axel.AxelData data = new Axel.AxelData();
			data.FileDirectory = proc.Project.ScreenshotsDirectory;
			data.FileName = p.GetValue ("Package");
			data.DeleteExisting = true;
			data.IsAsynchronous = true;
			data.Connections = 3;
			data.URL = "http://screenshots.ubuntu.com/screenshot/" + p.GetValue("Package");
			
			// On Linux the axel executable is taken from the configured bin directory; elsewhere
			// the AxelData defaults are used.
			if (conf.IsAtLinuxSystem) { data.ApplicationName = "axel"; data.ApplicationDirectory = conf.BinDirectory; }
			
			btnViewScreenShot.Sensitive = false;
			btnViewScreenShot.Label = Catalog.GetString("Downloading...");
			
			// Each call creates a new downloader and overwrites the field, so StopAllDownloader
			// reaches only the latest one.
			axelDownloader = new Axel.AxelDownloader (data);
			axelDownloader.Finished += delegate(object sender2, EventArgs e2) {
				// Downloader events are handled through Gtk.Application.Invoke, which runs the
				// update on the GTK main loop, where widgets may be touched.
				Gtk.Application.Invoke(delegate {
					imgScreenShot.Pixbuf = new Gdk.Pixbuf (data.FullFilePath, 200, 200, true);
					btnViewScreenShot.Label = Catalog.GetString("Reload screenshot");
					btnViewScreenShot.Sensitive = true;
					
					lblScreenShotLabel.Markup = "<b>" + p.GetValue ("Package").ToUpper () + "</b>";
					
					// The previous zoom handler is detached before the new one is attached, so one
					// click opens one viewer for the freshly downloaded file.
					if (imgClicked != null) btnViewFullImage.Clicked -= imgClicked;
					btnViewFullImage.Clicked += imgClicked = delegate(object sender3, EventArgs e3) {
						new ImageViewer() {Label = "<b>" + p.GetValue ("Package").ToUpper () + "</b>", 
						Image = new Gdk.Pixbuf (data.FullFilePath)}.Show ();
					};	
				});	
			};
			axelDownloader.StateChanged += delegate(object sender2, EventArgs e2) {
				Gtk.Application.Invoke(delegate {
					// Progress is appended straight after the ellipsis; for example, a Progress of
					// 40 reads "Downloading...40%".
					btnViewScreenShot.Label = Catalog.GetString("Downloading...") + axelDownloader.Progress + "%"; });
			};
			
			axelDownloader.ErrorOccured += delegate(object sender2, EventArgs e2) {
				Gtk.Application.Invoke(delegate {
					// On error the button returns to its initial label and state, so the download
					// can be retried.
					btnViewScreenShot.Visible = true;
					btnViewScreenShot.Sensitive = true;
					btnViewScreenShot.Label = Catalog.GetString("View Screenshot");
				});
			};
			
			axelDownloader.StartDownloadThread();
		}
		
		/// <summary>
		/// Follows the same flow as the axel version but through aria2c and with no progress
		/// handler, so the label stays at Downloading... until the download finishes or fails.
		/// </summary>
		public void DownloadScreenshotAria()
		{
			Cube.CubeConfiguration conf = new Cube.CubeConfiguration();
			
			/* ---- Compose the Screenshot download data  ---- */
			Aria.AriaData data = new Aria.AriaData();
			data.File_Path = proc.Project.ScreenshotsDirectory;
			data.File_Name = p.GetValue ("Package");
			data.URL = "http://screenshots.ubuntu.com/screenshot/" + p.GetValue("Package");
			data.Delete_Existing = true;
			data.Is_Asynchronous = true;
			// aria2c is taken from the configured bin directory on Linux only.
			if (conf.IsAtLinuxSystem) { data.Application_Name = "aria2c"; data.Application_Path = conf.BinDirectory; }
			
			/* ---- Invoke screenshot downtloading ---- */
			btnViewScreenShot.Sensitive = false;
			btnViewScreenShot.Label = Catalog.GetString("Downloading...");
			
			ariaDownloader = new Aria.AriaDownloader (data);
			ariaDownloader.Finished += delegate(object sender2, EventArgs e2) {
				Gtk.Application.Invoke(delegate {
					imgScreenShot.Pixbuf = new Gdk.Pixbuf (data.Full_File_Path, 200, 200, true);
					btnViewScreenShot.Label = Catalog.GetString("Reload screenshot");
					btnViewScreenShot.Sensitive = true;
					
					lblScreenShotLabel.Markup = "<b>" + p.GetValue ("Package").ToUpper () + "</b>";
					
					if (imgClicked != null) btnViewFullImage.Clicked -= imgClicked;
					btnViewFullImage.Clicked += imgClicked = delegate(object sender3, EventArgs e3) {
						new ImageViewer() {Label = "<b>" + p.GetValue("Package").ToUpper () + "</b>", Image = new Gdk.Pixbuf (data.Full_File_Path)}.Show();
					};	
				});	
			};
			ariaDownloader.ErrorOccured += delegate(object sender2, EventArgs e2) {
				Gtk.Application.Invoke(delegate {
					btnViewScreenShot.Visible = true;
					btnViewScreenShot.Sensitive = true;
					btnViewScreenShot.Label = Catalog.GetString("View Screenshot");
				});
			};
			
			ariaDownloader.StartDownload();
		}
		
		/// <summary>
		/// Stops each downloader that has been created.
		/// </summary>
		public void StopAllDownloader ()
		{
			// Either downloader is null if that kind was never started, and the null checks skip
			// it.
			if (ariaDownloader != null) ariaDownloader.Kill();
			if(axelDownloader != null) axelDownloader.Terminate();
		}
		
		
		public void CheckForRootRestrictions ()
		{
			Cube.CubeConfiguration conf = new Cube.CubeConfiguration();
			// When the configured computer name equals "root", immediate downloads are turned off.
			// InitializeEvents turns the button back on for a downloaded package's Install action.
			if(conf.ComputerName == "root") {
				btnDownloadThis.Sensitive = false;
			}
		}
		
		/// <summary>
		/// Picks the unit from the digit count of a decimal byte string and divides by powers of
		/// 1000. It formats with at least two integer digits, then strips leading zeros; for
		/// example, "1200" gives 1.2, formatted "01 KB" and trimmed to "1 KB", while "123456" gives
		/// "123 KB". A null size returns "undefined".
		/// </summary>
		private string ConvertSize (string size)
		{
			/* ---- Convert Byte / Kilobytes / Megabytes / Gigabytes ---- */
			if (size == null) return "undefined";
			if (size.Length <=  3) { size = size + " bytes"; }
			else if(size.Length <= 6) { size = string.Format("{0:00} KB", Convert.ToDouble(size) / 1000); }
			else if(size.Length <= 9) { size = string.Format("{0:00} MB", Convert.ToDouble(size) / 1000000); }
			else{ size = string.Format("{0:00} GB", Convert.ToDouble(size) / 1000000000); }
			
			// Trimming can strip everything before the unit; for example, "0" becomes "0 bytes"
			// and then " bytes", so a leading space gets its 0 restored.
			size = size.TrimStart (new char[] { '0' });
			if (size.StartsWith (" ")) size = "0" + size;
			return size;
		}
		
	}
}
