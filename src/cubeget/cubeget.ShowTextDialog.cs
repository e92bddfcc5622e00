/*
 * Builds a modal, shrinkable dialog: a scrolling text view fills the content area above an OK
 * button that gives ResponseType.Ok. Build must run before the constructor fills txtContent's
 * buffer, since it creates the view. Unlike the categories dialog, the action area stays visible.
 */
namespace cubeget
{
	public partial class ShowTextDialog
	{
		private Gtk.ScrolledWindow GtkScrolledWindow;

		private Gtk.TextView txtContent;

		private Gtk.Button buttonOk;

		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			// Dialog window
			this.Name = "cubeget.ShowTextDialog";
			this.Title = Mono.Unix.Catalog.GetString ("Show Text");
			this.Icon = Gdk.Pixbuf.LoadFromResource ("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
			// Modal keeps input away from the application's other windows while the dialog is
			// open.
			this.Modal = true;
			// AllowShrink lets the window be made smaller than the text view's requested size.
			this.AllowShrink = true;

			// Content area
			Gtk.VBox contentArea = this.VBox;
			contentArea.Name = "dialog1_VBox";
			contentArea.BorderWidth = 2;

			this.GtkScrolledWindow = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow.Name = "GtkScrolledWindow";
			this.GtkScrolledWindow.ShadowType = Gtk.ShadowType.In;

			this.txtContent = new Gtk.TextView ();
			this.txtContent.CanFocus = true;
			this.txtContent.ExtensionEvents = Gdk.ExtensionMode.All;
			this.txtContent.Name = "txtContent";
			this.GtkScrolledWindow.Add (this.txtContent);

			contentArea.Add (this.GtkScrolledWindow);
			Gtk.Box.BoxChild scrollChild = (Gtk.Box.BoxChild)contentArea [this.GtkScrolledWindow];
			scrollChild.Position = 0;

			// Action area
			Gtk.HButtonBox actionArea = this.ActionArea;
			actionArea.Name = "dialog1_ActionArea";
			actionArea.Spacing = 10;
			actionArea.BorderWidth = 5;
			actionArea.LayoutStyle = Gtk.ButtonBoxStyle.End;

			this.buttonOk = new Gtk.Button ();
			this.buttonOk.CanDefault = true;
			this.buttonOk.CanFocus = true;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseStock = true;
			this.buttonOk.UseUnderline = true;
			this.buttonOk.Label = "gtk-ok";
			this.AddActionWidget (this.buttonOk, Gtk.ResponseType.Ok);
			Gtk.ButtonBox.ButtonBoxChild okChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea [this.buttonOk];
			okChild.Expand = false;
			okChild.Fill = false;

			// ShowAll makes the scrolled text view and the OK button visible before the dialog
			// itself is shown.
			if (this.Child != null)
				this.Child.ShowAll ();
			this.DefaultWidth = 400;
			this.DefaultHeight = 425;
			this.Show ();
		}
	}
}
