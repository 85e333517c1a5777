/*
 * Holds one named capture preset (what to capture, the delay, whether to prompt for options, where
 * the result goes) and stores lists of presets as numbered subkeys of a key under
 * HKEY_CURRENT_USER. Each property setter that changes a value sets Modified and raises Changed
 * synchronously. ReadSettings and MakeSame therefore clear Modified at the end, to undo the flag
 * that their own assignments raise. ReadConfigs loads every subkey into a list in numeric order,
 * and WriteConfigs wipes all subkeys and rewrites the list as sections 0, 1, 2 and so on.
 * WriteSettings writes to the section most recently set by ReadSettings or WriteConfigs.
 */
namespace ScreenCapture {
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    public class Configuration {
        private string fName = "Capture";
        public string Name {
            get {
                return fName;
            }
            set {
                // Assigning the current value does nothing: Modified stays as it is and Changed is
                // not raised, and every setter below follows this pattern.
                if (value != fName) {
                    fName = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Starts at the enum's default value until it is assigned or read from the registry.
        /// </summary>
        private Source fSource;
        public Source Source {
            get {
                return fSource;
            }
            set {
                if (fSource != value) {
                    fSource = value;
                    SetModified();
                }
            }
        }

        private int fDelay = 0;
        public int Delay {
            get {
                return fDelay;
            }
            set {
                // Valid delays are 0 to 10 inclusive, and anything else throws before the field or
                // Modified changes, so assigning 11 throws and the old delay stays; ReadSettings
                // swallows this exception for stored values out of range.
                if (value < 0 || value > 10) {
                    throw new ArgumentOutOfRangeException("value", value, "Delay must be between 0 and 10 seconds");
                }
                if (value != fDelay) {
                    fDelay = value;
                    SetModified();
                }
            }
        }

        private bool fMinimizeApplication = false;
        public bool MinimizeApplication {
            get {
                return fMinimizeApplication;
            }
            set {
                if (fMinimizeApplication != value) {
                    fMinimizeApplication = value;
                    SetModified();
                }
            }
        }

        private bool fPasteAfterCapture = false;
        public bool PasteAfterCapture {
            get {
                return fPasteAfterCapture;
            }
            set {
                if (fPasteAfterCapture != value) {
                    fPasteAfterCapture = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Defaults to true, so a new preset shows the generic camera icon from GetImage.
        /// </summary>
        private bool fPromptForOptions = true;
        public bool PromptForOptions {
            get {
                return fPromptForOptions;
            }
            set {
                if (fPromptForOptions != value) {
                    fPromptForOptions = value;
                    SetModified();
                }
            }
        }

        private Destination fDestination;
        public Destination Destination {
            get {
                return fDestination;
            }
            set {
                if (fDestination != value) {
                    fDestination = value;
                    SetModified();
                }
            }
        }

        private bool fModified = false;
        /// <summary>
        /// Assigning Modified never raises Changed; ReadSettings and MakeSame set it to false to
        /// discard the flag raised by their own property assignments.
        /// </summary>
        public bool Modified {
            get {
                return fModified;
            }
            set {
                fModified = value;
            }
        }


        private EventHandler fChanged;
        /// <summary>
        /// Custom implementations of events include add and remove accessors; 
        /// you delegate storage of the source of  
        /// events to the underlying delegate that you declare in your class.
        /// </summary>
        public event EventHandler Changed {
            add {
                // Add and remove lock on this instance, so that two subscribers combining the
                // delegate at the same time cannot overwrite each other.
                lock (this) {
                    fChanged += value;
                }
            }
            remove {
                lock (this) {
                    fChanged -= value;
                }
            }
        }

        /// <summary>
        /// Raises Changed on each call even if the object was already modified, so listeners hear
        /// about every setter change and run on the calling thread before the setter returns.
        /// </summary>
        public void SetModified() {
            fModified = true;
            if (fChanged != null) {
                fChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns a source-specific icon only when PromptForOptions is false; when prompting, or
        /// for a Source value outside the four cases, it falls through to the camera icon.
        /// </summary>
        public System.Drawing.Image GetImage() {
            if (!PromptForOptions) {
                switch (this.Source) {
                    case Source.Screen:
                        return global::ScreenCapture.Properties.Resources.monitor;
                    case Source.Window:
                        return global::ScreenCapture.Properties.Resources.window_colors;
                    case Source.Rectangle:
                        return global::ScreenCapture.Properties.Resources.mouse;
                    case Source.Stroke:
                        return global::ScreenCapture.Properties.Resources.graphics_tablet;
                }
            }
            return global::ScreenCapture.Properties.Resources.camera2;
        }

        /// <summary>
        /// Registry subkey name for this preset, set by ReadSettings or by WriteConfigs from the
        /// list index; WriteSettings writes there.
        /// </summary>
        private string fSection;

        public void ReadSettings(string section) {
            fSection = section;
            // CreateSubKey opens the key or creates it when it is missing, so reading an absent
            // section leaves every property at its current value.
            RegistryKey subkey = Registry.CurrentUser.CreateSubKey(@"Software\Garviria\ScreenCapture\" + section);
            // Each read passes the current value as the default, so a missing registry value keeps
            // what the object already has.
            this.Name = subkey.GetValue("Name", this.Name).ToString();
            // A stored value that fails to parse, or a Delay outside 0 to 10, lands in the empty
            // catch and leaves that property unchanged, and the remaining reads still run.
            try {
                this.Source = (Source)Enum.Parse(typeof(Source), subkey.GetValue("Source", this.Source.ToString()).ToString());
            } catch { }
            try {
                this.Delay = int.Parse(subkey.GetValue("Delay", this.Delay.ToString()).ToString());
            } catch { }
            try {
                this.PromptForOptions = bool.Parse(subkey.GetValue("PromptForOptions", this.PromptForOptions.ToString()).ToString());
            } catch { }
            try {
                this.Destination = (Destination)Enum.Parse(typeof(Destination), subkey.GetValue("Destination", this.Destination.ToString()).ToString());
            } catch { }
            subkey.Close();
            this.Modified = false;
        }

        public void WriteSettings() {
            RegistryKey subkey = Registry.CurrentUser.CreateSubKey(@"Software\Garviria\ScreenCapture\" + fSection);
            subkey.SetValue("Name", Name);
            subkey.SetValue("Source", Source.ToString());
            subkey.SetValue("Delay", Delay.ToString());
            subkey.SetValue("PromptForOptions", PromptForOptions.ToString());
            subkey.SetValue("Destination", Destination.ToString());
            subkey.Close();
        }

        /// <summary>
        /// Always returns at least one preset, loading every subkey of the application key in the
        /// order WriteConfigs numbered them.
        /// </summary>
        public static List<Configuration> ReadConfigs() {
            List<Configuration> list = new List<Configuration>();
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Garviria\ScreenCapture");
            string[] sections = key.GetSubKeyNames();
            // Sections are numbered by WriteConfigs; shorter names first keeps "10" after "9".
            Array.Sort(sections, (a, b) => a.Length != b.Length ? a.Length - b.Length : string.CompareOrdinal(a, b));
            foreach (string s in sections) {
                Configuration config = new Configuration();
                config.ReadSettings(s);
                list.Add(config);
            }
            key.Close();
            // With no stored sections a single default preset is returned; it has no section until
            // WriteConfigs assigns one.
            if (list.Count == 0) {
                list.Add(new Configuration());
            }
            return list;
        }

        public static void WriteConfigs(List<Configuration> configurations) {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Garviria\ScreenCapture");
            string[] subkeys = key.GetSubKeyNames();
            // All existing sections are deleted first so that none outlive a shorter list: saving
            // 3 presets after 5 removes sections 3 and 4, then writes 0 to 2.
            foreach (string s in subkeys) {
                key.DeleteSubKeyTree(s);
            }
            key.Close();

            for (int i = 0; i < configurations.Count; i++) {
                // Each preset's section becomes its index, so ReadConfigs restores the presets in
                // list order.
                configurations[i].fSection = i.ToString();
                configurations[i].WriteSettings();
            }
        }

        /// <summary>
        /// The copy has the same property values but no Changed subscribers, no section and
        /// Modified false.
        /// </summary>
        public Configuration Clone() {
            Configuration that = new Configuration();
            that.MakeSame(this);
            return that;
        }

        /// <summary>
        /// Values go through the setters, so this object's Changed handlers fire once for each
        /// field that differs before Modified is cleared at the end; Delay cannot throw here
        /// because source already passed the same range check.
        /// </summary>
        public void MakeSame(Configuration source) {
            this.Name = source.Name;
            this.Source = source.Source;
            this.Delay = source.Delay;
            this.MinimizeApplication = source.MinimizeApplication;
            this.PasteAfterCapture = source.PasteAfterCapture;
            this.PromptForOptions = source.PromptForOptions;
            this.Destination = source.Destination;
            this.Modified = false;
        }
    }
}
