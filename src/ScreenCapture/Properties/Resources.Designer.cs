using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ScreenCapture.Properties
{
	[DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCode ("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Resources ()
		{
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals (resourceMan, null))
				{
					resourceMan = new ResourceManager ("ScreenCapture.Properties.Resources", typeof (Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		private static Bitmap GetBitmap (string name)
		{
			return (Bitmap) ResourceManager.GetObject (name, resourceCulture);
		}

		internal static Bitmap camera2
		{
			get { return GetBitmap ("camera2"); }
		}

		internal static Bitmap clipboard
		{
			get { return GetBitmap ("clipboard"); }
		}

		internal static Bitmap clock
		{
			get { return GetBitmap ("clock"); }
		}

		internal static Bitmap delete2
		{
			get { return GetBitmap ("delete2"); }
		}

		internal static Bitmap disk_blue
		{
			get { return GetBitmap ("disk_blue"); }
		}

		internal static Bitmap exit
		{
			get { return GetBitmap ("exit"); }
		}

		internal static Bitmap graphics_tablet
		{
			get { return GetBitmap ("graphics-tablet"); }
		}

		internal static Bitmap help2
		{
			get { return GetBitmap ("help2"); }
		}

		internal static Bitmap monitor
		{
			get { return GetBitmap ("monitor"); }
		}

		internal static Bitmap mouse
		{
			get { return GetBitmap ("mouse"); }
		}

		internal static Bitmap preferences
		{
			get { return GetBitmap ("preferences"); }
		}

		internal static Bitmap window_colors
		{
			get { return GetBitmap ("window_colors"); }
		}
	}
}
