using System.IO;
using System.Security.Cryptography;
using Cube;

namespace cubeget.Tests
{
	/// <summary>
	/// A project in a temporary folder, with a sources list naming one repository, and what the
	/// tests write into it: a dpkg status, the repository's index and .deb files.
	/// </summary>
	public class SampleProject
	{
		public const string Origin = "http://archive.example.org/ubuntu/";
		public CubeProcess Process = new CubeProcess ();
		public CubeProject Project { get { return Process.Project; } }

		public SampleProject ()
		{
			CubeProject p = new CubeProject ();
			p.ProjectName = "sample";
			p.ProjectParentDirectory = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName + "/";
			p.Architecture = CubeProcess.HostArchitecture;
			p.CodeName = "jammy";
			foreach (string dir in new[] { p.ListDirectory, p.PackagesDirectory, p.SharedPackagesDirectory, p.ScreenshotsDirectory, CubeProcess.SourcesDirectoryOf (p) })
				Directory.CreateDirectory (dir);
			File.WriteAllText (CubeProcess.SourcesListOf (p), "deb " + Origin + " jammy main\n");
			File.WriteAllText (CubeProcess.StatusFileOf (p), "");
			Process.Project = p;
		}

		public string IndexFile {
			get { return Project.ListDirectory + "archive.example.org_ubuntu_dists_jammy_main_binary-" + Project.Architecture + "_Packages"; }
		}

		public void Installed (string name, string version, string more = "")
		{
			File.AppendAllText (CubeProcess.StatusFileOf (Project), "Package: " + name + "\nStatus: install ok installed\nVersion: " + version + "\n" + more + "Description: " + name + "\n\n");
		}

		/// <summary>Adds the package to the index; with deb, also writes that .deb's content as the one the index names.</summary>
		public void Available (string name, string version, string more = "", byte[] deb = null)
		{
			deb = deb ?? new byte[] { 1, 2, 3 };
			string md5;
			using (MD5 hash = MD5.Create ())
				md5 = System.BitConverter.ToString (hash.ComputeHash (deb)).Replace ("-", "").ToLowerInvariant ();
			File.AppendAllText (IndexFile, "Package: " + name + "\nVersion: " + version + "\nArchitecture: all\n" + more +
				"Filename: pool/main/" + DebName (name, version) + "\nSize: " + deb.Length + "\nMD5sum: " + md5 + "\nDescription: " + name + "\n\n");
		}

		public static string DebName (string name, string version)
		{
			return name + "_" + version + "_all.deb";
		}
	}
}
