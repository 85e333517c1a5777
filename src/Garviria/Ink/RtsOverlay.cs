using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.StylusInput;
using Microsoft.StylusInput.PluginData;
using Microsoft.Ink;
using System.Windows.Forms;

namespace Garviria.Ink
{
	/// <summary>
	/// This class implements <see cref="IStylusAsyncPlugin"/> for managing real-time drawing with stylus and gestures.  It also
	/// provides all Ink Picture Control behavior not handled by RTS.  It is a drop-in replacement for the standard (COM-based) 
	/// Ink Picture Control and features many augmentations. 
	/// </summary>
	public sealed class RtsOverlay : IStylusAsyncPlugin, IDisposable
	{
		#region Construction, Destruction and Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public RtsOverlay()
		{ }

		/// <summary>
		/// Constructor. Parameters are those of <see cref="RealTimeStylus"/>.
		/// </summary>
		public RtsOverlay(IntPtr handle)
		{
			fAttachedControl = null;
			fRealTimeStylus = new RealTimeStylus(handle);
			fInkRenderer = new DynamicRenderer(handle)
			{
				Enabled = true,
			};
			fHandle = handle;
			Initialize();
		}

		/// <summary>
		/// Constructor. Parameters are those of <see cref="RealTimeStylus"/>.
		/// </summary>
		public RtsOverlay(IntPtr handle, bool useMouseForInput)
		{
			fAttachedControl = null;
			fRealTimeStylus = new RealTimeStylus(handle, useMouseForInput);
			fInkRenderer = new DynamicRenderer(handle)
			{
				Enabled = true,
			};
			fHandle = handle;
			Initialize();
		}

		/// <summary>
		/// Constructor. Parameters are those of <see cref="RealTimeStylus"/>.
		/// </summary>
		public RtsOverlay(IntPtr handle, Microsoft.Ink.Tablet tablet)
		{
			fAttachedControl = null;
			fRealTimeStylus = new RealTimeStylus(handle, tablet);
			fInkRenderer = new DynamicRenderer(handle)
			{
				Enabled = true,
			};
			fHandle = handle;
			Initialize();
		}

		/// <summary>
		/// Constructor. Parameters are those of <see cref="RealTimeStylus"/>.
		/// </summary>
		public RtsOverlay(Control attachedControl)
		{
			fAttachedControl = attachedControl;
			fRealTimeStylus = new RealTimeStylus(attachedControl);
			fInkRenderer = new DynamicRenderer(attachedControl)
			{
				Enabled = true,
			};
			fHandle = attachedControl.Handle;
			Initialize();
		}

		/// <summary>
		/// Constructor. Parameters are those of <see cref="RealTimeStylus"/>.
		/// </summary>
		public RtsOverlay(Control attachedControl, bool useMouseForInput)
		{
			fAttachedControl = attachedControl;
			fRealTimeStylus = new RealTimeStylus(attachedControl, useMouseForInput);
			fInkRenderer = new DynamicRenderer(attachedControl)
			{
				Enabled = true,
			};
			fHandle = attachedControl.Handle;
			Initialize();
		}

		/// <summary>
		/// Constructor. Parameters are those of <see cref="RealTimeStylus"/>.
		/// </summary>
		public RtsOverlay(Control attachedControl, Tablet tablet)
		{
			fAttachedControl = attachedControl;
			fRealTimeStylus = new RealTimeStylus(attachedControl, tablet);
			fInkRenderer = new DynamicRenderer(attachedControl)
			{
				Enabled = true,
			};
			fHandle = attachedControl.Handle;
			Initialize();
		}

		void Initialize()
		{
			// The overlay's default attributes start as the renderer's own attributes object.
			fDefaultDrawingAttributes = (fInkRenderer as DynamicRenderer).DrawingAttributes;
			fCollectionMode = CollectionMode.InkOnly;

			fRealTimeStylus.SyncPluginCollection.Add(fInkRenderer);
			fRealTimeStylus.AsyncPluginCollection.Add(this); 
			// X and Y must stay first in this list, because the packet handlers read them at
			// offsets 0 and 1.
			fRealTimeStylus.SetDesiredPacketDescription(new Guid[]
				{
					PacketProperty.X,
					PacketProperty.Y,
					PacketProperty.NormalPressure,
					PacketProperty.PacketStatus
				}
			);
			Enabled = true;
			UpdateCursor();
		}

		/// <summary>
		/// Dispose of assets.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		void Dispose(bool disposing)
		{
			// Only a cached cursor with a live icon is released here; the Cursor object in fCursor
			// is not disposed.
			if (fLastCursor != null && fLastCursor.Icon != IntPtr.Zero)
			{
				fLastCursor.Dispose();
				fLastCursor = null;
			}
			if (fInkRenderer != null)
			{
				if (fInkRenderer is DynamicRenderer)
					(fInkRenderer as DynamicRenderer).Dispose();
				fInkRenderer = null;
			}
			if (fRealTimeStylus != null)
			{
				// An ArgumentException thrown while disposing the stylus is swallowed, so the
				// stylus reference is still cleared.
				try
				{
					fRealTimeStylus.Dispose();
				}
				catch (ArgumentException)
				{ }
				fRealTimeStylus = null;
			}
		}

		/// <summary>
		/// Releases the stylus and renderer that a reattach replaces. The new stylus starts with the
		/// counter at zero, as in a constructor, so Initialize enables it.
		/// </summary>
		void ReleaseStylus()
		{
			if (fInkRenderer != null)
				(fInkRenderer as DynamicRenderer).Dispose();
			if (fRealTimeStylus != null)
				fRealTimeStylus.Dispose();
			fEnableStylus = 0;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~RtsOverlay()
		{
			Dispose(false);
		}

		class LastCursor : IDisposable
		{
			public Size Size = Size.Empty;
			public int Width
			{
				get { return Size.Width; }
				set { Size = new Size(value, Size.Height); }
			}
			public int Height
			{
				get { return Size.Height; }
				set { Size = new Size(Size.Width, value); }
			}

			public Color Color = Color.Empty;

			public IntPtr Icon = IntPtr.Zero;

			public void Dispose()
			{
				if (Icon != IntPtr.Zero)
				{
					DestroyIcon(Icon);
					Icon = IntPtr.Zero;
				}
			}
		}

		#endregion

		#region Members

		DrawingAttributes fDefaultDrawingAttributes = new DrawingAttributes(Color.Black);
		Microsoft.Ink.Ink fInk = new Microsoft.Ink.Ink();
		bool fActivated = true;
		Point fLastPoint = new Point(0, 0);
		int fEraserWidth = 212;
		Matrix fObjectTransform = new Matrix();
		Matrix fViewTransform = new Matrix();
		bool fCanRecognize = true;
		ApplicationGesture[] fApplicationGestures = new ApplicationGesture[1];
		ArrayList fCurrentPackets = new ArrayList();
		ArrayList fRawPackets = new ArrayList();
		Cursor fCursor = Cursor.Current;
		LastCursor fLastCursor;
		Point fTrackingPoint = Point.Empty; // In Ink Space
		Point fEraserPoint = Point.Empty; //In Ink Space
		Stroke[] fGestureStrokes = new Stroke[2];
		RealTimeStylus fRealTimeStylus;
		IStylusSyncPlugin fInkRenderer;
		CollectionMode fCollectionMode;
		bool fActiveStroke;
		InkOverlayEraserMode fEraserMode;
		int fEnableStylus;
		bool fInvertedMode;
		bool fRightMode;
		bool fStylusDown;
		Control fAttachedControl;
		IntPtr fHandle;

		#endregion

		#region Properties

		/// <summary>
		/// True if the system can recognize pen strokes.
		/// </summary>
		public bool RecognizersAvailable { get { return fCanRecognize; } }

		/// <summary>
		/// Attached window handle, if any.  If set to attach, then recreates all RTS structures to match it.
		/// </summary>
		public IntPtr Handle { get { return fHandle; } set { ReleaseStylus(); fAttachedControl = null; fRealTimeStylus = new RealTimeStylus(value); fInkRenderer = new DynamicRenderer(value) { Enabled = true }; fHandle = value; Initialize(); } }

		/// <summary>
		/// Attached control, if any.  If set to attach, then recreates all RTS structures to match it.
		/// </summary>
		public Control AttachedControl { get { return fAttachedControl; } set { ReleaseStylus(); fAttachedControl = value; fRealTimeStylus = new RealTimeStylus(value); fInkRenderer = new DynamicRenderer(value) { Enabled = true }; fHandle = value.Handle; Initialize(); } }

		/// <summary>
		/// See <see cref="RealTimeStylus.WindowInputRectangle"/>.
		/// </summary>
		public Rectangle WindowInputRectangle { get { return fRealTimeStylus.WindowInputRectangle; } set { fRealTimeStylus.WindowInputRectangle = value; if (fInkRenderer is DynamicRenderer) (fInkRenderer as DynamicRenderer).ClipRectangle = value; } }

		/// <summary>
		/// Access to the internal <see cref="DynamicRenderer"/> object.
		/// </summary>
		public DynamicRenderer InkRenderer { get { return fInkRenderer as DynamicRenderer; } }

		/// <summary>
		/// Access to the internal <see cref="RealTimeStylus"/> object.
		/// </summary>
		public RealTimeStylus RealTimeStylus { get { return fRealTimeStylus; } }

		/// <summary>
		/// See <see cref="Microsoft.Ink.Ink"/>.
		/// </summary>
		public Microsoft.Ink.Ink Ink { get { return fInk; } set { fGestureStrokes = new Stroke[2]; fInk = value; } }

		/// <summary>
		/// See <see cref="ObjectTransform"/>.
		/// </summary>
		public Matrix ObjectTransform
		{
			get
			{
				Matrix result;
				// The getter returns a clone, so callers cannot change the stored matrix without
				// going through the setter.
				lock (fObjectTransform)
				{
					result = fObjectTransform.Clone();
				}
				return result;
			}

			set
			{
				bool isChanged = false;
				lock (fObjectTransform)
				{
					// The event is raised only for an actual change, and outside the lock so
					// handlers may read the transform.
					if (!MatrixEqual(value, fObjectTransform))
					{
						fObjectTransform = value.Clone();
						isChanged = true;
					}
				}
				if (isChanged)
					OnObjectTransformChanged(new EventArgs());
			}
		}

		/// <summary>
		/// See <see cref="ViewTransform"/>.
		/// </summary>
		public Matrix ViewTransform
		{
			get
			{
				Matrix result;
				lock (fViewTransform)
				{
					result = fViewTransform.Clone();
				}
				return result;
			}

			set
			{
				bool isChanged = false;
				lock (fViewTransform)
				{
					if (!MatrixEqual(value, fViewTransform))
					{
						fViewTransform = value.Clone();
						isChanged = true;
					}
				}
				if (isChanged)
					OnViewTransformChanged(new EventArgs());
			}
		}

		/// <summary>
		/// See <see cref="CollectionMode"/>.
		/// </summary>
		public CollectionMode CollectionMode
		{
			get { return fCollectionMode; }

			set
			{
				// Without recognizers the mode is forced to InkOnly, whatever value is requested.
				if (!fCanRecognize)
				{
					fCollectionMode = CollectionMode.InkOnly;
					return;
				}
				fCollectionMode = value;
			}
		}

		/// <summary>
		/// See <see cref="DrawingAttributes"/>.
		/// </summary>
		public DrawingAttributes DefaultDrawingAttributes
		{
			get { return fDefaultDrawingAttributes; }
			set
			{
				fDefaultDrawingAttributes = value;
				if (fInkRenderer is DynamicRenderer)
					(fInkRenderer as DynamicRenderer).DrawingAttributes = fDefaultDrawingAttributes;
			}
		}

		/// <summary>
		/// False if no editing is allowed.
		/// </summary>
		public bool Activated { get { return fActivated; } set { fActivated = value; } }

		/// <summary>
		/// True if using right button to ink.
		/// </summary>
		public bool RightButton { get { return fRightMode; } }

		/// <summary>
		/// True of the device is inverted.
		/// </summary>
		public bool Inverted { get { return fInvertedMode; } }

		/// <summary>
		/// True if pen is down sampling.
		/// </summary>
		public bool IsStylusDown { get { return fStylusDown; } }

		/// <summary>
		/// True if enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return fEnableStylus > 0;
			}
			set
			{
				if (value)
				{
					// Enabled is a counter. Each true must be matched by a false, and the stylus
					// is switched only on the transition between zero and one. Initialize sets it
					// to true, so constructing or reattaching an overlay leaves the count at one.
					if (fEnableStylus++ == 0)
					{
						fRealTimeStylus.Enabled = true;
					}
				}
				else
				{
					if (--fEnableStylus == 0)
					{
						fRealTimeStylus.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// The mouse (outline) cursor.
		/// </summary>
		public Cursor Cursor { get { return fCursor; } }

		/// <summary>
		/// The erasing model.
		/// </summary>
		public InkOverlayEraserMode EraserMode { get { return fEraserMode; } set { fEraserMode = value; } }

		/// <summary>
		/// The erasing width.
		/// </summary>
		public int EraserWidth { get { return fEraserWidth; } set { fEraserWidth = value; } }

		#endregion

		#region Methods

		/// <summary>
		/// Gets the genuine application list to receive from the recognition result.
		/// </summary>
		/// <returns>See <seealso cref="ApplicationGesture"/>.</returns>
		public ApplicationGesture[] GetApplicationGestures()
		{
			return fApplicationGestures;
		}

		/// <summary>
		/// Get the packet characteristics provided by the <see cref="Microsoft.Ink.Ink"/>.
		/// </summary>
		/// <returns>An array of <see cref="Guid"/> objects.</returns>
		public Guid[] GetDesiredPacketDescription()
		{
			return fRealTimeStylus.GetDesiredPacketDescription();
		}

		/// <summary>
		/// Set the packet characteristics provided by the <see cref="Microsoft.Ink.Ink"/>..
		/// </summary>
		/// <param name="packetDescription">An array of <see cref="Guid"/> object.</param>
		public void SetDesiredPacketDescription(Guid[] packetDescription)
		{
			fRealTimeStylus.SetDesiredPacketDescription(packetDescription);
		}

		/// <summary>
		/// Convert a pixel X location to <see cref="Microsoft.Ink.Ink"/>-space.
		/// </summary>
		/// <param name="x">X pixel location.</param>
		/// <returns>X <see cref="Microsoft.Ink.Ink"/>-space location.</returns>
		public int PixelToInkSpaceX(int x)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				Point[] points = new Point[] { new Point(new PixelMapX(graphics).P2H(x), 0) };
				TransformPoints(points, true);
				return points[0].X;
			}
		}

		/// <summary>
		/// Convert a pixel Y location to <see cref="Microsoft.Ink.Ink"/>-space.
		/// </summary>
		/// <param name="y">Y pixel location.</param>
		/// <returns>Y <see cref="Microsoft.Ink.Ink"/>-space location.</returns>
		public int PixelToInkSpaceY(int y)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				Point[] points = new Point[] { new Point(0, new PixelMapY(graphics).P2H(y)) };
				TransformPoints(points, true);
				return points[0].Y;
			}
		}

		/// <summary>
		/// Convert an <see cref="Microsoft.Ink.Ink"/>-space X location to pixels.
		/// </summary>
		/// <param name="x">X <see cref="Microsoft.Ink.Ink"/>-space location.</param>
		/// <returns>X pixel location.</returns>
		public int InkSpaceToPixelX(int x)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				Point[] points = new Point[] { new Point(x, 0) };
				TransformPoints(points, false);
				return new PixelMapX(graphics).H2P(points[0].X);
			}
		}

		/// <summary>
		/// Convert an <see cref="Microsoft.Ink.Ink"/>-space Y location to pixels.
		/// </summary>
		/// <param name="y">Y <see cref="Microsoft.Ink.Ink"/>-space location.</param>
		/// <returns>Y pixel location.</returns>
		public int InkSpaceToPixelY(int y)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				Point[] points = new Point[] { new Point(0, y) };
				TransformPoints(points, false);
				return new PixelMapY(graphics).H2P(points[0].Y);
			}
		}

		/// <summary>
		/// Convert a pixel (2D) location to <see cref="Microsoft.Ink.Ink"/>-space
		/// </summary>
		/// <param name="point">Pixel location.</param>
		/// <returns><see cref="Microsoft.Ink.Ink"/>-space location.</returns>
		public Point PixelToInkSpace(Point point)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				PixelMapX pixelMapX = new PixelMapX(graphics);
				PixelMapY pixelMapY = new PixelMapY(graphics);
				Point[] points = new Point[] { new Point(pixelMapX.P2H(point.X), pixelMapY.P2H(point.Y)) };
				TransformPoints(points, true);
				return points[0];
			}
		}

		/// <summary>
		/// Convert an <see cref="Microsoft.Ink.Ink"/>-space location to pixels.
		/// </summary>
		/// <param name="point"><see cref="Microsoft.Ink.Ink"/>-space location.</param>
		/// <returns>Pixel location.</returns>
		public Point InkSpaceToPixel(Point point)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				PixelMapX pixelMapX = new PixelMapX(graphics);
				PixelMapY pixelMapY = new PixelMapY(graphics);
				Point[] points = new Point[] { new Point(point.X, point.Y) };
				TransformPoints(points, false);
				return new Point(pixelMapX.H2P(points[0].X), pixelMapY.H2P(points[0].Y));
			}
		}

		/// <summary>
		/// Convert a pixel size to <see cref="Microsoft.Ink.Ink"/>-space.
		/// </summary>
		/// <param name="size">Pixel size.</param>
		/// <returns><see cref="Microsoft.Ink.Ink"/>-space size.</returns>
		public Size PixelToInkSpace(Size size)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				PixelMapX pixelMapX = new PixelMapX(graphics);
				PixelMapY pixelMapY = new PixelMapY(graphics);
				Point[] points = new Point[] { new Point(pixelMapX.P2H(size.Width), pixelMapY.P2H(size.Height)) };
				TransformVectors(points, true);
				return new Size(points[0].X, points[0].Y);
			}
		}

		/// <summary>
		/// Convert an <see cref="Microsoft.Ink.Ink"/>-space size to pixels.
		/// </summary>
		/// <param name="size"><see cref="Microsoft.Ink.Ink"/>-space size.</param>
		/// <returns>Pixel size.</returns>
		public Size InkSpaceToPixel(Size size)
		{
			using (Graphics graphics = Graphics.FromHwnd(fHandle))
			{
				PixelMapX pixelMapX = new PixelMapX(graphics);
				PixelMapY pixelMapY = new PixelMapY(graphics);
				Point[] points = new Point[] { new Point(size.Width, size.Height) };
				TransformVectors(points, false);
				return new Size(pixelMapX.H2P(points[0].X), pixelMapY.H2P(points[0].Y));
			}
		}

		/// <summary>
		/// Convert an rectangle in pixels to <see cref="Microsoft.Ink.Ink"/>-space.
		/// </summary>
		/// <param name="rectangle">Rectangle in pixels.</param>
		/// <returns>Rectangle in <see cref="Microsoft.Ink.Ink"/> space.</returns>
		public Rectangle PixelToInkSpace(Rectangle rectangle)
		{
			Point location = PixelToInkSpace(rectangle.Location);
			Size size = PixelToInkSpace(rectangle.Size);
			return new Rectangle(location, size);
		}

		/// <summary>
		/// Convert an rectangle in <see cref="Microsoft.Ink.Ink"/>-space to pixels.
		/// </summary>
		/// <param name="rectangle">Rectangle in <see cref="Microsoft.Ink.Ink"/> space.</param>
		/// <returns>Rectangle in pixels.</returns>
		public Rectangle InkSpaceToPixel(Rectangle rectangle)
		{
			Point location = InkSpaceToPixel(rectangle.Location);
			Size size = InkSpaceToPixel(rectangle.Size);
			return new Rectangle(location, size);
		}

		/// <summary>
		/// Convert from <see cref="Point"/> location from <see cref="Microsoft.Ink.Ink"/>-space to pixels, or vice-versa.
		/// </summary>
		/// <param name="points">Array of <see cref="Point"/> locations.</param>
		public void TransformPoints(Point[] points)
		{
			TransformPoints(points, false);
		}

		/// <summary>
		/// Convert from <see cref="Point"/> locations from <see cref="Microsoft.Ink.Ink"/>-space to pixels, or vice-versa.
		/// </summary>
		/// <param name="points">Array of <see cref="Point"/> locations.</param>
		/// <param name="inverse">False for <see cref="Microsoft.Ink.Ink"/>-space to pixels, else vice-versa.</param>
		public void TransformPoints(Point[] points, bool inverse)
		{
			if (inverse)
			{
				// Pixel to ink applies the inverse view transform, then the inverse object
				// transform; ink to pixel applies them in the opposite order. A transform that is
				// not invertible is skipped, not applied.
				lock (fViewTransform)
				{
					if (fViewTransform.IsInvertible)
					{
						Matrix result = fViewTransform.Clone();
						result.Invert();
						result.TransformPoints(points);
					}
				}
				lock (fObjectTransform)
				{
					if (fObjectTransform.IsInvertible)
					{
						Matrix result = fObjectTransform.Clone();
						result.Invert();
						result.TransformPoints(points);
					}
				}
			}

			else
			{
				lock (fObjectTransform)
				{
					 fObjectTransform.TransformPoints(points);
				}
				lock (fViewTransform)
				{
					fViewTransform.TransformPoints(points);
				}
			}
		}

		void TransformVectors(Point[] points)
		{
			TransformVectors(points, false);
		}

		void TransformVectors(Point[] points, bool inverse)
		{
			if (inverse)
			{
				lock (fViewTransform)
				{
					if (fViewTransform.IsInvertible)
					{
						Matrix result = fViewTransform.Clone();
						result.Invert();
						result.TransformVectors(points);
					}
				}
				lock (fObjectTransform)
				{
					if (fObjectTransform.IsInvertible)
					{
						Matrix result = fObjectTransform.Clone();
						result.Invert();
						result.TransformVectors(points);
					}
				}
			}

			else
			{
				lock (fObjectTransform)
				{
					fObjectTransform.TransformVectors(points);
				}
				lock (fViewTransform)
				{
					fViewTransform.TransformVectors(points);
				}
			}
		}

		/// <summary>
		/// Invalidate a location.
		/// </summary>
		/// <param name="rectangle">Location in <see cref="Microsoft.Ink.Ink"/>-space to invalidate.</param>
		public void Invalidate(Rectangle rectangle)
		{
			Rectangle rect = InkSpaceToPixel(rectangle);

			// inflate the rect to compensate for anti-aliasing
			rect.Inflate(7, 7);

			// invalidate the rectangle for paint
			Control.FromHandle(fHandle).Invalidate(rect);
		}

		/// <summary>
		/// Tell the renderer to repaint.
		/// </summary>
		public void Refresh()
		{
			if (fInkRenderer is DynamicRenderer)
				(fInkRenderer as DynamicRenderer).Refresh();
		}
		#endregion

		#region Events

		/// <summary>
		/// Event handler for <see cref="ModeChanging"/>.
		/// </summary>
		public event EventHandler ModeChanging;

		void OnModeChanging(EventArgs e)
		{
			if (ModeChanging != null)
				ModeChanging(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="ModeChanged"/>.
		/// </summary>
		public event EventHandler ModeChanged;

		void OnModeChanged(EventArgs e)
		{
			if (ModeChanged != null)
				ModeChanged(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="StrokeDeleting"/>.
		/// </summary>
		public event StrokeEventHandler StrokeDeleting;

		void OnStrokeDeleting(StrokeEventArgs e)
		{
			if (StrokeDeleting != null)
				StrokeDeleting(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="StrokeDeleted"/>.
		/// </summary>
		public event EventHandler StrokeDeleted;

		void OnStrokeDeleted(EventArgs e)
		{
			if (StrokeDeleted != null)
				StrokeDeleted(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="StrokeAdding"/>.
		/// </summary>
		public event EventHandler StrokeAdding;

		void OnStrokeAdding(EventArgs e)
		{
			if (StrokeAdding != null)
				StrokeAdding(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="StrokeAdded"/>.
		/// </summary>
		public event StrokeEventHandler StrokeAdded;

		void OnStrokeAdded(StrokeEventArgs e)
		{
			if (StrokeAdded != null)
				StrokeAdded(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="StrokeSplitting"/>.
		/// </summary>
		public event StrokeEventHandler StrokeSplitting;

		void OnStrokeSplitting(StrokeEventArgs e)
		{
			if (StrokeSplitting != null)
				StrokeSplitting(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="StrokeSplit"/>.
		/// </summary>
		public event StrokesEventHandler StrokeSplit;

		void OnStrokeSplit(StrokesEventArgs e)
		{
			if (StrokeSplit != null)
				StrokeSplit(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="Erasing"/>.
		/// </summary>
		public event EventHandler Erasing;

		void OnErasing(EventArgs e)
		{
			if (Erasing != null)
				Erasing(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="ViewTransformChanged"/>.
		/// </summary>
		public event EventHandler ViewTransformChanged;

		void OnViewTransformChanged(EventArgs e)
		{
			if (ViewTransformChanged != null)
				ViewTransformChanged(this, e);
		}

		/// <summary>
		/// Event handler for <see cref="ObjectTransformChanged"/>.
		/// </summary>
		public event EventHandler ObjectTransformChanged;

		void OnObjectTransformChanged(EventArgs e)
		{
			if (ObjectTransformChanged != null)
				ObjectTransformChanged(this, e);
		}

		#endregion
		#region Call-backs

		void IStylusAsyncPlugin.TabletRemoved(RealTimeStylus sender, TabletRemovedData data)
		{ }

		void IStylusAsyncPlugin.CustomStylusDataAdded(RealTimeStylus sender, CustomStylusData data)
		{
			System.Type dataType = data.Data.GetType();
			if (dataType.Name == "StylusButtonDownData")
			{
				// A barrel-button press is ignored in the middle of a stroke, so the mode cannot
				// change partway through ink.
				if (!fRightMode && !fActiveStroke)
				{
					fRightMode = true;
					if (Activated)
					{
						UpdateCursor();
					}
				}
			}
			else if (dataType.Name == "StylusButtonUpData")
			{
				if (fRightMode)
				{
					fRightMode = false;
				}
			}
			else if (dataType.Name == "GestureRecognitionData")
			{
				GestureRecognitionData gestureRecognitionData = data.Data as GestureRecognitionData; 
				foreach (GestureAlternate gestureAlternate in gestureRecognitionData)
				{
					Strokes strokes = this.Ink.CreateStrokes();
					// Deleted or missing recent strokes are skipped. The second-to-last stroke is
					// included only for gestures that span more than one stroke.
					if (!((fGestureStrokes[1] == null) || fGestureStrokes[1].Deleted))
					{
						strokes.Add(fGestureStrokes[1]);
					}
					if ((gestureAlternate.StrokeCount > 1) && !((fGestureStrokes[0] == null) || fGestureStrokes[0].Deleted))
					{
						strokes.Add(fGestureStrokes[0]);
					}
				}
			}
		}

		void IStylusAsyncPlugin.RealTimeStylusDisabled(RealTimeStylus sender, RealTimeStylusDisabledData data)
		{ }

		void IStylusAsyncPlugin.StylusOutOfRange(RealTimeStylus sender, StylusOutOfRangeData data)
		{
			UpdateCursor();
		}

		void IStylusAsyncPlugin.StylusButtonUp(RealTimeStylus sender, StylusButtonUpData data)
		{
			string buttonName = data.Stylus.Buttons.GetName(data.ButtonIndex);
			if (buttonName == "Barrel Switch")
			{
				if (fRightMode)
				{
					fRightMode = false;
				}
			}
		}

		void IStylusAsyncPlugin.StylusButtonDown(RealTimeStylus sender, StylusButtonDownData data)
		{
			string buttonName = data.Stylus.Buttons.GetName(data.ButtonIndex);
			if (buttonName == "Barrel Switch")
			{
				if (!fRightMode && !fActiveStroke)
				{
					fRightMode = true;
					if (Activated)
					{
						UpdateCursor();
					}
				}
			}
		}

		void IStylusAsyncPlugin.StylusInRange(RealTimeStylus sender, StylusInRangeData args)
		{ }

		void IStylusAsyncPlugin.RealTimeStylusEnabled(RealTimeStylus sender, RealTimeStylusEnabledData data)
		{ }

		void IStylusAsyncPlugin.SystemGesture(RealTimeStylus sender, SystemGestureData data)
		{ }

		void IStylusAsyncPlugin.TabletAdded(RealTimeStylus sender, TabletAddedData data)
		{ }

		void IStylusAsyncPlugin.Error(RealTimeStylus sender, ErrorData data)
		{ }

		void IStylusAsyncPlugin.InAirPackets(RealTimeStylus sender, InAirPacketsData data)
		{
			for (int i = 0; i < data.GetData().Length; i += data.PacketPropertyCount)
			{
				Point[] point = new Point[] { new Point(data.GetData()[i], data.GetData()[i + 1]) };
				TransformPoints(point, true);
				data.GetData()[i] = point[0].X;
				data.GetData()[i + 1] = point[0].Y;
			}

			// This assumes at least one packet was delivered; with an empty array, last is
			// negative and indexing throws.
			int last = data.GetData().Length - data.PacketPropertyCount;
			fLastPoint = new Point(data.GetData()[last], data.GetData()[last + 1]);
			UpdateCursor();
		}

		void IStylusAsyncPlugin.Packets(RealTimeStylus sender, PacketsData data)
		{
			// A null packet array is ignored, so no index into it is attempted.
			if (data.GetData() == null)
				return; 
			fRawPackets.AddRange(data.GetData());
			for (int i = 0; i < data.GetData().Length; i+= data.PacketPropertyCount)
			{
				Point[] point = new Point[] { new Point(data.GetData()[i], data.GetData()[i + 1]) };
				TransformPoints(point, true);
				data.GetData()[i] = point[0].X;
				data.GetData()[i + 1] = point[0].Y;
			}

			int last = data.GetData().Length - data.PacketPropertyCount;
			fLastPoint = new Point(data.GetData()[last], data.GetData()[last + 1]);
			fCurrentPackets.AddRange(data.GetData());
		}

		void IStylusAsyncPlugin.StylusDown(RealTimeStylus sender, StylusDownData data)
		{
			fStylusDown = true;
			fActiveStroke = true;
			fTrackingPoint = new Point(0, 0);
			fCurrentPackets.Clear();
			fRawPackets.Clear();
			// The packet buffers are reset at each pen-down, so a stroke contains only packets
			// from StylusDown through StylusUp.
			fRawPackets.AddRange(data.GetData());
			// Each packet is PacketPropertyCount ints long, with X and Y first, as set by the
			// desired packet description. Only X and Y are mapped into ink space here.
			for (int i = 0; i < data.GetData().Length; i += data.PacketPropertyCount)
			{
				Point[] point = new Point[] { new Point(data.GetData()[i], data.GetData()[i + 1]) };
				TransformPoints(point, true);
				data.GetData()[i] = point[0].X;
				data.GetData()[i + 1] = point[0].Y;
			}

			int last = data.GetData().Length - data.PacketPropertyCount;
			fLastPoint = new Point(data.GetData()[last], data.GetData()[last + 1]);

			fCurrentPackets.AddRange(data.GetData());
		}

		void IStylusAsyncPlugin.StylusUp(RealTimeStylus sender, StylusUpData data)
		{
			// Untransformed packets go into fRawPackets before the loop below rewrites the X and Y
			// values in place. The stroke is created from the raw copy because the transforms are
			// applied to the stroke as a whole afterwards.
			// fRawPackets receives the final packets before the stroke is built, so the lift-off
			// points are included.
			fRawPackets.AddRange(data.GetData());
			for (int i = 0; i < data.GetData().Length; i += data.PacketPropertyCount)
			{
				Point[] point = new Point[] { new Point(data.GetData()[i], data.GetData()[i + 1]) };
				TransformPoints(point, true);
				data.GetData()[i] = point[0].X;
				data.GetData()[i + 1] = point[0].Y;
			}

			int last = data.GetData().Length - data.PacketPropertyCount;
			fLastPoint = new Point(data.GetData()[last], data.GetData()[last + 1]);

			fCurrentPackets.AddRange(data.GetData());

			// When not Activated, the packets are still consumed and the state is reset, but no
			// stroke is added.
			if (Activated)
			{
				OnStrokeAdding(new EventArgs());
				// The tablet property description for the stylus context tells CreateStroke how to
				// read the raw int packets.
				Stroke stroke = fInk.CreateStroke((int[])fRawPackets.ToArray(typeof(int)), fRealTimeStylus.GetTabletPropertyDescriptionCollection(data.Stylus.TabletContextId));
				lock (fViewTransform)
				{
					if (fViewTransform.IsInvertible)
					{
						Matrix result = fViewTransform.Clone();
						result.Invert();
						stroke.Transform(result, true);
					}
				}
				lock (fObjectTransform)
				{
					if (fObjectTransform.IsInvertible)
					{
						Matrix result = fObjectTransform.Clone();
						result.Invert();
						stroke.Transform(result, false);
					}
				}
				// Each stroke gets its own copy of the attributes, so later changes to the
				// defaults do not restyle existing ink.
				stroke.DrawingAttributes = fDefaultDrawingAttributes.Clone();

				// The last two strokes are kept so a two-stroke gesture can reach both. Setting
				// Ink resets this pair.
				fGestureStrokes[0] = fGestureStrokes[1];
				fGestureStrokes[1] = stroke;

				OnStrokeAdded(new StrokeEventArgs(stroke));
			}
			fActiveStroke = false;
			fTrackingPoint = new Point(0, 0);
			fCurrentPackets.Clear();
			fRawPackets.Clear();
			fStylusDown = false;
		}

		/// <summary>
		/// See <see cref="DataInterest"/>
		/// </summary>
		public DataInterestMask DataInterest { get { return (DataInterestMask)(-1); } }

		void UpdateCursor()
		{
			UpdateCursor(false);
		}

		void UpdateCursor(bool clearCache)
		{
			if (clearCache && fLastCursor != null)
			{
				fLastCursor.Dispose();
				fLastCursor = null;
			}

			PixelMapX pixelMapX;
			PixelMapY pixelMapY;
			// A screen device context is used for the pixel mapping, so the cursor size does not
			// depend on the attached window.
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				pixelMapX = new PixelMapX(graphics);
				pixelMapY = new PixelMapY(graphics);
			}

			// The cursor bitmap is rebuilt only when the pen width, height or colour changes.
			// Otherwise the cached icon is reused.
			if (fLastCursor == null ||
				fLastCursor.Width != fDefaultDrawingAttributes.Width ||
				fLastCursor.Height != fDefaultDrawingAttributes.Height ||
				fLastCursor.Color.ToArgb() != fDefaultDrawingAttributes.Color.ToArgb())
			{
				if (fLastCursor != null)
				{
					fLastCursor.Dispose();
					fLastCursor = null;
				}
				Point size = new Point((int)fDefaultDrawingAttributes.Width, (int)fDefaultDrawingAttributes.Height);
				Point[] vectors = new Point[] { size };
				TransformVectors(vectors);
				// The tip is converted to pixels and clamped to at least 2 pixels so a very thin
				// pen still gives a visible cursor.
				size.X = Math.Max(2, pixelMapX.H2P(vectors[0].X));
				size.Y = Math.Max(2, pixelMapY.H2P(vectors[0].Y));

				const int MARGIN = 1;

				// pulled this important trick out of InkRenderer: need larger indent for perfect shape
				Rectangle pen = new Rectangle(0, 0, size.X, size.Y);
				pen.Offset(MARGIN, MARGIN);

				// windows is just a smidge larger than ink with antialiasing on -- make margin to
				// compensate by extended dims by one at each side
				Rectangle cursorShape = pen;
				cursorShape.Inflate(MARGIN, MARGIN);

				// The bitmap is one margin wider than the inflated shape, so the white rim drawn
				// at offset 0 and the pen drawn at offset 1 both fit. For example, a 4×4 pen gives
				// a 6×6 shape and a 7×7 bitmap.
				using (Bitmap bitmap = new Bitmap(cursorShape.Width + MARGIN, cursorShape.Height + MARGIN))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					using (SolidBrush brush = new SolidBrush(fDefaultDrawingAttributes.Color))
					{
						if (fDefaultDrawingAttributes.PenTip == PenTip.Ball)
						{
							graphics.FillEllipse(System.Drawing.Brushes.White, cursorShape);
							graphics.FillEllipse(brush, pen);
						}
						else
						{
							graphics.FillRectangle(System.Drawing.Brushes.White, cursorShape);
							graphics.FillRectangle(brush, pen);
						}
					}
				
					// create a cursor from a bitmap
					IntPtr icon = bitmap.GetHicon();
					fCursor = new Cursor(icon);

					// save the cursor
					fLastCursor = new LastCursor();
					fLastCursor.Width = (int)fDefaultDrawingAttributes.Width;
					fLastCursor.Height = (int)fDefaultDrawingAttributes.Height;
					fLastCursor.Color = fDefaultDrawingAttributes.Color;
					fLastCursor.Icon = icon;
				}
			}
		}

		void ProcessEraserRectangles(Rectangle[] rectangles)
		{
			if (EraserMode == InkOverlayEraserMode.StrokeErase)
			{
				Rectangle affectedRect = new Rectangle(0, 0, 0, 0);

				// handle each rectangle in the array
				foreach (Rectangle rect in rectangles)
				{
					// A tracking point of (0,0) marks the start of an eraser stroke. Setting it
					// one rectangle size behind the first rectangle makes the distance at least
					// the width, so the first rectangle is always hit-tested. A real eraser
					// position at ink origin (0,0) is treated the same way.
					if (fTrackingPoint.X == 0 && fTrackingPoint.Y == 0)
						fTrackingPoint = new Point(rect.X - rect.Width, rect.Y - rect.Height);    // ensures first point locks

					int xOffset = rect.X - fTrackingPoint.X;
					int yOffset = rect.Y - fTrackingPoint.Y;

					int width = rect.Width;
					// The eraser path from the tracking point to the new rectangle is walked in
					// steps one rectangle width long. For example, a width of 10 and an offset of
					// (30,40) give a distance of 50 and steps of (6,8), so five rectangles are
					// tested. Any remainder shorter than the width carries over to the next call
					// through fTrackingPoint.
					int dist = (int)Math.Sqrt(xOffset * xOffset + yOffset * yOffset);

					if (dist >= width)
					{
						// dist is at least width here, and width is taken as positive, so the
						// division does not divide by zero.
						int xJump = (int)((float)width * xOffset / dist);
						int yJump = (int)((float)width * yOffset / dist);

						while (dist >= width)
						{
							Rectangle testRect = new Rectangle(fTrackingPoint + new Size(xJump, yJump), rect.Size);

							// Each stroke is deleted between the Deleting and Deleted events, and
							// its bounding box is merged into the area to repaint.
							Strokes strokesErased = fInk.HitTest(testRect, 1e-26f);
							foreach (Stroke stroke in strokesErased)
							{
								if (affectedRect.IsEmpty)
									affectedRect = stroke.GetBoundingBox();
								else
									affectedRect = Rectangle.Union(affectedRect, stroke.GetBoundingBox());

								OnStrokeDeleting(new StrokeEventArgs(stroke));
								Ink.DeleteStroke(stroke);
								OnStrokeDeleted(new EventArgs());
							}

							fTrackingPoint.X += xJump;
							fTrackingPoint.Y += yJump;
							dist -= width;
						}
					}
				}

				if (!affectedRect.IsEmpty)
				{
					Invalidate(affectedRect);
				}
			}

			// Erase points
			else
			{
				ArrayList substituteRectangles = new ArrayList();
				// handle each rectangle in the array
				foreach (Rectangle rect in rectangles)
				{
					if (fTrackingPoint.X == 0 && fTrackingPoint.Y == 0)
					{
						// For point erase, the tracking point starts half a width to the left on
						// the same row. This gives a first step of width/2, which equals the step
						// size below, so the first rectangle is recorded.
						fTrackingPoint.X = rect.X - rect.Width / 2;
						fTrackingPoint.Y = rect.Y;    // vertical "tail" of eraser starts at click point
					}

					int xOffset = rect.X - fTrackingPoint.X;
					int yOffset = rect.Y - fTrackingPoint.Y;

					//scale the x dimension (width) of the erasing Rectangle by a factor of 2 to 
					// improve performance of HitTest in determining that an erasable stroke is present.
					int width = rect.Width / 2;
					int dist = (int)Math.Sqrt(xOffset * xOffset + yOffset * yOffset);

					//Handle the "tail" of the eraser if does not overlap the location of the actual erasing stroke in this call to HitTest
					if (dist >= width)
					{
						int xJump = (int)((float)width * xOffset / dist);
						int yJump = (int)((float)width * yOffset / dist);

						while (dist >= width)
						{
							substituteRectangles.Add( new Rectangle( fTrackingPoint + new Size(xJump, yJump), rect.Size ) );

							fTrackingPoint.X += xJump;
							fTrackingPoint.Y += yJump;
							dist -= width;
						}
					}
				}

				//Build up the bounding box of all erasing rectangles associated with the just-added stroke for this onPacketsEvent call into a single Rectangle
				//Pass that single Rectangle as the bounding box to call HitRectangle to find all erasible strokes
				Rectangle affectedRect2 = new Rectangle(0, 0, 0, 0);
				foreach ( Rectangle rect in substituteRectangles )
				{
					if ( affectedRect2.IsEmpty)
						affectedRect2 = rect;
					else
						affectedRect2 = Rectangle.Union(rect, affectedRect2);
				}

				Strokes testStrokes = null;

				//Only do this if there is a bounding box of erasing rectangles just added for this onPacketsEvent call
				if (!affectedRect2.IsEmpty)
					testStrokes = this.Ink.HitTest( affectedRect2, 1e-24f ); 
				
				if ( ( testStrokes != null) && (testStrokes.Count > 0) )
				{
					// The repaint area is taken from the strokes before they are split or deleted,
					// so it covers ink that is removed.
					affectedRect2 = testStrokes.GetBoundingBox();
					foreach (Stroke stroke in testStrokes)
					{
						//Now that we have found which strokes exist in the partitioned eraser DrawingAttributes rectangles and the bounding box, we can determine the actual indices into the stroke points which represent 
						//each erasable point/segment on the existing stroke

						//Keep track of all unique segment indices which are represented and are in intersection with the erasing DrawingAttributes stroke
						ArrayList segments = new ArrayList();

						foreach (Rectangle eraserRectangle in substituteRectangles)
						{
								
							StrokeIntersection[] strokeIntersections = stroke.GetRectangleIntersections(eraserRectangle);

							foreach (StrokeIntersection strokeIntersection in strokeIntersections)
							{
								float begin = strokeIntersection.BeginIndex;
								float end = strokeIntersection.EndIndex;

								// Check for newline case, make sure it removes to the end
								if (end < 0.0f)     // end of stroke encountered
									end = float.MaxValue;

								// Insert this segment intelligently into our list, keep things sorted,
								// collapse overlapping segments
								int index = 0;

								// The list stays sorted by begin. A new segment is inserted before
								// the first segment it lies wholly before, or merged into the
								// first one it overlaps. A merge can make that entry overlap its
								// neighbour, which the do-while pass below then collapses.
								for (; index < segments.Count; ++index)
								{
									// Get the next element
									float nextBegin = ((PointF)segments[index]).X;
									float nextEnd = ((PointF)segments[index]).Y;

									// Check new segment
									if (end < nextBegin)
									{
										// Insert the new segment before this one
										segments.Insert(index, new PointF(begin, end));
										break;
									}
									else if (
										(begin >= nextBegin && begin <= nextEnd) ||
										(end <= nextEnd && end >= nextBegin) ||
										(begin <= nextBegin && end >= nextEnd))
									{
										// Overlapping sections, combine them
										// I'm setting every time, even if unnecessary -- because if it is
										// necessary, I cannot break without propagating at the end
										segments[index] = new PointF(
											Math.Min(begin, nextBegin),
											Math.Max(end, nextEnd)
											);

										break;
									}
								}

								// have we gone through all the indexes?
								if (index == segments.Count)
								{
									// then insert this one
									segments.Add(new PointF(begin, end));
								}
							}
						}

						// Repeat until we have no changes
						// However, hopefully this loop should be somewhat efficient because we handled the
						// comparing when we added to the list. Again, this loop is here to collapse overlapping
						// ordered segments
						bool unchanged;

						// The pass repeats until a full sweep merges nothing.
						do
						{
							unchanged = true;
							int count = segments.Count;

							for (int index = 0; index < count - 1; ++index)
							{
								float thisBegin = ((PointF)segments[index]).X;
								float thisEnd = ((PointF)segments[index]).Y;
								float nextBegin = ((PointF)segments[index + 1]).X;
								float nextEnd = ((PointF)segments[index + 1]).Y;

								if (thisEnd >= nextBegin)
								{
									if (
										(thisBegin >= nextBegin && thisBegin <= nextEnd) ||
										(thisEnd <= nextEnd && thisEnd >= nextBegin) ||
										(thisBegin <= nextBegin && thisEnd >= nextEnd))
									{
										segments[index] = new PointF(
											Math.Min(thisBegin, nextBegin),
											Math.Max(thisEnd, nextEnd)
											);

										segments.RemoveAt(index + 1);

										--index;
										--count;
										unchanged = false;
									}
								}
							}
						} while (!unchanged);

						// Erase the segments from this stroke in reverse order
						for (int index = segments.Count - 1; index >= 0; --index)
						{
							float begin = ((PointF)segments[index]).X;
							float end = ((PointF)segments[index]).Y;

							// Each segment here is a run of float point indices found by the
							// rectangle hit tests. A begin below zero means the erased run reaches
							// the stroke's first point, and an end of float.MaxValue means it
							// reaches the last point.
							if (begin >= 0.0f && end < float.MaxValue)
							{
								//Raise OnStrokeSplitting event
								OnStrokeSplitting(new StrokeEventArgs(stroke));
							
								// Split it twice to find the middle
								Stroke splitStroke = stroke.Split(end);
								Stroke middleStroke = stroke.Split(begin);

								// We don't need the middle piece any more
								this.Ink.DeleteStroke(middleStroke);
								
								//Raise OnStrokeSplit event for stroke being split in half
								Strokes removeStrokeHalf = this.Ink.CreateStrokes(new int[] { stroke.Id, splitStroke.Id });
								OnStrokeSplit(new StrokesEventArgs(removeStrokeHalf));
							}
							
							// Delete the beginning
							else if (end < float.MaxValue)
							{
								//Raise OnStrokeSplitting event
								OnStrokeSplitting(new StrokeEventArgs(stroke));		
								
								//Delete smaller remainder of stroke
								Stroke splitStroke = stroke.Split(end);
								this.Ink.DeleteStroke(stroke);

								//Raise OnStrokeSplit event for smaller remainder of stroke being deleted
								Strokes removeStrokeFromBeginning = this.Ink.CreateStrokes(new int[] { splitStroke.Id });
								OnStrokeSplit(new StrokesEventArgs(removeStrokeFromBeginning));
							}

							// Delete the end
							else if (begin >= 0.0f)
							{
								//Raise OnStrokeSplitting event
								OnStrokeSplitting(new StrokeEventArgs(stroke));	

								// "Mosquito" case: opposite of above			
								Stroke splitStroke = stroke.Split(begin);
								this.Ink.DeleteStroke(splitStroke);

								//Raise OnStrokeSplit event for smaller remainder of stroke being deleted
								Strokes removeStrokeToEnd = this.Ink.CreateStrokes(new int[] { stroke.Id });
								OnStrokeSplit(new StrokesEventArgs(removeStrokeToEnd));

							}
							else
							{
								//Raise OnStrokeDeleting event
								OnStrokeDeleting(new StrokeEventArgs(stroke));	

								//Delete whole stroke
								this.Ink.DeleteStroke(stroke);

								//Raise OnStrokeDeleted event
								OnStrokeDeleted(new EventArgs());
							}
						}
					}
					Invalidate(affectedRect2);
				}
			}
		}

		bool MatrixEqual(Matrix a, Matrix b)
		{
			// Matrices are compared element by element with exact float equality.
			for (int i = 0; i < a.Elements.Length; i++)
				if (a.Elements[i] != b.Elements[i])
					return false;

			return true;
		}

		#endregion
		#region External Functions

		/// <summary>
		/// Destroys a Windows Cursor.
		/// </summary>
		/// <param name="hIcon">Not documented.</param>
		/// <returns>Not documented.</returns>
		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);

		#endregion
	}
}
