/*
 * Checks CubeAddAptRepositoryFetcher, which turns a ppa: line into a PPA's title, series and deb
 * line format. It runs against a local Launchpad API server started from a Python script. The
 * constructor points the launchpad-api setting at that server, and Dispose restores the config
 * file before stopping it.
 */
using System;
using Xunit;

namespace cubeget.Tests
{
	public class FetcherTests : IDisposable
	{
		TestServer launchpad = new TestServer ("stubs/launchpad.py {0}", TestServer.RepositoryRoot);
		IDisposable settings;

		public FetcherTests ()
		{
			settings = Gui.Settings ("launchpad-api", launchpad.Url + "1.0/");
		}

		public void Dispose ()
		{
			settings.Dispose ();
			launchpad.Dispose ();
		}

		/// <summary>Fetches the line; true on success, false on failure.</summary>
		static bool Fetch (CubeAddAptRepositoryFetcher fetcher, string line)
		{
			// success stays null until one of the events sets it; Gui.WaitFor pumps GTK events
			// while polling, up to its 30-second default.
			bool? success = null;
			fetcher.GetRepositoriesSuccess += delegate { success = true; };
			fetcher.GetRepositoriesFailed += delegate { success = false; };
			fetcher.StartRepositoryPPAFetch (line);
			Assert.True (Gui.WaitFor (() => success.HasValue));
			return success.Value;
		}

		[Fact]
		public void FetchesAKnownPPA ()
		{
			CubeAddAptRepositoryFetcher fetcher = new CubeAddAptRepositoryFetcher ();
			Assert.True (Fetch (fetcher, "ppa:example/tools"));
			Assert.Equal ("Example Tools", fetcher.Title);
			Assert.Equal (new[] { "jammy", "focal", "noble" }, fetcher.Series);
			// DebAddressFormat holds a placeholder for the series, so formatting it with jammy
			// yields a whole deb line.
			Assert.Equal ("deb http://ppa.launchpad.net/example/tools/ubuntu jammy main", string.Format (fetcher.DebAddressFormat, "jammy"));
		}

		[Fact]
		public void FailsOnAnUnknownPPAAndAMalformedLine ()
		{
			CubeAddAptRepositoryFetcher unknown = new CubeAddAptRepositoryFetcher ();
			Assert.False (Fetch (unknown, "ppa:example/nothere"));
			Assert.Contains ("no PPA", unknown.ErrorMessage);
			// Series is expected to be empty, not null, after a failed fetch.
			Assert.Empty (unknown.Series);

			CubeAddAptRepositoryFetcher malformed = new CubeAddAptRepositoryFetcher ();
			// A plain deb line is rejected before any lookup as not being a ppa: line.
			Assert.False (Fetch (malformed, "deb http://example.org jammy main"));
			Assert.Contains ("not a PPA line", malformed.ErrorMessage);
		}
	}
}
