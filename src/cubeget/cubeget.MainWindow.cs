/*
 * Builds the main window's widgets in code. A toolbar with five buttons sits on top, and below it
 * a VPaned holds the package lister over the information box. These fields are filled here and
 * used by the other part of the partial class, so Build must run before the constructor attaches
 * handlers to them.
 */
namespace cubeget
{
	public partial class MainWindow
	{
		private Gtk.VBox vbox1;
		private Gtk.Toolbar toolbar;
		private Gtk.ToolButton btnUpdate;
		private Gtk.ToolButton btnDownloadMarked;
		private Gtk.ToolButton btnInstallMarked;
		private Gtk.ToolButton btnAddPPA;
		private Gtk.ToolButton btnPreferences;
		private Gtk.VPaned vpaned1;
		private cubeget.PackageListerWidget lister;
		private Gtk.VBox boxInformation;

		/// <summary>
		/// The toolbar above the package list, and below it the box that holds the selected
		/// package's information.
		/// </summary>
		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			this.Name = "cubeget.MainWindow";
			// Loaded from an embedded resource by its manifest name.
			this.Icon = Gdk.Pixbuf.LoadFromResource ("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.Center;

			this.vbox1 = new Gtk.VBox ();
			this.vbox1.Name = "vbox1";

			this.toolbar = new Gtk.Toolbar ();
			this.toolbar.Name = "toolbar";
			// BothHoriz shows a text label beside the icon only for items marked IsImportant,
			// which is why every button sets that flag.
			this.toolbar.ToolbarStyle = Gtk.ToolbarStyle.BothHoriz;
			this.btnUpdate = new Gtk.ToolButton (Gtk.Stock.Refresh);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Label = Mono.Unix.Catalog.GetString ("Update");
			this.btnUpdate.IsImportant = true;
			this.btnUpdate.TooltipMarkup = "Downloads the package indexes of the project's repositories.";
			// An index of -1 appends, so the buttons appear left to right in the order they are
			// inserted.
			this.toolbar.Insert (this.btnUpdate, -1);
			this.btnDownloadMarked = new Gtk.ToolButton (Gtk.Stock.GoDown);
			this.btnDownloadMarked.Name = "btnDownloadMarked";
			this.btnDownloadMarked.Label = Mono.Unix.Catalog.GetString ("Download marked");
			this.btnDownloadMarked.IsImportant = true;
			this.toolbar.Insert (this.btnDownloadMarked, -1);
			this.btnInstallMarked = new Gtk.ToolButton (Gtk.Stock.Execute);
			this.btnInstallMarked.Name = "btnInstallMarked";
			this.btnInstallMarked.Label = Mono.Unix.Catalog.GetString ("Install marked");
			this.btnInstallMarked.IsImportant = true;
			this.toolbar.Insert (this.btnInstallMarked, -1);
			this.btnAddPPA = new Gtk.ToolButton (Gtk.Stock.Add);
			this.btnAddPPA.Name = "btnAddPPA";
			this.btnAddPPA.Label = Mono.Unix.Catalog.GetString ("Add PPA");
			this.btnAddPPA.IsImportant = true;
			this.toolbar.Insert (this.btnAddPPA, -1);
			this.btnPreferences = new Gtk.ToolButton (Gtk.Stock.Preferences);
			this.btnPreferences.Name = "btnPreferences";
			this.btnPreferences.Label = Mono.Unix.Catalog.GetString ("Preferences");
			this.btnPreferences.IsImportant = true;
			this.toolbar.Insert (this.btnPreferences, -1);
			this.vbox1.Add (this.toolbar);
			Gtk.Box.BoxChild toolbarChild = (Gtk.Box.BoxChild)this.vbox1 [this.toolbar];
			toolbarChild.Position = 0;
			// With Expand and Fill off, the toolbar keeps its natural height and the paned area
			// gets the rest.
			toolbarChild.Expand = false;
			toolbarChild.Fill = false;

			this.vpaned1 = new Gtk.VPaned ();
			this.vpaned1.Name = "vpaned1";
			// The divider starts 330 pixels from the top, which gives the lister that much height.
			this.vpaned1.Position = 330;
			this.lister = new cubeget.PackageListerWidget ();
			this.lister.Name = "lister";
			// With resize true and shrink false, the lister grows with the pane but cannot be made
			// smaller than its size request.
			this.vpaned1.Pack1 (this.lister, true, false);
			this.boxInformation = new Gtk.VBox ();
			this.boxInformation.Name = "boxInformation";
			this.vpaned1.Pack2 (this.boxInformation, true, false);
			this.vbox1.Add (this.vpaned1);
			Gtk.Box.BoxChild vpanedChild = (Gtk.Box.BoxChild)this.vbox1 [this.vpaned1];
			// Left with the box's default packing, so the paned area expands to fill the window
			// below the toolbar.
			vpanedChild.Position = 1;

			this.Add (this.vbox1);
			// ShowAll would also show the lister and information widgets, which their owner
			// shows once they are filled.
			this.vbox1.Show ();
			this.toolbar.ShowAll ();
			this.vpaned1.Show ();
			this.boxInformation.Show ();
			// The starting size is 860 by 720, which leaves room below the 330-pixel lister pane
			// for the information box.
			this.DefaultWidth = 860;
			this.DefaultHeight = 720;
		}
	}
}
