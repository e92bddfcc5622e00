using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace cubeget.Tests
{
	/// <summary>
	/// Runs a python3 server of the tests' own on 127.0.0.1 at a free port, and stops it on
	/// Dispose: by default a plain file server over a folder, or a script from stubs/.
	/// </summary>
	public sealed class TestServer : IDisposable
	{
		private Process process;
		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		public static TestServer Files (string directory)
		{
			return new TestServer ("-m http.server {0} --bind 127.0.0.1 --directory \"" + directory + "\"");
		}

		/// <param name="arguments">python3's arguments, with {0} for the port</param>
		public TestServer (string arguments, string workingDirectory = null)
		{
			TcpListener l = new TcpListener (IPAddress.Loopback, 0);
			l.Start ();
			Port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop ();
			ProcessStartInfo start = new ProcessStartInfo ("python3", string.Format (arguments, Port));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			start.WorkingDirectory = workingDirectory ?? Directory.GetCurrentDirectory ();
			process = Process.Start (start);
			process.OutputDataReceived += delegate { };
			process.ErrorDataReceived += delegate { };
			process.BeginOutputReadLine ();
			process.BeginErrorReadLine ();
			for (int i = 0; i < 100; i++) {
				try {
					using (TcpClient c = new TcpClient ("127.0.0.1", Port))
						return;
				} catch (SocketException) {
					Thread.Sleep (100);
				}
			}
			throw new Exception ("test server did not start: python3 " + start.Arguments);
		}

		/// <summary>The repository's root, found above the test assembly by its stubs folder.</summary>
		public static string RepositoryRoot {
			get {
				DirectoryInfo d = new DirectoryInfo (AppDomain.CurrentDomain.BaseDirectory);
				while (!Directory.Exists (Path.Combine (d.FullName, "stubs")))
					d = d.Parent;
				return d.FullName;
			}
		}

		public void Dispose ()
		{
			try { process.Kill (); process.WaitForExit (5000); } catch { }
		}
	}
}
