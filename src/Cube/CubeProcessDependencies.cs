using System;
using System.Collections.Generic;
using System.Linq;

namespace Cube {
	/// <summary>
	/// What packages need: their Depends and Pre-Depends, followed through.
	/// </summary>
	public partial class CubeProcess {
		/// <summary>
		/// The packages and, followed through, what they need that is not installed in a fitting
		/// version: a downloaded package that meets a need is taken, and what it needs in turn.
		/// An alternative "a | b" is met by the first that is installed or downloaded, else by the
		/// first that is available; a name that only some package Provides, by that package. Needs
		/// that nothing meets are added to missing. With the setting
		/// enable-reverse-dependency-check "true", an installed package that depends on a package
		/// taken here, and has an upgrade itself, is taken too.
		/// </summary>
		public List<CubePackage> FindDependencies (IEnumerable<CubePackage> packages, List<string> missing)
		{
			bool reverse = CubeSConfigurationManager.GetValue ("config", "enable-reverse-dependency-check") == "true";
			List<CubePackage> result = new List<CubePackage> ();
			Queue<CubePackage> queue = new Queue<CubePackage> (packages);
			while (queue.Count > 0) {
				CubePackage p = queue.Dequeue ();
				if (result.Contains (p))
					continue;
				result.Add (p);
				foreach (string need in Needs (p)) {
					bool installed;
					CubePackage meet = Meet (need, out installed);
					if (meet != null)
						queue.Enqueue (meet);
					else if (!installed && !missing.Contains (need))
						missing.Add (need);
				}
				if (!reverse || !dicInstalled.ContainsKey (p.GetValue ("Package")))
					continue;
				foreach (CubePackage inst in dicInstalled.Values) {
					CubePackage upgrade;
					if (dicPackages.TryGetValue (inst.GetValue ("Package"), out upgrade) && upgrade.GetValue ("Status") != "0" &&
						Needs (inst).Any (need => need.Split ('|').Any (alt => Parse (alt) [0] == p.GetValue ("Package"))))
						queue.Enqueue (upgrade);
				}
			}
			return result;
		}

		/// <summary>
		/// The package's Pre-Depends and Depends, one entry a need ("a (>= 1) | b").
		/// </summary>
		private static IEnumerable<string> Needs (CubePackage p)
		{
			string fields = (p.GetValue ("Pre-Depends") ?? "") + "," + (p.GetValue ("Depends") ?? "");
			return fields.Split (',').Select (n => n.Trim ()).Where (n => n.Length > 0);
		}

		/// <summary>
		/// "name:any (>= 1.0) [amd64]" as { "name", ">=", "1.0" }; a need with no version has
		/// nulls there.
		/// </summary>
		private static string[] Parse (string alternative)
		{
			string a = alternative.Trim ();
			if (a.Contains ("["))
				a = a.Substring (0, a.IndexOf ('[')).Trim ();
			string op = null, version = null;
			if (a.Contains ("(")) {
				string constraint = a.Substring (a.IndexOf ('(') + 1).TrimEnd (')', ' ').Trim ();
				a = a.Substring (0, a.IndexOf ('(')).Trim ();
				int i = 0;
				while (i < constraint.Length && "<>=".IndexOf (constraint [i]) >= 0)
					i++;
				op = constraint.Substring (0, i);
				version = constraint.Substring (i).Trim ();
			}
			if (a.Contains (":"))
				a = a.Substring (0, a.IndexOf (':'));
			return new[] { a, op, version };
		}

		private static bool Fits (string version, string op, string wanted)
		{
			if (op == null)
				return true;
			if (version == null)
				return false;
			int c = CompareVersions (version, wanted);
			switch (op) {
			case "<<": return c < 0;
			case "<=": case "<": return c <= 0;
			case "=": return c == 0;
			case ">=": case ">": return c >= 0;
			case ">>": return c > 0;
			}
			return false;
		}

		/// <summary>
		/// Whether the package is the one wanted, or Provides it, in a fitting version.
		/// </summary>
		private static bool Satisfies (CubePackage p, string[] wanted)
		{
			if (p.GetValue ("Package") == wanted [0])
				return Fits (p.GetValue ("Version"), wanted [1], wanted [2]);
			foreach (string provided in (p.GetValue ("Provides") ?? "").Split (',')) {
				string[] v = Parse (provided);
				if (v [0] == wanted [0] && (wanted [1] == null || Fits (v [2], wanted [1], wanted [2])))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The package that meets the need, or null: then installed tells whether an installed
		/// package already meets it.
		/// </summary>
		private CubePackage Meet (string need, out bool installed)
		{
			installed = false;
			string[][] alternatives = need.Split ('|').Select (Parse).ToArray ();
			foreach (string[] alt in alternatives) {
				if (dicInstalled.Values.Any (i => Satisfies (i, alt))) {
					installed = true;
					return null;
				}
				CubePackage downloaded = Candidates (alt).FirstOrDefault (p => p.GetValue ("Status") == "-2");
				if (downloaded != null)
					return downloaded;
			}
			foreach (string[] alt in alternatives) {
				CubePackage available = Candidates (alt).FirstOrDefault (p => p.GetValue ("Filename") != null);
				if (available != null)
					return available;
			}
			return null;
		}

		/// <summary>
		/// The project's packages that meet the alternative: the package of that name first, then
		/// those that provide it.
		/// </summary>
		private IEnumerable<CubePackage> Candidates (string[] alt)
		{
			CubePackage p;
			if (dicPackages.TryGetValue (alt [0], out p) && Satisfies (p, alt))
				yield return p;
			foreach (CubePackage provider in dicPackages.Values)
				if (provider.GetValue ("Package") != alt [0] && provider.GetValue ("Provides") != null && Satisfies (provider, alt))
					yield return provider;
		}
	}
}
