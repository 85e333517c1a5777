/*
 * Checks Configuration's registry round trip, Clone, the Delay range and how ReadConfigs treats
 * stored values it can't parse. The constructor resets the saved presets, and xUnit builds a new
 * instance for each test, so every test starts from the same store.
 */
namespace ScreenCapture.Tests {
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using Xunit;

    public class ConfigurationTests {
        public ConfigurationTests() {
            Ui.ResetPresets();
        }

        [Fact]
        public void PresetsWrittenAreReadBackInOrder() {
            Configuration first = new Configuration();
            first.Name = "Lasso to file";
            first.Source = Source.Stroke;
            first.Destination = Destination.File;
            first.Delay = 3;
            first.PromptForOptions = false;
            Configuration second = new Configuration();

            Configuration.WriteConfigs(new List<Configuration> { first, second });
            List<Configuration> read = Configuration.ReadConfigs();

            Assert.Equal(2, read.Count);
            Assert.Equal("Lasso to file", read[0].Name);
            Assert.Equal(Source.Stroke, read[0].Source);
            Assert.Equal(Destination.File, read[0].Destination);
            Assert.Equal(3, read[0].Delay);
            Assert.False(read[0].PromptForOptions);
            Assert.False(read[0].Modified);
            // The second preset was never set, so these are the defaults of a new Configuration:
            // Screen source and prompting for options.
            Assert.Equal(Source.Screen, read[1].Source);
            Assert.True(read[1].PromptForOptions);
        }

        [Fact]
        public void ACloneKeepsTheName() {
            Configuration preset = new Configuration();
            preset.Name = "Window to file";
            preset.Source = Source.Window;

            Configuration copy = preset.Clone();

            Assert.Equal("Window to file", copy.Name);
            Assert.Equal(Source.Window, copy.Source);
        }

        [Fact]
        public void DelayOutsideZeroToTenSecondsIsRefused() {
            Configuration preset = new Configuration();
            // 10 is the top of the range and is accepted; the refused values then leave it at 10.
            preset.Delay = 10;

            Assert.Throws<ArgumentOutOfRangeException>(() => preset.Delay = 11);
            Assert.Throws<ArgumentOutOfRangeException>(() => preset.Delay = -1);
            Assert.Equal(10, preset.Delay);
        }

        [Fact]
        public void ABadStoredValueKeepsThePriorOne() {
            // Writes preset 0 straight into the registry with values that the enums and numbers
            // can't take, plus one good Destination.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Garviria\ScreenCapture\0");
            key.SetValue("Source", "Everything");
            key.SetValue("Delay", "42");
            key.SetValue("PromptForOptions", "maybe");
            key.SetValue("Destination", "File");
            key.Close();

            Configuration preset = Configuration.ReadConfigs()[0];

            // Each bad value keeps the default; 42 is outside 0 to 10, so Delay stays 0, while the
            // valid File still loads.
            Assert.Equal(Source.Screen, preset.Source);
            Assert.Equal(0, preset.Delay);
            Assert.True(preset.PromptForOptions);
            Assert.Equal(Destination.File, preset.Destination);
        }
    }
}
