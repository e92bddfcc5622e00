/*
 * Checks how CubeProcess.FindDependencies resolves a package's dependencies against a
 * SampleProject's status file and index. Each test writes installed and available entries, then
 * calls LoadPackages so the process reads them. It then compares the sorted names returned with
 * the expected set. Requirements that cannot be met are collected in the missing list passed in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cube;
using Xunit;

namespace cubeget.Tests
{
	public class DependencyTests
	{
		/// <summary>
		/// Starts the search from the one named package and returns the names it yields, sorted so
		/// the assertions don't depend on resolution order; the call fills missing.
		/// </summary>
		static string[] Needed (SampleProject s, string name, List<string> missing)
		{
			return s.Process.FindDependencies (new[] { s.Process.Packages [name] }, missing).Select (p => p.GetValue ("Package")).OrderBy (n => n).ToArray ();
		}

		[Fact]
		public void FollowsAlternativesVersionsAndProvides ()
		{
			SampleProject s = new SampleProject ();
			s.Installed ("base", "1.0");
			s.Installed ("oldlib", "1.0");
			s.Available ("oldlib", "2.0");
			s.Installed ("tool", "1.0", "Provides: editor\n");
			// app's Depends mixes every case under test: an installed dependency, a version bump
			// (oldlib needs 2.0 but is installed at 1.0), two alternative groups, names met only
			// by Provides (greeter by provider, editor by installed tool) and a version nothing
			// offers (toonew has 2.0 against >= 3).
			s.Available ("app", "1.0", "Pre-Depends: early\nDepends: base (>= 1.0), oldlib (>= 2.0), alt-a | alt-b, greeter, editor, first | second, toonew (>= 3)\n");
			s.Available ("alt-a", "1.0");
			s.Available ("alt-b", "1.0");
			// Available writes its default bytes into the index's Size and MD5sum, so this file
			// matches its entry rather than counting as broken.
			File.WriteAllBytes (s.Project.PackagesDirectory + SampleProject.DebName ("alt-b", "1.0"), new byte[] { 1, 2, 3 });
			s.Available ("provider", "1.0", "Provides: greeter\n");
			s.Available ("first", "1.0");
			s.Available ("second", "1.0");
			s.Available ("toonew", "2.0");
			s.Available ("early", "1.0", "Depends: nothere\n");
			s.Process.LoadPackages ();

			List<string> missing = new List<string> ();
			// base and the editor are installed; alt-b is downloaded; first is the first available
			Assert.Equal (new[] { "alt-b", "app", "early", "first", "oldlib", "provider" }, Needed (s, "app", missing));
			// The Pre-Depends chain is followed too: early is included and its nothere, with no
			// entry, is reported by name, while an unmet version is reported with its constraint
			// text.
			Assert.Equal (new[] { "nothere", "toonew (>= 3)" }, missing.OrderBy (n => n).ToArray ());
		}

		[Fact]
		public void ReverseCheckTakesInstalledDependentsWithUpgrades ()
		{
			SampleProject s = new SampleProject ();
			s.Installed ("lib", "1.0");
			s.Available ("lib", "2.0");
			s.Installed ("user", "1.0", "Depends: lib\n");
			s.Available ("user", "2.0", "Depends: lib (>= 2.0), userdep\n");
			s.Available ("userdep", "1.0");
			s.Installed ("content", "1.0", "Depends: lib\n");
			s.Available ("content", "1.0");
			s.Process.LoadPackages ();

			// The reverse check is read from the config file, so each block writes it and the file
			// is restored on dispose.
			using (Gui.Settings ("enable-reverse-dependency-check", "false"))
				Assert.Equal (new[] { "lib" }, Needed (s, "lib", new List<string> ()));
			// With the check on, user is pulled in because its 2.0 upgrade depends on lib,
			// bringing userdep; content's available version equals the installed one, so it stays
			// out.
			using (Gui.Settings ("enable-reverse-dependency-check", "true"))
				Assert.Equal (new[] { "lib", "user", "userdep" }, Needed (s, "lib", new List<string> ()));
		}
	}
}
