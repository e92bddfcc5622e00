/*
 * Checks CubePackageFinder's static lookups on a five-package SortedList built in memory. The
 * lookups cover name matching by start, end or substring, section matching, and filters by status
 * or by key presence. Upgrade detection is checked over both a dictionary and a list, and lookup
 * by name or by index.
 */
using System.Collections.Generic;
using System.Linq;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	public class PackageFinderTests
	{
		static CubePackage Package (string name, string status, string section)
		{
			CubePackage p = new CubePackage ();
			p.AddToPackageInfo ("Package", name);
			// A null status leaves the Status key out entirely, which lets FindByKey show
			// libbar-dev is skipped.
			if (status != null)
				p.AddToPackageInfo ("Status", status);
			p.AddToPackageInfo ("Section", section);
			return p;
		}

		static SortedList<string, CubePackage> Packages ()
		{
			SortedList<string, CubePackage> dic = new SortedList<string, CubePackage> ();
			foreach (CubePackage p in new[] {
				Package ("libfoo1", "0", "libs"), Package ("foo-utils", "-1", "utils"),
				Package ("bar", "-2", "Network"), Package ("libbar-dev", null, "libdevel"),
				Package ("baz", "-1", "net") })
				dic.Add (p.GetValue ("Package"), p);
			return dic;
		}

		static string[] Names (IEnumerable<CubePackage> ps)
		{
			return ps.Select (p => p.GetValue ("Package")).OrderBy (n => n).ToArray ();
		}

		[Fact]
		public void SearchesByNameStatusCategoryAndKey ()
		{
			SortedList<string, CubePackage> dic = Packages ();
			Assert.Equal (new[] { "libbar-dev", "libfoo1" }, Names (CubePackageFinder.FindByPackageName ("lib", "start", dic)));
			Assert.Equal (new[] { "libbar-dev" }, Names (CubePackageFinder.FindByPackageName ("-dev", "end", dic)));
			Assert.Equal (new[] { "foo-utils", "libfoo1" }, Names (CubePackageFinder.FindByPackageName ("foo", "contains", dic)));
			// An unknown match mode gives no results rather than throwing.
			Assert.Empty (CubePackageFinder.FindByPackageName ("foo", "other", dic));
			// Category matching ignores case and matches substrings, so NET finds both Network and
			// net.
			Assert.Equal (new[] { "bar", "baz" }, Names (CubePackageFinder.FindByCategory ("Section", "NET", dic)));
			Assert.Equal (new[] { "bar" }, Names (CubePackageFinder.FindByStatus ("-2", dic)));
			Assert.Equal (new[] { "bar", "baz", "foo-utils", "libfoo1" }, Names (CubePackageFinder.FindByKey ("Status", dic)));
		}

		[Fact]
		public void FindsUpdatesInBothForms ()
		{
			SortedList<string, CubePackage> dic = Packages ();
			// The upgradable packages are the two with status -1, found the same way from the
			// dictionary and from a list.
			Assert.Equal (new[] { "baz", "foo-utils" }, Names (CubePackageFinder.FindUpdates (dic)));
			Assert.Equal (new[] { "baz", "foo-utils" }, Names (CubePackageFinder.FindUpdates (dic.Values.ToList ())));
		}

		[Fact]
		public void FindsByNameAndIndex ()
		{
			SortedList<string, CubePackage> dic = Packages ();
			List<CubePackage> sorted = dic.Values.ToList ();
			// Find on the list must return the same instance, not a copy.
			Assert.Same (dic ["foo-utils"], CubePackageFinder.Find ("foo-utils", sorted));
			Assert.Equal (sorted.IndexOf (dic ["libfoo1"]), CubePackageFinder.FindIndex ("libfoo1", sorted));
			Assert.Equal (-1, CubePackageFinder.FindIndex ("nothere", sorted));
			Assert.Null (CubePackageFinder.Find ("nothere", sorted));
			Assert.Same (dic ["baz"], CubePackageFinder.Find ("baz", dic));
			Assert.Null (CubePackageFinder.Find ("nothere", dic));
			// Find with an int indexes the values in sorted key order: index 1 is baz, and an
			// index equal to Count gives null rather than an exception.
			Assert.Same (dic.Values [1], CubePackageFinder.Find (1, dic));
			Assert.Null (CubePackageFinder.Find (dic.Count, dic));
		}
	}
}
