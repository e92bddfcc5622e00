/*
 * Builds the project-selection window's widget tree in code. The window holds vbox1. Its top row,
 * hbox1, pairs the logo with vbox2, which stacks a "Create Project" frame over an "Open existing
 * projects" frame, and its bottom holds the progress bar. Inside each frame, a Fixed container
 * places widgets at absolute pixel positions. Build creates every field below, so the constructor
 * calls it before touching any of them. Both frames are left insensitive and the progress bar
 * hidden, for Initialize and CreateProj_Clicked to change.
 */
namespace cubeget {
	public partial class CubeProjectSelect {
		/// <summary>
		/// Each widget is assigned only in Build and is null before it runs.
		/// </summary>
		private global::Gtk.VBox vbox1;
		private global::Gtk.HBox hbox1;
		private global::Gtk.Image imgLogo;
		private global::Gtk.VBox vbox2;
		private global::Gtk.Frame grpCreate;
		private global::Gtk.Alignment GtkAlignment;
		private global::Gtk.Fixed fixed3;
		private global::Gtk.Label label3;
		private global::Gtk.Entry entProjName;
		private global::Gtk.Button btnCreateProj;
		private global::Gtk.Label GtkLabel1;
		private global::Gtk.Frame grpOpenExist;
		private global::Gtk.Alignment GtkAlignment1;
		private global::Gtk.Fixed fixed5;
		private global::Gtk.ComboBox cboProjects;
		private global::Gtk.Button btnOpenProj;
		private global::Gtk.Label label5;
		private global::Gtk.Label label6;
		private global::Gtk.Label label7;
		private global::Gtk.Label lblOS;
		private global::Gtk.Label lblArch;
		private global::Gtk.Label lblDateCreated;
		private global::Gtk.Label GtkLabel3;
		private global::Gtk.ProgressBar prgProgress;
		
		protected virtual void Build() {
			global::Stetic.Gui.Initialize(this);
			// Widget cubeget.CubeProjectSelect
			this.HeightRequest = 280;
			this.Name = "cubeget.CubeProjectSelect";
			this.Title = global::Mono.Unix.Catalog.GetString("Cube Startup - Create or choose a project to be managed");
			// The name is that of a resource embedded in the assembly, so it must match the
			// manifest resource name exactly.
			this.Icon = global::Gdk.Pixbuf.LoadFromResource("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			// The dialog hint, centering and modality below open the window as a centered dialog
			// that takes input ahead of the application's other windows.
			this.TypeHint = global::Gdk.WindowTypeHint.Dialog;
			this.WindowPosition = global::Gtk.WindowPosition.Center;
			this.Modal = true;
			// Container child cubeget.CubeProjectSelect.Gtk.Container+ContainerChild
			this.vbox1 = new global::Gtk.VBox();
			this.vbox1.HeightRequest = 0;
			this.vbox1.Name = "vbox1";
			this.vbox1.Spacing = 6;
			// Container child vbox1.Gtk.Box+BoxChild
			this.hbox1 = new global::Gtk.HBox();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;
			this.hbox1.BorderWidth = ((uint)(3));
			// Container child hbox1.Gtk.Box+BoxChild
			this.imgLogo = new global::Gtk.Image();
			this.imgLogo.Name = "imgLogo";
			this.hbox1.Add(this.imgLogo);
			// Indexing a box by a child returns that child's packing properties; Fill false keeps
			// the logo at its natural size inside its slot.
			global::Gtk.Box.BoxChild logoChild = ((global::Gtk.Box.BoxChild)(this.hbox1[this.imgLogo]));
			logoChild.Position = 0;
			logoChild.Fill = false;
			// Container child hbox1.Gtk.Box+BoxChild
			this.vbox2 = new global::Gtk.VBox();
			this.vbox2.Name = "vbox2";
			this.vbox2.Spacing = 6;
			this.vbox2.BorderWidth = ((uint)(3));
			// Container child vbox2.Gtk.Box+BoxChild
			this.grpCreate = new global::Gtk.Frame();
			this.grpCreate.TooltipMarkup = "Project holds all vital information from your computer that will be used in knowing your computer type, installed applications, and more. This will uniquely identifies your computer.";
			this.grpCreate.WidthRequest = 330;
			this.grpCreate.HeightRequest = 108;
			// Starts insensitive; Initialize enables it only on a Linux system when the computer
			// name isn't "root".
			this.grpCreate.Sensitive = false;
			this.grpCreate.Name = "grpCreate";
			this.grpCreate.ShadowType = global::Gtk.ShadowType.EtchedOut;
			// Container child grpCreate.Gtk.Container+ContainerChild
			this.GtkAlignment = new global::Gtk.Alignment(0F, 0F, 1F, 1F);
			this.GtkAlignment.Name = "GtkAlignment";
			this.GtkAlignment.LeftPadding = ((uint)(12));
			// Container child GtkAlignment.Gtk.Container+ContainerChild
			this.fixed3 = new global::Gtk.Fixed();
			this.fixed3.Name = "fixed3";
			// With no window of its own, the Fixed draws onto its parent's window.
			this.fixed3.HasWindow = false;
			// Container child fixed3.Gtk.Fixed+FixedChild
			this.label3 = new global::Gtk.Label();
			this.label3.Name = "label3";
			this.label3.LabelProp = global::Mono.Unix.Catalog.GetString("Project Name");
			this.fixed3.Add(this.label3);
			global::Gtk.Fixed.FixedChild label3Child = ((global::Gtk.Fixed.FixedChild)(this.fixed3[this.label3]));
			// Fixed positions are absolute pixels from the container's top-left corner and don't
			// move when fonts or translated text change size.
			label3Child.X = 8;
			label3Child.Y = 26;
			// Container child fixed3.Gtk.Fixed+FixedChild
			this.entProjName = new global::Gtk.Entry();
			this.entProjName.WidthRequest = 172;
			this.entProjName.CanFocus = true;
			this.entProjName.Name = "entProjName";
			this.entProjName.IsEditable = true;
			// The invisible character shows only when the entry's Visibility is off; as built, the
			// name is shown as typed.
			this.entProjName.InvisibleChar = '•';
			this.fixed3.Add(this.entProjName);
			global::Gtk.Fixed.FixedChild projNameChild = ((global::Gtk.Fixed.FixedChild)(this.fixed3[this.entProjName]));
			projNameChild.X = 122;
			projNameChild.Y = 25;
			// Container child fixed3.Gtk.Fixed+FixedChild
			this.btnCreateProj = new global::Gtk.Button();
			this.btnCreateProj.CanFocus = true;
			this.btnCreateProj.Name = "btnCreateProj";
			// UseUnderline makes an underscore in the label text mark a mnemonic key.
			this.btnCreateProj.UseUnderline = true;
			this.btnCreateProj.Label = global::Mono.Unix.Catalog.GetString("Create");
			this.fixed3.Add(this.btnCreateProj);
			global::Gtk.Fixed.FixedChild createChild = ((global::Gtk.Fixed.FixedChild)(this.fixed3[this.btnCreateProj]));
			createChild.X = 237;
			createChild.Y = 57;
			this.GtkAlignment.Add(this.fixed3);
			this.grpCreate.Add(this.GtkAlignment);
			this.GtkLabel1 = new global::Gtk.Label();
			this.GtkLabel1.Name = "GtkLabel1";
			this.GtkLabel1.LabelProp = global::Mono.Unix.Catalog.GetString("<b>Create Project</b>");
			// UseMarkup makes the label parse the <b> tags as bold rather than show them.
			this.GtkLabel1.UseMarkup = true;
			// Setting LabelWidget puts this bold label in the frame's title position.
			this.grpCreate.LabelWidget = this.GtkLabel1;
			this.vbox2.Add(this.grpCreate);
			global::Gtk.Box.BoxChild grpCreateChild = ((global::Gtk.Box.BoxChild)(this.vbox2[this.grpCreate]));
			grpCreateChild.Position = 0;
			// Container child vbox2.Gtk.Box+BoxChild
			this.grpOpenExist = new global::Gtk.Frame();
			this.grpOpenExist.TooltipMarkup = "These are the projects available in the cube. To add a specific project, paste it at the projects directory of cube.";
			this.grpOpenExist.WidthRequest = 330;
			this.grpOpenExist.HeightRequest = 180;
			// Starts insensitive; Initialize enables it only when at least one project is loaded.
			this.grpOpenExist.Sensitive = false;
			this.grpOpenExist.Name = "grpOpenExist";
			this.grpOpenExist.ShadowType = global::Gtk.ShadowType.EtchedOut;
			// Container child grpOpenExist.Gtk.Container+ContainerChild
			this.GtkAlignment1 = new global::Gtk.Alignment(0F, 0F, 1F, 1F);
			this.GtkAlignment1.Name = "GtkAlignment1";
			this.GtkAlignment1.LeftPadding = ((uint)(12));
			// Container child GtkAlignment1.Gtk.Container+ContainerChild
			this.fixed5 = new global::Gtk.Fixed();
			this.fixed5.Name = "fixed5";
			this.fixed5.HasWindow = false;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.cboProjects = global::Gtk.ComboBox.NewText();
			this.cboProjects.WidthRequest = 280;
			this.cboProjects.Name = "cboProjects";
			this.fixed5.Add(this.cboProjects);
			global::Gtk.Fixed.FixedChild projectsChild = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.cboProjects]));
			projectsChild.X = 11;
			projectsChild.Y = 18;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.btnOpenProj = new global::Gtk.Button();
			this.btnOpenProj.CanFocus = true;
			this.btnOpenProj.Name = "btnOpenProj";
			this.btnOpenProj.UseUnderline = true;
			this.btnOpenProj.Label = global::Mono.Unix.Catalog.GetString("Open");
			this.fixed5.Add(this.btnOpenProj);
			global::Gtk.Fixed.FixedChild openChild = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.btnOpenProj]));
			// At y 121 the Open button sits below the three detail rows, which start at y 60.
			openChild.X = 243;
			openChild.Y = 121;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.label5 = new global::Gtk.Label();
			this.label5.Name = "label5";
			this.label5.LabelProp = global::Mono.Unix.Catalog.GetString("Operating System");
			this.fixed5.Add(this.label5);
			global::Gtk.Fixed.FixedChild label5Child = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.label5]));
			label5Child.X = 5;
			label5Child.Y = 60;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.label6 = new global::Gtk.Label();
			this.label6.Name = "label6";
			this.label6.LabelProp = global::Mono.Unix.Catalog.GetString("Architecture");
			this.fixed5.Add(this.label6);
			global::Gtk.Fixed.FixedChild label6Child = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.label6]));
			label6Child.X = 6;
			label6Child.Y = 84;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.label7 = new global::Gtk.Label();
			this.label7.Name = "label7";
			this.label7.LabelProp = global::Mono.Unix.Catalog.GetString("Date Created");
			this.fixed5.Add(this.label7);
			global::Gtk.Fixed.FixedChild label7Child = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.label7]));
			label7Child.X = 7;
			label7Child.Y = 106;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.lblOS = new global::Gtk.Label();
			this.lblOS.Name = "lblOS";
			// "n/a" stays until ProjItem_Changed writes the selected project's details.
			this.lblOS.LabelProp = global::Mono.Unix.Catalog.GetString("n/a");
			// Selectable lets the user select and copy the value. SingleLineMode and MaxWidthChars
			// of 20 keep it on one line and cap its requested width.
			this.lblOS.Selectable = true;
			this.lblOS.MaxWidthChars = 20;
			this.lblOS.SingleLineMode = true;
			this.fixed5.Add(this.lblOS);
			global::Gtk.Fixed.FixedChild osChild = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.lblOS]));
			osChild.X = 141;
			osChild.Y = 60;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.lblArch = new global::Gtk.Label();
			this.lblArch.Name = "lblArch";
			this.lblArch.LabelProp = global::Mono.Unix.Catalog.GetString("n/a");
			this.lblArch.Selectable = true;
			this.lblArch.MaxWidthChars = 20;
			this.lblArch.SingleLineMode = true;
			this.fixed5.Add(this.lblArch);
			global::Gtk.Fixed.FixedChild archChild = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.lblArch]));
			archChild.X = 141;
			archChild.Y = 82;
			// Container child fixed5.Gtk.Fixed+FixedChild
			this.lblDateCreated = new global::Gtk.Label();
			this.lblDateCreated.Name = "lblDateCreated";
			this.lblDateCreated.LabelProp = global::Mono.Unix.Catalog.GetString("n/a");
			this.lblDateCreated.Selectable = true;
			this.lblDateCreated.MaxWidthChars = 20;
			this.lblDateCreated.SingleLineMode = true;
			this.fixed5.Add(this.lblDateCreated);
			global::Gtk.Fixed.FixedChild dateCreatedChild = ((global::Gtk.Fixed.FixedChild)(this.fixed5[this.lblDateCreated]));
			dateCreatedChild.X = 142;
			dateCreatedChild.Y = 104;
			this.GtkAlignment1.Add(this.fixed5);
			this.grpOpenExist.Add(this.GtkAlignment1);
			this.GtkLabel3 = new global::Gtk.Label();
			this.GtkLabel3.Name = "GtkLabel3";
			this.GtkLabel3.LabelProp = global::Mono.Unix.Catalog.GetString("<b>Open existing projects</b>");
			this.GtkLabel3.UseMarkup = true;
			this.grpOpenExist.LabelWidget = this.GtkLabel3;
			this.vbox2.Add(this.grpOpenExist);
			global::Gtk.Box.BoxChild grpOpenExistChild = ((global::Gtk.Box.BoxChild)(this.vbox2[this.grpOpenExist]));
			// Position 1 puts this frame below the create frame.
			grpOpenExistChild.Position = 1;
			this.hbox1.Add(this.vbox2);
			global::Gtk.Box.BoxChild vbox2Child = ((global::Gtk.Box.BoxChild)(this.hbox1[this.vbox2]));
			vbox2Child.Position = 1;
			// Neither Expand nor Fill, so vbox2 keeps its natural width and extra window width
			// isn't given to it.
			vbox2Child.Expand = false;
			vbox2Child.Fill = false;
			this.vbox1.Add(this.hbox1);
			global::Gtk.Box.BoxChild hbox1Child = ((global::Gtk.Box.BoxChild)(this.vbox1[this.hbox1]));
			hbox1Child.Position = 0;
			// Expand false keeps extra window height out of the top row.
			hbox1Child.Expand = false;
			// Container child vbox1.Gtk.Box+BoxChild
			this.prgProgress = new global::Gtk.ProgressBar();
			this.prgProgress.HeightRequest = 29;
			this.prgProgress.Name = "prgProgress";
			this.vbox1.Add(this.prgProgress);
			global::Gtk.Box.BoxChild progressChild = ((global::Gtk.Box.BoxChild)(this.vbox1[this.prgProgress]));
			// Packed from the End, the bar sits at the bottom of vbox1 whatever the top row's
			// height.
			progressChild.PackType = global::Gtk.PackType.End;
			progressChild.Position = 1;
			progressChild.Expand = false;
			progressChild.Fill = false;
			this.Add(this.vbox1);
			// ShowAll makes every widget visible, the progress bar included, so the bar is hidden
			// again below. CreateProj_Clicked shows it when creation starts.
			if ((this.Child != null)) {
				this.Child.ShowAll();
			}
			// The window opens at 557 by 344; the HeightRequest of 280 set earlier is its minimum
			// height.
			this.DefaultWidth = 557;
			this.DefaultHeight = 344;
			this.prgProgress.Hide();
			// Show runs inside Build, so the window is shown before the constructor sets the logo,
			// wires its handlers and loads the projects.
			this.Show();
		}
	}
}
