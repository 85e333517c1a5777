/*
 * Draws a round glass-style button by baking four bitmaps (normal, hot, pressed and hot-pressed)
 * and, on each paint, choosing one as BackgroundImage from the Checked flag and whether the mouse
 * is over the button. Resizing clips the control to an ellipse and rebuilds all four bitmaps.
 * AdjustButton changes the pressed colours and shape and rebuilds only the two pressed bitmaps.
 * GetButtonImage layers each bitmap: a rim filled from a large path gradient, a face shaded in the
 * given colour, black outlines, and a white gloss band that fades downward. Light and dark
 * variants of a colour come from an HLS round trip that changes only the lightness.
 */
namespace ScreenCapture {
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class GlassButton : Button {
        public GlassButton() {
        }

        private Image fNormalImage;
        private Image fHotImage;
        private Image fPressedImage;
        private Image fHotPressedImage;
        /// <summary>
        /// Shape flag used only for the pressed images; the normal and hot images are always built
        /// with the stadium path.
        /// </summary>
        private bool fBox = false;
        /// <summary>
        /// Checked colours used by CreatePressedImages until AdjustButton replaces them.
        /// </summary>
        private Color fCheckedColor = Color.Yellow;
        private Color fCheckedBorderColor = Color.Red;

        /// <summary>
        /// Set from MouseEnter and MouseLeave and read only in OnPaint to pick the hot images.
        /// </summary>
        private bool fHasMouse;
        private bool fChecked;
        public bool Checked {
            get {
                return fChecked;
            }
            set {
                if (value != fChecked) {
                    fChecked = value;
                    // Repaints so that OnPaint swaps in a pressed or unpressed image.
                    this.Invalidate();
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // Clips the control to an ellipse inset one pixel on each side: a 48x48 button gets an
            // ellipse at (1,1) of 46x46.
            GraphicsPath p = new GraphicsPath();
            Rectangle r = this.ClientRectangle;
            r.Inflate(-1, -1);
            p.AddEllipse(r);
            this.Region = new Region(p);
            p.Dispose();
            // The bitmaps are sized to the control, so they are rebuilt on every size change.
            this.CreateImages();
        }

        protected override void OnMouseEnter(EventArgs e) {
            this.fHasMouse = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            this.fHasMouse = false;
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs pevent) {
            // Checked and hovered is tested first; otherwise hover alone gives the hot image and
            // checked alone gives the pressed one.
            if (this.fChecked && this.fHasMouse) {
                this.BackgroundImage = fHotPressedImage;
            } else if (this.fHasMouse) {
                this.BackgroundImage = fHotImage;
            } else if (this.fChecked) {
                this.BackgroundImage = fPressedImage;
            } else {
                this.BackgroundImage = fNormalImage;
            }
            // The base Button paints the chosen background image, then its own image and text.
            base.OnPaint(pevent);
        }

        private void CreateImages() {
            fNormalImage = GetButtonImage(this, false, false, false, Color.Blue, Color.Red);
            fHotImage = GetButtonImage(this, false, false, true, Color.Blue, Color.Red);
            CreatePressedImages();
        }

        /// <summary>
        /// Built from the colours of the last AdjustButton, so a resize keeps the checked look.
        /// </summary>
        private void CreatePressedImages() {
            fPressedImage = GetButtonImage(this, fBox, true, false, fCheckedColor, fCheckedBorderColor);
            fHotPressedImage = GetButtonImage(this, fBox, true, true, fCheckedColor, fCheckedBorderColor);
        }

        /// <summary>
        /// Gives the button its checked look in these colours. The normal and hot images stay, so
        /// the button looks as before once it is unchecked.
        /// </summary>
        public static void AdjustButton(GlassButton button, bool box, Color color, Color borderColor) {
            // Stores the colours first, because CreatePressedImages reads them from the fields.
            button.fBox = box;
            button.fCheckedColor = color;
            button.fCheckedBorderColor = borderColor;
            button.CreatePressedImages();
            button.Invalidate();
        }

        /// <summary>
        /// Builds a closed outline inside rect. With box set, four quarter-circle corners of
        /// diameter Height/2 are joined by the straight lines the path inserts between arcs.
        /// Otherwise it is a stadium: two half-circles of diameter Height at the ends, joined by
        /// top and bottom lines. For a 40x20 rect at the origin, the stadium's left arc spans x 0
        /// to 20, the top line runs from x 10 to 30 and the right arc spans x 20 to 40.
        /// </summary>
        private static GraphicsPath GetRoundedRectPath(Rectangle rect, bool box) {
            GraphicsPath p = new GraphicsPath();
            if (box) {
                p.AddArc(rect.X, rect.Bottom - (rect.Height / 2), rect.Height / 2, rect.Height / 2, 90F, 90F);
                p.AddArc(rect.X, rect.Y, rect.Height / 2, rect.Height / 2, 180F, 90F);
                p.AddArc(rect.Right - (rect.Height / 2), rect.Y, rect.Height / 2, rect.Height / 2, 270F, 90F);
                p.AddArc(rect.Right - (rect.Height / 2), rect.Bottom - (rect.Height / 2), rect.Height / 2, rect.Height / 2, 0F, 90F);
            } else {
                p.AddArc(rect.X, rect.Y, rect.Height, rect.Height, 90F, 180F);
                p.AddLine(rect.X + (rect.Height / 2), rect.Y, rect.Right - (rect.Height / 2), rect.Y);
                p.AddArc(rect.Right - rect.Height, rect.Y, rect.Height, rect.Height, 270F, 180F);
                p.AddLine(rect.Right - (rect.Height / 2), rect.Bottom, rect.X + (rect.Height / 2), rect.Bottom);
            }
            p.CloseFigure();
            return p;
        }

        public static Image GetButtonImage(GlassButton button, bool box, bool pressed, bool highlighted, Color color, Color accentColor) {
            // A zero or negative size yields null, which OnPaint then sets as the background.
            if (button.Height <= 0 || button.Width <= 0) {
                return null;
            }
            // Border width is a twelfth of the shorter side, clamped to 3 to 5: 48 gives 4, 24
            // gives 3 and 96 gives 5.
            int BORDER_WIDTH = Math.Min(5, Math.Max(3, Math.Min(button.Width, button.Height) / 12));

            using (Graphics g = button.CreateGraphics()) {
                Rectangle r = button.ClientRectangle;
                // Drawing works inside a two-pixel margin, so for 48x48, r is (2,2,44,44).
                r.Inflate(-2, -2);

                // The buffer takes its resolution from the control's graphics.
                Bitmap buffer = new Bitmap(button.Width, button.Height, g);
                using (Graphics g2 = Graphics.FromImage(buffer)) {
                    g2.CompositingQuality = CompositingQuality.HighQuality;
                    g2.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g2.SmoothingMode = SmoothingMode.HighQuality;

                    // The gradient path starts one button size up and to the left of r and is 2.5
                    // times its size, for example (-42,-42,110,110) for r=(2,2,44,44); with the
                    // centre point at (14,14), the shading changes with distance from that point.
                    Rectangle shadow = new Rectangle(r.X - r.Width, r.Y - r.Height, (r.Width * 5) / 2, (r.Height * 5) / 2);
                    GraphicsPath shadowPath = GetRoundedRectPath(shadow, box);

                    PathGradientBrush br = new PathGradientBrush(shadowPath);
                    br.CenterPoint = new Point(r.Width / 3, r.Height / 3);
                    // Hover ignores the colour arguments and uses an orange rim; otherwise the rim
                    // runs from a twice-lightened accent colour to black.
                    if (highlighted) {
                        br.CenterColor = ColorToLightGradient(ColorToLightGradient(Color.Orange));
                        br.SurroundColors = new Color[] { ColorToDarkGradient(Color.DarkOrange) };
                    } else {
                        br.CenterColor = ColorToLightGradient(ColorToLightGradient(accentColor));
                        br.SurroundColors = new Color[] { Color.Black };
                    }

                    // The outer path r and an inner path inset by the border width go into one
                    // path; with the default alternate fill mode, FillPath paints only the ring
                    // between them.
                    GraphicsPath gp = new GraphicsPath();
                    Rectangle shadowr = r;
                    gp.AddPath(GetRoundedRectPath(shadowr, box), false);
                    gp.CloseFigure();

                    // For r=(2,2,44,44) and border 4, the face rectangle shadowr is (6,6,36,36).
                    shadowr.Inflate(-BORDER_WIDTH, -BORDER_WIDTH);
                    gp.AddPath(GetRoundedRectPath(shadowr, box), false);
                    gp.CloseFigure();

                    g2.FillPath(br, gp);

                    Rectangle outer = r;
                    outer.Inflate(-1, -1);
                    // Black outline one pixel inside r, at (3,3) sized 42x42 in the example.
                    g2.DrawPath(Pens.Black, GetRoundedRectPath(outer, box));

                    GraphicsPath wideShadowPath = new GraphicsPath();
                    wideShadowPath.AddPath(GetRoundedRectPath(shadowr, box), false);

                    PathGradientBrush wideshadowbr = new PathGradientBrush(wideShadowPath);
                    // The face gradient centre is at two thirds of the face size, measured from
                    // the bitmap origin: (24,24) for a 36-pixel face.
                    wideshadowbr.CenterPoint = new Point((shadowr.Width << 1) / 3, (shadowr.Height << 1) / 3);
                    // Pressed faces use the colour itself at the centre and a twice-darkened edge,
                    // while unpressed faces use a lightened centre and a once-darkened edge, so a
                    // pressed face looks darker.
                    wideshadowbr.CenterColor = pressed ? color : ColorToLightGradient(color);
                    wideshadowbr.SurroundColors = new Color[] { pressed ? ColorToDarkGradient(ColorToDarkGradient(color)) : ColorToDarkGradient(color) };

                    GraphicsPath stdpath = GetRoundedRectPath(shadowr, box);

                    g2.FillPath(wideshadowbr, stdpath);
                    g2.DrawPath(Pens.Black, stdpath);

                    // The gloss band is narrowed by a third of the face height and centred, is
                    // half the face height minus the border tall, and is lowered by half the
                    // border; for face (6,6,36,36) and border 4 it is (12,8,24,14).
                    Rectangle gloss = shadowr;
                    gloss.Width -= (shadowr.Height / 3);
                    gloss.X += shadowr.Height / 6;
                    gloss.Height = (shadowr.Height / 2) - (BORDER_WIDTH);
                    gloss.Y += (BORDER_WIDTH >> 1);

                    GraphicsPath glosspath = new GraphicsPath();
                    // Two half-ellipses, each two thirds of the face height wide, round the band's
                    // ends and are joined by the middle rectangle; in the square example both
                    // halves sit at x 12 and are 24 wide, and the rectangle has zero width, giving
                    // one 24x14 ellipse.
                    glosspath.AddPie(gloss.X, gloss.Y, shadowr.Height * 2 / 3, gloss.Height, 90.0F, 180.0F);
                    glosspath.AddPie(gloss.Right - (shadowr.Height * 2 / 3), gloss.Y, shadowr.Height * 2 / 3, gloss.Height, 270.0F, 180F);
                    var glossRect = new Rectangle(gloss.X + shadowr.Height / 3, gloss.Y, gloss.Width - (shadowr.Height * 2 / 3), gloss.Height);
                    glosspath.AddRectangle(glossRect);
                    glosspath.CloseFigure();

                    Rectangle fillrect = gloss;
                    // The brush rectangle extends one pixel above and below the band, so both
                    // gradient ends fall outside the filled area.
                    fillrect.Y--;
                    fillrect.Height += 2;
                    // White at alpha 204 at the top fades to transparent at the bottom.
                    using (LinearGradientBrush lbr = new LinearGradientBrush(fillrect,
                        Color.FromArgb(204, Color.White), Color.Transparent,
                        LinearGradientMode.Vertical)) {
                        g2.FillPath(lbr, glosspath);
                    }
                }
                // The new bitmap goes to the caller, which stores it in one of the image fields.
                return buffer;
            }
        }

        private static Color ColorToDarkGradient(Color clr) {
            return GetBloomColor(clr, true);
        }

        private static Color ColorToLightGradient(Color clr) {
            return GetBloomColor(clr, false);
        }

        /// <summary>
        /// Converts to HLS, changes only the lightness and converts back. Dark keeps three quarters
        /// of L; light moves L a quarter of the way toward 1, so L=0.5 becomes 0.375 or 0.625. The
        /// result is opaque, and the channels are truncated to whole numbers.
        /// </summary>
        private static Color GetBloomColor(Color clr, bool dark) {
            Single R = (Single)(clr.R / 255D);
            Single G = (Single)(clr.G / 255D);
            Single B = (Single)(clr.B / 255D);

            Single H;
            Single L;
            Single S;

            GlassButton.RGBtoHLS(R, G, B, out H, out L, out S);

            if (dark) {
                L = 0.75F * L;
            } else {
                L = L + ((1F - L) / 4.0F);
            }

            GlassButton.HLStoRGB(H, L, S, out R, out G, out B);

            return Color.FromArgb((int)(R * 255F), (int)(G * 255F), (int)(B * 255F));
        }

        /// <summary>
        /// Channels are in 0 to 1. L is the mean of the largest and smallest channel; S is zero for
        /// greys and for L of exactly 0 or 1; H is in degrees. The conditions let exactly one hue
        /// branch run even when two channels tie: yellow (1,1,0) takes the green branch, 2 + (0-1)
        /// = 1, giving 60, and magenta (1,0,1) takes the red branch, -1, giving -60, which HLStoRGB
        /// wraps to 300.
        /// </summary>
        private static void RGBtoHLS(Single R, Single G, Single B, out Single H, out Single L, out Single S) {
            Double min = Math.Min(R, Math.Min(G, B));
            Double max = Math.Max(R, Math.Max(G, B));
            Double delta = max - min;

            L = (Single)((min + max) / 2);
            S = 0F;

            if (L > 0 && L < 1) {
                S = (Single)(delta / (L < 0.5D ? (2 * L) : (2 - 2 * L)));
            }

            H = 0F;
            if (delta > 0) {
                if (max == R && max != G) {
                    H += (Single)((G - B) / delta);
                }
                if (max == G && max != B) {
                    H += (Single)(2D + (B - R) / delta);
                }
                if (max == B && max != R) {
                    H += (Single)(4D + (R - G) / delta);
                }
                H *= 60F;
            }
        }

        /// <summary>
        /// Wraps H into 0 to 360, then builds a fully saturated colour from three clamped ramps
        /// (red at 0, green at 120, blue at 240). It mixes that colour with grey by S into the
        /// range 1-S to 1+S, then scales by L below 0.5 or blends toward white above. For H=0,
        /// L=0.5, S=1: r=1 and g=b=0, so newr=2 and newg=0, giving R=0.5*2+1-1=1 and G=B=0, pure
        /// red.
        /// </summary>
        private static void HLStoRGB(Single H, Single L, Single S, out Single R, out Single G, out Single B) {
            while (H < 0F) {
                H += 360F;
            }
            while (H > 360F) {
                H -= 360F;
            }
            Double r, g, b;
            if (H < 120) {
                r = (120F - H) / 60D;
                g = H / 60D;
                b = 0;
            } else if (H < 240) {
                r = 0D;
                g = (240F - H) / 60D;
                b = (H - 120F) / 60D;
            } else {
                r = (H - 240F) / 60D;
                g = 0D;
                b = (360F - H) / 60D;
            }
            r = Math.Min(r, 1D);
            g = Math.Min(g, 1D);
            b = Math.Min(b, 1D);

            Double newr = (2f * S) * r + (1F - S);
            Double newg = (2f * S) * g + (1F - S);
            Double newb = (2f * S) * b + (1F - S);

            if (L < 0.5) {
                R = (Single)(L * newr);
                G = (Single)(L * newg);
                B = (Single)(L * newb);
            } else {
                R = (Single)((1F - L) * newr + 2F * L - 1D);
                G = (Single)((1F - L) * newg + 2F * L - 1D);
                B = (Single)((1F - L) * newb + 2F * L - 1D);
            }
        }
    }
}
