/*
 * Shows a row of preset buttons built from the saved configurations and runs a capture when one is
 * clicked. Each button's Tag holds its Configuration, which the click and right-click handlers
 * read back. A right click, or a preset that asks for options, opens QuickSettings on that same
 * object, and cancelling restores a clone taken beforehand. CaptureWith hides the window, waits
 * the preset's delay, grabs the primary screen, may let Preview cut out a part, and sends the
 * result to the clipboard or a PNG file. The presets are written back when the window closes.
 */
namespace ScreenCapture {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// The main window: one button for each saved preset. A click captures with that preset, a
    /// right click edits it.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolTip fToolTip;
        private SaveFileDialog fSaveFileDialog;
        private List<Configuration> fConfigurations;

        public Form1() {
            InitializeComponent();
            fConfigurations = Configuration.ReadConfigs();
            for (int i = 0; i < fConfigurations.Count; i++) {
                AddButton(fConfigurations[i], i);
            }
            // Each button takes 48 pixels plus an 8-pixel gap after an 8-pixel margin, so three
            // presets give a width of 8 + 3 * 56 = 176 and the height is 8 + 48 + 8.
            this.ClientSize = new Size(8 + fConfigurations.Count * 56, 64);
        }

        private void AddButton(Configuration configuration, int index) {
            GlassButton button = new GlassButton();
            button.FlatStyle = FlatStyle.Flat;
            button.Image = configuration.GetImage();
            button.Location = new Point(8 + index * 56, 8);
            button.Size = new Size(48, 48);
            button.Tag = configuration;
            button.Click += new EventHandler(Preset_Click);
            button.MouseUp += new MouseEventHandler(Preset_MouseUp);
            // Redraws the icon whenever the preset raises Changed, so edits made in QuickSettings
            // show on the button at once.
            configuration.Changed += delegate { button.Image = configuration.GetImage(); };
            fToolTip.SetToolTip(button, configuration.Name);
            this.Controls.Add(button);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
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
            this.fToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.fSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // fSaveFileDialog
            // 
            this.fSaveFileDialog.DefaultExt = "png";
            this.fSaveFileDialog.Filter = "PNG image (*.png)|*.png";
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(64, 64);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "ScreenCapture";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.ResumeLayout(false);

        }
        #endregion

        private void Preset_Click(object sender, EventArgs e) {
            CaptureWith((Configuration)((Control)sender).Tag);
        }

        /// <summary>
        /// A right click edits the preset without capturing.
        /// </summary>
        private void Preset_MouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                EditConfiguration((Configuration)((Control)sender).Tag);
            }
        }

        /// <summary>
        /// Opens the options panel on the preset itself. Cancel gives it back the options it had.
        /// </summary>
        private bool EditConfiguration(Configuration configuration) {
            // The snapshot is taken before the dialog edits the preset in place; without it Cancel
            // would have nothing to restore.
            Configuration copy = configuration.Clone();
            using (QuickSettings settings = new QuickSettings()) {
                settings.SetConfiguration(configuration);
                if (settings.ShowDialog(this) == DialogResult.OK) {
                    return true;
                }
            }
            // Reached for every dialog result but OK.
            configuration.MakeSame(copy);
            return false;
        }

        private void CaptureWith(Configuration configuration) {
            // When the preset asks for options, Cancel there ends the capture before the window
            // hides; OK goes on with the edited options.
            if (configuration.PromptForOptions && !EditConfiguration(configuration)) {
                return;
            }
            this.Hide();
            try {
                // The windows under this one and the options panel repaint before the grab.
                Application.DoEvents();
                // Delay is in seconds, so a preset of 3 sleeps 3000 ms on the UI thread.
                System.Threading.Thread.Sleep(configuration.Delay * 1000);
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                // Only the primary screen is grabbed; Preview may replace this full-screen bitmap
                // with a selection.
                Bitmap image = new Bitmap(screen.Width, screen.Height);
                using (Graphics g = Graphics.FromImage(image)) {
                    g.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
                }
                if (configuration.Source != Source.Screen) {
                    using (Preview preview = new Preview(configuration.Source)) {
                        preview.BackgroundImage = image;
                        // A cancelled preview leaves image null, which the next check turns into
                        // no output.
                        image = preview.ShowDialog() == DialogResult.OK ? preview.GetSelection() : null;
                    }
                }
                if (image == null) {
                    return;
                }
                if (configuration.Destination == Destination.Clipboard) {
                    Clipboard.SetImage(image);
                } else if (fSaveFileDialog.ShowDialog() == DialogResult.OK) {
                    image.Save(fSaveFileDialog.FileName, ImageFormat.Png);
                }
            } finally {
                // Runs on the early return and on any exception too, so the window comes back
                // however the capture ends.
                this.Show();
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e) {
            // Saving on close is what keeps right-click edits across restarts.
            Configuration.WriteConfigs(fConfigurations);
        }
    }
}
