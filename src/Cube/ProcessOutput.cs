/*
 * Runs external programs without a shell or window, and either collects their standard output as
 * text or returns their exit code. Each public method builds a new Process, stores it in the
 * shared static proc field and then uses it. Both Read overloads hand control to Start, which acts
 * on the process the preceding Read stored there, reads the redirected output line by line and
 * retries once on failure.
 */
using System;
using System.Diagnostics;
namespace Cube {
    public class ProcessOutput {
        private static Process proc;
        public ProcessOutput() { }

        /// <summary>
        /// Reads external command output.
        /// Warning : This function does not support parameters. Use ::Run::(String, String) method for such task.
        /// </summary>
        /// <param name="strFileName">File name of the process</param>
        /// <returns>Output of the process</returns>
        public static string Read(string strFileName) {
            proc = new Process();
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = strFileName;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.CreateNoWindow = true;
            proc.StartInfo = start;
            return Start(true);
        }
        /// <summary>
        /// Reads external command output.
        /// </summary>
        /// <param name="strFileName">File name of the process</param>
        /// <returns>Output of the process</returns>
        public static string Read(string strFileName, string strArgs) {
            proc = new Process();
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = strFileName;
            start.Arguments = strArgs;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.CreateNoWindow = true;
            proc.StartInfo = start;
            return Start(true);
        }
        /// <summary>
        /// Returns the exit code, or -1 when the process cannot be started; standard output is
        /// redirected, read and dropped.
        /// </summary>
        public static int Run(string strFileName, string strArgs) {
            proc = new Process();
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = strFileName;
            start.Arguments = strArgs;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.CreateNoWindow = true;
            proc.StartInfo = start;
            try {
                proc.Start();
            }
            catch {
                return -1;
            }
            // Output is drained before waiting, so the child cannot stall on a full output pipe
            // while this side waits for it to exit; the text itself is discarded.
            proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            int exitCode = proc.ExitCode;
            proc.Close();
            return exitCode;
        }
        /// <summary>
        /// Same as the two-argument Run, except that the program starts in dir, which is where any
        /// relative paths it uses resolve.
        /// </summary>
        public static int Run(string strFileName, string strArgs, string dir) {
            proc = new Process();
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = strFileName;
            start.Arguments = strArgs;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.CreateNoWindow = true;
            start.WorkingDirectory = dir;
            proc.StartInfo = start;
            try {
                proc.Start();
            }
            catch {
                return -1;
            }
            proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            int exitCode = proc.ExitCode;
            proc.Close();
            return exitCode;
        }

        /// <summary>
        /// Starts the process already stored in proc, joins each output line with "\r\n" and trims
        /// the whole result, so lines "a" and "b" become "a\r\nb". Any exception during start or
        /// reading triggers one more attempt on the same process with attemptAgainOnce false. If
        /// that attempt also throws, a message is written to the console and null is returned, so
        /// callers of Read must handle null as well as an empty string.
        /// </summary>
        private static string Start(bool attemptAgainOnce) {
            string strResult = "";
            try {
                proc.Start();
                while (!proc.StandardOutput.EndOfStream) {
                    strResult += proc.StandardOutput.ReadLine() + "\r\n";
                }
                proc.StandardOutput.Close();
                proc.Close();
            }
            catch {
                if (attemptAgainOnce) {
                    Console.WriteLine("[Cube Process Output] Failed to run external command. Attempting to run again");
                    return Start(false);
                }
                Console.WriteLine("[Cube Process Output] Failed to run external command.");
                return null;
            }
            return strResult.Trim();
        }
    }
}
