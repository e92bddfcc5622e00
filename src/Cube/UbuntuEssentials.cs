/*
 * Gathers the fixed file system locations of a Debian-style apt and dpkg installation as read-only
 * static properties, plus a lookup for an installed terminal program. The paths are constants.
 * Only Home is read at call time, from the HOME environment variable, and it yields null when that
 * variable is unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Cube {
    public class UbuntuEssentials {
        private static string strPackageListDirectoryPath = "/var/lib/apt/lists";
        private static string strStatusFilePath = "/var/lib/dpkg/status";
        private static string strSourcesListFilePath = "/etc/apt/sources.list";
        private static string strOtheSourcesListDirectoryPath = "/etc/apt/sources.list.d/";
        private static string strAptPreferencesFilePath = "/etc/apt/preferences";
        private static string strHomeDirectoryPath = "/home/";
        private static string strMD5SumProvider = "/usr/bin/md5sum";
        public static string PackageListDirectoryPath { get { return strPackageListDirectoryPath; } }
        public static string StatusFilePath { get { return strStatusFilePath; } }
        public static string SourcesListFilePath { get { return strSourcesListFilePath; } }
        public static string OtherSourcesListDirectoryPath { get { return strOtheSourcesListDirectoryPath; } }
        public static string AptPreferencesFilePath { get { return strAptPreferencesFilePath; } }
        public static string UbuntuHomeDirectory { get { return strHomeDirectoryPath; } }
        public static string MD5SumProvider { get { return strMD5SumProvider; } }
        public static string Home { get { return System.Environment.GetEnvironmentVariable("HOME"); } }

        /// <summary>
        /// Checks the candidates in list order and returns the first that exists, so mate-terminal
        /// wins over gnome-terminal when both are installed; returns null when none is found.
        /// </summary>
        public static string FindTerminal() {
            List<string> list = new List<string>();
            list.Add("/usr/bin/mate-terminal");
            list.Add("/usr/bin/gnome-terminal");
            list.Add("/usr/bin/xterm");
            list.Add("/usr/bin/xfce4-terminal");
            list.Add("/usr/bin/lxterminal");
            foreach (string possiblepath in list) {
                if (File.Exists(possiblepath)) return possiblepath;
            }
            return null;
        }
    }
}
