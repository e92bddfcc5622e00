/*
 * Holds the settings of one project as plain string properties and derives its folder layout from
 * them. The project folder is fixed at the moment ProjectParentDirectory is set, from the
 * ProjectName held at that time. Every data folder path is built on that folder and ends in the
 * platform separator, so further names can be appended directly.
 */
using System;
using System.IO;

namespace Cube {
	public class CubeProject {
		public CubeProject() { }

		private string strProjName, strOS, strArch, strDateCreated, strProjParentDir, strProjDir, strCompName;
		private string strRelease, strCodeName, strDistribution, strVersion;

		public string ComputerName {
			get { return strCompName; }
			set { strCompName = value; }
		}
		public string ProjectName {
			get { return strProjName; }
			set { strProjName = value; }
		}
		public string OperatingSystem {
			get { return strOS; }
			set { strOS = value; }
		}
		public string Architecture {
			get { return strArch; }
			set { strArch = value; }
		}
		public string DateCreated {
			get { return strDateCreated; }
			set { strDateCreated = value; }
		}
		public string ProjectDirectory {
			get { return strProjDir; }
		}
		/// <summary>
		/// The setter combines the parent with the name current at that moment, so ProjectName must
		/// be set first; a later name change does not move ProjectDirectory. No separator is added
		/// between them: "/home/u/cube/" with name "Proj" gives "/home/u/cube/Proj/" on Linux.
		/// </summary>
		public string ProjectParentDirectory {
			get { return strProjParentDir; }
			set {
				strProjParentDir = value;
				strProjDir = value + strProjName + Path.DirectorySeparatorChar;
			}
		}
		public string DataDirectory {
			get { return strProjDir + "data" + Path.DirectorySeparatorChar; }
		}
		public string ListDirectory {
			get { return DataDirectory + "list" + Path.DirectorySeparatorChar; }
		}
		public string AptDirectory {
			get { return DataDirectory + "apt" + Path.DirectorySeparatorChar; }
		}
		public string PackagesDirectory {
			get { return DataDirectory + "packages" + Path.DirectorySeparatorChar; }
		}
		public string SharedPackagesDirectory {
			get { return DataDirectory + "app-share-packages" + Path.DirectorySeparatorChar; }
		}
		public string ScreenshotsDirectory {
			get { return DataDirectory + "screenshots" + Path.DirectorySeparatorChar; }
		}

		public string Distribution {
			get { return strDistribution; }
			set { strDistribution = value; }
		}
		public string Release {
			get { return strRelease; }
			set { strRelease = value; }
		}
		public string CodeName {
			get { return strCodeName; }
			set { strCodeName = value; }
		}

		public string ProjectVersion {
			get { return strVersion; }
			set { strVersion = value; }
		}
	}
}
