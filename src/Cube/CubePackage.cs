using System;
using System.Collections.Generic;

namespace Cube {
	/// <summary>
	/// One package's control fields ("Package", "Version", "Size", "Status", ...), in the order
	/// they were added.
	/// </summary>
	public class CubePackage {
		private Dictionary<string, string> dicPackageInfo = new Dictionary<string, string> ();

		public CubePackage () { }

		/// <summary>
		/// Sets the field; a field added again keeps its place and takes the new value.
		/// </summary>
		public void AddToPackageInfo (string key, string value)
		{
			dicPackageInfo[key] = value;
		}

		/// <summary>
		/// Returns null when the package has no such field.
		/// </summary>
		public string GetValue (string key)
		{
			string value;
			dicPackageInfo.TryGetValue (key, out value);
			return value;
		}

		public Dictionary<string, string> PackageDictionary {
			get { return dicPackageInfo; }
		}
	}

	/// <summary>
	/// Orders packages by their "Package" field, the order CubePackageFinder.FindIndex searches in.
	/// </summary>
	public class Comparer : IComparer<CubePackage> {
		public int Compare (CubePackage x, CubePackage y)
		{
			return String.CompareOrdinal (x.GetValue ("Package"), y.GetValue ("Package"));
		}
	}
}
