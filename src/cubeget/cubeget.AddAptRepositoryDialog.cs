/*
 * Builds the PPA dialog's widget tree: a box with the icon and an explanation, a hint label, and a
 * row holding the entry and the Check button. A wait label follows, and a Cancel button sits in
 * the action area. The fields hold the widgets that the dialog's constructor and handlers use, and
 * Build must run before any of them is touched because it creates them all.
 */
namespace cubeget
{
	public partial class AddAptRepositoryDialog
	{
		private Gtk.VBox vboxCheck;
		private Gtk.HBox hbox1;
		private Gtk.Image imgIcon;
		private Gtk.Label label1;
		private Gtk.Label label2;
		private Gtk.HBox hbox4;
		private Gtk.Entry entPPA;
		private Gtk.Button btnCheck;
		private Gtk.Label lblWait;
		private Gtk.Button buttonCancel;

		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			// WidthRequest together with Resizable false keeps the dialog at 427 pixels wide, so
			// the explanation label wraps inside that width.
			this.WidthRequest = 427;
			this.Name = "cubeget.AddAptRepositoryDialog";
			this.Title = Mono.Unix.Catalog.GetString ("Cube Add Apt Repository (PPA)");
			// The icon is looked up among the assembly's embedded resources by this exact name, so
			// it must match that resource's name.
			this.Icon = Gdk.Pixbuf.LoadFromResource ("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
			this.Resizable = false;
			this.AllowShrink = true;
			this.DefaultWidth = 427;
			this.Gravity = Gdk.Gravity.North;

			Gtk.VBox dialogVBox = this.VBox;
			dialogVBox.Name = "dialog1_VBox";
			dialogVBox.BorderWidth = 2;

			this.vboxCheck = new Gtk.VBox ();
			this.vboxCheck.Name = "vboxCheck";
			this.vboxCheck.Spacing = 6;
			this.vboxCheck.BorderWidth = 6;

			this.hbox1 = new Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;

			this.imgIcon = new Gtk.Image ();
			this.imgIcon.Name = "imgIcon";
			this.hbox1.Add (this.imgIcon);
			// After each Add, the BoxChild indexer gives access to that child's packing. Expand
			// and Fill false keep the icon at its natural size, while the label keeps the defaults
			// and takes the remaining width.
			Gtk.Box.BoxChild iconChild = (Gtk.Box.BoxChild)this.hbox1 [this.imgIcon];
			iconChild.Position = 0;
			iconChild.Expand = false;
			iconChild.Fill = false;

			this.label1 = new Gtk.Label ();
			this.label1.Name = "label1";
			this.label1.Xalign = 0F;
			this.label1.LabelProp = Mono.Unix.Catalog.GetString ("Adding a <b>PPA (Personal Package Archive)</b> will add a special software repository that will give additional package list to your system. Cube will add the new repository address to your <b>sources.list</b>");
			this.label1.UseMarkup = true;
			this.label1.Wrap = true;
			this.hbox1.Add (this.label1);
			Gtk.Box.BoxChild label1Child = (Gtk.Box.BoxChild)this.hbox1 [this.label1];
			label1Child.Position = 1;

			this.vboxCheck.Add (this.hbox1);
			Gtk.Box.BoxChild hbox1Child = (Gtk.Box.BoxChild)this.vboxCheck [this.hbox1];
			hbox1Child.Position = 0;
			hbox1Child.Expand = false;
			hbox1Child.Fill = false;

			this.label2 = new Gtk.Label ();
			this.label2.Name = "label2";
			this.label2.LabelProp = Mono.Unix.Catalog.GetString ("<b>Apt Line (PPA)</b> (Sample : <i><b>ppa:wfg/0ad</b></i>)");
			this.label2.UseMarkup = true;
			this.vboxCheck.Add (this.label2);
			Gtk.Box.BoxChild label2Child = (Gtk.Box.BoxChild)this.vboxCheck [this.label2];
			label2Child.Position = 1;
			label2Child.Expand = false;
			label2Child.Fill = false;

			this.hbox4 = new Gtk.HBox ();
			this.hbox4.Name = "hbox4";
			this.hbox4.Spacing = 6;

			// The entry keeps default packing so it stretches across the row, while the Check
			// button beside it stays at its natural width. Its text is what the Check handler
			// passes to the fetcher.
			this.entPPA = new Gtk.Entry ();
			this.entPPA.CanFocus = true;
			this.entPPA.Name = "entPPA";
			this.entPPA.IsEditable = true;
			this.entPPA.InvisibleChar = '●';
			this.hbox4.Add (this.entPPA);
			Gtk.Box.BoxChild entryChild = (Gtk.Box.BoxChild)this.hbox4 [this.entPPA];
			entryChild.Position = 0;

			this.btnCheck = new Gtk.Button ();
			this.btnCheck.CanFocus = true;
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.UseUnderline = true;
			this.btnCheck.Label = Mono.Unix.Catalog.GetString ("Check");
			this.hbox4.Add (this.btnCheck);
			Gtk.Box.BoxChild checkChild = (Gtk.Box.BoxChild)this.hbox4 [this.btnCheck];
			checkChild.Position = 1;
			checkChild.Expand = false;
			checkChild.Fill = false;

			this.vboxCheck.Add (this.hbox4);
			Gtk.Box.BoxChild hbox4Child = (Gtk.Box.BoxChild)this.vboxCheck [this.hbox4];
			hbox4Child.Position = 2;
			hbox4Child.Expand = false;
			hbox4Child.Fill = false;

			dialogVBox.Add (this.vboxCheck);
			Gtk.Box.BoxChild vboxCheckChild = (Gtk.Box.BoxChild)dialogVBox [this.vboxCheck];
			vboxCheckChild.Position = 0;
			vboxCheckChild.Expand = false;
			vboxCheckChild.Fill = false;

			// The wait label sits beside vboxCheck rather than inside it, so hiding vboxCheck
			// during a fetch leaves this label showing alone.
			this.lblWait = new Gtk.Label ();
			this.lblWait.Name = "lblWait";
			this.lblWait.LabelProp = Mono.Unix.Catalog.GetString ("<b><i>Fetching information from PPA. Please Wait...</i></b>");
			this.lblWait.UseMarkup = true;
			dialogVBox.Add (this.lblWait);
			Gtk.Box.BoxChild waitChild = (Gtk.Box.BoxChild)dialogVBox [this.lblWait];
			waitChild.Position = 1;
			waitChild.Expand = false;
			waitChild.Fill = false;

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
			// AddActionWidget places Cancel in the action area and makes a click end Run with
			// ResponseType.Cancel.
			this.AddActionWidget (this.buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild cancelChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea [this.buttonCancel];
			cancelChild.Expand = false;
			cancelChild.Fill = false;

			// ShowAll makes every child visible, including lblWait, which is why Initialize hides
			// it afterwards; the dialog itself is then shown.
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			this.DefaultHeight = 245;
			this.Show ();
		}
	}
}
