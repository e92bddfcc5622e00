/*
 * Checks how CubeProcess compares Debian versions and how LoadPackages assigns each package a
 * Status. The Status comes from the project's dpkg status file, its index, and the files in its
 * packages and shared packages folders. SampleProject writes these entries. The tests then read
 * Status, Version and Filename and the Broken, Repacked and Host Version fields.
 */
using System.IO;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	public class PackageDataTests
	{
		[Fact]
		public void VersionsFollowDebianOrder ()
		{
			// Each entry must sort after the one before: ~ sorts before the end of a string,
			// revisions follow -, digits compare by value (1.0-10 after 1.0-2), letters sort
			// before other symbols, and an epoch outranks any upstream version.
			string[] ascending = { "0.9", "1.0~rc1", "1.0", "1.0-1", "1.0-2", "1.0-10", "1.0a", "1.0+b1", "1.1", "1.10", "1:0.1" };
			// Every pair is compared both ways and against itself, so the results must agree in
			// sign and be zero when i equals j.
			for (int i = 0; i < ascending.Length; i++)
				for (int j = 0; j < ascending.Length; j++)
					Assert.True (System.Math.Sign (CubeProcess.CompareVersions (ascending [i], ascending [j])) == System.Math.Sign (i.CompareTo (j)), ascending [i] + " against " + ascending [j]);
			// A 0 epoch equals none, and leading zeros in a number are ignored.
			Assert.Equal (0, CubeProcess.CompareVersions ("0:1.01", "1.1"));
		}

		[Fact]
		public void StatusesComeFromTheStatusIndexAndPackagesFolders ()
		{
			SampleProject s = new SampleProject ();
			s.Installed ("current", "1.0-1");
			s.Available ("current", "1.0-1", "Section: utils\n");
			s.Installed ("older", "1.0-1");
			// older gets two available entries; the epoch makes 1:0.5-1 the newer, which is the
			// version and Filename expected below.
			s.Available ("older", "1:0.5-1");
			s.Available ("older", "1.2-1");
			s.Installed ("only-installed", "2.0");
			s.Available ("downloaded", "1.0", "", new byte[] { 9, 9, 9 });
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("downloaded", "1.0"), new byte[] { 9, 9, 9 });
			s.Available ("incomplete", "1.0", "", new byte[] { 1, 2, 3, 4 });
			// incomplete is shorter than its entry, corrupted has the right size but wrong
			// content, and outdated's file belongs to an older version; all three are expected
			// broken.
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("incomplete", "1.0"), new byte[] { 1, 2 });
			s.Available ("corrupted", "1.0", "", new byte[] { 1, 2, 3 });
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("corrupted", "1.0"), new byte[] { 3, 2, 1 });
			s.Available ("outdated", "2.0");
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("outdated", "1.0"), new byte[] { 1, 2, 3 });
			s.Available ("repacked", "1.0");
			// Only a 0.9 file sits in the shared folder, yet repacked is expected ready with a
			// Repacked value.
			File.WriteAllBytes (s.Project.SharedPackagesDirectory + SampleProject.DebName ("repacked", "0.9"), new byte[] { 1 });
			s.Available ("new", "0.1");
			s.Process.LoadPackages ();

			CubePackage older = s.Process.Packages ["older"];
			Assert.Equal ("-1", older.GetValue ("Status"));
			Assert.Equal ("1:0.5-1", older.GetValue ("Version"));
			Assert.Equal (SampleProject.Origin + "pool/main/" + SampleProject.DebName ("older", "1:0.5-1"), older.GetValue ("Filename"));
			Assert.Equal ("0", s.Process.Packages ["current"].GetValue ("Status"));
			Assert.Equal ("utils", s.Process.Packages ["current"].GetValue ("Section"));
			Assert.Equal ("0", s.Process.Packages ["only-installed"].GetValue ("Status"));
			Assert.Equal ("-2", s.Process.Packages ["downloaded"].GetValue ("Status"));
			Assert.Null (s.Process.Packages ["downloaded"].GetValue ("Broken"));
			foreach (string broken in new[] { "incomplete", "corrupted", "outdated" }) {
				Assert.Equal ("-3", s.Process.Packages [broken].GetValue ("Status"));
				Assert.NotNull (s.Process.Packages [broken].GetValue ("Broken"));
			}
			Assert.Equal ("-2", s.Process.Packages ["repacked"].GetValue ("Status"));
			Assert.NotNull (s.Process.Packages ["repacked"].GetValue ("Repacked"));
			Assert.Equal ("1", s.Process.Packages ["new"].GetValue ("Status"));
			Assert.Null (s.Process.Packages ["new"].GetValue ("Host Version"));
		}

		[Fact]
		public void HostVersionIsGivenOnlyToPackagesThisComputerHas ()
		{
			SampleProject s = new SampleProject ();
			// dpkg is used because this computer has it installed, so it gets a Host Version; an
			// unknown architecture then removes it.
			s.Installed ("dpkg", "1.0");
			s.Process.LoadPackages ();
			Assert.NotNull (s.Process.Packages ["dpkg"].GetValue ("Host Version"));
			s.Project.Architecture = "no-such-architecture";
			s.Process.LoadPackages ();
			Assert.Null (s.Process.Packages ["dpkg"].GetValue ("Host Version"));
		}
	}
}
