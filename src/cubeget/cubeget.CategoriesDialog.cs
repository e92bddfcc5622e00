/*
 * Builds the categories dialog: a bold hint label above a scrolling tree view, with a stock Cancel
 * button in the action area. Build must run before anything touches treeCategories, because it
 * creates it. The action area is hidden at the end, so the Cancel button is not shown.
 */
namespace cubeget
{
	public partial class CategoriesDialog
	{
		private Gtk.VBox vbox2;

		private Gtk.Label label1;

		private Gtk.ScrolledWindow GtkScrolledWindow;

		private Gtk.TreeView treeCategories;

		private Gtk.Button buttonCancel;

		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			// Dialog window
			this.Name = "cubeget.CategoriesDialog";
			this.Title = Mono.Unix.Catalog.GetString ("Categories");
			this.Icon = Gdk.Pixbuf.LoadFromResource ("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;

			// Content area
			Gtk.VBox contentArea = this.VBox;
			contentArea.Name = "dialog1_VBox";
			contentArea.BorderWidth = 2;

			this.vbox2 = new Gtk.VBox ();
			this.vbox2.Name = "vbox2";
			this.vbox2.Spacing = 6;

			this.label1 = new Gtk.Label ();
			this.label1.Name = "label1";
			this.label1.LabelProp = Mono.Unix.Catalog.GetString ("<b>Double click a category to be listed</b>");
			this.label1.UseMarkup = true;
			this.vbox2.Add (this.label1);
			// With Expand and Fill off, the label keeps its natural height and the tree's scrolled
			// window takes the rest of the space.
			Gtk.Box.BoxChild labelChild = (Gtk.Box.BoxChild)this.vbox2 [this.label1];
			labelChild.Position = 0;
			labelChild.Expand = false;
			labelChild.Fill = false;

			this.GtkScrolledWindow = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow.Name = "GtkScrolledWindow";
			this.GtkScrolledWindow.ShadowType = Gtk.ShadowType.In;

			this.treeCategories = new Gtk.TreeView ();
			this.treeCategories.CanFocus = true;
			this.treeCategories.Name = "treeCategories";
			this.GtkScrolledWindow.Add (this.treeCategories);

			this.vbox2.Add (this.GtkScrolledWindow);
			Gtk.Box.BoxChild scrollChild = (Gtk.Box.BoxChild)this.vbox2 [this.GtkScrolledWindow];
			scrollChild.Position = 1;

			contentArea.Add (this.vbox2);
			Gtk.Box.BoxChild boxChild = (Gtk.Box.BoxChild)contentArea [this.vbox2];
			boxChild.Position = 0;

			// Action area
			Gtk.HButtonBox actionArea = this.ActionArea;
			actionArea.Name = "dialog1_ActionArea";
			actionArea.Spacing = 10;
			actionArea.BorderWidth = 5;
			actionArea.LayoutStyle = Gtk.ButtonBoxStyle.End;

			this.buttonCancel = new Gtk.Button ();
			this.buttonCancel.CanDefault = true;
			this.buttonCancel.CanFocus = true;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseStock = true;
			this.buttonCancel.UseUnderline = true;
			this.buttonCancel.Label = "gtk-cancel";
			// Pressing the button gives ResponseType.Cancel as the dialog's response.
			this.AddActionWidget (this.buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild cancelChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea [this.buttonCancel];
			cancelChild.Expand = false;
			cancelChild.Fill = false;

			// ShowAll makes every child visible, action area included, so the Hide below must come
			// after it or the button would show.
			if (this.Child != null)
				this.Child.ShowAll ();
			// These sizes apply only when the window is first shown; the user can still resize it.
			this.DefaultWidth = 268;
			this.DefaultHeight = 475;
			// The action area is not shown
			actionArea.Hide ();
			this.Show ();
		}
	}
}
