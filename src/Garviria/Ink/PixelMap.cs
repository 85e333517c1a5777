using System;
using System.Drawing;

namespace Garviria.Ink
{
	/// <summary>
	/// Maps pixels at a resolution to <see cref="Microsoft.Ink.Ink"/>-space (HIMETRIC, 0.01 mm) and back.
	/// </summary>
	public abstract class PixelMap
	{
		float fDpi;

		protected PixelMap(float dpi)
		{
			fDpi = dpi;
		}

		/// <summary>
		/// Pixels to HIMETRIC.
		/// </summary>
		public int P2H(int pixels)
		{
			return (int)Math.Round(pixels * 2540 / fDpi);
		}

		/// <summary>
		/// HIMETRIC to pixels.
		/// </summary>
		public int H2P(int himetric)
		{
			return (int)Math.Round(himetric * fDpi / 2540);
		}
	}

	/// <summary>
	/// Horizontal mapping, at the DpiX of a <see cref="Graphics"/>.
	/// </summary>
	public class PixelMapX : PixelMap
	{
		public PixelMapX(Graphics graphics) : base(graphics.DpiX)
		{ }
	}

	/// <summary>
	/// Vertical mapping, at the DpiY of a <see cref="Graphics"/>.
	/// </summary>
	public class PixelMapY : PixelMap
	{
		public PixelMapY(Graphics graphics) : base(graphics.DpiY)
		{ }
	}
}
