using System;

namespace Cube {
	/// <summary>
	/// One repository index (a Packages.gz) and the repository it comes from.
	/// </summary>
	public class CubeSource {
		private string strLink, strOrigin, strRelease, strReleaseFilename;
		private CubeAptPreferencesConstraints constraint;

		/// <param name="link">URL of the index, e.g. http://host/ubuntu/dists/jammy/main/binary-amd64/Packages.gz</param>
		/// <param name="origin">Address of the repository, e.g. http://host/ubuntu/</param>
		/// <param name="release">The suite, e.g. jammy</param>
		/// <param name="releaseFilename">Local name of the release's Release file</param>
		public CubeSource (string link, string origin, string release, string releaseFilename)
		{
			strLink = link;
			strOrigin = origin;
			strRelease = release;
			strReleaseFilename = releaseFilename;
		}

		/// <summary>
		/// Turns a URL into a flat file name, as apt names the files of its lists folder:
		/// http://host/ubuntu/dists/jammy gives host_ubuntu_dists_jammy.
		/// </summary>
		public static string ToFilename (string url)
		{
			return url.Replace ("http://", "").Replace ("https://", "").Trim ('/').Replace ('/', '_');
		}

		public string Link {
			get { return strLink; }
		}
		/// <summary>
		/// The name the index is saved under in a project's list folder.
		/// </summary>
		public string Filename {
			get { return ToFilename (strLink); }
		}
		public string Origin {
			get { return strOrigin; }
		}
		public string Release {
			get { return strRelease; }
		}
		public string ReleaseFilename {
			get { return strReleaseFilename; }
		}
		public CubeAptPreferencesConstraints Constraint {
			get { return constraint; }
			set { constraint = value; }
		}
	}

	/// <summary>
	/// One release of a repository, known by its address such as http://archive.ubuntu.com/ubuntu/dists/jammy.
	/// </summary>
	public class CubeReleaseGPG {
		private string strReleasePath;

		public CubeReleaseGPG () { }

		public CubeReleaseGPG (string releasePath)
		{
			strReleasePath = releasePath;
		}

		/// <summary>
		/// URL of the release's Release file; null for a release made without an address.
		/// </summary>
		public string ReleaseLink {
			get { return strReleasePath == null ? null : strReleasePath + "/Release"; }
		}
		public string ReleaseFilename {
			get { return strReleasePath == null ? null : CubeSource.ToFilename (ReleaseLink); }
		}
	}
}
