/*
 * Builds the package list dialog: an icon in a fixed-size area beside two labels, a scrolled tree
 * view below them, and Cancel and OK buttons in the action area. The labels and image hold
 * placeholder content that the constructor and AddToTree replace, and the tree is handed to a
 * TreeHelper afterwards. Build ends by showing every widget, so any hiding the dialog does must
 * come after it.
 */
namespace cubeget
{
    public partial class PackageListerDialog
    {
        private Gtk.VBox vbox5;
        private Gtk.HBox hbox1;
        private Gtk.Fixed fixed1;
        private Gtk.Image image727;
        private Gtk.VBox vbox2;
        private Gtk.Label lblMessage;
        private Gtk.Label lblSizeMessage;
        private Gtk.ScrolledWindow GtkScrolledWindow;
        private Gtk.TreeView treePackages;
        private Gtk.Button buttonCancel;
        private Gtk.Button buttonOk;

        protected virtual void Build()
        {
            Stetic.Gui.Initialize(this);
            this.Name = "cubeget.PackageListerDialog";
            this.Icon = Gdk.Pixbuf.LoadFromResource("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
            // CenterAlways keeps the dialog centred on the screen, also when its size changes.
            this.WindowPosition = Gtk.WindowPosition.CenterAlways;

            Gtk.VBox dialogVBox = this.VBox;
            dialogVBox.Name = "dialog1_VBox";
            dialogVBox.BorderWidth = 2;

            this.vbox5 = new Gtk.VBox();
            this.vbox5.Name = "vbox5";
            this.vbox5.Spacing = 6;

            this.hbox1 = new Gtk.HBox();
            this.hbox1.Name = "hbox1";
            this.hbox1.Spacing = 6;

            // The Fixed container reserves a 73 by 76 area and places the image at 13, 12 inside
            // it, so the icon keeps its spot whatever the length of the text beside it.
            this.fixed1 = new Gtk.Fixed();
            this.fixed1.WidthRequest = 73;
            this.fixed1.HeightRequest = 76;
            this.fixed1.Name = "fixed1";
            this.fixed1.HasWindow = false;

            this.image727 = new Gtk.Image();
            this.image727.Name = "image727";
            // A stock info icon is the default; the constructor swaps in its own icon for the
            // known type strings.
            this.image727.Pixbuf = Stetic.IconLoader.LoadIcon(this, "gtk-dialog-info", Gtk.IconSize.Dialog);
            this.fixed1.Add(this.image727);
            Gtk.Fixed.FixedChild imageChild = (Gtk.Fixed.FixedChild)this.fixed1[this.image727];
            imageChild.X = 13;
            imageChild.Y = 12;

            this.hbox1.Add(this.fixed1);
            Gtk.Box.BoxChild fixedChild = (Gtk.Box.BoxChild)this.hbox1[this.fixed1];
            fixedChild.Position = 0;
            fixedChild.Expand = false;
            fixedChild.Fill = false;

            this.vbox2 = new Gtk.VBox();
            this.vbox2.Name = "vbox2";
            this.vbox2.Spacing = 6;
            // The 18 pixel border pads both labels away from the icon and the list.
            this.vbox2.BorderWidth = 18;

            this.lblMessage = new Gtk.Label();
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Xalign = 0F;
            // Placeholder text; the constructor overwrites it with the caller's markup.
            this.lblMessage.LabelProp = Mono.Unix.Catalog.GetString("Message");
            this.lblMessage.Wrap = true;
            this.vbox2.Add(this.lblMessage);
            Gtk.Box.BoxChild messageChild = (Gtk.Box.BoxChild)this.vbox2[this.lblMessage];
            messageChild.Position = 0;
            messageChild.Expand = false;
            messageChild.Fill = false;

            this.lblSizeMessage = new Gtk.Label();
            this.lblSizeMessage.Name = "lblSizeMessage";
            this.lblSizeMessage.Xalign = 0F;
            // Also a placeholder; AddToTree sets the total size or clears it, and the error types
            // hide this label.
            this.lblSizeMessage.LabelProp = Mono.Unix.Catalog.GetString("Sub message");
            this.vbox2.Add(this.lblSizeMessage);
            Gtk.Box.BoxChild sizeMessageChild = (Gtk.Box.BoxChild)this.vbox2[this.lblSizeMessage];
            sizeMessageChild.Position = 1;
            sizeMessageChild.Expand = false;
            sizeMessageChild.Fill = false;

            this.hbox1.Add(this.vbox2);
            Gtk.Box.BoxChild vbox2Child = (Gtk.Box.BoxChild)this.hbox1[this.vbox2];
            vbox2Child.Position = 1;

            this.vbox5.Add(this.hbox1);
            Gtk.Box.BoxChild hbox1Child = (Gtk.Box.BoxChild)this.vbox5[this.hbox1];
            hbox1Child.Position = 0;
            hbox1Child.Expand = false;
            hbox1Child.Fill = false;

            this.GtkScrolledWindow = new Gtk.ScrolledWindow();
            this.GtkScrolledWindow.Name = "GtkScrolledWindow";
            this.GtkScrolledWindow.ShadowType = Gtk.ShadowType.In;

            this.treePackages = new Gtk.TreeView();
            this.treePackages.CanFocus = true;
            this.treePackages.Name = "treePackages";
            this.GtkScrolledWindow.Add(this.treePackages);

            // The scrolled window keeps default packing, so it is the part that grows when the
            // dialog is enlarged, and long package lists scroll inside it.
            this.vbox5.Add(this.GtkScrolledWindow);
            Gtk.Box.BoxChild scrolledChild = (Gtk.Box.BoxChild)this.vbox5[this.GtkScrolledWindow];
            scrolledChild.Position = 1;

            dialogVBox.Add(this.vbox5);
            Gtk.Box.BoxChild vbox5Child = (Gtk.Box.BoxChild)dialogVBox[this.vbox5];
            vbox5Child.Position = 0;

            Gtk.HButtonBox actionArea = this.ActionArea;
            actionArea.Name = "dialog1_ActionArea";
            actionArea.Spacing = 10;
            actionArea.BorderWidth = 5;
            actionArea.LayoutStyle = Gtk.ButtonBoxStyle.End;

            this.buttonCancel = new Gtk.Button();
            this.buttonCancel.CanDefault = true;
            this.buttonCancel.CanFocus = true;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseStock = true;
            this.buttonCancel.UseUnderline = true;
            this.buttonCancel.Label = "gtk-cancel";
            // Each button is tied to a response code, so Run returns Cancel or Ok depending on the
            // button pressed; some dialog types hide Cancel later.
            this.AddActionWidget(this.buttonCancel, Gtk.ResponseType.Cancel);
            Gtk.ButtonBox.ButtonBoxChild cancelChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea[this.buttonCancel];
            cancelChild.Expand = false;
            cancelChild.Fill = false;

            this.buttonOk = new Gtk.Button();
            this.buttonOk.CanDefault = true;
            this.buttonOk.CanFocus = true;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseStock = true;
            this.buttonOk.UseUnderline = true;
            this.buttonOk.Label = "gtk-ok";
            this.AddActionWidget(this.buttonOk, Gtk.ResponseType.Ok);
            Gtk.ButtonBox.ButtonBoxChild okChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea[this.buttonOk];
            // Position 1 puts OK after Cancel, at the far end of the end-aligned button row.
            okChild.Position = 1;
            okChild.Expand = false;
            okChild.Fill = false;

            if (this.Child != null)
            {
                this.Child.ShowAll();
            }
            // The default size of 387 by 372 gives the list room; unlike the PPA dialog, this one
            // is not made fixed-size.
            this.DefaultWidth = 387;
            this.DefaultHeight = 372;
            this.Show();
        }
    }
}
