/*
 * Holds the settings for one run of an external program, named "axel" unless changed, and turns
 * them into its command line. FullApplicationPath gives the program to start. Arguments gives its
 * argument text, built afresh on each read from the output path, connection count, extra arguments
 * and URL held here. DeleteExisting and IsAsynchronous are only stored; nothing in this class
 * reads them.
 */
using System.IO;

namespace Axel
{
	public class AxelData
	{
		private string strFileName = "";
		private string strFileDirectory = "";
		
		private string strApplicationName = "axel";
		private string strApplicationDirectory = "";
		
		/// <summary>
		/// Unlike the other strings, this starts as null. The Arguments getter then ends with a
		/// bare space, since C# concatenation treats null as empty.
		/// </summary>
		private string strURL;
		
		private string strArguments = "";
		private string strAdditionalArguments = "";
		
		private bool blnDeleteExisting = false;
		private bool blnIsAsynchronous = false;
		
		/// <summary>
		/// Defaults to 10; setting 0 leaves --num-connections out of Arguments.
		/// </summary>
		private int intConnections = 10;
		
		public string ApplicationName
		{
			get { return strApplicationName; }
			set { strApplicationName = value; }
		}
		
		public string ApplicationDirectory
		{
			get { return strApplicationDirectory; }
			set { strApplicationDirectory = value; }
		}
		
		public string FullApplicationPath
		{
			get 
			{ 
				// With no directory, the name alone is used, for PATH to resolve.
				return System.IO.Path.Combine (strApplicationDirectory, strApplicationName); 
			}
		}
		
		public string FileName
		{
			get { return strFileName; }
			set { strFileName = value; }
		}
		public string FileDirectory
		{
			get { return strFileDirectory; }
			set { strFileDirectory = value; }
		}
		
		public string FullFilePath
		{
			get 
			{ 
				// Joins the parts with the platform separator by hand, so directory "/tmp" and
				// file "a.iso" give "/tmp/a.iso" on Unix.
				if (FileDirectory.Length > 0)
					return FileDirectory + 
						   System.IO.Path.DirectorySeparatorChar +
						   FileName;
				else
					return FileName;
			}
		}
		public string URL
		{
			set { strURL = value; }
			get { return strURL; }
		}
		
		public string AdditionalArguments
		{
			get { return strAdditionalArguments; }
			set { strAdditionalArguments = value; }
		}
		
		public int Connections
		{
			get { return intConnections; }
			set { intConnections = value; }
		}
				
		public string Arguments
		{
		    // Each set appends to what earlier sets left rather than replacing it: setting "-q"
		    // and then "-v" holds " -q  -v ".
		    set { strArguments = strArguments + " " +
					                         value +
					                         " "; }
			
			get { 
				
				// Example: directory "/tmp", file "a.iso", 10 connections and URL u add "
				// --output='/tmp/a.iso' --num-connections=10 u" to the text held, which stays as
				// it is. The single quotes keep spaces in the path together.
				string strResult = strArguments;
				if (FileName.Length > 0)
					strResult = strResult + " --output='" + FullFilePath + "'";
				
				if (Connections != 0)
					strResult = strResult + " --num-connections=" + intConnections;
				
				if (AdditionalArguments.Length > 0)
					strResult = strResult + " " + AdditionalArguments;
				
				strResult = strResult + " " + URL;
				
				return strResult; }
		}
		
		public bool DeleteExisting
		{
			get { return blnDeleteExisting; }
			set { blnDeleteExisting = value; }
		}
			
		public bool IsAsynchronous
		{
			get { return blnIsAsynchronous; }
			set { blnIsAsynchronous = value; }
		} 
	  
		public AxelData()
		{
			
		}
}
} // end of namespace
