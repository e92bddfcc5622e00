using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Windows.Forms;

namespace Aria
{
    /// <summary>
    /// Class that downloads and monitors the download of a file using aria2c
    /// </summary>
    public class AriaDownloader
    {
        /// <summary>
        /// The object contaning the data that aria2c uses
        /// </summary>
        private AriaData data;

        /// <summary>
        /// The thread used to monitor aria2c
        /// </summary>
        private Thread thAria;

        /// <summary>
        /// The process of aria2c
        /// </summary>
        Process aria;

        /// <summary>
        /// Whether an error occurred
        /// </summary>
        private bool blnError;

        #region events
        /// <summary>
        /// Event raised when download starts
        /// </summary>
        public event EventHandler DownloadStarted;

        /// <summary>
        /// Event raised when the download process changes
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Event raised when the download finishes
        /// </summary>
        public event EventHandler Finished;

        /// <summary>
        /// Event raised when an error occurs
        /// </summary>
        public event EventHandler ErrorOccured;

        private delegate void ProgressChangedCallback(object sender, EventArgs e);
        private delegate void DownloadStartedCallback(object sender, EventArgs e);
        private delegate void FinishedCallback(object sender, EventArgs e);
        private delegate void ErrorOccuredCallback(object sender, EventArgs e);
        #endregion

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage = "";

        /// <summary>
        /// Enable debugging
        /// </summary>
        bool debug = false;

        #region variables
        /// <summary>
        /// The size that was already downloaded
        /// </summary>
        private String strSizeDownloaded = "";
        /// <summary>
        /// The total size of the file
        /// </summary>
        private String strSizeTotal = "";
        /// <summary>
        /// The progress in percent
        /// </summary>
        private int intProgress = 0;
        /// <summary>
        /// The remaining time
        /// </summary>
        private String strTimeRemain = "";
        #endregion

        /// <summary>
        /// Aria downloader constructor
        /// </summary>
        /// <param name="data">Aria data object contaning aria options and parameters</param>
        public AriaDownloader(AriaData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Start the download
        /// </summary>
        public void StartDownload()
        {
            if (debug) Console.WriteLine("[Aria2] Starting download");
            
            // Runs on the calling thread even when the download itself is asynchronous.
            if (data.Delete_Existing)
                DeleteExisting();
            if (data.Is_Asynchronous)
            {
                if (debug) Console.WriteLine("[Aria2] Starting async");
                // create a new thread with the download function
                thAria = new Thread(new ThreadStart(Download));
                //start the thread
                thAria.Start();

            }
            else
                Download();
        }
		
		/// <summary>
		/// Delete the file that would be downloaded it it already exists
		/// </summary>
		private void DeleteExisting(){
			// A failed delete is ignored, and the download still starts.
			try {
                if (debug) Console.WriteLine("[Aria2] File already exist.");
                // With no File_Path this is the name alone, in the current directory.
                string completeFile = data.Full_File_Path;
                if (File.Exists(completeFile))
                    File.Delete(completeFile);
                if (debug)Console.WriteLine("[Aria2] Deleted");
			} catch (Exception ex) {
				if (debug)
					Console.WriteLine ("[Aria2] Unable to delete : " + ex.Message);
			}
		}

        /// <summary>
        /// Kill the aria2c process
        /// </summary>
        public void Kill()
        {
            if (debug)
                Console.WriteLine("[Aria2] Suicide");
            // If the process has not been started yet, this does nothing. Kill can be called from
            // another thread while Download is reading the output.
            if (aria != null)
            {
                try
                {
                    aria.Kill();
                    if (debug)
                        Console.WriteLine("[Aria2] Suicide Complete");
                }
                catch (Exception exc)
                {
                    if (debug)
                        Console.WriteLine("[Aria2] Unable to kill self : " + exc.Message);
                }
            }
        }

        /// <summary>
        /// Function to start and listen to Aria2c using a background process
        /// </summary>
        public void Download()
        {
            if (debug) Console.WriteLine("[Aria2] Thread started");

            // no error so far
            blnError = false;
            // create a new process
            aria = new Process();
            // create the info class for the process
            ProcessStartInfo start = new ProcessStartInfo();
            // An empty Application_Path means only the name is used. If the file is not found,
            // "aria2c" is left for the OS to resolve through PATH.
            string appName = data.Application_Path.Length == 0 ? data.Application_Name : data.Application_Path + System.IO.Path.DirectorySeparatorChar + data.Application_Name;
            if (!File.Exists(appName))
            {
                Console.WriteLine("Using local aria2c");
                appName = "aria2c";
            }
            else
                Console.WriteLine("Using static aria2c at " + appName);

            start.FileName = appName;
                
            start.Arguments = data.Arguments.Trim();
            // UseShellExecute must be false for RedirectStandardOutput to work.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.CreateNoWindow = true;
            
            // some debugging
            if (debug) Console.WriteLine("[Aria2] PARAM Filename : " + start.FileName);
            if (debug) Console.WriteLine("[Aria2] PARAM Working Directory : " + start.WorkingDirectory);
            if (debug) Console.WriteLine("[Aria2] PARAM Arguments : " + start.Arguments);
            // set the info as process info
            aria.StartInfo = start;
            // Start aria2c
            try
            {
                // Start failure from a missing executable throws instead of returning false, and
                // that is handled by the catch below.
                if (aria.Start())
                {
                    // raise download started
                    OnDownloadStarted();
                }
                else
                {
                    if (debug) Console.WriteLine("[Aria2] Internal Error : Failed to start");
                    blnError = true;
                    ErrorMessage = "There was a problem with the downloader";
                    OnErrorOccured();
                    return;                    
                }

                // get the output of the aria2c process
                string strOutput;
                // Reads line by line until aria2c closes stdout. This blocks the calling thread,
                // so with a synchronous download it also blocks the UI.
                while (!aria.StandardOutput.EndOfStream)
                {
                    strOutput = aria.StandardOutput.ReadLine();
                    // The carriage return makes progress lines overwrite each other on the
                    // console.
                    Console.Write("[ARIA2]" + strOutput + "\r");
                    // analyze the ouput
                    AnalyzeOutput(strOutput);
                }

                // wait for the aria to exit
                aria.WaitForExit();
                // check the exit code
                if (aria.ExitCode != 0)
                {
                    // we need to let the user know ... the download may have failed
                    if (!blnError)
                    {
                        ErrorMessage = "Download Aborted! Exit Code: " + aria.ExitCode;
                        blnError = true;
                        OnErrorOccured();
                        if (debug) Console.WriteLine("[Aria2] TRY : Download Aborted! Exit Code : " + aria.ExitCode);
                    }
                }
            }
            catch { 
                if (debug) Console.WriteLine("[Aria2] CATCH : Download Aborted! Failed to get the exit code");
                // aria2c is stopped, as nothing reads its output any more.
                Kill();
                ErrorMessage = "Download Aborted. Failed to get the exit code";
                blnError = true;
                OnErrorOccured();
            }
            finally {
                aria.Close();
            }
        }

        /// <summary>
        /// Function to analyze the output of aria2c
        /// </summary>
        /// <param name="strLine">The line that was output by aria2c</param>
        public void AnalyzeOutput(string strLine)
        {
            // filter lines starting with [
            if (strLine.StartsWith("["))
            {

                // Expects progress lines like "[#1 SIZE:1.2MiB/4.8MiB(25%) CN:1 ETA:3s]". Here
                // strSizeDownloaded is "1.2MiB", strSizeTotal is "4.8MiB" and intProgress is 25.
                string[] strArray = strLine.Split(' ');
                foreach (string strCur in strArray)
                    if (strCur.StartsWith("SIZE"))
                    {

                        // filter and split the size string
                        String[] strSize = strCur.Replace("SIZE:", "").Split('/');
                        // A SIZE token without '/' throws when strSize[1] is read, and a
                        // non-numeric percent throws from Convert. Either one ends Download
                        // through its catch, which kills aria2c.
                        strSizeDownloaded = strSize[0];

                        if (!strSize[1].Contains("("))
                            strSizeTotal = strSize[1];
                        else
                        {
                            string[] strSize2 = strSize[1].Split('(');
                            strSizeTotal = strSize2[0];
                            intProgress = Convert.ToInt32(strSize2[1].Replace(")", "").Replace("%", "").Trim());
                        }



                    }
                    else if (strCur.StartsWith("ETA"))
                    {
                        // filter the remaining time and save it in class variable
                        strTimeRemain = strCur.Replace("ETA:", "").Replace("]", "");
                    }

                // call the progress changed event
                OnProgressChanged();
            }
            else if (strLine.Contains("NOTICE"))
            {
                // NOTICE = information about the download
                // check for completion
                if (strLine.Contains("Download complete"))
                {
                    if (debug) Console.WriteLine("[Aria2] Download completed");
                    // set the values
                    intProgress = 100;
                    strTimeRemain = "00s";
                    // Forces the final values, because the last progress line may show less than
                    // the full size.
                    strSizeDownloaded = strSizeTotal;
                    // raise process changed and finished
                    OnProgressChanged();
                    OnFinished();
                }
            }
            else if (strLine.Contains("ERROR"))
            {
                // an error occurred
                if (debug) Console.WriteLine("[Aria2] An error Occured");
                // error occurred
                blnError = true;
                ErrorMessage = strLine.Trim();
                // raise error occured
                OnErrorOccured();

            }
        }

        /// <summary>
        /// Called when progress changes
        /// </summary>
        protected virtual void OnProgressChanged()
        {
            // if there aren't any event handlers attached then return
            if (ProgressChanged == null)
                return;

            // check if we need to InvokeRequired
            if (data.Invoker != null)
                data.Invoker.Invoke(new ProgressChangedCallback(this.ProgressChangedM), new Object[] { this, EventArgs.Empty });
            else
                this.ProgressChangedM(this, EventArgs.Empty);

        }

        /// <summary>
        /// Called when download starts
        /// </summary>
        protected virtual void OnDownloadStarted()
        {
            // if there aren't any event handlers attached then return
            if (DownloadStarted == null)
                return;
            // check if we need to InvokeRequired
            if (data.Invoker != null)
                data.Invoker.Invoke(new DownloadStartedCallback(this.DownloadStartedM), new Object[] { this, EventArgs.Empty });
            else
                this.DownloadStartedM(this, EventArgs.Empty);
        }


        /// <summary>
        /// Called when download is finished
        /// </summary>
        protected virtual void OnFinished()
        {
            // if there aren't any event handlers attached then return
            if (Finished == null)
                return;
            // check if we need to InvokeRequired
            if (data.Invoker != null)
                data.Invoker.Invoke(new FinishedCallback(this.FinishedM), new Object[] { this, EventArgs.Empty });
            else
                this.FinishedM(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when an error occurred
        /// </summary>
        protected virtual void OnErrorOccured()
        {
            // if there aren't any event handlers attached then return
            if (ErrorOccured == null)
                return;
            // check if we need to InvokeRequired
            if (data.Invoker != null)
                data.Invoker.Invoke(new ErrorOccuredCallback(this.ErrorOccuredM), new Object[] { this, EventArgs.Empty });
            else
                this.ErrorOccuredM(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invokes the ProgressChanged event
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The arguments of the event</param>
        private void ProgressChangedM(object sender, EventArgs e)
        {
            this.ProgressChanged(sender, e);
        }

        /// <summary>
        /// Invokes the DownloadStarted event
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The arguments of the event</param>
        /// </summary>
        private void DownloadStartedM(object sender, EventArgs e)
        {
            this.DownloadStarted(sender, e);
        }

        /// <summary>
        /// Invokes the Finished event
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The arguments of the event</param>
        private void FinishedM(object sender, EventArgs e)
        {
            this.Finished(sender, e);
        }

        /// <summary>
        /// Invokes the ErrorOccured event
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The arguments of the event</param>
        private void ErrorOccuredM(object sender, EventArgs e)
        {
            this.ErrorOccured(sender, e);
        }

        /// <summary>
        /// Gets the complete file path to the file beiing downloaded
        /// </summary>
        public String CompleteFilePath
        {
            get
            {
                return data.Full_File_Path;
            }
        }

        /// <summary>
        /// Gets the directory the file is being downloaded to
        /// </summary>
        public String FilePath
        {
            get
            {
                return data.File_Path;
            }
        }

        /// <summary>
        /// Gets the name of the file being downloaded
        /// </summary>
        public String FileName
        {
            get
            {
                return data.File_Name;
            }
        }

        /// <summary>
        /// Gets the download progress
        /// </summary>
        public int Progress
        {
            get
            {
                return intProgress;
            }
        }

        /// <summary>
        /// Gets the total size of the file beiing downloaded
        /// </summary>
        public String TotalSize
        {
            get
            {
                return strSizeTotal;
            }
        }

        /// <summary>
        /// Gets the current size that has been downloaded of the file
        /// </summary>
        public String CurrentSize
        {
            get
            {
                return strSizeDownloaded;
            }
        }

        /// <summary>
        /// Gets the time remaining for the download to be completed
        /// </summary>
        public String TimeRemaining
        {
            get
            {
                return strTimeRemain;
            }
        }

        /// <summary>
        /// Gets the last error message
        /// </summary>
        public String Error_Message
        {
            get
            {
                return ErrorMessage;
            }
        }

        /// <summary>
        /// Gets if an error occured
        /// </summary>
        public bool Is_Error_Occured
        {
            get
            {
                return blnError;
            }
        }
    }


}
