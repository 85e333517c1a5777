/*
 * Drives the real main window end to end. Each test resets the saved presets, may write its own,
 * builds and shows Form1, and clicks its first preset button. PerformClick returns only when the
 * capture finishes, so dialogs that open during it are handled by callbacks passed to Ui.WhenShown
 * beforehand. Dispose stops those waits and disposes the form. Assertions then check the preset,
 * the clipboard, a saved file or whether the window is visible.
 */
namespace ScreenCapture.Tests {
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Xunit;

    public class Form1Tests : IDisposable {
        private Form1 fForm;

        public Form1Tests() {
            Ui.ResetPresets();
        }

        public void Dispose() {
            Ui.StopWaiting();
            if (fForm != null) {
                fForm.Dispose();
            }
        }

        /// <summary>
        /// Starts the main window as Program.Main does, after saving the given presets.
        /// </summary>
        private GlassButton Start(params Configuration[] presets) {
            // With no presets given, the store stays as reset, and Form1 starts from what
            // ReadConfigs gives for it, which the first test expects to be a single Capture
            // preset.
            if (presets.Length > 0) {
                Configuration.WriteConfigs(new System.Collections.Generic.List<Configuration>(presets));
            }
            fForm = new Form1();
            fForm.Show();
            // Lets the shown form finish its first layout and paint before a button is clicked.
            Application.DoEvents();
            return Ui.Buttons(fForm)[0];
        }

        private static Configuration Preset(Source source, Destination destination, int delay) {
            Configuration preset = new Configuration();
            preset.Source = source;
            preset.Destination = destination;
            preset.Delay = delay;
            // Turned off so a click goes straight to the capture without opening QuickSettings.
            preset.PromptForOptions = false;
            return preset;
        }

        [Fact]
        public void FirstStartShowsOneCapturePreset() {
            GlassButton button = Start();

            Assert.Single(Ui.Buttons(fForm));
            Assert.Equal("Capture", Ui.Field<ToolTip>(fForm, "fToolTip").GetToolTip(button));
            Configuration preset = (Configuration)button.Tag;
            Assert.Equal(Source.Screen, preset.Source);
            Assert.True(preset.PromptForOptions);
        }

        [Fact]
        public void CancelInTheOptionsPanelRestoresThePresetAndCapturesNothing() {
            GlassButton button = Start();
            Configuration preset = (Configuration)button.Tag;
            Image before = button.Image;
            bool previewShown = false;
            Ui.WhenShown<Preview>(preview => { previewShown = true; preview.Close(); });
            Ui.WhenShown<QuickSettings>(settings => {
                // These clicks set Rectangle source, file output, a 3-second delay and no prompt,
                // as the asserts below check, all on the preset itself while the dialog is open.
                foreach (string name in new[] { "fRectangle", "fSave", "fDelay", "fOptions" }) {
                    Ui.Field<GlassButton>(settings, name).PerformClick();
                }
                Assert.Equal(Source.Rectangle, preset.Source);
                Assert.Equal(Destination.File, preset.Destination);
                Assert.Equal(3, preset.Delay);
                Assert.False(preset.PromptForOptions);
                Assert.NotSame(before, button.Image);
                Ui.Field<GlassButton>(settings, "fCancel").PerformClick();
            });

            button.PerformClick();

            Assert.Equal(Source.Screen, preset.Source);
            Assert.Equal(Destination.Clipboard, preset.Destination);
            Assert.Equal(0, preset.Delay);
            Assert.True(preset.PromptForOptions);
            // Cancel ended CaptureWith before the grab, so the Preview that the Rectangle source
            // would have opened never showed.
            Assert.False(previewShown);
            Assert.True(fForm.Visible);
        }

        [Fact]
        public void CaptureNowGrabsTheFullScreenToTheClipboard() {
            GlassButton button = Start();
            // Putting text on the clipboard first lets ContainsImage prove that this capture put
            // the image there.
            Clipboard.SetText("before");
            Ui.WhenShown<QuickSettings>(settings => Ui.Field<GlassButton>(settings, "fOK").PerformClick());

            button.PerformClick();

            Assert.True(Clipboard.ContainsImage());
            Assert.True(fForm.Visible);
        }

        [Fact]
        public void ADraggedRectangleIsSavedToAPngFile() {
            GlassButton button = Start(Preset(Source.Rectangle, Destination.File, 0));
            // An empty folder: Mono's file dialog can deadlock on a click while it still makes
            // thumbnails of a full one.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string path = Path.Combine(folder, "capture.png");
            Ui.Field<SaveFileDialog>(fForm, "fSaveFileDialog").FileName = path;
            Ui.WhenShown<Preview>(preview => Ui.Drag(preview, new Point(40, 30), new Point(140, 80)));
            Ui.WhenShown(form => form.Text == "Save As", dialog => ((Button)dialog.AcceptButton).PerformClick());

            button.PerformClick();

            using (Image saved = Image.FromFile(path)) {
                // The drag from (40, 30) to (140, 80) selects 100 by 50 pixels, the size of the
                // saved PNG.
                Assert.Equal(new Size(100, 50), saved.Size);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CancelInThePreviewDeliversNothing() {
            GlassButton button = Start(Preset(Source.Window, Destination.Clipboard, 0));
            Clipboard.SetText("before");
            Ui.WhenShown<Preview>(preview => ((Button)preview.CancelButton).PerformClick());

            button.PerformClick();

            Assert.False(Clipboard.ContainsImage());
            Assert.True(fForm.Visible);
        }

        [Fact]
        public void TheGrabWaitsForTheDelay() {
            // CaptureWith turns the 3-second delay into 3000 ms of sleep, so the click can't
            // return sooner.
            GlassButton button = Start(Preset(Source.Screen, Destination.Clipboard, 3));
            Stopwatch watch = Stopwatch.StartNew();

            button.PerformClick();

            Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(3));
        }

        [Fact]
        public void PresetsEditedWithARightClickAreKeptAcrossRestarts() {
            GlassButton button = Start();
            bool previewShown = false;
            Ui.WhenShown<Preview>(preview => { previewShown = true; preview.Close(); });
            Ui.WhenShown<QuickSettings>(settings => {
                Ui.Field<GlassButton>(settings, "fWindow").PerformClick();
                Ui.Field<GlassButton>(settings, "fOptions").PerformClick();
                Ui.Field<GlassButton>(settings, "fOK").PerformClick();
            });

            // A right MouseUp goes through Preset_MouseUp to EditConfiguration only, so neither a
            // capture nor Preview follows.
            Ui.Mouse(button, "MouseUp", MouseButtons.Right, 24, 24);
            Assert.False(previewShown);
            // Closing writes the presets; the second Start reads them back without writing new
            // ones.
            fForm.Close();
            button = Start();

            Configuration preset = (Configuration)button.Tag;
            Assert.Equal(Source.Window, preset.Source);
            Assert.False(preset.PromptForOptions);
        }
    }
}
