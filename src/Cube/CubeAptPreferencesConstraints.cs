using System;
using System.Collections.Generic;

namespace Cube {
	/// <summary>
	/// One stanza of apt's preferences file: Package, Pin and Pin-Priority.
	/// </summary>
	public class CubeAptPreferencesConstraints {
		private string strName, strPin, strPriority;

		public CubeAptPreferencesConstraints (string name, string pin, string priority)
		{
			strName = name;
			strPin = pin;
			strPriority = priority;
		}

		public string Name {
			get { return strName; }
		}
		public string Pin {
			get { return strPin; }
		}
		public string Priority {
			get { return strPriority; }
		}
	}

	/// <summary>
	/// Puts the higher Pin-Priority first; a priority that is not a number counts as 0.
	/// </summary>
	public class ComparerConstraints : IComparer<CubeAptPreferencesConstraints> {
		public int Compare (CubeAptPreferencesConstraints x, CubeAptPreferencesConstraints y)
		{
			return Priority (y).CompareTo (Priority (x));
		}

		private static int Priority (CubeAptPreferencesConstraints c)
		{
			int value;
			return Int32.TryParse (c.Priority, out value) ? value : 0;
		}
	}
}
