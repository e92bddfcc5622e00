/*
 * Dialog that asks for a PPA line, hands it to a CubeAddAptRepositoryFetcher and closes itself
 * when the fetch reports back. After it closes, the caller reads Success, ErrorMessage and Fetcher
 * to learn the outcome.
 */
using System;

namespace cubeget
{
	public partial class AddAptRepositoryDialog : Gtk.Dialog
	{
		private CubeAddAptRepositoryFetcher addApt;
		private bool blnSuccess = false;
		private string strError = null;
		public AddAptRepositoryDialog ()
		{
			this.Build ();
			// Runs after Build because Build shows every widget, including the wait label that
			// Initialize hides again.
			Initialize ();
			imgIcon.Pixbuf = Cube.CubeResources.LoadIcon ("big", "ppa");
		}
		public void Initialize(){
			btnCheck.Clicked += HandleBtnCheckClicked;
			this.ResizeMode = Gtk.ResizeMode.Immediate;
			lblWait.Visible = false;
		}

		private void HandleBtnCheckClicked (object sender, EventArgs e)
		{
			this.vboxCheck.Visible = false;
			this.lblWait.Visible = true;
			addApt = new CubeAddAptRepositoryFetcher ();
			addApt.GetRepositoriesSuccess += HandleAddAptGetRepositoriesSuccess;
			addApt.GetRepositoriesFailed += HandleAddAptGetRepositoriesFailed;
			addApt.StartRepositoryPPAFetch (entPPA.Text);
		}
		private void HandleAddAptGetRepositoriesFailed(object sender, EventArgs e)
		{
			strError = addApt.ErrorMessage;
			// The error dialog is queued onto the GTK main loop with Application.Invoke. The text
			// is escaped so that characters such as < or & in the message show literally instead
			// of being read as markup.
			Gtk.Application.Invoke (delegate {
				Gtk.MessageDialog dialog = new Gtk.MessageDialog (this, Gtk.DialogFlags.Modal, Gtk.MessageType.Error, Gtk.ButtonsType.Ok, GLib.Markup.EscapeText (strError));
				dialog.Title = Mono.Unix.Catalog.GetString ("Error");
				dialog.Run ();
				dialog.Destroy ();
				this.Destroy ();
			});
		}

		private void HandleAddAptGetRepositoriesSuccess(object sender, EventArgs e)
		{
			blnSuccess = true;
			this.Destroy ();
		}

		public bool Success{
			get{ return blnSuccess; }
		}
		public string ErrorMessage{
			get{ return strError; }
		}
		public CubeAddAptRepositoryFetcher Fetcher{
			get{ return addApt; }
		}
	}
}
