using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Mono.Unix;
using Cube;

namespace cubeget
{
	public partial class CategoriesDialog : Gtk.Dialog
	{
		
		public event EventHandler CategorySelected;
		
		private SortedList<string,string> dicSections = new SortedList<string, string>();

		private Gtk.ListStore lstStore = new Gtk.ListStore(typeof(string));
		
		private CubeConfiguration config = new CubeConfiguration ();

		public string Category = "";
		
		public CategoriesDialog ()
		{
			Build (); 
			
			InitializeTree ();
			InitializeCategoryList ();
		}

		
		public void InitializeTree ()
		{
			// Create Columns
			List<TreeColumnHelper> lstColumns = new List<TreeColumnHelper> ();
			lstColumns.Add (new TreeColumnHelper (Catalog.GetString ("Category"), 0, "text", true));
		
			// Create Helper class
			TreeHelper thHelper = new TreeHelper (treeCategories, lstStore, lstColumns.ToArray ());
			thHelper.Initialize ();
		
			// Enable search
			treeCategories.SearchColumn = 0;
			treeCategories.RowActivated += delegate(object o, Gtk.RowActivatedArgs args) {
				// The list store is flat, so a path string such as "3" parses as that row's index.
				int value = Convert.ToInt32 (args.Path.ToString ());
				// Rows were appended in the key order of dicSections, so the same index picks the
				// matching value. Any failure here is swallowed, and the dialog is still
				// destroyed.
				try {
					Category = dicSections.Values[value];
					if (CategorySelected != null)
						CategorySelected (this, EventArgs.Empty);
				} catch {
				}
				
				// The dialog closes on every activation, whether or not a category was chosen.
				this.Destroy ();
			};
		}
		
		public void InitializeCategoryList(){
			
			// Lines starting with '#' or without a comma are skipped. Only the first two comma
			// fields are kept, so "Games, games, x" maps "Games" to "games". A repeated name
			// takes the later line's section.
			dicSections = new SortedList<string, string> ();
			string strFile = config.CategoriesConfigurationFile;	
			
			if (File.Exists (strFile) == true) {
				StreamReader sr = new StreamReader (strFile);
				while (sr.EndOfStream == false) {
					string line = sr.ReadLine ();
					if (!line.StartsWith("#"))
						if (line.Contains(",")){
							dicSections [line.Split(',')[0].Trim()] = line.Split(',')[1].Trim();
						}
				}
				sr.Close();
				
				// SortedList keeps keys in order, so the rows show sorted by name and stay aligned
				// with Values by index.
				foreach(string s in dicSections.Keys)
					lstStore.AppendValues (s);
			
			}
		}

	}
}
