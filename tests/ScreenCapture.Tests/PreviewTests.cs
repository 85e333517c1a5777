/*
 * Drives Preview through the Ui helpers: each test gives it a filled or screen-copied background
 * image, feeds it mouse events, and then checks DialogResult and the bitmap from GetSelection. The
 * lasso tests use Source.Stroke on a shown form whose messages are pumped before and after the
 * drag. They wait for the OK result rather than asserting it at once. The rectangle and window
 * tests drive a Preview that is never shown and assert straight after the last mouse event.
 */
namespace ScreenCapture.Tests {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Xunit;

    public class PreviewTests {
        [Fact]
        public void ALassoTakesTheScreenInsideTheStrokeAndWhiteOutsideIt() {
            using (Preview preview = new Preview(Source.Stroke)) {
                preview.BackgroundImage = Ui.Filled(Color.LimeGreen, 640, 480);
                // The lasso form is shown and its messages pumped before the drag, unlike the
                // rectangle and window tests.
                preview.Show();
                Application.DoEvents();

                // A triangle from (100,100) right to (200,100), down-left to (100,200) and back.
                Ui.Drag(preview, new Point(100, 100), new Point(200, 100), new Point(100, 200), new Point(100, 100));
                // Reads one pixel of the real screen at client (150,100), the middle of the
                // triangle's top edge, while the form is still up, to see the stroke drawn live in
                // dark blue.
                using (Bitmap live = new Bitmap(1, 1)) {
                    using (Graphics g = Graphics.FromImage(live)) {
                        g.CopyFromScreen(preview.PointToScreen(new Point(150, 100)), Point.Empty, live.Size);
                    }
                    Assert.Equal(Color.DarkBlue.ToArgb(), live.GetPixel(0, 0).ToArgb());
                }
                // Pumps messages for up to 10 seconds until OK arrives, instead of asserting
                // straight after the mouse-up.
                Ui.DoEventsUntil(() => preview.DialogResult == DialogResult.OK);

                Assert.Equal(DialogResult.OK, preview.DialogResult);
                Bitmap selection = preview.GetSelection();
                // The triangle's 100 pixels, widened by the 75 HIMETRIC (nearly 3 pixel) pen.
                Assert.InRange(selection.Width, 101, 106);
                Assert.InRange(selection.Height, 101, 106);
                // Selection (30,30) lies near form (128,128), where x+y is about 256, below the
                // hypotenuse's 300, so it is inside the triangle and keeps the background.
                Assert.Equal(Color.LimeGreen.ToArgb(), selection.GetPixel(30, 30).ToArgb());
                // Near the bottom-right corner, e.g. (94,94) of a 104-pixel selection sits near
                // form (192,192), where x+y is about 384, past the hypotenuse, so it is outside
                // and white.
                Assert.Equal(Color.White.ToArgb(), selection.GetPixel(selection.Width - 10, selection.Height - 10).ToArgb());
                // For a height of 104 this reads y = 2: half the pen's extra width above the top
                // edge lands on the stroke line, midway along it.
                Color stroke = selection.GetPixel(selection.Width / 2, (selection.Height - 100) / 2);
                Assert.True(stroke.B > 100 && stroke.R < 50 && stroke.G < 100, "dark blue on the top edge: " + stroke);
            }
        }

        [Fact]
        public void ATapInTheLassoTakesItsDot() {
            using (Preview preview = new Preview(Source.Stroke)) {
                preview.BackgroundImage = Ui.Filled(Color.LimeGreen, 640, 480);
                preview.Show();
                Application.DoEvents();

                // One point gives a MouseDown and MouseUp at (100,100) with no moves, so the
                // selection is just the pen's dot.
                Ui.Drag(preview, new Point(100, 100));
                Ui.DoEventsUntil(() => preview.DialogResult == DialogResult.OK);

                Assert.Equal(DialogResult.OK, preview.DialogResult);
                Assert.InRange(preview.GetSelection().Width, 1, 6);
            }
        }

        [Fact]
        public void AFlatRectangleSelectsNothing() {
            using (Preview preview = new Preview(Source.Rectangle)) {
                preview.BackgroundImage = Ui.Filled(Color.LimeGreen, 640, 480);

                // Both ends have y = 30, so the rectangle is 100 by 0. The dialog still ends OK,
                // but GetSelection returns null.
                Ui.Drag(preview, new Point(40, 30), new Point(140, 30));

                Assert.Equal(DialogResult.OK, preview.DialogResult);
                Assert.Null(preview.GetSelection());
            }
        }

        [Fact]
        public void AWindowUnderTheMouseIsCaptured() {
            using (Form window = new Form()) {
                window.FormBorderStyle = FormBorderStyle.None;
                window.StartPosition = FormStartPosition.Manual;
                window.Bounds = new Rectangle(300, 200, 200, 150);
                window.BackColor = Color.Crimson;
                window.Show();
                // The condition never holds, so this pumps messages for the full 10 seconds,
                // letting the crimson window paint before the screen is copied.
                Ui.DoEventsUntil(() => false);
                // A copy of the whole primary screen becomes the background, so its pixel
                // coordinates are screen coordinates and the window sits at (300,200).
                Bitmap screen = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
                using (Graphics g = Graphics.FromImage(screen)) {
                    g.CopyFromScreen(Point.Empty, Point.Empty, screen.Size);
                }

                using (Preview preview = new Preview(Source.Window)) {
                    preview.BackgroundImage = screen;
                    // (350,260) falls inside the window's 300 to 500 by 200 to 350 bounds, so the
                    // mouse-up there selects exactly its 200 by 150 crimson area.
                    Ui.Mouse(preview, "MouseMove", MouseButtons.None, 10, 10);
                    Ui.Mouse(preview, "MouseMove", MouseButtons.None, 350, 260);
                    Ui.Mouse(preview, "MouseUp", MouseButtons.Left, 350, 260);

                    Assert.Equal(DialogResult.OK, preview.DialogResult);
                    Bitmap selection = preview.GetSelection();
                    Assert.Equal(new Size(200, 150), selection.Size);
                    Assert.Equal(Color.Crimson.ToArgb(), selection.GetPixel(0, 0).ToArgb());
                    Assert.Equal(Color.Crimson.ToArgb(), selection.GetPixel(199, 149).ToArgb());
                }
            }
        }
    }
}
