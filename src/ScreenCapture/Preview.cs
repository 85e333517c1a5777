/*
 * Covers the screen with a borderless, topmost, maximized form showing its background bitmap, and
 * lets the user pick part of it in the mode given by the Source passed in. In Rectangle mode the
 * user drags from mouse-down to mouse-up; damaged areas collect in fInvalidate and are repainted
 * on a 100 ms timer. Window mode takes the bounds of visible top-level windows once and outlines
 * whichever one holds the cursor. Stroke mode hands input to an ink overlay and, when a stroke
 * finishes, copies the background inside the stroke's closed outline. Each mode ends the dialog
 * with OK, the first two on mouse-up and Stroke from a short timer, after which GetSelection
 * returns the pixels.
 */
namespace ScreenCapture {
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class Preview : System.Windows.Forms.Form {
        private GlassButton fCancel;

        private Source fSource;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created only in Stroke mode, after a stroke is added.
        /// </summary>
        private System.Windows.Forms.Timer fCloseTimer;
        /// <summary>
        /// Bounds of visible top-level windows, topmost first, in the order the Z-order walk visits
        /// them.
        /// </summary>
        private System.Collections.ArrayList fWindowRectangles;
        private System.Drawing.Pen fPen;
        /// <summary>
        /// Current selection in form pixels; Empty means nothing is selected or outlined.
        /// </summary>
        private System.Drawing.Rectangle fBounds = Rectangle.Empty;
        /// <summary>
        /// Area awaiting repaint in Rectangle mode; Empty means nothing is pending.
        /// </summary>
        private Rectangle fInvalidate = Rectangle.Empty;
        /// <summary>
        /// Created for every mode but started only in Rectangle mode, and disposed in Dispose
        /// because it is not in components.
        /// </summary>
        private System.Windows.Forms.Timer fInvalidateTimer = new Timer();
        private Garviria.Ink.RtsOverlay fRtsOverlay;
        /// <summary>
        /// Stays Empty until a mouse-down in Rectangle mode, so moves before the drag starts are
        /// ignored.
        /// </summary>
        private System.Drawing.Point fStart = Point.Empty;
        private ToolTip fToolTip;
        private Bitmap fStrokeImage;

        public Preview(Source source) {
            InitializeComponent();
            fSource = source;

            // While checked, Cancel shows blue with a gray border.
            GlassButton.AdjustButton(fCancel, false, Color.Blue, Color.Gray);

            switch (fSource) {
                case Source.Rectangle:
                    this.Cursor = Cursors.Cross;
                    fPen = new Pen(Color.Red, 2);
                    fInvalidateTimer.Tick += new EventHandler(InvalidateTimer_Tick);
                    // Mouse moves between ticks merge into a single repaint, at most one every 100
                    // ms.
                    fInvalidateTimer.Interval = 100;
                    fInvalidateTimer.Start();
                    break;
                case Source.Window:
                    this.Cursor = Cursors.Arrow;
                    fPen = new Pen(Color.Red, 3);
                    // The window list is captured once here, so windows that move or open later
                    // are not in it.
                    GetWindowRectangles();
                    break;
                case Source.Stroke:
                    fRtsOverlay = new Garviria.Ink.RtsOverlay(this, true);
                    fRtsOverlay.DefaultDrawingAttributes.IgnorePressure = false;
                    fRtsOverlay.DefaultDrawingAttributes.Color = Color.DarkBlue;
                    fRtsOverlay.DefaultDrawingAttributes.Width = 75;
                    fRtsOverlay.DefaultDrawingAttributes.Height = 75;
                    fRtsOverlay.StrokeAdded += new Garviria.Ink.StrokeEventHandler(RtsOverlay_StrokeAdded);
                    // Uses the overlay's cursor while the user draws.
                    this.Cursor = fRtsOverlay.Cursor;
                    break;
            }
        }

        /// <summary>
        /// Returns null when Rectangle or Window mode has no selection or one of no width or
        /// height, when no stroke has finished, and for any other source. fBounds is clipped to the
        /// bitmap before cloning.
        /// </summary>
        public Bitmap GetSelection() {
            if (fSource == Source.Rectangle || fSource == Source.Window) {
                if (fBounds.Width > 0 && fBounds.Height > 0) {
                    Bitmap bitmap = this.BackgroundImage as Bitmap;
                    // Intersect changes fBounds in place, so it stays clipped afterwards: bounds
                    // (-8,-8,100,50) on a 1920x1080 bitmap become (0,0,92,42).
                    fBounds.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    return bitmap.Clone(fBounds, bitmap.PixelFormat);
                }
            } else if (fSource == Source.Stroke) {
                // Returns the bitmap built by RtsOverlay_StrokeAdded, the same object on every
                // call.
                return fStrokeImage;
            }
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                fInvalidateTimer.Dispose();
                if (fPen != null) {
                    fPen.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Preview));
            this.fCancel = new ScreenCapture.GlassButton();
            this.fToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // fCancel
            // 
            this.fCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fCancel.BackgroundImage")));
            this.fCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.fCancel.Checked = false;
            this.fCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.fCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.fCancel.Image = global::ScreenCapture.Properties.Resources.delete2;
            this.fCancel.Location = new System.Drawing.Point(560, 8);
            this.fCancel.Name = "fCancel";
            this.fCancel.Size = new System.Drawing.Size(48, 48);
            this.fCancel.TabIndex = 0;
            this.fToolTip.SetToolTip(this.fCancel, "Cancel");
            // 
            // Preview
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.fCancel;
            this.ClientSize = new System.Drawing.Size(616, 424);
            this.Controls.Add(this.fCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Preview";
            this.ShowInTaskbar = false;
            this.Text = "Preview";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Preview_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseUp);
            this.MouseLeave += new EventHandler(Preview_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseDown);
            this.ResumeLayout(false);

        }
        #endregion

        void Preview_MouseDown(object sender, MouseEventArgs e) {
            if (fSource == Source.Rectangle) {
                // Records the drag anchor, which MouseMove measures from.
                fStart = new Point(e.X, e.Y);
            }
        }

        void Preview_MouseMove(object sender, MouseEventArgs e) {
            if (fSource == Source.Rectangle && !fStart.IsEmpty) {
                Point p = new Point(e.X, e.Y);
                // The union of two empty rectangles at the points spans from one to the other
                // whichever way the drag runs: anchor (100,80) and cursor (40,120) give
                // (40,80,60,40).
                Rectangle r = Rectangle.Union(new Rectangle(fStart, Size.Empty), new Rectangle(p, Size.Empty));
                if (r != fBounds) {
                    Rectangle invalidate = r;
                    // Old and new rectangles are both repainted, so the previous outline is
                    // erased.
                    if (!fBounds.IsEmpty) {
                        invalidate = Rectangle.Union(r, fBounds);
                    }
                    // Damage accumulates here until the next timer tick repaints it.
                    if (fInvalidate.IsEmpty) {
                        fInvalidate = invalidate;
                    } else {
                        fInvalidate = Rectangle.Union(fInvalidate, invalidate);
                    }
                    fBounds = r;
                }
            } else if (fSource == Source.Window) {
                Rectangle bounds = Rectangle.Empty;
                Point p = new Point(e.X, e.Y);
                // The first rectangle holding the cursor wins, which is the topmost window there
                // given the walk order; outside all of them, bounds stays Empty and the outline
                // disappears.
                foreach (Rectangle r in fWindowRectangles) {
                    if (r.Contains(p)) {
                        bounds = r;
                        break;
                    }
                }
                if (bounds != fBounds) {
                    Rectangle invalidate = Rectangle.Union(bounds, fBounds);
                    // Grows by 2 so that the 3-pixel pen, which reaches past the rectangle edge,
                    // is fully repainted.
                    invalidate.Inflate(2, 2);
                    this.Invalidate(invalidate);
                    fBounds = bounds;
                }
            }
        }

        /// <summary>
        /// In both modes, releasing the button accepts the current fBounds; a click without a drag
        /// in Rectangle mode leaves it empty, so GetSelection returns null.
        /// </summary>
        void Preview_MouseUp(object sender, MouseEventArgs e) {
            if (fSource == Source.Rectangle || fSource == Source.Window) {
                fInvalidateTimer.Stop();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void Preview_MouseLeave(object sender, EventArgs e) {
        }

        void Preview_Paint(object sender, PaintEventArgs e) {
            if (fSource == Source.Rectangle || fSource == Source.Window) {
                if (!fBounds.IsEmpty) {
                    e.Graphics.DrawRectangle(fPen, fBounds);
                }
            }
        }

        private void GetWindowRectangles() {
            fWindowRectangles = new ArrayList();
            // Walks the desktop's children, which are the top-level windows, from the first child
            // through each next sibling.
            IntPtr hWnd = User32.GetDesktopWindow();
            hWnd = User32.GetWindow(hWnd, User32.GW_CHILD);
            while (hWnd != IntPtr.Zero) {
                // Hidden windows are skipped, so only visible ones can be picked.
                if (User32.IsWindowVisible(hWnd)) {
                    User32.RECT rc = new User32.RECT();
                    User32.GetWindowRect(hWnd, ref rc);
                    fWindowRectangles.Add(Rectangle.FromLTRB(rc.left, rc.top, rc.right, rc.bottom));
                }
                hWnd = User32.GetWindow(hWnd, User32.GW_HWNDNEXT);
            }
        }

        private void RtsOverlay_StrokeAdded(object sender, Garviria.Ink.StrokeEventArgs e) {
            this.Cursor = Cursors.WaitCursor;

            Rectangle r = e.Stroke.GetBoundingBox();

            // The stroke's ink-space bounding box becomes the crop area in pixels, clipped to the
            // form's client area.
            fBounds = fRtsOverlay.InkSpaceToPixel(r);
            fBounds = Rectangle.Intersect(fBounds, this.ClientRectangle);

            Bitmap bitmap = this.BackgroundImage as Bitmap;

            Point[] points = e.Stroke.GetFlattenedBezierPoints(100);
            for (int i = 0; i < points.Length; i++) {
                // Each point is converted to pixels and shifted so that fBounds' top-left corner
                // becomes the origin, matching the crop bitmap's coordinates.
                points[i] = fRtsOverlay.InkSpaceToPixel(points[i]);
                points[i].Offset(-fBounds.Left, -fBounds.Top);
            }

            GraphicsPath path = new GraphicsPath();
            // AddBeziers needs 3n+1 points, at least 4, so the extra trailing points are dropped and
            // a tap's short stroke is padded with its last point. For example, 12 points gives b=3,
            // and 10 points are kept; 2 points give b=1 and 4 points.
            int b = Math.Max(1, (points.Length - 1) / 3);
            if (points.Length != b * 3 + 1) {
                Point[] bezierPoints = new Point[b * 3 + 1];
                for (int j = 0; j < bezierPoints.Length; j++) {
                    // Indexes past the end repeat the last point, so a 2-point tap becomes p0, p1,
                    // p1, p1.
                    bezierPoints[j] = points[Math.Min(j, points.Length - 1)];
                }
                points = bezierPoints;
            }
            path.AddBeziers(points);
            // Closing the figure joins the last point back to the first, giving an area to clip
            // to.
            path.CloseFigure();

            // The crop bitmap matches the clipped bounds in size and the background's pixel
            // format.
            fStrokeImage = new Bitmap(fBounds.Width, fBounds.Height, bitmap.PixelFormat);
            using (Graphics graphics = Graphics.FromImage(fStrokeImage)) {
                // Everything outside the stroke outline stays white.
                graphics.FillRectangle(Brushes.White, 0, 0, fStrokeImage.Width, fStrokeImage.Height);
                graphics.SetClip(path);
                // Copies the fBounds part of the background to the origin, only inside the clip.
                graphics.DrawImage(bitmap, 0, 0, fBounds, GraphicsUnit.Pixel);
                graphics.ResetClip();

                Microsoft.Ink.Renderer renderer = new Microsoft.Ink.Renderer();
                // The renderer is offset by minus the stroke's ink-space box origin before the
                // stroke is drawn over the cropped image.
                renderer.Move(-r.X, -r.Y);
                renderer.Draw(graphics, e.Stroke);
            }
            path.Dispose();

            // Closing is deferred to a 10 ms timer, so it happens after this stroke handler has
            // returned.
            fCloseTimer = new Timer();
            fCloseTimer.Interval = 10;
            fCloseTimer.Tick += new EventHandler(fCloseTimer_Tick);
            fCloseTimer.Start();
        }

        private void InvalidateTimer_Tick(object sender, EventArgs e) {
            if (!fInvalidate.IsEmpty) {
                // Grows by 2 to cover the 2-pixel pen around the rectangle edges, repaints, then
                // clears the pending area.
                fInvalidate.Inflate(2, 2);
                this.Invalidate(fInvalidate);
                fInvalidate = Rectangle.Empty;
            }
        }

        private void fCloseTimer_Tick(object sender, EventArgs e) {
            // The timer is disposed on its first tick so it fires once, then ink input is turned
            // off before the dialog closes with OK.
            fCloseTimer.Dispose();
            fRtsOverlay.Enabled = false;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
