/*
 * Shows a four-page settings dialog for the package installer and its extra arguments, the
 * downloader with its arguments, proxy and connection count, the interface theme, and reverse
 * dependency checking. The constructor first builds and shows the widget tree, then hooks the OK
 * button, then fills the widgets from the stored "config" configuration. Clicking OK opens or
 * creates that configuration, copies the widget states back as strings under the keys the loader
 * reads, and saves it. Keys with no stored value leave the defaults set during building in place,
 * and Cancel has no handler that writes.
 */
namespace cubeget {
    using System;
    using System.Collections.Generic;
    using Gtk;
    using Cube;
    using System.IO;
    
    
    /// <summary>
    /// Widget fields are created only in Build; every other member reads them, so they are null
    /// until Build has run.
    /// </summary>
    public class PreferencesDialog : Gtk.Dialog {
        
        /// <summary>
        /// Theme directory names in the same order as the combo entries, so an index into this list
        /// is also an index into cboGTKTheme; filled by LoadCurrentConfiguration.
        /// </summary>
        private List<string> lstThemes;
        
        /// <summary>
        /// Containers, labels and input widgets of the four notebook pages and the action area;
        /// outside Build only the radio buttons, entries, spin button, check box, combo and OK
        /// button are used.
        /// </summary>
        private Gtk.Notebook notebook1;
        private Gtk.VBox vbox7;
        private Gtk.VBox vbox11;
        private Gtk.RadioButton radAPT;
        private Gtk.Frame frame4;
        private Gtk.Alignment GtkAlignment5;
        private Gtk.VBox vbox12;
        private Gtk.HBox hbox8;
        private Gtk.Label label13;
        private Gtk.Entry entAPTGETParams;
        private Gtk.VBox vbox9;
        private Gtk.RadioButton radDPKG;
        private Gtk.Frame frame3;
        private Gtk.Alignment GtkAlignment4;
        private Gtk.VBox vbox10;
        private Gtk.HBox hbox4;
        private Gtk.Label label7;
        private Gtk.Entry entDPKGParams;
        private Gtk.Label label9;
        private Gtk.Label label4;
        private Gtk.VBox vbox2;
        private Gtk.VBox vbox3;
        private Gtk.RadioButton radAria;
        private Gtk.Frame frame1;
        private Gtk.Alignment GtkAlignment2;
        private Gtk.VBox vbox5;
        private Gtk.HBox hbox2;
        private Gtk.Label label3;
        private Gtk.Entry entAriaParams;
        private Gtk.HBox hbox3;
        private Gtk.Label label5;
        private Gtk.Entry entAriaHTTP;
        private Gtk.Label label15;
        private Gtk.VBox vbox4;
        private Gtk.RadioButton radAxel;
        private Gtk.Frame frame2;
        private Gtk.Alignment GtkAlignment3;
        private Gtk.VBox vbox6;
        private Gtk.HBox hbox5;
        private Gtk.Label label6;
        private Gtk.Entry entAxelParams;
        private Gtk.HBox hbox7;
        private Gtk.Label label8;
        private Gtk.SpinButton spinAxelMaxCon;
        private Gtk.Label label1;
        private Gtk.VBox vbox8;
        private Gtk.HBox hbox6;
        private Gtk.Label label11;
        private Gtk.ComboBox cboGTKTheme;
        private Gtk.Label label12;
        private Gtk.Label label10;
        private Gtk.VBox vbox13;
        private Gtk.VBox vbox14;
        private Gtk.CheckButton chkReverseDep;
        private Gtk.HBox hbox1;
        private Gtk.Label label14;
        private Gtk.Label label2;
        private Gtk.Button buttonCancel;
        private Gtk.Button buttonOk;
        
        public PreferencesDialog() {
            // Build must come first: it creates every widget field, and both the event hookup and
            // LoadCurrentConfiguration dereference them.
            this.Build();
			// Only OK gets a Clicked handler; Cancel is registered in Build as a response button
			// and nothing attached here writes when it is pressed.
			buttonOk.Clicked += new EventHandler(HandleClicked);
			// Runs after Build has already shown the window, so the stored values replace the
			// built-in defaults on a dialog that is already visible.
			LoadCurrentConfiguration();
        }
		
		/// <summary>
		/// Pushes stored settings into the widgets. The theme list and selection are set before the
		/// configuration is opened, so they are filled even when opening fails; the early return on
		/// failure leaves every other widget at its Build default (apt-get, Aria2, 4 connections,
		/// reverse check off, empty entries).
		/// </summary>
		public void LoadCurrentConfiguration()
		{
			// Read through a separate static manager that takes the configuration name directly,
			// independently of the manager opened below.
			string theme = CubeSConfigurationManager.GetValue("config", "gtk-theme");
			// Directory.GetDirectories returns full paths of the immediate subdirectories; the
			// loop below cuts each down to its last component.
			lstThemes = new List<string>(Directory.GetDirectories(new CubeConfiguration().ThemesDirectory));
			for (int i = 0; i < lstThemes.Count; i++) 
			{
				// DirectoryInfo.Name gives the final path segment, so a path ending in
				// /themes/Dark becomes Dark; overwriting the list entry lets IndexOf below compare
				// bare names with the stored theme.
				lstThemes[i] = new DirectoryInfo(lstThemes[i]).Name;
				// Inserting at i keeps combo positions equal to list positions; entries are added,
				// not replaced, so this expects the empty combo that Build leaves.
				cboGTKTheme.InsertText(i, lstThemes[i]);
			}
			
			// IndexOf is an exact, case-sensitive match and gives -1 for a null theme or a name
			// with no matching directory; either way the first listed theme is selected instead.
			// With themes [A, B, C] and stored "B", idx is 1 and the second entry is shown.
			int idx = lstThemes.IndexOf(theme);
			if (idx != -1)
				cboGTKTheme.Active = idx;
			else
				cboGTKTheme.Active = 0;
			
			// OpenConfiguration reports failure by returning false, and on false the rest of this
			// method is skipped.
			CubeConfigurationManager manager = new CubeConfigurationManager(new CubeConfiguration().ConfigurationDirectory);
			if (!manager.OpenConfiguration("config")) return;
			// All keys are read up front; each null result below leaves the matching widget as
			// Build set it.
			string strInstaller = manager.GetValue("default-installer");
			string strDpkgParameters = manager.GetValue("dpkg-parameters");
			string strAptGetParameters = manager.GetValue("apt-get-parameters");
			string strDownloader = manager.GetValue("default-downloader");
			string strAriaParameters = manager.GetValue("aria-parameters");
			string strAriaHTTP = manager.GetValue("aria-http");
			string strAxelParameters = manager.GetValue("axel-parameters");
			string strAxelConnections = manager.GetValue("axel-connections");
			string strDepCheck = manager.GetValue("enable-reverse-dependency-check");
			
			if (strInstaller != null)
			{
				// Only the exact string dpkg selects DPKG; any other non-null value selects
				// apt-get. Activating one radio clears the other because Build put them in one
				// group.
				if (strInstaller == "dpkg")
					radDPKG.Active = true;
				else
					radAPT.Active = true;
			}
			
			if (strDpkgParameters != null)
				entDPKGParams.Text = strDpkgParameters;
			
			if (strAptGetParameters != null)
				entAPTGETParams.Text = strAptGetParameters;
			
			if (strDownloader != null)
			{
				// The fallback is the reverse of the installer case: only aria selects Aria2, and
				// any other non-null value, such as axel or a misspelling, selects Axel.
				if (strDownloader == "aria")
					radAria.Active = true;
				else
					radAxel.Active = true;
			}
			
			if (strAriaParameters != null)
				entAriaParams.Text = strAriaParameters;
			
			if (strAriaHTTP != null)
				entAriaHTTP.Text = strAriaHTTP;
			
			if (strAxelParameters != null)
				entAxelParams.Text = strAxelParameters;
			
			// double.Parse uses the current culture and throws FormatException on a non-numeric
			// value, which ends loading early, before the reverse-dependency box is set, and
			// propagates out of the constructor. The spin button's adjustment keeps the value
			// within 4 to 100, so a stored 2 shows as 4.
			if (strAxelConnections != null)
				spinAxelMaxCon.Value = double.Parse(strAxelConnections);
			
			if (strDepCheck != null)
			{
				// Only the exact string true checks the box; any other non-null value unchecks it,
				// matching the true/false pair HandleClicked writes.
				if (strDepCheck == "true")
					chkReverseDep.Active = true;
				else
					chkReverseDep.Active = false;
			}
		}
		
		/// <summary>
		/// Writes the widget states into the configuration. The configuration is created only when
		/// the first open fails and is then opened again; if that second open also fails the
		/// handler returns without writing anything. Values go in under the keys
		/// LoadCurrentConfiguration reads, and nothing is stored until Save at the end.
		/// </summary>
		void HandleClicked (object sender, EventArgs e)
		{
			CubeConfiguration config = new CubeConfiguration();
			CubeConfigurationManager manager = new CubeConfigurationManager(config.ConfigurationDirectory);
			if (!manager.OpenConfiguration("config")) manager.CreateConfiguration("config");
			if (!manager.OpenConfiguration("config")) return;
			
			// The two radios share a group; the else-if writes nothing if neither is active,
			// keeping whatever value was stored before.
			if (radAPT.Active)
				manager.AddValue("default-installer", "apt-get", true);
			else if (radDPKG.Active)
				manager.AddValue("default-installer", "dpkg", true);
			
			// Empty entries are skipped rather than written, so clearing a field does not remove
			// an earlier stored value and the next load shows the old text again.
			if (entDPKGParams.Text.Length > 0)
				manager.AddValue("dpkg-parameters", entDPKGParams.Text, true);
			if (entAPTGETParams.Text.Length > 0)
				manager.AddValue("apt-get-parameters", entAPTGETParams.Text, true);
			
			if (radAria.Active)
				manager.AddValue("default-downloader", "aria", true);
			else if (radAxel.Active)
				manager.AddValue("default-downloader", "axel", true);
			
			// Same rule for the downloader fields: a blank parameter or proxy field keeps whatever
			// was stored before.
			if (entAriaParams.Text.Length > 0)
				manager.AddValue("aria-parameters", entAriaParams.Text, true);
			if (entAriaHTTP.Text.Length > 0)
				manager.AddValue("aria-http", entAriaHTTP.Text, true);
			if (entAxelParams.Text.Length > 0)
				manager.AddValue("axel-parameters", entAxelParams.Text, true);
			// Written on every successful OK as the literal true or false, so once saved the
			// loader never falls back to the unchecked default.
			if (chkReverseDep.Active)
				manager.AddValue("enable-reverse-dependency-check", "true", true);
			else
				manager.AddValue("enable-reverse-dependency-check", "false", true);
			
			// Written on every successful OK; a whole value such as 8 becomes "8", which
			// double.Parse in the loader reads back as 8.
			manager.AddValue("axel-connections", spinAxelMaxCon.Value.ToString(), true);
			
			// ActiveText is the shown theme name, the same bare directory name the loader matches
			// with IndexOf; it is written through this instance manager while the loader reads it
			// through the static one.
			manager.AddValue("gtk-theme", cboGTKTheme.ActiveText, true);
			
			// Nothing above reaches storage until this call; the handler does not hide or destroy
			// the dialog itself.
			manager.Save();
		}
		
		/// <summary>
		/// Creates every widget, packs them into four notebook pages and the action area, and shows
		/// the dialog; it must run before any other member touches a widget field. The child
		/// properties set after each Add fix the position in the box and whether the child takes
		/// extra space (Expand) and fills it (Fill).
		/// </summary>
		protected virtual void Build()
		{
			// Stetic initialization runs before any widget is created.
			Stetic.Gui.Initialize(this);
			this.Name = "cubeget.PreferencesDialog";
			this.Title = Mono.Unix.Catalog.GetString("Cube Preferences");
			// The icon is looked up by this exact name among the resources embedded in the
			// assembly.
			this.Icon = Gdk.Pixbuf.LoadFromResource("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.Center;
			
			Gtk.VBox dialogVBox = this.VBox;
			dialogVBox.Name = "dialog1_VBox";
			dialogVBox.BorderWidth = 2;
			
			notebook1 = new Gtk.Notebook();
			notebook1.CanFocus = true;
			notebook1.Name = "notebook1";
			notebook1.CurrentPage = 1;
			
			// Installer page
			vbox7 = new Gtk.VBox();
			vbox7.Name = "vbox7";
			vbox7.Spacing = 6;
			
			vbox11 = new Gtk.VBox();
			vbox11.Name = "vbox11";
			vbox11.Spacing = 6;
			vbox11.BorderWidth = 15;
			
			radAPT = new Gtk.RadioButton(Mono.Unix.Catalog.GetString("Use Apt-Get"));
			radAPT.CanFocus = true;
			radAPT.Name = "radAPT";
			// apt-get is the installer shown when no stored value overrides it.
			radAPT.Active = true;
			radAPT.DrawIndicator = true;
			radAPT.UseUnderline = true;
			// An SList built from IntPtr.Zero is an empty group, so radAPT starts a new group;
			// radDPKG joins it below, which makes the two mutually exclusive.
			radAPT.Group = new GLib.SList(IntPtr.Zero);
			vbox11.Add(radAPT);
			Gtk.Box.BoxChild radAPTChild = (Gtk.Box.BoxChild)vbox11[radAPT];
			radAPTChild.Position = 0;
			radAPTChild.Expand = false;
			radAPTChild.Fill = false;
			
			frame4 = new Gtk.Frame();
			frame4.Name = "frame4";
			frame4.ShadowType = Gtk.ShadowType.None;
			
			GtkAlignment5 = new Gtk.Alignment(0f, 0f, 1f, 1f);
			GtkAlignment5.Name = "GtkAlignment5";
			GtkAlignment5.LeftPadding = 12;
			
			vbox12 = new Gtk.VBox();
			vbox12.Name = "vbox12";
			vbox12.Spacing = 6;
			
			hbox8 = new Gtk.HBox();
			hbox8.Name = "hbox8";
			hbox8.Spacing = 6;
			
			label13 = new Gtk.Label();
			label13.WidthRequest = 160;
			label13.Name = "label13";
			label13.Xalign = 0f;
			label13.LabelProp = Mono.Unix.Catalog.GetString("Extra Parameters");
			hbox8.Add(label13);
			Gtk.Box.BoxChild label13Child = (Gtk.Box.BoxChild)hbox8[label13];
			label13Child.Position = 0;
			label13Child.Expand = false;
			label13Child.Fill = false;
			
			entAPTGETParams = new Gtk.Entry();
			entAPTGETParams.CanFocus = true;
			entAPTGETParams.Name = "entAPTGETParams";
			entAPTGETParams.IsEditable = true;
			entAPTGETParams.InvisibleChar = '●';
			hbox8.Add(entAPTGETParams);
			Gtk.Box.BoxChild entAPTGETParamsChild = (Gtk.Box.BoxChild)hbox8[entAPTGETParams];
			entAPTGETParamsChild.Position = 1;
			
			vbox12.Add(hbox8);
			Gtk.Box.BoxChild hbox8Child = (Gtk.Box.BoxChild)vbox12[hbox8];
			hbox8Child.Position = 0;
			hbox8Child.Expand = false;
			hbox8Child.Fill = false;
			
			GtkAlignment5.Add(vbox12);
			frame4.Add(GtkAlignment5);
			vbox11.Add(frame4);
			Gtk.Box.BoxChild frame4Child = (Gtk.Box.BoxChild)vbox11[frame4];
			frame4Child.Position = 1;
			
			vbox7.Add(vbox11);
			Gtk.Box.BoxChild vbox11Child = (Gtk.Box.BoxChild)vbox7[vbox11];
			vbox11Child.Position = 0;
			vbox11Child.Expand = false;
			vbox11Child.Fill = false;
			
			vbox9 = new Gtk.VBox();
			vbox9.Name = "vbox9";
			vbox9.Spacing = 6;
			vbox9.BorderWidth = 15;
			
			radDPKG = new Gtk.RadioButton(Mono.Unix.Catalog.GetString("Use DPKG"));
			radDPKG.CanFocus = true;
			radDPKG.Name = "radDPKG";
			radDPKG.DrawIndicator = true;
			radDPKG.UseUnderline = true;
			// Joining radAPT's group is what lets the loader select DPKG by activating it and the
			// OK handler test one radio then the other.
			radDPKG.Group = radAPT.Group;
			vbox9.Add(radDPKG);
			Gtk.Box.BoxChild radDPKGChild = (Gtk.Box.BoxChild)vbox9[radDPKG];
			radDPKGChild.Position = 0;
			radDPKGChild.Expand = false;
			radDPKGChild.Fill = false;
			
			frame3 = new Gtk.Frame();
			frame3.Name = "frame3";
			frame3.ShadowType = Gtk.ShadowType.None;
			
			GtkAlignment4 = new Gtk.Alignment(0f, 0f, 1f, 1f);
			GtkAlignment4.Name = "GtkAlignment4";
			GtkAlignment4.LeftPadding = 12;
			
			vbox10 = new Gtk.VBox();
			vbox10.Name = "vbox10";
			vbox10.Spacing = 6;
			
			hbox4 = new Gtk.HBox();
			hbox4.Name = "hbox4";
			hbox4.Spacing = 6;
			
			label7 = new Gtk.Label();
			label7.WidthRequest = 160;
			label7.Name = "label7";
			label7.Xalign = 0f;
			label7.LabelProp = Mono.Unix.Catalog.GetString("Extra Parameters");
			hbox4.Add(label7);
			Gtk.Box.BoxChild label7Child = (Gtk.Box.BoxChild)hbox4[label7];
			label7Child.Position = 0;
			label7Child.Expand = false;
			label7Child.Fill = false;
			
			entDPKGParams = new Gtk.Entry();
			entDPKGParams.CanFocus = true;
			entDPKGParams.Name = "entDPKGParams";
			entDPKGParams.IsEditable = true;
			entDPKGParams.InvisibleChar = '●';
			hbox4.Add(entDPKGParams);
			Gtk.Box.BoxChild entDPKGParamsChild = (Gtk.Box.BoxChild)hbox4[entDPKGParams];
			entDPKGParamsChild.Position = 1;
			
			vbox10.Add(hbox4);
			Gtk.Box.BoxChild hbox4Child = (Gtk.Box.BoxChild)vbox10[hbox4];
			hbox4Child.Position = 0;
			hbox4Child.Expand = false;
			hbox4Child.Fill = false;
			
			GtkAlignment4.Add(vbox10);
			frame3.Add(GtkAlignment4);
			vbox9.Add(frame3);
			Gtk.Box.BoxChild frame3Child = (Gtk.Box.BoxChild)vbox9[frame3];
			frame3Child.Position = 1;
			
			vbox7.Add(vbox9);
			Gtk.Box.BoxChild vbox9Child = (Gtk.Box.BoxChild)vbox7[vbox9];
			vbox9Child.Position = 1;
			vbox9Child.Expand = false;
			vbox9Child.Fill = false;
			
			label9 = new Gtk.Label();
			label9.Name = "label9";
			label9.LabelProp = Mono.Unix.Catalog.GetString("<b>Entering wrong values may lead to OS malfunction.</b>");
			label9.UseMarkup = true;
			vbox7.Add(label9);
			Gtk.Box.BoxChild label9Child = (Gtk.Box.BoxChild)vbox7[label9];
			label9Child.Position = 2;
			label9Child.Expand = false;
			label9Child.Fill = false;
			
			notebook1.Add(vbox7);
			
			label4 = new Gtk.Label();
			label4.Name = "label4";
			label4.LabelProp = Mono.Unix.Catalog.GetString("Installer");
			notebook1.SetTabLabel(vbox7, label4);
			label4.ShowAll();
			
			// Downloader page
			vbox2 = new Gtk.VBox();
			vbox2.Name = "vbox2";
			vbox2.Spacing = 6;
			vbox2.BorderWidth = 15;
			
			vbox3 = new Gtk.VBox();
			vbox3.Name = "vbox3";
			vbox3.Spacing = 6;
			
			radAria = new Gtk.RadioButton(Mono.Unix.Catalog.GetString("Use Aria2"));
			radAria.CanFocus = true;
			radAria.Name = "radAria";
			// Aria2 is the downloader shown when no stored value overrides it.
			radAria.Active = true;
			radAria.DrawIndicator = true;
			radAria.UseUnderline = true;
			// A fresh empty group keeps the downloader pair apart from the installer pair, so one
			// of each can be active at once.
			radAria.Group = new GLib.SList(IntPtr.Zero);
			vbox3.Add(radAria);
			Gtk.Box.BoxChild radAriaChild = (Gtk.Box.BoxChild)vbox3[radAria];
			radAriaChild.Position = 0;
			radAriaChild.Expand = false;
			radAriaChild.Fill = false;
			
			frame1 = new Gtk.Frame();
			frame1.Name = "frame1";
			frame1.ShadowType = Gtk.ShadowType.None;
			
			GtkAlignment2 = new Gtk.Alignment(0f, 0f, 1f, 1f);
			GtkAlignment2.Name = "GtkAlignment2";
			GtkAlignment2.LeftPadding = 12;
			
			vbox5 = new Gtk.VBox();
			vbox5.Name = "vbox5";
			vbox5.Spacing = 6;
			
			hbox2 = new Gtk.HBox();
			hbox2.Name = "hbox2";
			hbox2.Spacing = 6;
			
			label3 = new Gtk.Label();
			label3.WidthRequest = 160;
			label3.Name = "label3";
			label3.Xalign = 0f;
			label3.LabelProp = Mono.Unix.Catalog.GetString("Extra Parameters");
			hbox2.Add(label3);
			Gtk.Box.BoxChild label3Child = (Gtk.Box.BoxChild)hbox2[label3];
			label3Child.Position = 0;
			label3Child.Expand = false;
			label3Child.Fill = false;
			
			entAriaParams = new Gtk.Entry();
			entAriaParams.CanFocus = true;
			entAriaParams.Name = "entAriaParams";
			entAriaParams.IsEditable = true;
			entAriaParams.InvisibleChar = '●';
			hbox2.Add(entAriaParams);
			Gtk.Box.BoxChild entAriaParamsChild = (Gtk.Box.BoxChild)hbox2[entAriaParams];
			entAriaParamsChild.Position = 1;
			
			vbox5.Add(hbox2);
			Gtk.Box.BoxChild hbox2Child = (Gtk.Box.BoxChild)vbox5[hbox2];
			hbox2Child.Position = 0;
			hbox2Child.Expand = false;
			hbox2Child.Fill = false;
			
			hbox3 = new Gtk.HBox();
			hbox3.Name = "hbox3";
			hbox3.Spacing = 6;
			
			label5 = new Gtk.Label();
			label5.WidthRequest = 160;
			label5.Name = "label5";
			label5.Xalign = 0f;
			label5.LabelProp = Mono.Unix.Catalog.GetString("HTTP Proxy");
			hbox3.Add(label5);
			Gtk.Box.BoxChild label5Child = (Gtk.Box.BoxChild)hbox3[label5];
			label5Child.Position = 0;
			label5Child.Expand = false;
			label5Child.Fill = false;
			
			entAriaHTTP = new Gtk.Entry();
			entAriaHTTP.CanFocus = true;
			entAriaHTTP.Name = "entAriaHTTP";
			entAriaHTTP.IsEditable = true;
			entAriaHTTP.InvisibleChar = '●';
			hbox3.Add(entAriaHTTP);
			Gtk.Box.BoxChild entAriaHTTPChild = (Gtk.Box.BoxChild)hbox3[entAriaHTTP];
			entAriaHTTPChild.Position = 1;
			
			vbox5.Add(hbox3);
			Gtk.Box.BoxChild hbox3Child = (Gtk.Box.BoxChild)vbox5[hbox3];
			hbox3Child.Position = 1;
			hbox3Child.Expand = false;
			hbox3Child.Fill = false;
			
			label15 = new Gtk.Label();
			label15.Name = "label15";
			label15.Xalign = 1f;
			label15.LabelProp = Mono.Unix.Catalog.GetString("[http://][USER:PASSWORD@]HOST[:PORT]");
			label15.UseMarkup = true;
			vbox5.Add(label15);
			Gtk.Box.BoxChild label15Child = (Gtk.Box.BoxChild)vbox5[label15];
			label15Child.Position = 2;
			label15Child.Expand = false;
			label15Child.Fill = false;
			
			GtkAlignment2.Add(vbox5);
			frame1.Add(GtkAlignment2);
			vbox3.Add(frame1);
			Gtk.Box.BoxChild frame1Child = (Gtk.Box.BoxChild)vbox3[frame1];
			frame1Child.Position = 1;
			
			vbox2.Add(vbox3);
			Gtk.Box.BoxChild vbox3Child = (Gtk.Box.BoxChild)vbox2[vbox3];
			vbox3Child.Position = 0;
			vbox3Child.Expand = false;
			
			vbox4 = new Gtk.VBox();
			vbox4.Name = "vbox4";
			vbox4.Spacing = 6;
			
			radAxel = new Gtk.RadioButton(Mono.Unix.Catalog.GetString("Use Axel"));
			radAxel.CanFocus = true;
			radAxel.Name = "radAxel";
			radAxel.DrawIndicator = true;
			radAxel.UseUnderline = true;
			// Axel joins Aria2's group, so activating either clears the other.
			radAxel.Group = radAria.Group;
			vbox4.Add(radAxel);
			Gtk.Box.BoxChild radAxelChild = (Gtk.Box.BoxChild)vbox4[radAxel];
			radAxelChild.Position = 0;
			radAxelChild.Expand = false;
			radAxelChild.Fill = false;
			
			frame2 = new Gtk.Frame();
			frame2.Name = "frame2";
			frame2.ShadowType = Gtk.ShadowType.None;
			
			GtkAlignment3 = new Gtk.Alignment(0f, 0f, 1f, 1f);
			GtkAlignment3.Name = "GtkAlignment3";
			GtkAlignment3.LeftPadding = 12;
			
			vbox6 = new Gtk.VBox();
			vbox6.Name = "vbox6";
			vbox6.Spacing = 6;
			vbox6.BorderWidth = 6;
			
			hbox5 = new Gtk.HBox();
			hbox5.Name = "hbox5";
			hbox5.Spacing = 6;
			
			label6 = new Gtk.Label();
			label6.WidthRequest = 160;
			label6.Name = "label6";
			label6.Xalign = 0f;
			label6.LabelProp = Mono.Unix.Catalog.GetString("Extra Parameters");
			hbox5.Add(label6);
			Gtk.Box.BoxChild label6Child = (Gtk.Box.BoxChild)hbox5[label6];
			label6Child.Position = 0;
			label6Child.Expand = false;
			label6Child.Fill = false;
			
			entAxelParams = new Gtk.Entry();
			entAxelParams.CanFocus = true;
			entAxelParams.Name = "entAxelParams";
			entAxelParams.IsEditable = true;
			entAxelParams.InvisibleChar = '●';
			hbox5.Add(entAxelParams);
			Gtk.Box.BoxChild entAxelParamsChild = (Gtk.Box.BoxChild)hbox5[entAxelParams];
			entAxelParamsChild.Position = 1;
			
			vbox6.Add(hbox5);
			Gtk.Box.BoxChild hbox5Child = (Gtk.Box.BoxChild)vbox6[hbox5];
			hbox5Child.Position = 0;
			hbox5Child.Expand = false;
			hbox5Child.Fill = false;
			
			hbox7 = new Gtk.HBox();
			hbox7.Name = "hbox7";
			hbox7.Spacing = 6;
			
			label8 = new Gtk.Label();
			label8.WidthRequest = 160;
			label8.Name = "label8";
			label8.Xalign = 0f;
			label8.LabelProp = Mono.Unix.Catalog.GetString("Number of connections");
			hbox7.Add(label8);
			Gtk.Box.BoxChild label8Child = (Gtk.Box.BoxChild)hbox7[label8];
			label8Child.Position = 0;
			label8Child.Expand = false;
			label8Child.Fill = false;
			
			// Arguments are minimum 4, maximum 100 and step 1; the arrows move by the step and the
			// page increment set below moves by 10.
			spinAxelMaxCon = new Gtk.SpinButton(4d, 100d, 1d);
			spinAxelMaxCon.CanFocus = true;
			spinAxelMaxCon.Name = "spinAxelMaxCon";
			spinAxelMaxCon.Adjustment.PageIncrement = 10d;
			spinAxelMaxCon.ClimbRate = 1d;
			// Numeric rejects non-numeric typing, so the value saved on OK comes from a number.
			spinAxelMaxCon.Numeric = true;
			// 4 stays in effect when the configuration has no axel-connections value.
			spinAxelMaxCon.Value = 4d;
			hbox7.Add(spinAxelMaxCon);
			Gtk.Box.BoxChild spinAxelMaxConChild = (Gtk.Box.BoxChild)hbox7[spinAxelMaxCon];
			spinAxelMaxConChild.Position = 1;
			spinAxelMaxConChild.Expand = false;
			spinAxelMaxConChild.Fill = false;
			
			vbox6.Add(hbox7);
			Gtk.Box.BoxChild hbox7Child = (Gtk.Box.BoxChild)vbox6[hbox7];
			hbox7Child.Position = 1;
			hbox7Child.Expand = false;
			hbox7Child.Fill = false;
			
			GtkAlignment3.Add(vbox6);
			frame2.Add(GtkAlignment3);
			vbox4.Add(frame2);
			Gtk.Box.BoxChild frame2Child = (Gtk.Box.BoxChild)vbox4[frame2];
			frame2Child.Position = 1;
			
			vbox2.Add(vbox4);
			Gtk.Box.BoxChild vbox4Child = (Gtk.Box.BoxChild)vbox2[vbox4];
			vbox4Child.Position = 1;
			vbox4Child.Expand = false;
			vbox4Child.Fill = false;
			
			notebook1.Add(vbox2);
			// Position fixes page order: Installer 0 (added first), Downloader 1, Appearance 2,
			// Package Dependency 3.
			Gtk.Notebook.NotebookChild vbox2Page = (Gtk.Notebook.NotebookChild)notebook1[vbox2];
			vbox2Page.Position = 1;
			
			label1 = new Gtk.Label();
			label1.Name = "label1";
			label1.LabelProp = Mono.Unix.Catalog.GetString("Downloader");
			notebook1.SetTabLabel(vbox2, label1);
			label1.ShowAll();
			
			// Appearance page
			vbox8 = new Gtk.VBox();
			vbox8.Name = "vbox8";
			vbox8.Spacing = 6;
			vbox8.BorderWidth = 12;
			
			hbox6 = new Gtk.HBox();
			hbox6.Name = "hbox6";
			hbox6.Spacing = 6;
			
			label11 = new Gtk.Label();
			label11.WidthRequest = 160;
			label11.Name = "label11";
			label11.Xalign = 0f;
			label11.LabelProp = Mono.Unix.Catalog.GetString("Theme");
			hbox6.Add(label11);
			Gtk.Box.BoxChild label11Child = (Gtk.Box.BoxChild)hbox6[label11];
			label11Child.Position = 0;
			label11Child.Expand = false;
			label11Child.Fill = false;
			
			// NewText makes a text-only combo; it starts empty and LoadCurrentConfiguration adds
			// the theme names with InsertText.
			cboGTKTheme = Gtk.ComboBox.NewText();
			cboGTKTheme.Name = "cboGTKTheme";
			hbox6.Add(cboGTKTheme);
			Gtk.Box.BoxChild cboGTKThemeChild = (Gtk.Box.BoxChild)hbox6[cboGTKTheme];
			cboGTKThemeChild.Position = 1;
			
			vbox8.Add(hbox6);
			Gtk.Box.BoxChild hbox6Child = (Gtk.Box.BoxChild)vbox8[hbox6];
			hbox6Child.Position = 0;
			hbox6Child.Expand = false;
			hbox6Child.Fill = false;
			
			label12 = new Gtk.Label();
			label12.Name = "label12";
			label12.Xalign = 1f;
			label12.LabelProp = Mono.Unix.Catalog.GetString("<i>Takes effect after cube restarts. Paste themes under data/resources/themes folder.</i>");
			label12.UseMarkup = true;
			label12.Wrap = true;
			vbox8.Add(label12);
			Gtk.Box.BoxChild label12Child = (Gtk.Box.BoxChild)vbox8[label12];
			label12Child.Position = 1;
			label12Child.Expand = false;
			label12Child.Fill = false;
			
			notebook1.Add(vbox8);
			Gtk.Notebook.NotebookChild vbox8Page = (Gtk.Notebook.NotebookChild)notebook1[vbox8];
			vbox8Page.Position = 2;
			
			label10 = new Gtk.Label();
			label10.Name = "label10";
			label10.LabelProp = Mono.Unix.Catalog.GetString("Appearance");
			notebook1.SetTabLabel(vbox8, label10);
			label10.ShowAll();
			
			// Package dependency page
			vbox13 = new Gtk.VBox();
			vbox13.Name = "vbox13";
			vbox13.Spacing = 6;
			vbox13.BorderWidth = 15;
			
			vbox14 = new Gtk.VBox();
			vbox14.Name = "vbox14";
			vbox14.Spacing = 6;
			
			// The check box starts unchecked, which stands when enable-reverse-dependency-check
			// has no stored value.
			chkReverseDep = new Gtk.CheckButton();
			chkReverseDep.CanFocus = true;
			chkReverseDep.Name = "chkReverseDep";
			chkReverseDep.Label = Mono.Unix.Catalog.GetString("Enable Reverse Dependency Checking");
			chkReverseDep.DrawIndicator = true;
			chkReverseDep.UseUnderline = true;
			vbox14.Add(chkReverseDep);
			Gtk.Box.BoxChild chkReverseDepChild = (Gtk.Box.BoxChild)vbox14[chkReverseDep];
			chkReverseDepChild.Position = 0;
			chkReverseDepChild.Expand = false;
			chkReverseDepChild.Fill = false;
			
			hbox1 = new Gtk.HBox();
			hbox1.Name = "hbox1";
			hbox1.Spacing = 6;
			hbox1.BorderWidth = 6;
			
			label14 = new Gtk.Label();
			label14.Name = "label14";
			label14.Xalign = 0f;
			label14.LabelProp = Mono.Unix.Catalog.GetString("Checks not only the package dependencies but all the installed packages that might be affected by the selected package. Runs deep dependency check and lessen dependency problems (Especially in apt-get).\n\n<b>Requires restart of Cube to apply.</b>");
			label14.UseMarkup = true;
			label14.Wrap = true;
			label14.Justify = Gtk.Justification.Fill;
			hbox1.Add(label14);
			Gtk.Box.BoxChild label14Child = (Gtk.Box.BoxChild)hbox1[label14];
			label14Child.Position = 0;
			label14Child.Expand = false;
			label14Child.Fill = false;
			
			vbox14.Add(hbox1);
			Gtk.Box.BoxChild hbox1Child = (Gtk.Box.BoxChild)vbox14[hbox1];
			hbox1Child.Position = 1;
			hbox1Child.Expand = false;
			hbox1Child.Fill = false;
			
			vbox13.Add(vbox14);
			Gtk.Box.BoxChild vbox14Child = (Gtk.Box.BoxChild)vbox13[vbox14];
			vbox14Child.Position = 0;
			vbox14Child.Expand = false;
			
			notebook1.Add(vbox13);
			Gtk.Notebook.NotebookChild vbox13Page = (Gtk.Notebook.NotebookChild)notebook1[vbox13];
			vbox13Page.Position = 3;
			
			label2 = new Gtk.Label();
			label2.Name = "label2";
			label2.LabelProp = Mono.Unix.Catalog.GetString("Package Dependency");
			notebook1.SetTabLabel(vbox13, label2);
			label2.ShowAll();
			
			dialogVBox.Add(notebook1);
			Gtk.Box.BoxChild notebook1Child = (Gtk.Box.BoxChild)dialogVBox[notebook1];
			notebook1Child.Position = 0;
			
			// Action area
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
			// AddActionWidget packs the button into the action area and makes a click emit the
			// Cancel response; no Clicked handler is attached, so cancelling stores nothing.
			this.AddActionWidget(buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild buttonCancelChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea[buttonCancel];
			buttonCancelChild.Expand = false;
			buttonCancelChild.Fill = false;
			
			buttonOk = new Gtk.Button();
			buttonOk.CanDefault = true;
			buttonOk.CanFocus = true;
			buttonOk.Name = "buttonOk";
			buttonOk.UseStock = true;
			buttonOk.UseUnderline = true;
			buttonOk.Label = "gtk-ok";
			// Besides emitting the Ok response, this button gets HandleClicked on its Clicked
			// signal in the constructor once Build returns.
			this.AddActionWidget(buttonOk, Gtk.ResponseType.Ok);
			Gtk.ButtonBox.ButtonBoxChild buttonOkChild = (Gtk.ButtonBox.ButtonBoxChild)actionArea[buttonOk];
			buttonOkChild.Position = 1;
			buttonOkChild.Expand = false;
			buttonOkChild.Fill = false;
			
			// ShowAll reveals every packed widget; the tab labels were also shown one by one as
			// they were set.
			if (this.Child != null)
			{
				this.Child.ShowAll();
			}
			this.DefaultWidth = 471;
			this.DefaultHeight = 416;
			// The dialog becomes visible here, inside the constructor, before
			// LoadCurrentConfiguration has filled in any stored values.
			this.Show();
		}
    }
}
