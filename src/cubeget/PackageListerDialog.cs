/*
 * Dialog that lists packages with their size and version, adds up their sizes, and adapts its icon
 * and buttons to a type string. The constructor runs Build, then Initialize to attach three text
 * columns to the list store, then applies the type. Last, it fills the rows through AddToTree,
 * which formats each row and the total with ConvertSize.
 */
using System;
using System.Collections.Generic;

namespace cubeget
{
    public partial class PackageListerDialog : Gtk.Dialog
    {
        private Cube.CubePackage[] packages;
        private bool blnDownload = true;
        private Gtk.ListStore lstrPackage = new Gtk.ListStore(typeof(string), typeof(string), typeof(string));
        public PackageListerDialog(Cube.CubePackage[] pckToDownload, bool blnDownload, string title, string strMessage, string type)
        {
            this.Build();
            lblMessage.Markup = strMessage;
            packages = pckToDownload;
            this.blnDownload = blnDownload;
            this.Title = title;
            Initialize();
            // The type branches come after Initialize because its ShowAll would otherwise make the
            // hidden Cancel button and size label visible again. Any other type string keeps the
            // default icon and both buttons.
            if (type == "list-question")
                this.image727.Pixbuf = Cube.CubeResources.LoadIcon("big", "dialog-question");
            else if (type == "list-information") {
                this.image727.Pixbuf = Cube.CubeResources.LoadIcon("big", "dialog-information");
                buttonCancel.Visible = false;
            }
            else if (type == "list-error") {
                this.image727.Pixbuf = Cube.CubeResources.LoadIcon("big", "dialog-error");
                buttonCancel.Visible = false;
                lblSizeMessage.Visible = false;
            }
            else if (type == "list-error-cancel") {
                this.image727.Pixbuf = Cube.CubeResources.LoadIcon("big", "dialog-error");
                buttonCancel.Visible = true;
                lblSizeMessage.Visible = false;
            }
            AddToTree();
        }
        private void Initialize()
        {
            List<Cube.TreeColumnHelper> tch = new List<Cube.TreeColumnHelper>();
            // Column indices 0, 1 and 2 match the list store's three string columns and the order
            // AppendValues fills them: name, size text, version.
            tch.Add(new Cube.TreeColumnHelper(Mono.Unix.Catalog.GetString("Package"), 0, "text", true));
            tch.Add(new Cube.TreeColumnHelper(Mono.Unix.Catalog.GetString("Size"), 1, "text", true));
            tch.Add(new Cube.TreeColumnHelper(Mono.Unix.Catalog.GetString("Version"), 2, "text", true));
            Cube.TreeHelper helper = new Cube.TreeHelper(this.treePackages, lstrPackage, tch.ToArray());
            this.treePackages = helper.Initialize();
            ShowAll();
        }

        private void AddToTree()
        {
            double size = 0;
            foreach (Cube.CubePackage p in packages) {
                string strSize = "";
                if (blnDownload)
                    strSize = p.GetValue("Size");
                else
                    strSize = p.GetValue("Installed-Size");
                lstrPackage.AppendValues(p.GetValue("Package"), ConvertSize(strSize), p.GetValue("Version"));
                size += Convert.ToDouble(strSize);
            }
            string nSize = size.ToString();
            // Cuts the sum at the first '.' so ConvertSize, which picks the unit from the digit
            // count, sees only whole digits.
            if (nSize.Contains("."))
                nSize = nSize.Split('.')[0].Trim();
            if (blnDownload)
                lblSizeMessage.Text = string.Format(Mono.Unix.Catalog.GetString("A total of {0} space will be used"), ConvertSize(nSize.Trim()));
            else
                lblSizeMessage.Text = "";
        }
        /// <summary>
        /// Divides by a power of 1000 chosen by the number of digits; the "00" format rounds to a
        /// whole number with at least two digits. For "2300", four digits select kb, 2.3 formats as
        /// "02 kb" and ends as "2 kb"; "450" becomes "450 bytes".
        /// </summary>
        private string ConvertSize(string size)
        {
            if (size == null)
                return "undefined";
            if (size.Length <= 3) size += " bytes";
            else if (size.Length <= 6) size = string.Format("{0:00} kb", (Convert.ToDouble(size) / 1000));
            else if (size.Length <= 9) size = string.Format("{0:00} mb", (Convert.ToDouble(size) / 1000000));
            else size = string.Format("{0:00} gb", (Convert.ToDouble(size) / 1000000000));
            // Removes the leading zero the "00" format adds; a value of "0" keeps its only digit.
            size = size.TrimStart(new char[] { '0' });
            if (size.StartsWith(" ")) size = "0" + size;
            return size;
        }

        /// <summary>
        /// Setting this replaces only the field; the button already placed in the action area
        /// stays.
        /// </summary>
        public Gtk.Button ButtonOK
        {
            get { return buttonOk; }
            set { buttonOk = value; }
        }
    }
}
