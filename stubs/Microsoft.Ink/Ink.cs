// Stand-in for the Tablet PC SDK's Microsoft.Ink.dll (namespace Microsoft.Ink), which can't be had
// here: only the types and members that Garviria.Ink and ScreenCapture call. Ink space is HIMETRIC
// (0.01 mm); a stroke keeps the X and Y of its packets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Microsoft.Ink
{
	public class Tablet
	{ }

	public enum PenTip { Ball, Rectangle }

	public enum CollectionMode { InkOnly }

	public enum InkOverlayEraserMode { StrokeErase, PointErase }

	public enum ApplicationGesture { }

	public static class PacketProperty
	{
		public static readonly Guid X = Guid.NewGuid();
		public static readonly Guid Y = Guid.NewGuid();
		public static readonly Guid NormalPressure = Guid.NewGuid();
		public static readonly Guid PacketStatus = Guid.NewGuid();
	}

	/// <summary>
	/// The packet layout: one property a place, in the order the packets hold them.
	/// </summary>
	public class TabletPropertyDescriptionCollection : List<Guid>
	{
		public TabletPropertyDescriptionCollection(IEnumerable<Guid> properties) : base(properties)
		{ }

		/// <summary>
		/// The X and Y of each packet.
		/// </summary>
		internal List<Point> Points(int[] packetData)
		{
			int x = IndexOf(PacketProperty.X);
			int y = IndexOf(PacketProperty.Y);
			List<Point> points = new List<Point>();
			for (int i = 0; i + Count <= packetData.Length; i += Count)
				points.Add(new Point(packetData[i + x], packetData[i + y]));
			return points;
		}
	}

	public class DrawingAttributes
	{
		public DrawingAttributes() : this(Color.Black)
		{ }

		public DrawingAttributes(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		/// <summary>
		/// Pen width in HIMETRIC.
		/// </summary>
		public float Width { get; set; } = 53;

		/// <summary>
		/// Pen height in HIMETRIC.
		/// </summary>
		public float Height { get; set; } = 53;

		public bool IgnorePressure { get; set; }

		public PenTip PenTip { get; set; }

		public DrawingAttributes Clone()
		{
			return (DrawingAttributes)MemberwiseClone();
		}
	}

	public struct StrokeIntersection
	{
		/// <summary>
		/// Index of the first point inside, or -1 where the stroke starts inside.
		/// </summary>
		public float BeginIndex;

		/// <summary>
		/// Index of the last point inside, or -1 where the stroke ends inside.
		/// </summary>
		public float EndIndex;
	}

	public class Stroke
	{
		readonly Ink fInk;
		internal List<Point> fPoints;

		internal Stroke(Ink ink, int id, IEnumerable<Point> points, DrawingAttributes drawingAttributes)
		{
			fInk = ink;
			Id = id;
			fPoints = new List<Point>(points);
			DrawingAttributes = drawingAttributes;
		}

		public int Id { get; private set; }

		public bool Deleted { get; internal set; }

		public DrawingAttributes DrawingAttributes { get; set; }

		/// <summary>
		/// The bounds of the points, widened by half the pen on each side.
		/// </summary>
		public Rectangle GetBoundingBox()
		{
			if (fPoints.Count == 0)
				return Rectangle.Empty;
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
			foreach (Point point in fPoints)
			{
				left = Math.Min(left, point.X);
				top = Math.Min(top, point.Y);
				right = Math.Max(right, point.X);
				bottom = Math.Max(bottom, point.Y);
			}
			Rectangle bounds = Rectangle.FromLTRB(left, top, right, bottom);
			bounds.Inflate((int)Math.Ceiling(DrawingAttributes.Width / 2), (int)Math.Ceiling(DrawingAttributes.Height / 2));
			return bounds;
		}

		/// <summary>
		/// The points along the stroke's path; the stroke is a polyline, so none is left out.
		/// </summary>
		public Point[] GetFlattenedBezierPoints(int fittingError)
		{
			return fPoints.ToArray();
		}

		public void Transform(Matrix transform, bool applyOnPenWidth)
		{
			Point[] points = fPoints.ToArray();
			transform.TransformPoints(points);
			fPoints = new List<Point>(points);
			if (applyOnPenWidth)
			{
				float[] m = transform.Elements;
				float scale = (float)Math.Sqrt(Math.Abs(m[0] * m[3] - m[1] * m[2]));
				DrawingAttributes.Width *= scale;
				DrawingAttributes.Height *= scale;
			}
		}

		/// <summary>
		/// One intersection for each run of points that lie in the rectangle.
		/// </summary>
		public StrokeIntersection[] GetRectangleIntersections(Rectangle intersectRectangle)
		{
			List<StrokeIntersection> intersections = new List<StrokeIntersection>();
			for (int i = 0; i < fPoints.Count; i++)
			{
				if (!intersectRectangle.Contains(fPoints[i]))
					continue;
				int begin = i;
				while (i + 1 < fPoints.Count && intersectRectangle.Contains(fPoints[i + 1]))
					i++;
				intersections.Add(new StrokeIntersection
				{
					BeginIndex = begin == 0 ? -1 : begin,
					EndIndex = i == fPoints.Count - 1 ? -1 : i
				});
			}
			return intersections.ToArray();
		}

		/// <summary>
		/// Cuts the stroke at a point index, which may fall between two points. This stroke keeps
		/// the part before the cut; the part after it becomes a new stroke of the same ink.
		/// </summary>
		public Stroke Split(float findex)
		{
			int i = Math.Max(0, Math.Min((int)findex, fPoints.Count - 1));
			Point cut = fPoints[i];
			if (i + 1 < fPoints.Count)
			{
				float t = findex - i;
				cut = new Point(
					(int)Math.Round(cut.X + (fPoints[i + 1].X - cut.X) * t),
					(int)Math.Round(cut.Y + (fPoints[i + 1].Y - cut.Y) * t));
			}
			List<Point> rest = fPoints.GetRange(i + 1, fPoints.Count - i - 1);
			rest.Insert(0, cut);
			fPoints.RemoveRange(i + 1, fPoints.Count - i - 1);
			fPoints.Add(cut);
			return fInk.Add(rest, DrawingAttributes.Clone());
		}
	}

	public class Strokes : List<Stroke>
	{
		public Rectangle GetBoundingBox()
		{
			Rectangle bounds = Rectangle.Empty;
			foreach (Stroke stroke in this)
				bounds = bounds.IsEmpty ? stroke.GetBoundingBox() : Rectangle.Union(bounds, stroke.GetBoundingBox());
			return bounds;
		}
	}

	public class Ink
	{
		readonly Strokes fStrokes = new Strokes();
		int fLastId;

		/// <summary>
		/// Makes a stroke of the X and Y of each packet, laid out as the description says.
		/// </summary>
		public Stroke CreateStroke(int[] packetData, TabletPropertyDescriptionCollection description)
		{
			return Add(description.Points(packetData), new DrawingAttributes());
		}

		internal Stroke Add(IEnumerable<Point> points, DrawingAttributes drawingAttributes)
		{
			Stroke stroke = new Stroke(this, ++fLastId, points, drawingAttributes);
			fStrokes.Add(stroke);
			return stroke;
		}

		public Strokes CreateStrokes()
		{
			return new Strokes();
		}

		public Strokes CreateStrokes(int[] ids)
		{
			Strokes strokes = new Strokes();
			strokes.AddRange(fStrokes.FindAll(stroke => Array.IndexOf(ids, stroke.Id) >= 0));
			return strokes;
		}

		public void DeleteStroke(Stroke stroke)
		{
			fStrokes.Remove(stroke);
			stroke.Deleted = true;
		}

		/// <summary>
		/// The strokes with more than percentIntersect percent of their points in the rectangle.
		/// </summary>
		public Strokes HitTest(Rectangle intersectRectangle, float percentIntersect)
		{
			Strokes strokes = new Strokes();
			foreach (Stroke stroke in fStrokes)
			{
				int inside = stroke.fPoints.FindAll(intersectRectangle.Contains).Count;
				if (inside > 0 && inside * 100f / stroke.fPoints.Count >= percentIntersect)
					strokes.Add(stroke);
			}
			return strokes;
		}
	}

	/// <summary>
	/// Draws strokes on a Graphics in its pixels.
	/// </summary>
	public class Renderer
	{
		float fOffsetX;
		float fOffsetY;

		/// <summary>
		/// Moves what is drawn by an offset in ink space.
		/// </summary>
		public void Move(float offsetX, float offsetY)
		{
			fOffsetX += offsetX;
			fOffsetY += offsetY;
		}

		public void Draw(Graphics g, Stroke stroke)
		{
			Draw(g, stroke.DrawingAttributes, stroke.fPoints, fOffsetX, fOffsetY);
		}

		internal static void Draw(Graphics g, DrawingAttributes attributes, IList<Point> points, float offsetX, float offsetY)
		{
			if (points.Count == 0)
				return;
			PointF[] pixels = new PointF[Math.Max(2, points.Count)];
			for (int i = 0; i < pixels.Length; i++)
			{
				Point point = points[Math.Min(i, points.Count - 1)];
				pixels[i] = new PointF((point.X + offsetX) * g.DpiX / 2540, (point.Y + offsetY) * g.DpiY / 2540);
			}
			float width = Math.Max(1, (attributes.Width + attributes.Height) / 2 * g.DpiX / 2540);
			using (Pen pen = new Pen(attributes.Color, width))
			{
				pen.StartCap = pen.EndCap = attributes.PenTip == PenTip.Ball ? LineCap.Round : LineCap.Square;
				pen.LineJoin = LineJoin.Round;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.DrawLines(pen, pixels);
			}
		}
	}
}
