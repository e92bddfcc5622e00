/*
 * Reads APT source lists and pin preferences and builds the package index URLs and release
 * entries. ScanAllSources reads the main list and then every *.list file in the other directory.
 * ScanSources turns each deb line into one release entry and one Packages.gz URL per component,
 * and two dictionaries drop duplicates. ScanAptPreferences loads pin stanzas, and SortSources then
 * reorders the sources: pinned matches first in constraint order, then releases containing
 * "updates", then the rest. SortSources works on the scanned lists as they stand, so it belongs
 * after both scans.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Cube
{
	class CubeSourcesManager 
	{
		private string strSourceListPath;

		private string strArchitecture = "";

		private string strOtherListDir;

		private List<CubeSource> lstSources = new List<CubeSource> ();
		
		private List<CubeReleaseGPG> lstReleases = new List<CubeReleaseGPG>();
		
		private List<CubeAptPreferencesConstraints> constraints = new List<CubeAptPreferencesConstraints>();
		
		/// <summary>
		/// Keys are the Packages.gz URLs already added; the values are unused.
		/// </summary>
		private Dictionary<string, string> dic = new Dictionary<string, string> ();
		
		/// <summary>
		/// Keys are release paths without the scheme, so one release is listed once even when
		/// several lines name it.
		/// </summary>
		private Dictionary<string, string> dicR = new Dictionary<string, string> ();

		
		public CubeSourcesManager (string listPath, string  strOtherListDir, string arch)
		{
			strSourceListPath = listPath;
			this.strOtherListDir = strOtherListDir;
			strArchitecture = arch;
		}

		
		public bool ScanAptPreferences ()
		{
			constraints = new List<CubeAptPreferencesConstraints> ();
			// The directory is joined by plain concatenation, so it must end with a separator, as
			// in "/etc/apt/" giving "/etc/apt/preferences".
			if (File.Exists (strOtherListDir + "preferences") == false)
				return false;
			StreamReader sr = new StreamReader (strOtherListDir + "preferences");
			string name = null;
			string pin = null;
			string priority = null;
			while (!sr.EndOfStream) {
				string linha = sr.ReadLine ();
				
				// Stanzas are separated by blank lines, and a stanza is kept only if it has all
				// three fields. The end of the file closes the last stanza too.
				if (linha.Contains ("Package: "))
					name = linha.Replace ("Package: ", "").Trim ();
				else if (linha.StartsWith ("Pin: "))
					pin = linha.Replace ("Pin: ", "").Trim ();
				else if (linha.StartsWith ("Pin-Priority: "))
					priority = linha.Replace ("Pin-Priority: ", "").Trim ();
				else if (linha.Trim ().Length == 0) {
					if (pin != null  && name != null && priority != null)
						constraints.Add (new CubeAptPreferencesConstraints(name, pin, priority));
					name = null;
					pin = null;
					priority = null;
				}
                                constraints.Sort(new ComparerConstraints());
			}
			sr.Close ();
			// Keeps a last stanza that has no blank line after it.
			if (pin != null  && name != null && priority != null) {
				constraints.Add (new CubeAptPreferencesConstraints(name, pin, priority));
				constraints.Sort(new ComparerConstraints());
			}
			return true;
		}
		
		public bool ScanAllSources ()
		{
			dic = new Dictionary<string, string>();

			if (ScanSources (strSourceListPath) == false)
				return false;
			
			// Directory.GetFiles throws if the directory does not exist.
			string[] s = Directory.GetFiles (strOtherListDir, "*.list");
			// The first unreadable file stops the scan and skips the files after it.
			foreach (string i in s)
				if (ScanSources (i) == false)
					return false;
			
			return true;
		}
		
		public bool ScanSources (string source)
		{
			if (File.Exists (source) == false)
				return false;
			StreamReader sr = new StreamReader (source);
			
			CubeReleaseGPG release = new CubeReleaseGPG ();
			while (sr.EndOfStream == false) {
				string line = sr.ReadLine ().Trim ();
				
				//commented line
				if (line.StartsWith ("#"))
					continue;
				//empty
				if (line.Length <= 0)
					continue;
				//download source
				if (line.StartsWith ("deb-src"))
					continue;
				
				
				if (line.Contains ("#"))
					line = line.Split ('#')[0].Trim ();
					
				line = line.Replace ("deb ", "").Replace ("\"", "").Trim ();
				// Options such as [arch=amd64 signed-by=...] come before the URL and are no part of it.
				if (line.StartsWith ("["))
					line = line.Substring (line.IndexOf (']') + 1).Trim ();
				
				string scheme = line.Contains ("https://") ? "https://" : "http://";
				line = line.Replace (scheme, "").Trim ();

				
				string strURL = line.Split (' ')[0];
				if (!line.Trim ().Equals (strURL.Trim ()))
					line = line.Replace (strURL, "").Trim ();

				
				// o[0] is the suite ("focal") and the other entries are components.
				string[] o = line.Split (" ".ToCharArray (), StringSplitOptions.RemoveEmptyEntries);
				if (!strURL.EndsWith ("/"))
					strURL += "/";
				
				
				// For the example above this gives "mirror/ubuntu/dists/focal".
				string release_path = strURL + "dists/" + o [0];
				string release_name = o [0];

				
				// A release already seen is not added again, and its sources still get its file.
				release = new CubeReleaseGPG (scheme + release_path);
				if (dicR.ContainsKey (release_path) == false) {
					dicR.Add(release_path, "");
					lstReleases.Add (release);
				}
				
				
				
				for (int i =1; i < o.Length; i++) {
					String url = scheme + release_path + "/" + o [i] + "/" + strArchitecture + "/Packages.gz";
					if (dic.ContainsKey(url) == false){
						dic.Add (url, "");
						lstSources.Add (new CubeSource (url, scheme + strURL, release_name, release.ReleaseFilename));
					}
				}
			}
			sr.Close ();
			
			return true;
		}
		
		public void SortSources ()
		{
			
			List<CubeSource> newList = new List<CubeSource> ();
			foreach (CubeAptPreferencesConstraints cons in constraints) {
				for (int i = 0; i < lstSources.Count; i ++) {
					CubeSource source = lstSources [i];
					
					// For a "Release" pin, the second space-separated word is compared with the
					// source's release name, ignoring case.
					if (cons.Pin.Contains ("Release")) {
						if (String.Compare (source.Release.Trim (), cons.Pin.Split (' ')[1].Trim (), true) == 0) {
							source.Constraint = cons;
							if (newList.Contains(source) == false)
								newList.Add (source);
							// Removing the source and stepping i back keeps the loop on the next
							// element. A source taken here is not tried against later constraints,
							// so its first matching constraint wins.
							lstSources.RemoveAt (i);
							--i;
						}
					} else if (cons.Pin.Contains ("Origin ")) {
						if (source.Origin.ToLower ().Contains (cons.Pin.Split (' ')[1]) == true) {
							source.Constraint = cons;
							if (newList.Contains(source) == false)
								newList.Add (source);
							lstSources.RemoveAt (i);
							--i;
						}
					} else if (cons.Pin.Contains ("Origin-URL")) {
						if (String.Compare (source.Origin.Trim (), cons.Pin.Split (' ')[1].Trim (), true) == 0) {
							source.Constraint = cons;
							if (newList.Contains(source) == false)
								newList.Add (source);
							lstSources.RemoveAt (i);
							--i;
						}
					}
				}
			}
			for (int i = 0; i < lstSources.Count; i++) {
				CubeSource s = lstSources [i];
				// The match is case-sensitive, so "Updates" goes to the end group.
				if (s.Release.Contains ("updates")) {
					if (newList.Contains(s) == false)
						newList.Add(s);
					lstSources.RemoveAt (i);
					--i;
				}
			}
			if (lstSources.Count > 0)
				newList.AddRange (lstSources.ToArray ());

			// The list is refilled in place, so a reference taken from SourcesList sees the new
			// order.
			lstSources.Clear ();
			lstSources.InsertRange (0, newList);
			
		}
		
		/// <summary>
		/// Returns the live list; Sources, Constraints and Releases return array copies.
		/// </summary>
		public List<CubeSource> SourcesList {
			get{
				return lstSources;
			}
		}
		
		public CubeAptPreferencesConstraints[] Constraints {
			get {
				return constraints.ToArray ();
			}
		}
		
		public CubeSource[] Sources {
			get {
				return lstSources.ToArray ();
			}
		}
		
		public CubeReleaseGPG[] Releases {
			get {
				return lstReleases.ToArray();
			}
		}
		
		/// <summary>
		/// Adds the source without the duplicate check that ScanSources uses.
		/// </summary>
		public CubeSource AddSource {
			set {
				lstSources.Add (value);
			}
		}
	}
}
