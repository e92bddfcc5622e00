/*
 * Gtk composite widget that shows packages in a four-column list under a row of filter buttons.
 * The buttons do no filtering themselves: each one raises a Request event, and the owner answers
 * by passing a package list to LoadPackages_Start. That method clears the rows, raises
 * PackageLoadingStarted and binds double-click to the new list. It then starts a thread that posts
 * a GUI-thread callback, which fills the rows and raises PackageLoadingFinished. InitializeTree
 * must run once after construction and before any load, because it creates the store the tree
 * shows and wires the buttons.
 */
using System;
using Gtk;
using Mono.Unix;
using System.Threading;
using System.Collections.Generic;
using Cube;

namespace cubeget
{
	[System.ComponentModel.ToolboxItem(true)]
	public class PackageListerWidget : Gtk.Bin
	{
		/// <summary>
		/// Raised on a row double-click with the chosen CubePackage as the sender, not this widget,
		/// so handlers must cast sender to reach the package.
		/// </summary>
		public event EventHandler PackageSelected; 
		public event EventHandler PackageLoadingStarted;
		public event EventHandler PackageLoadingFinished;
		
		/// <summary>
		/// Each Request event is raised with this widget as sender and empty arguments; the widget
		/// loads nothing in response, so a subscriber must fetch the packages and call
		/// LoadPackages_Start.
		/// </summary>
		public event EventHandler RequestForInstalledPackages;
		public event EventHandler RequestForDownloadedPackages;
		public event EventHandler RequestForBrokenPackages;
		public event EventHandler RequestForUpgradablePackages;
		public event EventHandler RequestForCategoryFilter;
		public event EventHandler RequestForAllPackages;
		
		private Gtk.VBox vbox6;
		private Gtk.HBox hbox4;
		private Gtk.HSeparator hseparator2;
		private Gtk.Label label2;
		private Gtk.Button btnAll;
		private Gtk.Button btnInstalled;
		private Gtk.HBox hbox1;
		private Gtk.Image imgbtnInstalled;
		private Gtk.Label label1;
		private Gtk.Button btnUpgradable;
		private Gtk.HBox hbox2;
		private Gtk.Image imgbtnUpgradable;
		private Gtk.Label label3;
		private Gtk.Button btnDownloaded;
		private Gtk.HBox hbox3;
		private Gtk.Image imgbtnDownloaded;
		private Gtk.Label label4;
		private Gtk.Button btnBroken;
		private Gtk.HBox hbox5;
		private Gtk.Image imgbtnBroken;
		private Gtk.Label label5;
		private Gtk.Button btnCategory;
		private Gtk.HBox hbox6;
		private Gtk.Image imgbtnCategory;
		private Gtk.Label label6;
		private Gtk.Label lblLabel;
		private Gtk.ScrolledWindow GtkScrolledWindow;
		private Gtk.TreeView treePackages;
		
		/// <summary>
		/// Columns are the row number as text, the status icon, the package name and the
		/// description. InitializeTree replaces this store with the one bound to the tree, and the
		/// load methods write to whichever store is current.
		/// </summary>
		ListStore lstStore = new ListStore(typeof(string),typeof(Gdk.Pixbuf),typeof(string),typeof(string)); 
		/// <summary>
		/// Holds the double-click handler attached by the last load, so the next load can detach it
		/// before binding a handler to its own list.
		/// </summary>
		RowActivatedHandler rowActivatedHandler;
		
		/// <summary>
		/// Build must come first because it creates the image widgets that the icon assignments
		/// fill.
		/// </summary>
		public PackageListerWidget ()
		{
			this.Build ();
			imgbtnInstalled.Pixbuf = CubeResources.LoadIcon("small","package-install");
			imgbtnBroken.Pixbuf = CubeResources.LoadIcon("small","package-purge");
			imgbtnCategory.Pixbuf = CubeResources.LoadIcon("small","edit-find");
			imgbtnDownloaded.Pixbuf = CubeResources.LoadIcon("small","package-downloaded");
			imgbtnUpgradable.Pixbuf = CubeResources.LoadIcon("small","package-upgrade");
		}

		/// <summary>
		/// Builds the tree columns over a fresh store and hooks every filter button to its Request
		/// event.
		/// </summary>
		public void InitializeTree()
		{
			// INITIALIZE
			lstStore = new ListStore(typeof(string),typeof(Gdk.Pixbuf),typeof(string),typeof(string));
			List<TreeColumnHelper> lstColumnHelper = new List<TreeColumnHelper> ();
			// add columns
			lstColumnHelper.Add (new TreeColumnHelper ("#", 0, "text", true));
			lstColumnHelper.Add (new TreeColumnHelper ("S", 1, "pixbuf", true));
			lstColumnHelper.Add (new TreeColumnHelper (Catalog.GetString ("Package"), 2, "text", true));
			lstColumnHelper.Add (new TreeColumnHelper (Catalog.GetString ("Description"), 3, "text", true));
			// setup the helper
			TreeHelper th = new TreeHelper (treePackages, lstStore, lstColumnHelper.ToArray ());
			th.Initialize ();
			// Typing in the tree searches column 2, the package name, rather than the row number.
			treePackages.SearchColumn = 2;
			
			// INVOCATIONS
			btnInstalled.Clicked += delegate(object sender, EventArgs e) 
			{
				// With no subscriber, a click does nothing.
				if(RequestForInstalledPackages != null)
					RequestForInstalledPackages(this, EventArgs.Empty);
			};
			
			btnDownloaded.Clicked += delegate(object sender, EventArgs e) 
			{
				if(RequestForDownloadedPackages != null)
					RequestForDownloadedPackages(this, EventArgs.Empty);
			};
			
			btnUpgradable.Clicked += delegate(object sender, EventArgs e) 
			{
				if(RequestForUpgradablePackages != null)
					RequestForUpgradablePackages(this, EventArgs.Empty);
			};
			
			btnBroken.Clicked += delegate(object sender, EventArgs e) 
			{
				if(RequestForBrokenPackages != null)
					RequestForBrokenPackages(this, EventArgs.Empty);
			};
			
			btnCategory.Clicked += delegate(object sender, EventArgs e) 
			{
				if(RequestForCategoryFilter != null)
					RequestForCategoryFilter(this, EventArgs.Empty);
			};

			btnAll.Clicked += delegate(object sender, EventArgs e) 
			{
				if(RequestForAllPackages != null)
					RequestForAllPackages(this, EventArgs.Empty);
			};
		}

		/// <summary>
		/// Touches the store, the tree and the label, so it must be called on the GUI thread; the
		/// list must stay unchanged while the rows are filled and while double-clicks can still
		/// index it.
		/// </summary>
		public void LoadPackages_Start(List<CubePackage>lstPackages)
		{
			lstStore.Clear();
			if(PackageLoadingStarted != null)
				PackageLoadingStarted(this, EventArgs.Empty);
			// Without detaching, each load would stack another handler, and one double-click would
			// raise PackageSelected once per earlier list.
			if(rowActivatedHandler != null)
				treePackages.RowActivated -= rowActivatedHandler;
			rowActivatedHandler = delegate(object o, RowActivatedArgs args) 
			{
				// In a flat list store the path string is the 0-based row index, for example "4"
				// for the fifth row; rows are appended in list order, so it indexes the same
				// package in lstPackages.
				int i = Convert.ToInt32(args.Path.ToString());
				// Any exception from the index lookup or from a PackageSelected handler is
				// written to the console, and a double-click that fails leaves the list as it is.
				try{
				if(PackageSelected != null)
					PackageSelected(lstPackages[i],EventArgs.Empty);
				}catch(Exception ex){ Console.WriteLine (ex); }
			};
			treePackages.RowActivated += rowActivatedHandler;
			// The thread only hands the list to LoadPackages_Thread, which posts the real work
			// back to the GUI thread and then ends.
			Thread t = new Thread (new ParameterizedThreadStart(LoadPackages_Thread));
			t.Start (lstPackages);
			// Set at once from the list size, before the rows appear; a list of 12 gives "12
			// package(s) listed".
			lblLabel.Markup = String.Format(Catalog.GetString("<b>Listing packages</b> <i>{0} package(s) listed</i>"), lstPackages.Count);
		}
		
		/// <summary>
		/// Runs on the worker thread; the icon lookups and row appends all happen inside
		/// Application.Invoke because Gtk objects may only be touched on the GUI thread.
		/// </summary>
		public void LoadPackages_Thread(object list)
		{
			List<CubePackage> lstPackages = (list as List<CubePackage>);
			// LIST
			int intCount = 1;
			Gtk.Application.Invoke(delegate {
				foreach(CubePackage cu in lstPackages)
				{
					string Status = cu.GetValue("Status");
					// Kept as the icon for any status not matched below, including a missing or
					// unexpected value.
					Gdk.Pixbuf imgICON = CubeResources.LoadIcon("small","package-available");
					// Status "0" gets the installed icon, "-1" upgrade, "-2" downloaded or
					// repacked, "-3" broken; for example a status of "-1" shows package-upgrade.
					if(Status == "0")
						imgICON = CubeResources.LoadIcon("small","package-installed-updated");
					else if(Status == "-1")
						imgICON = CubeResources.LoadIcon("small","package-upgrade");
					else if(Status == "-2") {
						// Only the presence of the Repacked key decides the icon; its value is not
						// read.
						if(cu.PackageDictionary.ContainsKey("Repacked"))
							imgICON = CubeResources.LoadIcon("small","package-repacked");
						else
							imgICON = CubeResources.LoadIcon("small","package-downloaded");
					}
					else if(Status == "-3")
						imgICON = CubeResources.LoadIcon("small","package-broken");
					
					// The empty-string concatenation turns the counter into the string the first
					// column's type requires.
					lstStore.AppendValues(""+intCount, imgICON, cu.GetValue("Package"), cu.GetValue("Description"));
					intCount++;
				}
				
				// Raised on the GUI thread once every row is appended.
				LoadPackages_Finished ();
			});
		}
		
		/// <summary>
		/// Public, but called at the end of the GUI-thread callback, so listeners run on the GUI
		/// thread after all rows exist.
		/// </summary>
		public void LoadPackages_Finished()
		{
			if(PackageLoadingFinished != null)
				PackageLoadingFinished(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Builds the layout: a vertical box holding the button row, the status label, and the
		/// scrolled tree, with each child's Position fixing its order inside its box.
		/// </summary>
		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			Stetic.BinContainer.Attach (this);
			this.Name = "cubeget.PackageListerWidget";
			this.vbox6 = new Gtk.VBox ();
			this.vbox6.Name = "vbox6";
			this.vbox6.Spacing = 6;
			this.vbox6.BorderWidth = 3;
			this.hbox4 = new Gtk.HBox ();
			this.hbox4.Name = "hbox4";
			this.hbox4.Spacing = 6;
			this.hbox4.BorderWidth = 3;
			this.hseparator2 = new Gtk.HSeparator ();
			this.hseparator2.Name = "hseparator2";
			this.hbox4.Add (this.hseparator2);
			// The BoxChild returned by indexing the box holds the packing settings for that child;
			// Expand and Fill false keep it at its natural size.
			Gtk.Box.BoxChild w1 = (Gtk.Box.BoxChild)this.hbox4 [this.hseparator2];
			w1.Position = 0;
			this.label2 = new Gtk.Label ();
			this.label2.Name = "label2";
			this.label2.LabelProp = Catalog.GetString ("<i>List Packages</i>");
			this.label2.UseMarkup = true;
			this.hbox4.Add (this.label2);
			Gtk.Box.BoxChild w2 = (Gtk.Box.BoxChild)this.hbox4 [this.label2];
			w2.Position = 1;
			w2.Expand = false;
			w2.Fill = false;
			this.btnAll = new Gtk.Button ();
			this.btnAll.TooltipMarkup = "List all packages in all repositories. May take too long to load.";
			this.btnAll.CanFocus = true;
			this.btnAll.Name = "btnAll";
			this.btnAll.UseUnderline = true;
			this.btnAll.Label = Catalog.GetString ("All");
			this.hbox4.Add (this.btnAll);
			Gtk.Box.BoxChild w3 = (Gtk.Box.BoxChild)this.hbox4 [this.btnAll];
			w3.Position = 2;
			w3.Expand = false;
			w3.Fill = false;
			this.btnInstalled = new Gtk.Button ();
			this.btnInstalled.TooltipMarkup = "List all installed packages in your system.";
			this.btnInstalled.CanFocus = true;
			this.btnInstalled.Name = "btnInstalled";
			this.hbox1 = new Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;
			this.imgbtnInstalled = new Gtk.Image ();
			this.imgbtnInstalled.WidthRequest = 16;
			this.imgbtnInstalled.HeightRequest = 16;
			this.imgbtnInstalled.Name = "imgbtnInstalled";
			this.hbox1.Add (this.imgbtnInstalled);
			Gtk.Box.BoxChild w4 = (Gtk.Box.BoxChild)this.hbox1 [this.imgbtnInstalled];
			w4.Position = 0;
			w4.Expand = false;
			w4.Fill = false;
			this.label1 = new Gtk.Label ();
			this.label1.Name = "label1";
			this.label1.LabelProp = Catalog.GetString ("Installed");
			this.hbox1.Add (this.label1);
			Gtk.Box.BoxChild w5 = (Gtk.Box.BoxChild)this.hbox1 [this.label1];
			w5.Position = 1;
			w5.Expand = false;
			w5.Fill = false;
			this.btnInstalled.Add (this.hbox1);
			// Each icon button holds an image-and-label box added as its child, in place of a
			// plain text label.
			this.btnInstalled.Label = null;
			this.hbox4.Add (this.btnInstalled);
			Gtk.Box.BoxChild w6 = (Gtk.Box.BoxChild)this.hbox4 [this.btnInstalled];
			w6.Position = 3;
			w6.Expand = false;
			w6.Fill = false;
			this.btnUpgradable = new Gtk.Button ();
			this.btnUpgradable.TooltipMarkup = "List all packages that needs to be updated.";
			this.btnUpgradable.CanFocus = true;
			this.btnUpgradable.Name = "btnUpgradable";
			this.hbox2 = new Gtk.HBox ();
			this.hbox2.Name = "hbox2";
			this.hbox2.Spacing = 6;
			this.imgbtnUpgradable = new Gtk.Image ();
			this.imgbtnUpgradable.WidthRequest = 16;
			this.imgbtnUpgradable.HeightRequest = 16;
			this.imgbtnUpgradable.Name = "imgbtnUpgradable";
			this.hbox2.Add (this.imgbtnUpgradable);
			Gtk.Box.BoxChild w7 = (Gtk.Box.BoxChild)this.hbox2 [this.imgbtnUpgradable];
			w7.Position = 0;
			w7.Expand = false;
			w7.Fill = false;
			this.label3 = new Gtk.Label ();
			this.label3.Name = "label3";
			this.label3.LabelProp = Catalog.GetString ("Upgradable");
			this.hbox2.Add (this.label3);
			Gtk.Box.BoxChild w8 = (Gtk.Box.BoxChild)this.hbox2 [this.label3];
			w8.Position = 1;
			w8.Expand = false;
			w8.Fill = false;
			this.btnUpgradable.Add (this.hbox2);
			this.btnUpgradable.Label = null;
			this.hbox4.Add (this.btnUpgradable);
			Gtk.Box.BoxChild w9 = (Gtk.Box.BoxChild)this.hbox4 [this.btnUpgradable];
			w9.Position = 4;
			w9.Expand = false;
			w9.Fill = false;
			this.btnDownloaded = new Gtk.Button ();
			this.btnDownloaded.TooltipMarkup = "List all packages that are downloaded and stored in cube.";
			this.btnDownloaded.CanFocus = true;
			this.btnDownloaded.Name = "btnDownloaded";
			this.hbox3 = new Gtk.HBox ();
			this.hbox3.Name = "hbox3";
			this.hbox3.Spacing = 6;
			this.imgbtnDownloaded = new Gtk.Image ();
			this.imgbtnDownloaded.WidthRequest = 16;
			this.imgbtnDownloaded.HeightRequest = 16;
			this.imgbtnDownloaded.Name = "imgbtnDownloaded";
			this.hbox3.Add (this.imgbtnDownloaded);
			Gtk.Box.BoxChild w10 = (Gtk.Box.BoxChild)this.hbox3 [this.imgbtnDownloaded];
			w10.Position = 0;
			w10.Expand = false;
			w10.Fill = false;
			this.label4 = new Gtk.Label ();
			this.label4.Name = "label4";
			this.label4.LabelProp = Catalog.GetString ("Downloaded");
			this.hbox3.Add (this.label4);
			Gtk.Box.BoxChild w11 = (Gtk.Box.BoxChild)this.hbox3 [this.label4];
			w11.Position = 1;
			w11.Expand = false;
			w11.Fill = false;
			this.btnDownloaded.Add (this.hbox3);
			this.btnDownloaded.Label = null;
			this.hbox4.Add (this.btnDownloaded);
			Gtk.Box.BoxChild w12 = (Gtk.Box.BoxChild)this.hbox4 [this.btnDownloaded];
			w12.Position = 5;
			w12.Expand = false;
			w12.Fill = false;
			this.btnBroken = new Gtk.Button ();
			this.btnBroken.TooltipMarkup = "List all downloaded packages that are not downloaded completely, corrupted or outdated.";
			this.btnBroken.CanFocus = true;
			this.btnBroken.Name = "btnBroken";
			this.hbox5 = new Gtk.HBox ();
			this.hbox5.Name = "hbox5";
			this.hbox5.Spacing = 6;
			this.imgbtnBroken = new Gtk.Image ();
			this.imgbtnBroken.WidthRequest = 16;
			this.imgbtnBroken.HeightRequest = 16;
			this.imgbtnBroken.Name = "imgbtnBroken";
			this.hbox5.Add (this.imgbtnBroken);
			Gtk.Box.BoxChild w13 = (Gtk.Box.BoxChild)this.hbox5 [this.imgbtnBroken];
			w13.Position = 0;
			w13.Expand = false;
			w13.Fill = false;
			this.label5 = new Gtk.Label ();
			this.label5.Name = "label5";
			this.label5.LabelProp = Catalog.GetString ("Broken");
			this.hbox5.Add (this.label5);
			Gtk.Box.BoxChild w14 = (Gtk.Box.BoxChild)this.hbox5 [this.label5];
			w14.Position = 1;
			w14.Expand = false;
			w14.Fill = false;
			this.btnBroken.Add (this.hbox5);
			this.btnBroken.Label = null;
			this.hbox4.Add (this.btnBroken);
			Gtk.Box.BoxChild w15 = (Gtk.Box.BoxChild)this.hbox4 [this.btnBroken];
			w15.Position = 6;
			w15.Expand = false;
			w15.Fill = false;
			this.btnCategory = new Gtk.Button ();
			this.btnCategory.TooltipMarkup = "List all packages under a specific category/section";
			this.btnCategory.CanFocus = true;
			this.btnCategory.Name = "btnCategory";
			this.hbox6 = new Gtk.HBox ();
			this.hbox6.Name = "hbox6";
			this.hbox6.Spacing = 6;
			this.imgbtnCategory = new Gtk.Image ();
			this.imgbtnCategory.WidthRequest = 16;
			this.imgbtnCategory.HeightRequest = 16;
			this.imgbtnCategory.Name = "imgbtnCategory";
			this.hbox6.Add (this.imgbtnCategory);
			Gtk.Box.BoxChild w16 = (Gtk.Box.BoxChild)this.hbox6 [this.imgbtnCategory];
			w16.Position = 0;
			w16.Expand = false;
			w16.Fill = false;
			this.label6 = new Gtk.Label ();
			this.label6.Name = "label6";
			this.label6.LabelProp = Catalog.GetString ("Category");
			this.hbox6.Add (this.label6);
			Gtk.Box.BoxChild w17 = (Gtk.Box.BoxChild)this.hbox6 [this.label6];
			w17.Position = 1;
			w17.Expand = false;
			w17.Fill = false;
			this.btnCategory.Add (this.hbox6);
			this.btnCategory.Label = null;
			this.hbox4.Add (this.btnCategory);
			Gtk.Box.BoxChild w18 = (Gtk.Box.BoxChild)this.hbox4 [this.btnCategory];
			// Packed from the end, so the Category button sits at the far right of the row, apart
			// from the other buttons.
			w18.PackType = Gtk.PackType.End;
			w18.Position = 7;
			w18.Expand = false;
			w18.Fill = false;
			this.vbox6.Add (this.hbox4);
			Gtk.Box.BoxChild w19 = (Gtk.Box.BoxChild)this.vbox6 [this.hbox4];
			w19.Position = 0;
			w19.Expand = false;
			w19.Fill = false;
			this.lblLabel = new Gtk.Label ();
			this.lblLabel.Name = "lblLabel";
			this.lblLabel.Xalign = 0F;
			// Stays until the first load replaces it with the package count.
			this.lblLabel.LabelProp = Catalog.GetString ("<i>No packages listed</i>");
			this.lblLabel.UseMarkup = true;
			this.vbox6.Add (this.lblLabel);
			Gtk.Box.BoxChild w20 = (Gtk.Box.BoxChild)this.vbox6 [this.lblLabel];
			w20.Position = 1;
			w20.Expand = false;
			w20.Fill = false;
			this.GtkScrolledWindow = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow.Name = "GtkScrolledWindow";
			this.GtkScrolledWindow.ShadowType = Gtk.ShadowType.In;
			this.treePackages = new Gtk.TreeView ();
			this.treePackages.TooltipMarkup = "To search in this list, click here anywhere, then start typing its name and it will automatically navigate to the target package in the list.\n\nDouble click the package to see its package information.";
			this.treePackages.CanFocus = true;
			this.treePackages.Name = "treePackages";
			this.GtkScrolledWindow.Add (this.treePackages);
			this.vbox6.Add (this.GtkScrolledWindow);
			// Expand and Fill are left at their defaults, so the scrolled tree takes all the
			// height left over by the button row and the label.
			Gtk.Box.BoxChild w21 = (Gtk.Box.BoxChild)this.vbox6 [this.GtkScrolledWindow];
			w21.Position = 2;
			this.Add (this.vbox6);
			// Children are shown, but the widget itself is then hidden, so it stays invisible
			// until its owner shows it.
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			this.Hide ();
		}
	}
}
