using System;
using System.IO;

namespace Cube {
	/// <summary>
	/// Where the program keeps its files, and facts about the computer it runs on. Every folder
	/// lies under the folder the program runs from, so the program stays portable.
	/// </summary>
	public class CubeConfiguration {
		private string strBase = AppDomain.CurrentDomain.BaseDirectory;

		public CubeConfiguration () { }

		public bool IsAtLinuxSystem {
			get { return Environment.OSVersion.Platform == PlatformID.Unix; }
		}
		/// <summary>
		/// The user's name: the default project name, and "root" when run as root.
		/// </summary>
		public string ComputerName {
			get { return Environment.UserName; }
		}
		/// <summary>
		/// Where a bundled aria2c or axel is looked for.
		/// </summary>
		public string BinDirectory {
			get { return Path.Combine (strBase, "bin"); }
		}
		public string DataDirectory {
			get { return Path.Combine (strBase, "data") + Path.DirectorySeparatorChar; }
		}
		public string IconsDirectory {
			get { return DataDirectory + "resources" + Path.DirectorySeparatorChar + "icons" + Path.DirectorySeparatorChar; }
		}
		public string ThemesDirectory {
			get { return DataDirectory + "resources" + Path.DirectorySeparatorChar + "themes" + Path.DirectorySeparatorChar; }
		}
		public string ConfigurationDirectory {
			get { return DataDirectory + "config" + Path.DirectorySeparatorChar; }
		}
		public string CategoriesConfigurationFile {
			get { return ConfigurationDirectory + "categories"; }
		}
		/// <summary>
		/// Holds one folder a project; ends with a separator, as CubeProject.ProjectParentDirectory
		/// needs.
		/// </summary>
		public string ProjectsDirectory {
			get { return Path.Combine (strBase, "projects") + Path.DirectorySeparatorChar; }
		}
	}
}
