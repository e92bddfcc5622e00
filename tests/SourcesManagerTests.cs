/*
 * Tests a source manager that reads an APT-style sources list, a drop-in folder and a pin
 * preferences file from a fresh temporary folder. The first test scans preferences, then sources,
 * then sorts, and checks the resulting package links, release links and saved file names. The
 * second test checks that scanning a folder without these files reports failure.
 */
using System.IO;
using System.Linq;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	public class SourcesManagerTests
	{
		[Fact]
		public void ScansListsAndOrdersSourcesByPins ()
		{
			// The trailing slash matters because the test builds every path below by plain string
			// concatenation.
			string dir = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName + "/";
			Directory.CreateDirectory (dir + "sources.list.d");
			File.WriteAllText (dir + "sources.list",
				"# the main archive\n" +
				"deb http://archive.example.org/ubuntu jammy main universe\n" +
				"deb-src http://archive.example.org/ubuntu jammy main\n" +
				"\n" +
				"deb http://archive.example.org/ubuntu/ jammy-updates main # updates\n" +
				"deb https://secure.example.org/debian bookworm main\n" +
				"deb http://archive.example.org/ubuntu jammy multiverse\n");
			// The bracketed options must not end up in the link; the expected link starts at the
			// URL.
			File.WriteAllText (dir + "sources.list.d/ppa.list", "deb [arch=amd64 signed-by=/usr/share/keyrings/ppa.gpg] http://ppa.example.org/owner/name/ubuntu jammy main\n");
			File.WriteAllText (dir + "sources.list.d/preferences",
				"Package: *\nPin: Release jammy-updates\nPin-Priority: 500\n\n" +
				"Package: *\nPin: Origin ppa.example.org\nPin-Priority: 900");

			CubeSourcesManager manager = new CubeSourcesManager (dir + "sources.list", dir + "sources.list.d/", "binary-amd64");
			Assert.True (manager.ScanAptPreferences ());
			Assert.True (manager.ScanAllSources ());
			manager.SortSources ();

			// Constraints come out highest priority first: 900 before 500, against their file
			// order.
			Assert.Equal (new[] { "900", "500" }, manager.Constraints.Select (c => c.Priority));
			// Pinned sources lead; the rest keep file order, the deb-src line gives no link, and
			// each component gets its own link.
			Assert.Equal (new[] {
				"http://ppa.example.org/owner/name/ubuntu/dists/jammy/main/binary-amd64/Packages.gz",
				"http://archive.example.org/ubuntu/dists/jammy-updates/main/binary-amd64/Packages.gz",
				"http://archive.example.org/ubuntu/dists/jammy/main/binary-amd64/Packages.gz",
				"http://archive.example.org/ubuntu/dists/jammy/universe/binary-amd64/Packages.gz",
				"https://secure.example.org/debian/dists/bookworm/main/binary-amd64/Packages.gz",
				"http://archive.example.org/ubuntu/dists/jammy/multiverse/binary-amd64/Packages.gz",
			}, manager.Sources.Select (s => s.Link));
			Assert.Equal ("900", manager.Sources [0].Constraint.Priority);
			Assert.Equal ("http://archive.example.org/ubuntu/", manager.Sources [1].Origin);
			Assert.Equal ("jammy-updates", manager.Sources [1].Release);
			Assert.Equal ("archive.example.org_ubuntu_dists_jammy_Release", manager.Sources [5].ReleaseFilename);
			// There are four releases, one per distinct archive and suite, because jammy's three
			// components share one.
			Assert.Equal (new[] {
				"http://archive.example.org/ubuntu/dists/jammy/Release",
				"http://archive.example.org/ubuntu/dists/jammy-updates/Release",
				"https://secure.example.org/debian/dists/bookworm/Release",
				"http://ppa.example.org/owner/name/ubuntu/dists/jammy/Release",
			}, manager.Releases.Select (r => r.ReleaseLink));

			// The saved names are distinct, and only release files end in "Release".
			string[] names = manager.Sources.Select (s => s.Filename).Concat (manager.Releases.Select (r => r.ReleaseFilename)).ToArray ();
			Assert.Equal (names.Length, names.Distinct ().Count ());
			Assert.Equal (4, names.Count (n => n.EndsWith ("Release")));
		}

		[Fact]
		public void MissingFilesAreReported ()
		{
			string dir = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName + "/";
			// The folder is empty, so neither the list nor the preferences file exists.
			CubeSourcesManager manager = new CubeSourcesManager (dir + "sources.list", dir, "binary-amd64");
			Assert.False (manager.ScanAptPreferences ());
			Assert.False (manager.ScanAllSources ());
			Assert.Empty (manager.Sources);
		}
	}
}
