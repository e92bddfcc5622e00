using System;
using System.Collections.Generic;
using System.IO;

namespace Cube {
	/// <summary>
	/// Reads and writes a named settings file in a folder: one "key=value" a line, lines that
	/// start with '#' are comments.
	/// </summary>
	public class CubeConfigurationManager {
		private string strDirectory;
		private string strFile;
		private List<string> lstLines = new List<string> ();

		public CubeConfigurationManager (string directory)
		{
			strDirectory = directory;
		}

		/// <summary>
		/// Loads the settings file of that name; false when there is none.
		/// </summary>
		public bool OpenConfiguration (string name)
		{
			string file = Path.Combine (strDirectory, name);
			if (!File.Exists (file))
				return false;
			strFile = file;
			lstLines = new List<string> (File.ReadAllLines (file));
			return true;
		}

		/// <summary>
		/// Makes an empty settings file of that name, and its folder, and opens it.
		/// </summary>
		public void CreateConfiguration (string name)
		{
			Directory.CreateDirectory (strDirectory);
			File.WriteAllText (Path.Combine (strDirectory, name), "");
			OpenConfiguration (name);
		}

		private int IndexOf (string key)
		{
			return lstLines.FindIndex (l => !l.StartsWith ("#") && l.Contains ("=") && l.Substring (0, l.IndexOf ('=')).Trim () == key);
		}

		/// <summary>
		/// The value of the key, or null when the key is absent.
		/// </summary>
		public string GetValue (string key)
		{
			int i = IndexOf (key);
			return i < 0 ? null : lstLines [i].Substring (lstLines [i].IndexOf ('=') + 1).Trim ();
		}

		/// <summary>
		/// Sets the key; a key already there keeps its value unless overwrite is true.
		/// </summary>
		public void AddValue (string key, string value, bool overwrite)
		{
			int i = IndexOf (key);
			if (i < 0)
				lstLines.Add (key + "=" + value);
			else if (overwrite)
				lstLines [i] = key + "=" + value;
		}

		/// <summary>
		/// Writes the opened settings file back.
		/// </summary>
		public void Save ()
		{
			File.WriteAllLines (strFile, lstLines.ToArray ());
		}
	}

	/// <summary>
	/// Reads single settings from the program's configuration folder.
	/// </summary>
	public class CubeSConfigurationManager {
		/// <summary>
		/// The key's value in that settings file, or null when the file or the key is absent.
		/// </summary>
		public static string GetValue (string configurationName, string key)
		{
			CubeConfigurationManager manager = new CubeConfigurationManager (new CubeConfiguration ().ConfigurationDirectory);
			return manager.OpenConfiguration (configurationName) ? manager.GetValue (key) : null;
		}
	}
}
