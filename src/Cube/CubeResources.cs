using System;

namespace Cube {
	/// <summary>
	/// The program's images, from data/resources/icons/&lt;size&gt;/&lt;name&gt;.png.
	/// </summary>
	public class CubeResources {
		public static Gdk.Pixbuf LoadIcon (string size, string name)
		{
			return new Gdk.Pixbuf (new CubeConfiguration ().IconsDirectory + size + System.IO.Path.DirectorySeparatorChar + name + ".png");
		}
	}
}
