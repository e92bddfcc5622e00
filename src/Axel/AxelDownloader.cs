using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace Axel
{
	/// <summary>
	/// Downloads a file with axel and follows its progress from axel's output. The events are
	/// raised on the download thread.
	/// </summary>
	public class AxelDownloader
	{
		private AxelData data;
		private Thread thAxel;
		private Process axel;
		private int intProgress = 0;
		
		/// <summary>
		/// Raised each time the progress percentage moves.
		/// </summary>
		public event EventHandler StateChanged;
		public event EventHandler Finished;
		public event EventHandler ErrorOccured;
		
		/// <summary>
		/// Axel's progress lines start with the percentage, e.g. "[ 34%]  .......... [1.5MB/s]".
		/// </summary>
		private static Regex rgxProgress = new Regex (@"\[\s*(\d+)%\]");
		
		public AxelDownloader (AxelData data)
		{
			this.data = data;
		}
		
		/// <summary>
		/// Starts the download, on a thread of its own when the data says it is asynchronous.
		/// </summary>
		public void StartDownloadThread ()
		{
			if (data.DeleteExisting && File.Exists (data.FullFilePath))
				File.Delete (data.FullFilePath);
			if (data.IsAsynchronous) {
				thAxel = new Thread (new ThreadStart (Download));
				thAxel.Start ();
			} else
				Download ();
		}
		
		/// <summary>
		/// Runs axel and reads its output until it exits.
		/// </summary>
		public void Download ()
		{
			ProcessStartInfo start = new ProcessStartInfo ();
			// A bundled axel is used when it is there, else axel is looked up in PATH.
			start.FileName = File.Exists (data.FullApplicationPath) ? data.FullApplicationPath : "axel";
			start.Arguments = data.Arguments.Trim ();
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.CreateNoWindow = true;
			axel = new Process ();
			axel.StartInfo = start;
			try {
				axel.Start ();
				string line;
				while ((line = axel.StandardOutput.ReadLine ()) != null)
					AnalyzeOutput (line);
				axel.WaitForExit ();
				if (axel.ExitCode == 0) {
					intProgress = 100;
					OnEvent (StateChanged);
					OnEvent (Finished);
				} else
					OnEvent (ErrorOccured);
			} catch {
				// axel could not be started
				OnEvent (ErrorOccured);
			}
		}
		
		private void AnalyzeOutput (string line)
		{
			Match m = rgxProgress.Match (line);
			if (m.Success) {
				int value = Convert.ToInt32 (m.Groups [1].Value);
				if (value != intProgress) {
					intProgress = value;
					OnEvent (StateChanged);
				}
			}
		}
		
		private void OnEvent (EventHandler handler)
		{
			if (handler != null)
				handler (this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Stops axel; nothing happens when it has not been started or has already ended.
		/// </summary>
		public void Terminate ()
		{
			try {
				if (axel != null && !axel.HasExited)
					axel.Kill ();
			} catch {
			}
		}
		
		/// <summary>
		/// The progress in percent.
		/// </summary>
		public int Progress
		{
			get { return intProgress; }
		}
	}
}
