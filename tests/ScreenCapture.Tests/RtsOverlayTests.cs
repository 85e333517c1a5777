/*
 * Tests RtsOverlay attached to a shown form, with the mouse standing in for the pen through Ui's
 * synthetic events. Each test instance shows a new form and pumps its messages before creating the
 * overlay. It then collects every stroke from StrokeAdded into fStrokes, and Dispose releases the
 * overlay before its form. The tests cover stroke coordinates and attributes, the Activated and
 * Enabled gates, reattaching to another control, the pixel to ink space conversions, the pen
 * cursor and the right-button flag.
 */
namespace ScreenCapture.Tests {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Garviria.Ink;
    using Microsoft.Ink;
    using Xunit;

    /// <summary>
    /// The overlay as Preview uses it: on a shown form, taking the mouse for the pen.
    /// </summary>
    public class RtsOverlayTests : IDisposable {
        private Form fForm = new Form();
        private RtsOverlay fOverlay;
        /// <summary>
        /// Starts empty for each test, since xUnit builds a new instance per test.
        /// </summary>
        private List<Stroke> fStrokes = new List<Stroke>();

        public RtsOverlayTests() {
            fForm.Show();
            Application.DoEvents();
            // Created only after the form is shown and its messages pumped.
            fOverlay = new RtsOverlay(fForm, true);
            fOverlay.StrokeAdded += delegate(object sender, StrokeEventArgs e) { fStrokes.Add(e.Stroke); };
        }

        public void Dispose() {
            // Overlay first, while the control it is attached to still exists.
            fOverlay.Dispose();
            fForm.Dispose();
        }

        [Fact]
        public void ADragAddsAStrokeInInkSpaceWithACopyOfTheDefaultAttributes() {
            bool adding = false;
            // Set true only if StrokeAdding fires while fStrokes is still empty, which shows it
            // comes before StrokeAdded for the same stroke.
            fOverlay.StrokeAdding += delegate { adding = fStrokes.Count == 0; };
            // Scale by 2 and offset by (30,40), plus an object shift of -100 in x. The expected
            // points below come from the overlay's own conversions, so both transforms must agree
            // with how stroke points are stored.
            fOverlay.ViewTransform = new Matrix(2, 0, 0, 2, 30, 40);
            fOverlay.ObjectTransform = new Matrix(1, 0, 0, 1, -100, 0);
            fOverlay.DefaultDrawingAttributes.Color = Color.DarkBlue;

            Ui.Drag(fForm, new Point(50, 60), new Point(150, 60));

            Assert.True(adding);
            Stroke stroke = Assert.Single(fStrokes);
            Point[] points = stroke.GetFlattenedBezierPoints(0);
            Assert.Equal(fOverlay.PixelToInkSpace(new Point(50, 60)), points[0]);
            Assert.Equal(fOverlay.PixelToInkSpace(new Point(150, 60)), points[points.Length - 1]);
            Assert.Equal(new Point(50, 60), fOverlay.InkSpaceToPixel(points[0]));
            Assert.Equal(Color.DarkBlue, stroke.DrawingAttributes.Color);
            // The stroke holds its own attributes object, so changing the defaults later leaves it
            // as drawn.
            Assert.NotSame(fOverlay.DefaultDrawingAttributes, stroke.DrawingAttributes);
        }

        [Fact]
        public void NoStrokeWhenNotActivatedOrDisabled() {
            // Two separate gates: inactive blocks strokes, and so does active but disabled.
            fOverlay.Activated = false;
            Ui.Drag(fForm, new Point(10, 10), new Point(60, 60));
            Assert.Empty(fStrokes);

            fOverlay.Activated = true;
            fOverlay.Enabled = false;
            Ui.Drag(fForm, new Point(10, 10), new Point(60, 60));
            Assert.Empty(fStrokes);
        }

        [Fact]
        public void EnabledCountsItsCalls() {
            // Two sets to true and one to false leave the count at one, so the overlay stays
            // enabled and one drag still gives exactly one stroke.
            fOverlay.Enabled = true;
            fOverlay.Enabled = true;
            fOverlay.Enabled = false;

            Assert.True(fOverlay.Enabled);
            Ui.Drag(fForm, new Point(10, 10), new Point(60, 60));
            Assert.Single(fStrokes);
        }

        [Fact]
        public void ReattachingEnablesTheNewStylusAndReleasesTheOld() {
            using (Form other = new Form()) {
                other.Show();
                // After reattaching, the new form's stylus is enabled, and drags on the old form
                // no longer produce strokes.
                fOverlay.AttachedControl = other;

                Assert.True(fOverlay.RealTimeStylus.Enabled);
                Ui.Drag(fForm, new Point(10, 10), new Point(60, 60));
                Assert.Empty(fStrokes);
            }
        }

        [Fact]
        public void PixelsAndInkSpaceConvertBothWaysUnderAViewTransform() {
            // Unequal fractional scales and a negative offset, yet point, size and rectangle must
            // all round-trip exactly.
            fOverlay.ViewTransform = new Matrix(0.5f, 0, 0, 0.25f, 12, -7);
            Point point = new Point(37, 91);
            Size size = new Size(120, 45);
            Rectangle rectangle = new Rectangle(point, size);

            Assert.Equal(point, fOverlay.InkSpaceToPixel(fOverlay.PixelToInkSpace(point)));
            Assert.Equal(size, fOverlay.InkSpaceToPixel(fOverlay.PixelToInkSpace(size)));
            Assert.Equal(rectangle, fOverlay.InkSpaceToPixel(fOverlay.PixelToInkSpace(rectangle)));
            // 96 DPI: 120 pixels are 3175 HIMETRIC, doubled by the inverse of the 0.5 scale.
            Assert.Equal(6350, fOverlay.PixelToInkSpace(size).Width);
        }

        [Fact]
        public void ThePenCursorFollowsTheDefaultAttributes() {
            // A move with unchanged attributes keeps the same cursor object; only after the colour
            // changes does the next move give a new one.
            Cursor black = fOverlay.Cursor;
            Ui.Mouse(fForm, "MouseMove", MouseButtons.None, 20, 20);
            Assert.Same(black, fOverlay.Cursor);

            fOverlay.DefaultDrawingAttributes.Color = Color.DarkBlue;
            Ui.Mouse(fForm, "MouseMove", MouseButtons.None, 25, 20);

            Assert.NotSame(black, fOverlay.Cursor);
        }

        [Fact]
        public void TheBarrelButtonSetsRightButton() {
            // Right-button down and up stand in for the pen's barrel button, setting and then
            // clearing RightButton.
            Ui.Mouse(fForm, "MouseDown", MouseButtons.Right, 20, 20);
            Assert.True(fOverlay.RightButton);

            Ui.Mouse(fForm, "MouseUp", MouseButtons.Right, 20, 20);
            Assert.False(fOverlay.RightButton);
        }
    }
}
