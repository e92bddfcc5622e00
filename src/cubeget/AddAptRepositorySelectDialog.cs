/*
 * Shows a dialog that describes a fetched PPA and lets the user pick one of its supported series,
 * then builds the repository line for that series. The constructor runs Build first, wires the Add
 * button and icon, then fills the series combo from the fetcher passed in. If the fetcher lacks
 * series, address format or title, an error box is shown and the dialog destroys itself, leaving
 * Success false and ErrorMessage taken from the fetcher. Clicking Add stores the chosen series and
 * formatted address, sets Success and destroys the dialog. Callers then read CodeName,
 * AptDebAddress, Success and ErrorMessage.
 */
using System;
using System.Text;
using Cube;
using Mono.Unix;
using Gtk;
namespace cubeget {
	public class AddAptRepositorySelectDialog : Gtk.Dialog
	{
		private Cube.CubeProcess procMgr;
		private Gtk.VBox vboxAddApt;
		private Gtk.HBox hbox2;
		private Gtk.Image imgIcon;
		private Gtk.Label lblAddAptDesc;
		private Gtk.Label label4;
		private Gtk.HBox hbox3;
		private Gtk.ComboBox cboSeries;
		private Gtk.Button btnAddApt;
		private Gtk.Button buttonCancel;
		/// <summary>
		/// The constructor replaces this initial instance with the fetcher passed in.
		/// </summary>
		CubeAddAptRepositoryFetcher addApt = new CubeAddAptRepositoryFetcher();
		/// <summary>
		/// Set only when the fetched details are incomplete.
		/// </summary>
		private string strError = null;

		private string strDebAddress = null;

		private string codename = null;
		/// <summary>
		/// Becomes true only in the Add click handler, so Cancel or incomplete fetch data leave it
		/// false.
		/// </summary>
		private bool blnSuccess = false;

		public AddAptRepositorySelectDialog(Cube.CubeProcess procMgr, CubeAddAptRepositoryFetcher addApt)
		{
			// Build must run first because it creates cboSeries, btnAddApt and imgIcon, which the
			// following lines use.
			this.Build();
			this.addApt = addApt;
			this.procMgr = procMgr;
			btnAddApt.Clicked+=new EventHandler(HandleBtnAddAptClicked);
			imgIcon.Pixbuf = CubeResources.LoadIcon("big","ppa");
			// Can destroy the dialog while it is still being constructed, when the fetched details
			// are incomplete.
			InitializeFetchedRepository();
		}

		private void HandleBtnAddAptClicked(object sender, EventArgs e)
		{
			// Overwrites any codename matched during initialization with whatever the user finally
			// selected.
			codename = cboSeries.ActiveText;
			// The selected series fills the {0} slot of the fetched format, so choosing "precise"
			// puts that text where {0} stood.
			strDebAddress = String.Format(addApt.DebAddressFormat,cboSeries.ActiveText);
			blnSuccess = true;
			this.Destroy();
		}
		public void InitializeFetchedRepository(){
			string strDescription;
			// All three pieces are needed, since the description uses the title and format and the
			// combo needs at least one series.
			if(addApt.Series.Length > 0 && addApt.DebAddressFormat != null && addApt.Title!= null ){
				// The fetched PPA and title are escaped for Pango markup, so characters such as '<'
				// or '&' in them show as they are.
				strDescription = String.Format(Catalog.GetString("The PPA <b>{0}</b> is from the <b>{1}</b> "),GLib.Markup.EscapeText(addApt.PPA),GLib.Markup.EscapeText(addApt.Title));
				strDescription = strDescription + Catalog.GetString("with repository address of <b>")+addApt.DebAddressFormat + "</b>\n\n";
				foreach(string strSeries in addApt.Series){
					cboSeries.AppendText(strSeries);
				}
				// Selects the first series by default, so ActiveText has a value even when the
				// project series is not found.
				cboSeries.Active = 0;
				if(procMgr.Project.CodeName != null){
					// count tracks the combo index, which matches the position in Series because
					// the combo was filled in the same order; with Series {"lucid","precise"} and
					// project "precise", count reaches 1 and the combo selects the second entry.
					int count = 0;
					foreach(string strSeries in addApt.Series){
						if(procMgr.Project.CodeName == strSeries){
							codename=strSeries;
							cboSeries.Active = count;
							break;
						}
						count++;
					}
				}

				// codename is non-null here only if the project series matched one of the fetched
				// series.
				if(codename != null)
					strDescription = strDescription + String.Format(Catalog.GetString("Your project series is <b>{0}</b>. You can now add it in your repository list"),codename);
				else{
					if(procMgr.Project.CodeName != null)
						strDescription = strDescription + String.Format(Catalog.GetString("Your project series is <b>{0}</b>. It is not included in the supported series, please select one or cancel if you are not sure."),procMgr.Project.CodeName);
					else
						strDescription = strDescription + Catalog.GetString("Unable to detect project series. Please select one or cancel if you are not sure.");
				}
				lblAddAptDesc.Markup = strDescription;
			}else{
				// Kept so the caller can report why the dialog failed.
				strError = addApt.ErrorMessage;

			    // The message dialog is run until the user closes it, and the dialog destroys
			    // itself right after.
			    Gtk.MessageDialog warning = new Gtk.MessageDialog (this,
			                                                     Gtk.DialogFlags.Modal,
			                                                     Gtk.MessageType.Error,
			                                                     Gtk.ButtonsType.Ok,
			                                                     "Not all vital information from ppa were fetched.");
				warning.Title = Catalog.GetString ("Insufficient details fetched");
				warning.Run ();
				warning.Destroy ();
				// The dialog closes with Success still false.
				this.Destroy();

			}
		}
		public string CodeName{
			get{return codename;}
		}
		public string AptDebAddress{
			get{ return strDebAddress;}
		}
		public bool Success{
			get{return blnSuccess;}
		}
		public string ErrorMessage{
			get{return strError;}
		}

		/// <summary>
		/// Builds the widget tree: icon and description label, a bold heading, then the series
		/// combo next to the Add button, with Cancel in the action area.
		/// </summary>
		protected virtual void Build()
		{
			Stetic.Gui.Initialize(this);
			this.Name = "cubeget.AddAptRepositorySelectDialog";
			this.Title = Catalog.GetString("Cube Add Apt Repository : Select Series");
			this.Icon = Gdk.Pixbuf.LoadFromResource("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;

			Gtk.VBox dialogBox = this.VBox;
			dialogBox.Name = "dialog1_VBox";
			dialogBox.BorderWidth = 2;

			vboxAddApt = new Gtk.VBox();
			vboxAddApt.Name = "vboxAddApt";
			vboxAddApt.Spacing = 6;
			vboxAddApt.BorderWidth = 6;

			hbox2 = new Gtk.HBox();
			hbox2.Name = "hbox2";
			hbox2.Spacing = 6;

			imgIcon = new Gtk.Image();
			imgIcon.Name = "imgIcon";
			hbox2.Add(imgIcon);
			Gtk.Box.BoxChild iconChild = (Gtk.Box.BoxChild)hbox2[imgIcon];
			iconChild.Position = 0;
			iconChild.Expand = false;
			iconChild.Fill = false;

			lblAddAptDesc = new Gtk.Label();
			lblAddAptDesc.Name = "lblAddAptDesc";
			lblAddAptDesc.Xalign = 0F;
			// This sample text is replaced by the real description when the fetched details are
			// complete.
			lblAddAptDesc.LabelProp = Catalog.GetString("The PPA ppa:ubuntu/wine is from the Wine Adajsdjasldj\nwith an repository address from <b>deb asdkj sadhjashd main</b>\n\nYour project operating system series is <b>precise</b>. You can now add it to the repository.");
			lblAddAptDesc.UseMarkup = true;
			lblAddAptDesc.Wrap = true;
			hbox2.Add(lblAddAptDesc);
			Gtk.Box.BoxChild descChild = (Gtk.Box.BoxChild)hbox2[lblAddAptDesc];
			descChild.Position = 1;

			vboxAddApt.Add(hbox2);
			Gtk.Box.BoxChild hbox2Child = (Gtk.Box.BoxChild)vboxAddApt[hbox2];
			hbox2Child.Position = 0;
			hbox2Child.Expand = false;
			hbox2Child.Fill = false;

			label4 = new Gtk.Label();
			label4.Name = "label4";
			label4.LabelProp = Catalog.GetString("<b>Series Available</b>");
			label4.UseMarkup = true;
			vboxAddApt.Add(label4);
			Gtk.Box.BoxChild label4Child = (Gtk.Box.BoxChild)vboxAddApt[label4];
			label4Child.Position = 1;
			label4Child.Expand = false;
			label4Child.Fill = false;

			hbox3 = new Gtk.HBox();
			hbox3.Name = "hbox3";
			hbox3.Spacing = 6;

			// A text combo is needed so AppendText and ActiveText can be used for the series
			// names.
			cboSeries = Gtk.ComboBox.NewText();
			cboSeries.Name = "cboSeries";
			hbox3.Add(cboSeries);
			Gtk.Box.BoxChild seriesChild = (Gtk.Box.BoxChild)hbox3[cboSeries];
			seriesChild.Position = 0;

			btnAddApt = new Gtk.Button();
			btnAddApt.CanFocus = true;
			btnAddApt.Name = "btnAddApt";
			btnAddApt.UseUnderline = true;
			Gtk.Alignment addAlignment = new Gtk.Alignment(0.5F, 0.5F, 0F, 0F);
			Gtk.HBox addBox = new Gtk.HBox();
			addBox.Spacing = 2;
			Gtk.Image addImage = new Gtk.Image();
			addImage.Pixbuf = Stetic.IconLoader.LoadIcon(this, "add", Gtk.IconSize.Menu);
			addBox.Add(addImage);
			Gtk.Label addLabel = new Gtk.Label();
			addLabel.LabelProp = Catalog.GetString("Add Apt Repository");
			addLabel.UseUnderline = true;
			addBox.Add(addLabel);
			addAlignment.Add(addBox);
			btnAddApt.Add(addAlignment);
			hbox3.Add(btnAddApt);
			Gtk.Box.BoxChild addChild = (Gtk.Box.BoxChild)hbox3[btnAddApt];
			addChild.Position = 1;
			addChild.Expand = false;
			addChild.Fill = false;

			vboxAddApt.Add(hbox3);
			Gtk.Box.BoxChild hbox3Child = (Gtk.Box.BoxChild)vboxAddApt[hbox3];
			hbox3Child.Position = 2;
			hbox3Child.Expand = false;
			hbox3Child.Fill = false;

			dialogBox.Add(vboxAddApt);
			Gtk.Box.BoxChild mainChild = (Gtk.Box.BoxChild)dialogBox[vboxAddApt];
			mainChild.Position = 0;

			Gtk.HButtonBox actionArea = this.ActionArea;
			actionArea.Name = "dialog1_ActionArea";
			actionArea.Spacing = 10;
			actionArea.BorderWidth = 5;
			actionArea.LayoutStyle = Gtk.ButtonBoxStyle.End;

			buttonCancel = new Gtk.Button();
			buttonCancel.CanDefault = true;
			buttonCancel.CanFocus = true;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseStock = true;
			buttonCancel.UseUnderline = true;
			buttonCancel.Label = "gtk-cancel";
			// Cancel only emits a response; no handler here sets any result fields.
			this.AddActionWidget(buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild cancelChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea[buttonCancel];
			cancelChild.Expand = false;
			cancelChild.Fill = false;

			if (this.Child != null) {
				this.Child.ShowAll();
			}
			this.DefaultWidth = 475;
			this.DefaultHeight = 230;
			// The dialog is shown before InitializeFetchedRepository fills the label and combo.
			this.Show();
		}
	}
}
