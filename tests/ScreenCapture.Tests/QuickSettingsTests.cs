namespace ScreenCapture.Tests {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Xunit;

    public class QuickSettingsTests {
        /// <summary>
        /// The face colour of the image the button paints now, below the gloss.
        /// </summary>
        private static Color Face(GlassButton button) {
            button.Refresh();
            return ((Bitmap)button.BackgroundImage).GetPixel(button.Width * 2 / 3, button.Height * 2 / 3);
        }

        [Fact]
        public void CheckedButtonsShowOrangeAndUncheckedOnesTheirNormalFace() {
            Configuration preset = new Configuration();
            using (QuickSettings settings = new QuickSettings()) {
                settings.SetConfiguration(preset);
                settings.Show();
                Application.DoEvents();
                GlassButton screen = Ui.Field<GlassButton>(settings, "fScreen");
                GlassButton window = Ui.Field<GlassButton>(settings, "fWindow");
                Color normal = Face(window);

                Color orange = Face(screen);
                // Orange is at 39 degrees of hue, the default checked yellow at 60, blue at 240.
                Assert.InRange(orange.GetHue(), 30f, 45f);
                Assert.InRange(normal.GetHue(), 220f, 260f);

                window.PerformClick();

                Assert.Equal(Source.Window, preset.Source);
                Assert.Equal(orange, Face(window));
                Assert.Equal(normal, Face(screen));
            }
        }
    }
}
