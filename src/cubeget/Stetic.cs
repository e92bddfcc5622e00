namespace Stetic
{
	/// <summary>
	/// The designer's helpers that every Build() calls.
	/// </summary>
	internal class Gui
	{
		/// <summary>
		/// Called first in every Build(). The program's widgets need no shared setup beyond the
		/// stock icons that IconLoader looks up, so nothing is done here.
		/// </summary>
		internal static void Initialize (Gtk.Widget iconRenderer)
		{
		}
	}

	/// <summary>
	/// Makes a Gtk.Bin lay out its one child: the child's size request becomes the Bin's, and the
	/// Bin's allocation is handed on to the child.
	/// </summary>
	internal class BinContainer
	{
		private Gtk.Widget child;

		internal static BinContainer Attach (Gtk.Bin bin)
		{
			BinContainer container = new BinContainer ();
			bin.SizeRequested += container.OnSizeRequested;
			bin.SizeAllocated += container.OnSizeAllocated;
			bin.Added += container.OnAdded;
			return container;
		}

		private void OnSizeRequested (object sender, Gtk.SizeRequestedArgs args)
		{
			if (child != null)
				args.Requisition = child.SizeRequest ();
		}

		private void OnSizeAllocated (object sender, Gtk.SizeAllocatedArgs args)
		{
			if (child != null)
				child.Allocation = args.Allocation;
		}

		private void OnAdded (object sender, Gtk.AddedArgs args)
		{
			child = args.Widget;
		}
	}

	internal class IconLoader
	{
		/// <summary>
		/// The stock icon, else the icon theme's icon of that name, at the given size; a blank
		/// icon when there is neither.
		/// </summary>
		public static Gdk.Pixbuf LoadIcon (Gtk.Widget widget, string name, Gtk.IconSize size)
		{
			Gdk.Pixbuf icon = widget.RenderIcon (name, size, null);
			if (icon != null)
				return icon;
			int width, height;
			Gtk.Icon.SizeLookup (size, out width, out height);
			try {
				icon = Gtk.IconTheme.Default.LoadIcon (name, width, 0);
				if (icon != null)
					return icon;
			} catch {
			}
			icon = new Gdk.Pixbuf (Gdk.Colorspace.Rgb, true, 8, width, height);
			icon.Fill (0);
			return icon;
		}
	}
}
