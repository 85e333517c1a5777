// Stand-in for the Tablet PC SDK's Microsoft.Ink.dll (namespace Microsoft.StylusInput), which can't
// be had here: draws the stroke being collected on the attached control as its packets come in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Ink;
using Microsoft.StylusInput.PluginData;

namespace Microsoft.StylusInput
{
	public sealed class DynamicRenderer : IStylusSyncPlugin, IDisposable
	{
		readonly Control fControl;
		readonly List<Point> fPoints = new List<Point>(); // In Ink Space

		public DynamicRenderer(Control attachedControl)
		{
			fControl = attachedControl;
		}

		public DynamicRenderer(IntPtr handle) : this(Control.FromHandle(handle))
		{ }

		public bool Enabled { get; set; }

		public DrawingAttributes DrawingAttributes { get; set; } = new DrawingAttributes();

		/// <summary>
		/// The part of the control, in pixels, that is drawn on; empty for all of it.
		/// </summary>
		public Rectangle ClipRectangle { get; set; }

		/// <summary>
		/// Draws the current stroke again.
		/// </summary>
		public void Refresh()
		{
			Draw(0);
		}

		public void Dispose()
		{ }

		void Add(RealTimeStylus sender, StylusDataBase data)
		{
			int first = Math.Max(0, fPoints.Count - 1);
			fPoints.AddRange(sender.GetTabletPropertyDescriptionCollection(data.Stylus.TabletContextId).Points(data.GetData()));
			Draw(first);
		}

		void Draw(int first)
		{
			if (!Enabled || fPoints.Count == 0)
				return;
			using (Graphics graphics = fControl.CreateGraphics())
			{
				if (!ClipRectangle.IsEmpty)
					graphics.SetClip(ClipRectangle);
				Renderer.Draw(graphics, DrawingAttributes, fPoints.GetRange(first, fPoints.Count - first), 0, 0);
			}
		}

		void IStylusSyncPlugin.StylusDown(RealTimeStylus sender, StylusDownData data)
		{
			fPoints.Clear();
			Add(sender, data);
		}

		void IStylusSyncPlugin.Packets(RealTimeStylus sender, PacketsData data)
		{
			Add(sender, data);
		}

		void IStylusSyncPlugin.StylusUp(RealTimeStylus sender, StylusUpData data)
		{
			Add(sender, data);
		}

		void IStylusSyncPlugin.InAirPackets(RealTimeStylus sender, InAirPacketsData data)
		{ }
	}
}
