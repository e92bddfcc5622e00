using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;

namespace Cube {
	/// <summary>
	/// The opened project's packages: installed ones from its copy of the dpkg status, available
	/// ones from the indexes in its list folder, and the .deb files it holds.
	/// </summary>
	public partial class CubeProcess {
		private SortedList<string, CubePackage> dicPackages = new SortedList<string, CubePackage> (StringComparer.Ordinal);
		/// <summary>
		/// The project's installed packages as its dpkg status has them, by name.
		/// </summary>
		private Dictionary<string, CubePackage> dicInstalled = new Dictionary<string, CubePackage> ();

		/// <summary>
		/// One package a name, by name, in the form CubePackageFinder searches.
		/// </summary>
		public SortedList<string, CubePackage> Packages {
			get { return dicPackages; }
		}

		/// <summary>
		/// The project's repositories, scanned and ordered by its apt preferences.
		/// </summary>
		internal CubeSourcesManager ScanProjectSources ()
		{
			CubeSourcesManager manager = new CubeSourcesManager (SourcesListOf (project), SourcesDirectoryOf (project), "binary-" + project.Architecture);
			manager.ScanAptPreferences ();
			manager.ScanAllSources ();
			manager.SortSources ();
			return manager;
		}

		/// <summary>
		/// The index of a source as it lies decompressed in the project's list folder.
		/// </summary>
		private string IndexFileOf (CubeSource source)
		{
			return project.ListDirectory + source.Filename.Substring (0, source.Filename.Length - ".gz".Length);
		}

		/// <summary>
		/// Decompresses the downloaded Packages.gz of each of the sources.
		/// </summary>
		public void DecompressIndexes (CubeSource[] sources)
		{
			foreach (CubeSource source in sources) {
				string gz = project.ListDirectory + source.Filename;
				if (!File.Exists (gz))
					continue;
				using (Stream input = new GZipStream (File.OpenRead (gz), CompressionMode.Decompress))
				using (Stream output = File.Create (IndexFileOf (source)))
					input.CopyTo (output);
			}
		}

		/// <summary>
		/// Reads the project's packages and gives each its "Status": "0" installed and current,
		/// "-1" installed with a newer version in the indexes, "-2" its .deb is in the project,
		/// "-3" a .deb of it is there but incomplete, corrupted or outdated, "1" available.
		/// </summary>
		public void LoadPackages ()
		{
			Dictionary<string, CubePackage> installed = Installed (StatusFileOf (project));
			Dictionary<string, CubePackage> available = new Dictionary<string, CubePackage> ();
			foreach (CubeSource source in ScanProjectSources ().Sources) {
				if (!File.Exists (IndexFileOf (source)))
					continue;
				foreach (CubePackage p in ReadControlFile (IndexFileOf (source))) {
					CubePackage other;
					if (p.GetValue ("Filename") == null || (available.TryGetValue (p.GetValue ("Package"), out other) &&
						CompareVersions (p.GetValue ("Version"), other.GetValue ("Version")) <= 0))
						continue;
					// The download address: the repository's address and the index's path.
					p.AddToPackageInfo ("Filename", source.Origin + p.GetValue ("Filename"));
					available [p.GetValue ("Package")] = p;
				}
			}
			Dictionary<string, CubePackage> host = HostAndProjectCompatible ? Installed (UbuntuEssentials.StatusFilePath) : new Dictionary<string, CubePackage> ();

			string[] debs = Directory.Exists (project.PackagesDirectory) ? Directory.GetFiles (project.PackagesDirectory, "*.deb") : new string[0];
			string[] shared = Directory.Exists (project.SharedPackagesDirectory) ? Directory.GetFiles (project.SharedPackagesDirectory, "*.deb") : new string[0];
			SortedList<string, CubePackage> packages = new SortedList<string, CubePackage> (StringComparer.Ordinal);
			foreach (string name in installed.Keys)
				packages [name] = installed [name];
			foreach (string name in available.Keys)
				packages [name] = available [name];
			foreach (CubePackage p in packages.Values) {
				string name = p.GetValue ("Package");
				CubePackage inst;
				installed.TryGetValue (name, out inst);
				SetStatus (p, inst, debs, shared);
				CubePackage hostPackage;
				if (host.TryGetValue (name, out hostPackage))
					p.AddToPackageInfo ("Host Version", hostPackage.GetValue ("Version"));
			}
			dicPackages = packages;
			dicInstalled = installed;
		}

		/// <param name="debs">The .deb files of the project's packages folder</param>
		/// <param name="shared">The .deb files of its app-share folder</param>
		private void SetStatus (CubePackage p, CubePackage inst, string[] debs, string[] shared)
		{
			if (inst != null && CompareVersions (p.GetValue ("Version"), inst.GetValue ("Version")) <= 0) {
				p.AddToPackageInfo ("Status", "0");
				return;
			}
			string name = p.GetValue ("Package");
			string deb = DebFileOf (p);
			string[] others = debs.Where (f => Path.GetFileName (f).StartsWith (name + "_")).ToArray ();
			string[] repacked = shared.Where (f => Path.GetFileName (f).StartsWith (name + "_")).ToArray ();
			if (deb != null && File.Exists (deb)) {
				string broken = Check (deb, p);
				p.AddToPackageInfo ("Status", broken == null ? "-2" : "-3");
				if (broken != null)
					p.AddToPackageInfo ("Broken", broken);
			} else if (others.Length > 0) {
				p.AddToPackageInfo ("Status", "-3");
				p.AddToPackageInfo ("Broken", String.Format ("Outdated: {0} is not version {1}", Path.GetFileName (others [0]), p.GetValue ("Version")));
			} else if (repacked.Length > 0) {
				p.AddToPackageInfo ("Status", "-2");
				p.AddToPackageInfo ("Repacked", repacked [0]);
			} else
				p.AddToPackageInfo ("Status", inst != null ? "-1" : "1");
		}

		/// <summary>
		/// Where the package's .deb lies in the project's packages folder once downloaded; null for
		/// a package with no download address.
		/// </summary>
		public string DebFileOf (CubePackage p)
		{
			string url = p.GetValue ("Filename");
			return url == null ? null : project.PackagesDirectory + Path.GetFileName (url);
		}

		/// <summary>
		/// Why the .deb does not match the index (size or checksum), or null when it does.
		/// </summary>
		private static string Check (string deb, CubePackage p)
		{
			if (p.GetValue ("Size") != null && new FileInfo (deb).Length.ToString () != p.GetValue ("Size"))
				return String.Format ("Incomplete: {0} bytes of {1}", new FileInfo (deb).Length, p.GetValue ("Size"));
			string expected = p.GetValue ("SHA256") ?? p.GetValue ("MD5sum");
			if (expected == null)
				return null;
			using (HashAlgorithm hash = p.GetValue ("SHA256") != null ? (HashAlgorithm)SHA256.Create () : MD5.Create ())
			using (Stream s = File.OpenRead (deb))
				if (BitConverter.ToString (hash.ComputeHash (s)).Replace ("-", "").ToLowerInvariant () != expected.ToLowerInvariant ())
					return "Corrupted: its checksum differs from the index";
			return null;
		}

		/// <summary>
		/// The packages that a dpkg status file has installed, by name.
		/// </summary>
		private static Dictionary<string, CubePackage> Installed (string statusFile)
		{
			Dictionary<string, CubePackage> dic = new Dictionary<string, CubePackage> ();
			if (File.Exists (statusFile))
				foreach (CubePackage p in ReadControlFile (statusFile))
					if (p.GetValue ("Status") != null && p.GetValue ("Status").EndsWith (" installed"))
						dic [p.GetValue ("Package")] = p;
			return dic;
		}

		/// <summary>
		/// The stanzas of a Debian control file (a dpkg status or a Packages index). Each field keeps
		/// its first line: a Description its synopsis.
		/// </summary>
		public static List<CubePackage> ReadControlFile (string file)
		{
			List<CubePackage> lst = new List<CubePackage> ();
			CubePackage p = null;
			foreach (string line in File.ReadLines (file)) {
				if (line.Trim ().Length == 0) {
					p = null;
				} else if (line.Contains (":") && line [0] != ' ' && line [0] != '\t') {
					if (p == null) {
						p = new CubePackage ();
						lst.Add (p);
					}
					p.AddToPackageInfo (line.Substring (0, line.IndexOf (':')), line.Substring (line.IndexOf (':') + 1).Trim ());
				}
			}
			lst.RemoveAll (x => x.GetValue ("Package") == null);
			return lst;
		}

		/// <summary>
		/// Compares two versions in Debian's order ([epoch:]upstream[-revision]), as strcmp does.
		/// </summary>
		public static int CompareVersions (string a, string b)
		{
			string[] x = SplitVersion (a ?? ""), y = SplitVersion (b ?? "");
			int epoch = Int64.Parse (x [0]).CompareTo (Int64.Parse (y [0]));
			if (epoch != 0)
				return epoch;
			int upstream = CompareVersionPart (x [1], y [1]);
			return upstream != 0 ? upstream : CompareVersionPart (x [2], y [2]);
		}

		private static string[] SplitVersion (string v)
		{
			int colon = v.IndexOf (':');
			string epoch = colon > 0 ? v.Substring (0, colon) : "0";
			v = v.Substring (colon + 1);
			int dash = v.LastIndexOf ('-');
			return dash < 0 ? new[] { epoch, v, "" } : new[] { epoch, v.Substring (0, dash), v.Substring (dash + 1) };
		}

		/// <summary>
		/// The weight of a character in the non-digit runs: '~' before the end, the end before
		/// letters, letters before everything else.
		/// </summary>
		private static int Order (string s, int i)
		{
			if (i >= s.Length || Char.IsDigit (s [i]))
				return 0;
			char c = s [i];
			if (c == '~')
				return -1;
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') ? c : c + 256;
		}

		private static int CompareVersionPart (string a, string b)
		{
			int i = 0, j = 0;
			while (i < a.Length || j < b.Length) {
				// the non-digit runs, character by character
				while ((i < a.Length && !Char.IsDigit (a [i])) || (j < b.Length && !Char.IsDigit (b [j]))) {
					int diff = Order (a, i) - Order (b, j);
					if (diff != 0)
						return diff;
					if (i < a.Length && !Char.IsDigit (a [i])) i++;
					if (j < b.Length && !Char.IsDigit (b [j])) j++;
				}
				// then the digit runs, as numbers
				while (i < a.Length && a [i] == '0') i++;
				while (j < b.Length && b [j] == '0') j++;
				int first = 0;
				while (i < a.Length && Char.IsDigit (a [i]) && j < b.Length && Char.IsDigit (b [j])) {
					if (first == 0)
						first = a [i] - b [j];
					i++;
					j++;
				}
				if (i < a.Length && Char.IsDigit (a [i]))
					return 1;
				if (j < b.Length && Char.IsDigit (b [j]))
					return -1;
				if (first != 0)
					return first;
			}
			return 0;
		}
	}
}
