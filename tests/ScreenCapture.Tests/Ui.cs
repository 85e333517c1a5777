namespace ScreenCapture.Tests {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Drives forms the way a user does: mouse events on a control, and actions on dialogs once
    /// they are shown.
    /// </summary>
    static class Ui {
        private static List<Timer> fWaiting = new List<Timer>();

        static Ui() {
            // An assertion that fails in a dialog's message loop then fails the test.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
        }

        public static void Mouse(Control control, string what, MouseButtons button, int x, int y) {
            MethodInfo method = typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance);
            method.Invoke(control, new object[] { new MouseEventArgs(button, what == "MouseMove" ? 0 : 1, x, y, 0) });
        }

        /// <summary>
        /// A left-button drag through the points, with a move every few pixels as a real mouse
        /// gives.
        /// </summary>
        public static void Drag(Control control, params Point[] points) {
            Mouse(control, "MouseDown", MouseButtons.Left, points[0].X, points[0].Y);
            for (int i = 1; i < points.Length; i++) {
                for (int step = 1; step <= 10; step++) {
                    Mouse(control, "MouseMove", MouseButtons.Left,
                        points[i - 1].X + (points[i].X - points[i - 1].X) * step / 10,
                        points[i - 1].Y + (points[i].Y - points[i - 1].Y) * step / 10);
                }
            }
            Point last = points[points.Length - 1];
            Mouse(control, "MouseUp", MouseButtons.Left, last.X, last.Y);
        }

        /// <summary>
        /// Runs the action on the first shown form that fits, from a timer that ticks in whatever
        /// message loop runs then, a modal dialog's included.
        /// </summary>
        public static void WhenShown(Func<Form, bool> fits, Action<Form> action) {
            Timer timer = new Timer();
            fWaiting.Add(timer);
            timer.Interval = 50;
            timer.Tick += delegate {
                foreach (Form form in Application.OpenForms) {
                    if (form.Visible && fits(form)) {
                        timer.Dispose();
                        action(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Stops waiting for the forms that were not shown.
        /// </summary>
        public static void StopWaiting() {
            foreach (Timer timer in fWaiting) {
                timer.Dispose();
            }
            fWaiting.Clear();
        }

        public static void WhenShown<T>(Action<T> action) where T : Form {
            WhenShown(form => form is T, form => action((T)form));
        }

        public static void DoEventsUntil(Func<bool> done) {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static T Field<T>(object owner, string name) {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static List<GlassButton> Buttons(Control parent) {
            List<GlassButton> buttons = new List<GlassButton>();
            foreach (Control control in parent.Controls) {
                if (control is GlassButton) {
                    buttons.Add((GlassButton)control);
                }
            }
            return buttons;
        }

        /// <summary>
        /// Removes the saved presets. The registry is a file store under HOME, which the test
        /// command points at a new temporary folder, so the user's own presets are never touched.
        /// </summary>
        public static void ResetPresets() {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (!home.StartsWith(Path.GetTempPath())) {
                throw new InvalidOperationException("Run the tests with HOME in a temporary folder, as the README says.");
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Garviria\ScreenCapture", false);
        }

        public static Bitmap Filled(Color color, int width, int height) {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap)) {
                g.Clear(color);
            }
            return bitmap;
        }
    }
}
