/*
 * Dialog that shows the given text, put into its view after Build.
 */
using System;

namespace cubeget
{
	public partial class ShowTextDialog : Gtk.Dialog
	{
		public ShowTextDialog (string content)
		{
			Build();
			
			txtContent.Buffer.Text = content;
		}
	}
}
