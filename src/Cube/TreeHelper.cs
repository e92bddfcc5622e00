using System;
using Gtk;

namespace Cube {
	/// <summary>
	/// One column of a TreeView: its title, the model column it shows, and how it shows it
	/// ("text", "pixbuf" or "progress").
	/// </summary>
	public class TreeColumnHelper {
		private string strTitle, strKind;
		private int intColumnIndex;
		private bool blnResizable;

		public TreeColumnHelper (string title, int columnIndex, string kind, bool resizable)
		{
			strTitle = title;
			intColumnIndex = columnIndex;
			strKind = kind;
			blnResizable = resizable;
		}

		public TreeViewColumn CreateColumn ()
		{
			TreeViewColumn column = new TreeViewColumn ();
			column.Title = strTitle;
			column.Resizable = blnResizable;
			CellRenderer cell;
			string attribute;
			if (strKind == "pixbuf") {
				cell = new CellRendererPixbuf ();
				attribute = "pixbuf";
			} else if (strKind == "progress") {
				cell = new CellRendererProgress ();
				attribute = "value";
			} else {
				cell = new CellRendererText ();
				attribute = "text";
			}
			column.PackStart (cell, true);
			column.AddAttribute (cell, attribute, intColumnIndex);
			return column;
		}
	}

	/// <summary>
	/// Binds a TreeView to a ListStore with the given columns.
	/// </summary>
	public class TreeHelper {
		private TreeView tree;
		private ListStore store;
		private TreeColumnHelper[] columns;

		public TreeHelper (TreeView tree, ListStore store, TreeColumnHelper[] columns)
		{
			this.tree = tree;
			this.store = store;
			this.columns = columns;
		}

		public TreeView Initialize ()
		{
			tree.Model = store;
			foreach (TreeColumnHelper c in columns)
				tree.AppendColumn (c.CreateColumn ());
			return tree;
		}
	}
}
