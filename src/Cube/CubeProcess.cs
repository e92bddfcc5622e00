using System;
using System.Collections.Generic;
using System.IO;

namespace Cube {
	/// <summary>
	/// The program's projects: creating one from this computer, loading them, and the package data
	/// of the one opened.
	/// </summary>
	public partial class CubeProcess {
		/// <summary>
		/// Raised from the creating thread; the sender's ToString() is the fraction done, 0 to 1.
		/// </summary>
		public event EventHandler ProgressChanged;

		private CubeConfiguration config = new CubeConfiguration ();
		private CubeProject[] projects = new CubeProject[0];
		private CubeProject project;

		public CubeProcess () { }

		/// <summary>
		/// Reads every project under the projects directory, by name.
		/// </summary>
		public void LoadProjects ()
		{
			List<CubeProject> lst = new List<CubeProject> ();
			if (Directory.Exists (config.ProjectsDirectory)) {
				string[] dirs = Directory.GetDirectories (config.ProjectsDirectory);
				Array.Sort (dirs, StringComparer.Ordinal);
				foreach (string dir in dirs) {
					CubeConfigurationManager manager = new CubeConfigurationManager (dir);
					if (!manager.OpenConfiguration ("project"))
						continue;
					CubeProject p = new CubeProject ();
					p.ProjectName = Path.GetFileName (dir);
					p.ProjectParentDirectory = config.ProjectsDirectory;
					p.ComputerName = manager.GetValue ("ComputerName");
					p.OperatingSystem = manager.GetValue ("OperatingSystem");
					p.Architecture = manager.GetValue ("Architecture");
					p.DateCreated = manager.GetValue ("DateCreated");
					p.Distribution = manager.GetValue ("Distribution");
					p.Release = manager.GetValue ("Release");
					p.CodeName = manager.GetValue ("CodeName");
					p.ProjectVersion = manager.GetValue ("ProjectVersion");
					lst.Add (p);
				}
			}
			projects = lst.ToArray ();
		}

		/// <summary>
		/// Makes a project of this computer: its folders, what it is, and copies of its dpkg status,
		/// apt sources and preferences. Returns 0, or 1 when a project of that name exists.
		/// </summary>
		public int CreateProject (string name)
		{
			CubeProject p = new CubeProject ();
			p.ProjectName = name;
			p.ProjectParentDirectory = config.ProjectsDirectory;
			if (Directory.Exists (p.ProjectDirectory))
				return 1;
			string[] dirs = { p.DataDirectory, p.ListDirectory, p.AptDirectory, p.PackagesDirectory,
				p.SharedPackagesDirectory, p.ScreenshotsDirectory, SourcesDirectoryOf (p) };
			foreach (string dir in dirs)
				Directory.CreateDirectory (dir);
			OnProgressChanged (0.2);

			Dictionary<string, string> os = ReadOsRelease ();
			p.ComputerName = config.ComputerName;
			p.OperatingSystem = os.ContainsKey ("PRETTY_NAME") ? os ["PRETTY_NAME"] : Environment.OSVersion.ToString ();
			p.Architecture = HostArchitecture;
			p.DateCreated = DateTime.Now.ToString ("yyyy-MM-dd HH:mm");
			p.Distribution = os.ContainsKey ("NAME") ? os ["NAME"] : null;
			p.Release = os.ContainsKey ("VERSION_ID") ? os ["VERSION_ID"] : null;
			p.CodeName = os.ContainsKey ("VERSION_CODENAME") ? os ["VERSION_CODENAME"] : null;
			p.ProjectVersion = typeof (CubeProcess).Assembly.GetName ().Version.ToString ();
			OnProgressChanged (0.4);

			CopyIfExists (UbuntuEssentials.StatusFilePath, StatusFileOf (p));
			OnProgressChanged (0.6);
			CopyIfExists (UbuntuEssentials.SourcesListFilePath, SourcesListOf (p));
			if (Directory.Exists (UbuntuEssentials.OtherSourcesListDirectoryPath))
				foreach (string list in Directory.GetFiles (UbuntuEssentials.OtherSourcesListDirectoryPath, "*.list"))
					CopyIfExists (list, SourcesDirectoryOf (p) + Path.GetFileName (list));
			CopyIfExists (UbuntuEssentials.AptPreferencesFilePath, SourcesDirectoryOf (p) + "preferences");
			OnProgressChanged (0.8);

			CubeConfigurationManager manager = new CubeConfigurationManager (p.ProjectDirectory);
			manager.CreateConfiguration ("project");
			manager.AddValue ("ProjectName", p.ProjectName, true);
			manager.AddValue ("ComputerName", p.ComputerName, true);
			manager.AddValue ("OperatingSystem", p.OperatingSystem, true);
			manager.AddValue ("Architecture", p.Architecture, true);
			manager.AddValue ("DateCreated", p.DateCreated, true);
			manager.AddValue ("Distribution", p.Distribution, true);
			manager.AddValue ("Release", p.Release, true);
			manager.AddValue ("CodeName", p.CodeName, true);
			manager.AddValue ("ProjectVersion", p.ProjectVersion, true);
			manager.Save ();

			project = p;
			OnProgressChanged (1.0);
			return 0;
		}

		private static void CopyIfExists (string from, string to)
		{
			if (File.Exists (from))
				File.Copy (from, to, true);
		}

		/// <summary>
		/// The fields of /etc/os-release, without their quotes.
		/// </summary>
		private static Dictionary<string, string> ReadOsRelease ()
		{
			Dictionary<string, string> dic = new Dictionary<string, string> ();
			if (File.Exists ("/etc/os-release"))
				foreach (string line in File.ReadAllLines ("/etc/os-release"))
					if (line.Contains ("="))
						dic [line.Substring (0, line.IndexOf ('='))] = line.Substring (line.IndexOf ('=') + 1).Trim ('"');
			return dic;
		}

		private void OnProgressChanged (double fraction)
		{
			if (ProgressChanged != null)
				ProgressChanged (fraction, EventArgs.Empty);
		}

		private static Lazy<string> hostArchitecture = new Lazy<string> (() => ProcessOutput.Read ("dpkg", "--print-architecture"));

		/// <summary>
		/// This computer's architecture as dpkg names it (e.g. amd64); null where there is no dpkg.
		/// dpkg is asked once: every package shown asks HostAndProjectCompatible.
		/// </summary>
		public static string HostArchitecture {
			get { return hostArchitecture.Value; }
		}

		/// <summary>
		/// The project's copy of the dpkg status.
		/// </summary>
		public static string StatusFileOf (CubeProject p)
		{
			return p.AptDirectory + "status";
		}

		/// <summary>
		/// The project's copy of sources.list.
		/// </summary>
		public static string SourcesListOf (CubeProject p)
		{
			return p.AptDirectory + "sources.list";
		}

		/// <summary>
		/// The project's folder of .list files and "preferences", ending with a separator as
		/// CubeSourcesManager needs.
		/// </summary>
		public static string SourcesDirectoryOf (CubeProject p)
		{
			return p.AptDirectory + "sources.list.d" + Path.DirectorySeparatorChar;
		}

		public CubeProject[] Projects {
			get { return projects; }
		}
		/// <summary>
		/// The project created or opened last.
		/// </summary>
		public CubeProject Project {
			get { return project; }
			set { project = value; }
		}
		public CubeConfiguration Configuration {
			get { return config; }
		}
		/// <summary>
		/// True when this computer runs Linux and has the project's architecture.
		/// </summary>
		public bool HostAndProjectCompatible {
			get { return config.IsAtLinuxSystem && project != null && project.Architecture == HostArchitecture; }
		}
	}
}
