/*
 * Collects the options for one aria2c run and builds its command line as properties are set. The
 * string setters and Connections add a flag to one growing string, and Arguments returns that
 * string. The other properties only store values: the downloader reads the flags, paths, program
 * name and Invoker. Each assignment adds another flag, so flags come out in the order they were
 * set, and setting a property twice repeats its flag.
 */
using System;
using System.Windows.Forms;

namespace Aria
{
    public class AriaData
    {
        private string strParam = "";
        private string strAppPath = "";
        private string strAppName = "aria2c";
        private string strFilename = "";
        private string strFilepath = "";
        private bool blnDeleteExisting = false;
        private bool blnAsync = false;
        private bool blnLinux = false;
        private bool blnDisplayOutput = false;
        private Form frmInvoker = null;

        public AriaData()
        {
        }

        /// <summary>
        /// Wraps the value in single quotes and turns each inner quote into '\'' (the POSIX shell
        /// form for a literal quote), so O'Brien becomes 'O'\''Brien'; null becomes ''.
        /// </summary>
        private static string Quote(string value)
        {
            return "'" + (value ?? "").Replace("'", "'\\''") + "'";
        }

        public bool DisplayOutput
        {
            get { return blnDisplayOutput; }
            set { blnDisplayOutput = value;  }
        }

        public bool Is_Linux
        {
            get { return blnLinux; }
            set { blnLinux = value; }
        }

        public string HTTP_Proxy
        {
            // Write-only: nothing can read back a single option, only the whole Arguments string.
            set { strParam += string.Format(" --http-proxy={0} ", Quote(value)); }
        }

        public string HTTP_Username
        {
            set { strParam += string.Format(" --http-user={0} ", Quote(value)); }
        }

        public string HTTP_Password
        {
            set { strParam += string.Format(" --http-passwd={0} ", Quote(value)); }
        }

        public int Connections
        {
            // The number is added as is, unquoted and unchecked.
            set { strParam += string.Format(" -x {0} ", value); }
        }

        public string File_Name
        {
            get { return strFilename; }
            // Adds the -o flag and also keeps the raw name, which Full_File_Path uses.
            set { strParam += string.Format(" -o {0} ", Quote(value)); strFilename = value;  }
        }

        public string File_Path
        {
            get { return strFilepath; }
            set { strParam += string.Format(" -d {0} ", Quote(value)); strFilepath = value;  }
        }

        public string Full_File_Path
        {
            // With File_Path "/tmp" and File_Name "a.iso" this gives "/tmp/a.iso". With no
            // File_Path it gives the name alone.
            get { return System.IO.Path.Combine(strFilepath, strFilename).Trim(); }
        }
        
        public string URL
        {
            // The URL becomes a quoted word with no flag in front of it.
            set { strParam += " " + Quote(value) + " "; }
        }

        public string Arguments
        {
            get { return strParam; }
            // Unlike the other setters this one adds the text unquoted, so any flags in it are
            // passed on as written. The getter returns the whole string with its padding spaces.
            set { strParam += " " + value + " "; }
        }

        public string Application_Name
        {
            get { return strAppName; }
            set { strAppName = value; }
        }

        public string Application_Path
        {
            get { return strAppPath; }
            set { strAppPath = value; }
        }

        public bool Is_Asynchronous
        {
            get { return blnAsync; }
            set { blnAsync = value; }
        }

        public bool Delete_Existing
        {
            get { return blnDeleteExisting; }
            set { blnDeleteExisting = value; }
        }

        /// <summary>
        /// When this form is set, the downloader raises its events through Invoke on it.
        /// </summary>
        public Form Invoker
        {
            get { return frmInvoker; }
            set { frmInvoker = value; }
        }
    }
}
