using System;
using System.IO;
using Cube;

namespace cubeget
{
	class MainClass
	{
		public static void Main (string[] args)
		{
			// The saved theme's gtkrc is read before GTK starts, so it takes effect on restart.
			string theme = CubeSConfigurationManager.GetValue ("config", "gtk-theme");
			if (!String.IsNullOrEmpty (theme))
				Gtk.Rc.AddDefaultFile (Path.Combine (new CubeConfiguration ().ThemesDirectory, theme, "gtk-2.0", "gtkrc"));
			Gtk.Application.Init ();

			CubeProcess process = new CubeProcess ();
			CubeProjectSelect select = new CubeProjectSelect (process);
			select.OpenedProject += delegate(object sender, EventArgs e) {
				process.Project = (CubeProject)sender;
				process.LoadPackages ();
				new MainWindow (process).Show ();
			};
			Gtk.Application.Run ();
		}
	}
}
