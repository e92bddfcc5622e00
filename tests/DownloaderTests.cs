/*
 * Runs the aria2c and axel wrappers against a local file server to check that a download replaces
 * an existing file and that a missing URL fails. Each instance creates two temporary folders and
 * serves 200000 seeded random bytes from one. It downloads into the other, and Dispose stops the
 * server. Aria is started synchronously and Axel on its own thread, and both report through their
 * Finished and ErrorOccured events.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace cubeget.Tests
{
	public class DownloaderTests : IDisposable
	{
		string served = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName;
		string target = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName;
		byte[] content = new byte[200000];
		TestServer server;

		public DownloaderTests ()
		{
			// A fixed seed gives the same bytes on every run, so a failure reproduces.
			new Random (1).NextBytes (content);
			File.WriteAllBytes (Path.Combine (served, "file.bin"), content);
			server = TestServer.Files (served);
		}

		public void Dispose ()
		{
			server.Dispose ();
		}

		/// <summary>Runs aria2c on the URL; true when it finished, false when it failed.</summary>
		bool Aria (string name, bool inWorkingDirectory = false)
		{
			Aria.AriaData data = new Aria.AriaData ();
			if (!inWorkingDirectory)
				data.File_Path = target;
			data.File_Name = "out.bin";
			data.URL = server.Url + name;
			// A stale file is written first so the test shows Delete_Existing replacing it; with
			// no folder given, the working folder is target, so this path is still the one
			// replaced.
			File.WriteAllText (Path.Combine (target, "out.bin"), "old");
			data.Delete_Existing = true;
			Aria.AriaDownloader aria = new Aria.AriaDownloader (data);
			bool? finished = null;
			aria.Finished += delegate { finished = true; };
			aria.ErrorOccured += delegate { finished = false; };
			aria.StartDownload ();
			// StartDownload must return only after one event fired; if neither did, finished is
			// null and .Value throws InvalidOperationException, failing the test.
			return finished.Value;
		}

		[Fact]
		public void AriaFetchesAFile ()
		{
			Assert.True (Aria ("file.bin"));
			Assert.Equal (content, File.ReadAllBytes (Path.Combine (target, "out.bin")));

			// With no folder given, the file in the working folder is the one replaced.
			string previous = Environment.CurrentDirectory;
			Environment.CurrentDirectory = target;
			try {
				Assert.True (Aria ("file.bin", true));
			} finally {
				Environment.CurrentDirectory = previous;
			}
			// Only out.bin may remain in the folder, so the download left no other file beside it.
			Assert.Equal (new[] { "out.bin" }, Directory.GetFiles (target).Select (Path.GetFileName));
			Assert.Equal (content, File.ReadAllBytes (Path.Combine (target, "out.bin")));
		}

		[Fact]
		public void AriaFailsOnAMissingFile ()
		{
			Assert.False (Aria ("missing.bin"));
		}

		/// <summary>Runs axel on its own thread; true when it finished, false when it failed.</summary>
		bool Axel (string name, Axel.AxelDownloader[] started = null)
		{
			Axel.AxelData data = new Axel.AxelData ();
			data.FileDirectory = target;
			data.FileName = "out.bin";
			data.URL = server.Url + name;
			data.Connections = 3;
			data.DeleteExisting = true;
			data.IsAsynchronous = true;
			File.WriteAllText (data.FullFilePath, "old");
			Axel.AxelDownloader axel = new Axel.AxelDownloader (data);
			bool? finished = null;
			// The events may fire on the download thread, so the test thread blocks on this event
			// until one of them sets it.
			ManualResetEvent done = new ManualResetEvent (false);
			axel.Finished += delegate { finished = true; done.Set (); };
			axel.ErrorOccured += delegate { finished = false; done.Set (); };
			axel.StartDownloadThread ();
			// Waits at most 30 seconds, so a stuck download fails the assertion instead of hanging
			// the run.
			Assert.True (done.WaitOne (30000));
			if (finished.Value)
				Assert.Equal (100, axel.Progress);
			return finished.Value;
		}

		[Fact]
		public void AxelFetchesAFile ()
		{
			Assert.True (Axel ("file.bin"));
			Assert.Equal (content, File.ReadAllBytes (Path.Combine (target, "out.bin")));
		}

		[Fact]
		public void AxelFailsOnAMissingFile ()
		{
			Assert.False (Axel ("missing.bin"));
		}
	}
}
