/*
 * A top-level window that shows a label above a scrollable image, with widgets built in code by
 * Build, which the constructor calls. Label and Image pass straight through to those two widgets.
 */
using System;

namespace cubeget
{
	/// <summary>
	/// A window showing an image under a label.
	/// </summary>
	public class ImageViewer : Gtk.Window
	{
		private Gtk.VBox vbox1;
		private Gtk.Label lblLabel;
		private Gtk.ScrolledWindow GtkScrolledWindow;
		private Gtk.Image imgImage;

		public ImageViewer () : base (Gtk.WindowType.Toplevel)
		{
			this.Build ();
		}

		/// <summary>
		/// The text above the image, as Pango markup.
		/// </summary>
		public string Label {
			// Returns the text without markup, so reading back a value that was set with tags
			// gives the tags stripped.
			get { return lblLabel.Text; }
			set { lblLabel.Markup = value; }
		}

		public Gdk.Pixbuf Image {
			get { return imgImage.Pixbuf; }
			set { imgImage.Pixbuf = value; }
		}

		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			this.Name = "cubeget.ImageViewer";
			this.Title = Mono.Unix.Catalog.GetString ("Screenshot");
			this.Icon = Gdk.Pixbuf.LoadFromResource ("cubeget.bin.Debug.data.resources.icons.big.cubelogo.ico");
			this.WindowPosition = Gtk.WindowPosition.Center;

			this.vbox1 = new Gtk.VBox ();
			this.vbox1.Name = "vbox1";
			this.vbox1.Spacing = 6;
			this.vbox1.BorderWidth = 6;

			this.lblLabel = new Gtk.Label ();
			this.lblLabel.Name = "lblLabel";
			this.vbox1.Add (this.lblLabel);
			Gtk.Box.BoxChild labelChild = (Gtk.Box.BoxChild)this.vbox1 [this.lblLabel];
			labelChild.Position = 0;
			// With Expand and Fill off, the label keeps its natural height and the image area
			// takes the rest of the space.
			labelChild.Expand = false;
			labelChild.Fill = false;

			this.GtkScrolledWindow = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow.Name = "GtkScrolledWindow";
			this.imgImage = new Gtk.Image ();
			this.imgImage.Name = "imgImage";
			// A Gtk.Image cannot scroll by itself, so it is wrapped in a viewport to let large
			// images scroll.
			this.GtkScrolledWindow.AddWithViewport (this.imgImage);
			this.vbox1.Add (this.GtkScrolledWindow);
			Gtk.Box.BoxChild scrollChild = (Gtk.Box.BoxChild)this.vbox1 [this.GtkScrolledWindow];
			scrollChild.Position = 1;

			this.Add (this.vbox1);
			// Shows the box and its children; the window itself is left for the caller to show.
			if (this.Child != null)
				this.Child.ShowAll ();
			this.DefaultWidth = 640;
			this.DefaultHeight = 480;
		}
	}
}
