/*
 * Shows a borderless, always-on-top form of round buttons arranged like a clock face around a
 * large central capture button, and edits a Configuration through them. The constructor builds the
 * controls and then LayoutButtons moves every button onto its clock position. LayoutButtons also
 * collects one ellipse per button into fPath, which becomes the window Region, so only the circles
 * form the window. Each Click handler changes one setting of fConfiguration and then calls
 * UpdateButtons to re-mark the buttons, so SetConfiguration is expected before the form takes
 * clicks. The capture and cancel buttons have no handlers and close the form through their
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using ScreenCapture.Properties;

namespace ScreenCapture
{
	public class QuickSettings : System.Windows.Forms.Form
	{
		private GlassButton fOK;
		private GlassButton fLasso;
		private GlassButton fCancel;
		private GlassButton fRectangle;
		private GlassButton fWindow;
		private GlassButton fScreen;
		private GlassButton fClipboard;
		private GlassButton fSave;
		private GlassButton fDelay;
		private System.Windows.Forms.ToolTip fToolTip;
		private System.ComponentModel.IContainer components;
		private Configuration fConfiguration;
		private GlassButton fOptions;
		/// <summary>
		/// Holds the union of button ellipses built by LayoutButtons; it backs the window Region
		/// and is disposed in Dispose.
		/// </summary>
		GraphicsPath fPath;

		public QuickSettings ()
		{
			InitializeComponent ();
			// Must follow InitializeComponent, because it reads ClientRectangle and the button
			// sizes set there and replaces the Location values the designer assigned.
			LayoutButtons ();
		}

		public void SetConfiguration (Configuration configuration)
		{
			fConfiguration = configuration;
			// Marks the buttons from the new settings right away, so the form opens already
			// showing the current choices.
			UpdateButtons ();
		}

		private void UpdateButtons ()
		{
			// Every button is cleared first, including OK and Cancel, and then only the buttons
			// matching the current settings are checked again, so no stale check survives a
			// change.
			GlassButton[] buttons = { fOK, fLasso, fCancel, fRectangle, fWindow, fScreen, fClipboard, fSave, fDelay, fOptions };

			foreach (GlassButton button in buttons)
			{
				button.Checked = false;
			}

			// Source behaves like a radio group: at most one of the four source buttons ends up
			// checked, and any other Source value leaves all four unchecked.
			switch (fConfiguration.Source)
			{
				case Source.Stroke:
					fLasso.Checked = true;
					GlassButton.AdjustButton (fLasso, false, Color.Orange, Color.Gray);
					break;
				case Source.Rectangle:
					fRectangle.Checked = true;
					GlassButton.AdjustButton (fRectangle, false, Color.Orange, Color.Gray);
					break;
				case Source.Window:
					fWindow.Checked = true;
					GlassButton.AdjustButton (fWindow, false, Color.Orange, Color.Gray);
					break;
				case Source.Screen:
					fScreen.Checked = true;
					GlassButton.AdjustButton (fScreen, false, Color.Orange, Color.Gray);
					break;
				default:
					break;
			}
			
			// Any Destination other than Clipboard lights Save, so exactly one of the two
			// destination buttons is always checked.
			if (fConfiguration.Destination == Destination.Clipboard)
			{
				GlassButton.AdjustButton (fClipboard, false, Color.Orange, Color.Gray);
				fClipboard.Checked = true;
			}
			else
			{
				GlassButton.AdjustButton (fSave, false, Color.Orange, Color.Gray);
				fSave.Checked = true;
			}

			// Delay is shown as on/off only: any positive value lights the button, while zero or a
			// negative value leaves it unchecked.
			if (fConfiguration.Delay > 0)
			{	
				GlassButton.AdjustButton (fDelay, false, Color.Orange, Color.Gray);
				fDelay.Checked = true;
			}

			if (fConfiguration.PromptForOptions)
			{	
				GlassButton.AdjustButton (fOptions, false, Color.Orange, Color.Gray);
				fOptions.Checked = true;
			}
		}
		 
		/// <summary>
		/// fPath is always created by LayoutButtons in the constructor, so it is disposed together
		/// with the designer components when disposing is true.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose ();
			}
			if (disposing)
			{
				fPath.Dispose ();
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Builds the controls and wires the Click handlers; the Location values set here are
		/// placeholders that LayoutButtons overwrites.
		/// </summary>
		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container ();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager (typeof (QuickSettings));
			
			this.fLasso = new GlassButton ();
			this.fRectangle = new GlassButton ();
			this.fWindow = new GlassButton ();
			this.fScreen = new GlassButton ();
			this.fClipboard = new GlassButton ();
			this.fSave = new GlassButton ();
			this.fDelay = new GlassButton ();
			this.fToolTip = new System.Windows.Forms.ToolTip (this.components);
			this.fOK = new GlassButton ();
			this.fCancel = new GlassButton ();
			this.fOptions = new GlassButton ();
			// Layout stays suspended while the properties are set, then is resumed once at the
			// end.
			this.SuspendLayout ();
			// 
			// fLasso
			// 
			this.fLasso.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fLasso.BackgroundImage")));
			this.fLasso.BackgroundImageLayout = ImageLayout.Center;
			this.fLasso.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fLasso.Image = Properties.Resources.graphics_tablet;
			this.fLasso.Location = new System.Drawing.Point (18, 43);
			this.fLasso.Name = "fLasso";
			this.fLasso.Size = new System.Drawing.Size (48, 48);
			this.fLasso.TabIndex = 1;
			this.fToolTip.SetToolTip (this.fLasso, "Lasso selection");
			this.fLasso.Click += new System.EventHandler (this.fLasso_Click);
			// 
			// fRectangle
			// 
			this.fRectangle.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fRectangle.BackgroundImage")));
			this.fRectangle.BackgroundImageLayout = ImageLayout.Center;
			this.fRectangle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fRectangle.Image = Properties.Resources.mouse;
			this.fRectangle.Location = new System.Drawing.Point (66, 0);
			this.fRectangle.Name = "fRectangle";
			this.fRectangle.Size = new System.Drawing.Size (48, 48);
			this.fRectangle.TabIndex = 2;
			this.fToolTip.SetToolTip (this.fRectangle, "Rectangle selection");
			this.fRectangle.Click += new System.EventHandler (this.fRectangle_Click);
			// 
			// fWindow
			// 
			this.fWindow.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fWindow.BackgroundImage")));
			this.fWindow.BackgroundImageLayout = ImageLayout.Center;
			this.fWindow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fWindow.Image = Properties.Resources.window_colors;
			this.fWindow.Location = new System.Drawing.Point (120, 0);
			this.fWindow.Name = "fWindow";
			this.fWindow.Size = new System.Drawing.Size (48, 48);
			this.fWindow.TabIndex = 3;
			this.fToolTip.SetToolTip (this.fWindow, "Window");
			this.fWindow.Click += new System.EventHandler (this.fWindow_Click);
			// 
			// fScreen
			// 
			this.fScreen.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fScreen.BackgroundImage")));
			this.fScreen.BackgroundImageLayout = ImageLayout.Center;
			this.fScreen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fScreen.Image = Properties.Resources.monitor;
			this.fScreen.Location = new System.Drawing.Point (172, 31);
			this.fScreen.Name = "fScreen";
			this.fScreen.Size = new System.Drawing.Size (48, 48);
			this.fScreen.TabIndex = 4;
			this.fToolTip.SetToolTip (this.fScreen, "Full screen");
			this.fScreen.Click += new System.EventHandler (this.fScreen_Click);
			// 
			// fClipboard
			// 
			this.fClipboard.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fClipboard.BackgroundImage")));
			this.fClipboard.BackgroundImageLayout = ImageLayout.Center;
			this.fClipboard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fClipboard.Image = Properties.Resources.clipboard;
			this.fClipboard.Location = new System.Drawing.Point (18, 125);
			this.fClipboard.Name = "fClipboard";
			this.fClipboard.Size = new System.Drawing.Size (48, 48);
			this.fClipboard.TabIndex = 6;
			this.fToolTip.SetToolTip (this.fClipboard, "Capture to clipboard");
			this.fClipboard.Click += new System.EventHandler (this.fClipboard_Click);
			// 
			// fSave
			// 
			this.fSave.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fSave.BackgroundImage")));
			this.fSave.BackgroundImageLayout = ImageLayout.Center;
			this.fSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fSave.Image = Properties.Resources.disk_blue;
			this.fSave.Location = new System.Drawing.Point (55, 166);
			this.fSave.Name = "fSave";
			this.fSave.Size = new System.Drawing.Size (48, 48);
			this.fSave.TabIndex = 7;
			this.fToolTip.SetToolTip (this.fSave, "Capture to file");
			this.fSave.Click += new System.EventHandler (this.fSave_Click);
			// 
			// fDelay
			// 
			this.fDelay.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fDelay.BackgroundImage")));
			this.fDelay.BackgroundImageLayout = ImageLayout.Center;
			this.fDelay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fDelay.Image = Properties.Resources.clock;
			this.fDelay.Location = new System.Drawing.Point (109, 172);
			this.fDelay.Name = "fDelay";
			this.fDelay.Size = new System.Drawing.Size (48, 48);
			this.fDelay.TabIndex = 11;
			// The three seconds named here match the value that fDelay_Click writes.
			this.fToolTip.SetToolTip (this.fDelay, "Delay capture for 3 seconds");
			this.fDelay.Click += new System.EventHandler (this.fDelay_Click);
			// 
			// fOK
			// 
			this.fOK.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fOK.BackgroundImage")));
			this.fOK.BackgroundImageLayout = ImageLayout.Center;
			// With this DialogResult, clicking the button closes a form shown through ShowDialog
			// and returns OK, without any Click handler.
			this.fOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.fOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fOK.Image = Properties.Resources.camera2;
			this.fOK.Location = new System.Drawing.Point (72, 64);
			this.fOK.Name = "fOK";
			this.fOK.Size = new System.Drawing.Size (96, 96);
			this.fOK.TabIndex = 0;
			this.fToolTip.SetToolTip (this.fOK, "Capture now");
			// 
			// fCancel
			// 
			this.fCancel.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fCancel.BackgroundImage")));
			this.fCancel.BackgroundImageLayout = ImageLayout.Center;
			this.fCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.fCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fCancel.Image = Properties.Resources.delete2;
			this.fCancel.Location = new System.Drawing.Point (174, 125);
			this.fCancel.Name = "fCancel";
			this.fCancel.Size = new System.Drawing.Size (48, 48);
			this.fCancel.TabIndex = 5;
			this.fToolTip.SetToolTip (this.fCancel, "Cancel capture");
			// 
			// fOptions
			// 
			this.fOptions.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("fOptions.BackgroundImage")));
			this.fOptions.BackgroundImageLayout = ImageLayout.Center;
			this.fOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.fOptions.Image = Properties.Resources.preferences;
			this.fOptions.Location = new System.Drawing.Point (163, 166);
			this.fOptions.Name = "fOptions";
			this.fOptions.Size = new System.Drawing.Size (48, 48);
			this.fOptions.TabIndex = 12;
			this.fToolTip.SetToolTip (this.fOptions, "Show these options when capturing");
			this.fOptions.Click += new System.EventHandler (this.fOptions_Click);
			// 
			// QuickSettings
			// 
			this.AcceptButton = this.fOK;
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.CancelButton = this.fCancel;
			// This 232 by 232 client area sets the centre point LayoutButtons uses, which is (116,
			// 116).
			this.ClientSize = new System.Drawing.Size (232, 232);
			this.ControlBox = false;
			this.Controls.Add (this.fOptions);
			this.Controls.Add (this.fDelay);
			this.Controls.Add (this.fSave);
			this.Controls.Add (this.fClipboard);
			this.Controls.Add (this.fCancel);
			this.Controls.Add (this.fScreen);
			this.Controls.Add (this.fWindow);
			this.Controls.Add (this.fRectangle);
			this.Controls.Add (this.fLasso);
			this.Controls.Add (this.fOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "QuickSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "QuickSettings";
			this.TopMost = true;
			this.ResumeLayout (false);
		}

		void LayoutButtons ()
		{
			// With the 232 by 232 client area this is (116, 116).
			Point localCenter = new Point (ClientRectangle.Width / 2, ClientRectangle.Height / 2);

			// The 96 by 96 button ends up at (116 - 48, 116 - 48) = (68, 68).
			fOK.Location = new Point (localCenter.X - fOK.Size.Width / 2, localCenter.Y - fOK.Size.Height / 2);

			fPath = new GraphicsPath ();
			// The central button's circle is the first shape in the window outline.
			fPath.AddEllipse (fOK.Location.X, fOK.Location.Y, fOK.Size.Width, fOK.Size.Height);

			// This is the distance from the window centre to the centre of each ring button; a
			// 48-pixel button then reaches 91 + 24 = 115 pixels out, inside the 116-pixel half
			// width.
			int radius = 91;

			// Positions are hours on a clock face: the four source buttons sit on the upper arc
			// from 10.5 to 1.5, and the others sit on the lower arc from 4 to 8.
			SetButtonTo (fLasso, 10.5, localCenter, radius);
			SetButtonTo (fRectangle, 11.5, localCenter, radius);
			SetButtonTo (fWindow, 0.5, localCenter, radius);
			SetButtonTo (fScreen, 1.5, localCenter, radius);

			SetButtonTo (fCancel, 4, localCenter, radius);
			SetButtonTo (fOptions, 5, localCenter, radius);
			SetButtonTo (fDelay, 6, localCenter, radius);
			SetButtonTo (fSave, 7, localCenter, radius);
			SetButtonTo (fClipboard, 8, localCenter, radius);

			// The window is clipped to the combined circles, so the area between the buttons is
			// neither drawn nor clickable.
			Region = new Region (fPath);
		}

		/// <summary>
		/// Converts a clock hour (0 to 12) into an angle of time / 12 * 2π, with 3.14 used for π.
		/// It then places the control's centre on a circle of the given radius. For example,
		/// fScreen at 1.5 gives an angle of 0.785, x = 0.7068 * 91 - 24 = 40.3 and y = -0.7074 * 91
		/// - 24 = -88.4. The resulting location is (156, 27).
		/// </summary>
		void SetButtonTo (Control control, double time, Point center, int radius)
		{
			// Clockface starts with 0 at the top. 
			double x = Math.Sin (time / 12 * 2 * 3.14) * radius - control.Width / 2;
			// Sine drives x and negated cosine drives y because screen y grows downward.
			// Increasing time therefore moves clockwise from the top.
			double y = -Math.Cos (time / 12 * 2 * 3.14) * radius - control.Height / 2;

			// The cast truncates toward zero, so 156.3 becomes 156 and 27.6 becomes 27.
			control.Location = new Point ((int) (center.X + x), (int) (center.Y + y));
			// The ellipse is added after the move, so the window outline follows the button's
			// final position.
			fPath.AddEllipse (control.Location.X, control.Location.Y, control.Size.Width, control.Size.Height);
		}

		/// <summary>
		/// Each source handler overwrites the single Source value and then re-marks all buttons,
		/// which unchecks the previous source.
		/// </summary>
		private void fLasso_Click (object sender, System.EventArgs e)
		{
			fConfiguration.Source = Source.Stroke;
			UpdateButtons ();
		}

		private void fRectangle_Click (object sender, System.EventArgs e)
		{
			fConfiguration.Source = Source.Rectangle;
			UpdateButtons ();
		}

		private void fWindow_Click (object sender, System.EventArgs e)
		{
			fConfiguration.Source = Source.Window;
			UpdateButtons ();
		}

		private void fScreen_Click (object sender, System.EventArgs e)
		{
			fConfiguration.Source = Source.Screen;
			UpdateButtons ();
		}

		private void fOptions_Click (object sender, System.EventArgs e)
		{
			// Options works as a toggle: each click flips the flag, and UpdateButtons shows the
			// new state.
			fConfiguration.PromptForOptions = !fConfiguration.PromptForOptions;
			UpdateButtons ();
		}

		private void fPaste_Click (object sender, System.EventArgs e)
		{
			fConfiguration.PasteAfterCapture = !fConfiguration.PasteAfterCapture;
			UpdateButtons ();
		}

		private void fMinimize_Click (object sender, System.EventArgs e)
		{
			fConfiguration.MinimizeApplication = !fConfiguration.MinimizeApplication;
			UpdateButtons ();
		}

		private void fDelay_Click (object sender, System.EventArgs e)
		{
			// Delay toggles between 0 and 3 seconds. Any positive value, including one other than
			// 3 that was set elsewhere, is turned off on the next click rather than changed.
			if (fConfiguration.Delay > 0)
			{
				fConfiguration.Delay = 0;
			}
			else
			{
				fConfiguration.Delay = 3;
			}
			UpdateButtons ();
		}

		private void fSave_Click (object sender, System.EventArgs e)
		{
			// Save and Clipboard act as a radio pair, because both write the same Destination
			// value.
			fConfiguration.Destination = Destination.File;
			UpdateButtons ();
		}

		private void fClipboard_Click (object sender, System.EventArgs e)
		{
			fConfiguration.Destination = Destination.Clipboard;
			UpdateButtons ();
		}
	}
}
