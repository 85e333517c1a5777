using System;
using Microsoft.Ink;

namespace Garviria.Ink
{
	public delegate void StrokeEventHandler(object sender, StrokeEventArgs e);

	/// <summary>
	/// Carries the <see cref="Microsoft.Ink.Stroke"/> an event is about.
	/// </summary>
	public class StrokeEventArgs : EventArgs
	{
		public StrokeEventArgs(Stroke stroke)
		{
			Stroke = stroke;
		}

		public Stroke Stroke { get; private set; }
	}

	public delegate void StrokesEventHandler(object sender, StrokesEventArgs e);

	/// <summary>
	/// Carries the <see cref="Microsoft.Ink.Strokes"/> an event is about.
	/// </summary>
	public class StrokesEventArgs : EventArgs
	{
		public StrokesEventArgs(Strokes strokes)
		{
			Strokes = strokes;
		}

		public Strokes Strokes { get; private set; }
	}
}
