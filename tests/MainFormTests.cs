/*
 * Each test drives a MainForm built and shown as Program starts it, finds its checkboxes and
 * buttons by control name, and checks them against the options file that SdlSerializer reads and
 * writes. A fresh test class instance deletes that file first, so every test starts with no saved
 * options unless it writes some itself. Tests that lean on the serializer also pin the static
 * IgnoreMissing flag and put it back afterwards.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Common;
using ContentSerialization;
using Xunit;

namespace FezStartupParameters.Tests
{
    /// <summary>
    /// Drives MainForm as Program starts it. The README's test command points ApplicationData at
    /// a fresh folder, so the options file here is never the user's own. One class, so that no
    /// two tests share the file or SdlSerializer.IgnoreMissing at once.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Read from MainForm's private static field, so the tests use the very path the form loads
        /// from and saves to.
        /// </summary>
        private static readonly string FilePath = (string)typeof(MainForm).GetField("FilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Ticked reports names in this order, and Assert.Equal compares arrays in order, so
        /// expected arrays must follow it too.
        /// </summary>
        private static readonly string[] BoxNames =
        {
            "WindowedCheck", "DisableGamepadCheck", "Force60Check", "SinglethreadedCheck",
            "NoLightingCheck", "NoSteamworksCheck", "PauseUnfocusCheck", "PowerSavingCheck"
        };

        /// <summary>
        /// xUnit builds a new instance for each test, so this deletion runs before every test.
        /// </summary>
        public MainFormTests()
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }

        private static MainForm Open()
        {
            MainForm form = new MainForm();
            // Show raises Form.Load, so whatever the form does on loading has run before a test
            // reads its boxes.
            form.Show();
            return form;
        }

        private static CheckBox Box(Form form, string name)
        {
            // The string indexer searches only the form's own Controls, so each box must sit
            // directly on the form.
            return (CheckBox)form.Controls[name];
        }

        private static string[] Ticked(Form form)
        {
            return BoxNames.Where(name => Box(form, name).Checked).ToArray();
        }

        private static void Click(Form form, string name)
        {
            ((Button)form.Controls[name]).PerformClick();
        }

        [Fact]
        public void OpenShowsDefaultsWithoutFileAndFileValuesWithLackingOneAtDefault()
        {
            using (MainForm form = Open())
                Assert.Empty(Ticked(form));

            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // ForceWindowed has no line here and one line is blank; Deserialize skips the blank
            // line, and the form must still open, leaving ForceWindowed unticked.
            File.WriteAllLines(FilePath, new[]
            {
                "DisableGamepad false", "Force60Hz true", "SinglethreadedMode false", "",
                "DisableLighting true", "DisableSteamworks false", "DisablePauseOnUnfocus false", "PowerSavingMode false"
            });

            using (MainForm form = Open())
                Assert.Equal(new[] { "Force60Check", "NoLightingCheck" }, Ticked(form));
        }

        [Fact]
        public void SaveAndExitWritesTickedOptionsMakingTheFolderAndCloses()
        {
            string folder = Path.GetDirectoryName(FilePath);
            // With the folder gone, the save passes only if it creates the folder again.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);

            MainForm form = Open();
            Box(form, "WindowedCheck").Checked = true;
            Box(form, "NoLightingCheck").Checked = true;
            Click(form, "SaveAndExitButton");

            // Closing a form opened with Show disposes it, so IsDisposed shows the button closed
            // the form.
            Assert.True(form.IsDisposed);
            LaunchOptions saved = SdlSerializer.Deserialize<LaunchOptions>(FilePath);
            Assert.True(saved.ForceWindowed && saved.DisableLighting);
            Assert.False(saved.DisableGamepad || saved.Force60Hz || saved.SinglethreadedMode || saved.DisableSteamworks || saved.DisablePauseOnUnfocus || saved.PowerSavingMode);
        }

        [Fact]
        public void ExitWithoutSavingLeavesTheFileAndCloses()
        {
            SdlSerializer.Serialize(FilePath, new LaunchOptions { Force60Hz = true });
            // The exact text is kept so that any rewrite of the file, even an identical one, shows
            // up.
            string before = File.ReadAllText(FilePath);

            MainForm form = Open();
            Box(form, "PowerSavingCheck").Checked = true;
            Click(form, "ExitButton");

            Assert.True(form.IsDisposed);
            Assert.Equal(before, File.ReadAllText(FilePath));
        }

        [Fact]
        public void ResetToDefaultsDeletesTheFileAndClearsEveryBox()
        {
            SdlSerializer.Serialize(FilePath, new LaunchOptions { DisableSteamworks = true, PowerSavingMode = true });

            using (MainForm form = Open())
            {
                // Two options set apart in BoxNames order also check that the file's values map
                // onto the right boxes.
                Assert.Equal(new[] { "NoSteamworksCheck", "PowerSavingCheck" }, Ticked(form));
                Click(form, "DefaultsButton");
                Assert.False(File.Exists(FilePath));
                Assert.Empty(Ticked(form));

                // A second reset finds no file and must not fail.
                Click(form, "DefaultsButton");
                Assert.Empty(Ticked(form));
            }
        }

        [Fact]
        public void EveryCheckboxHasATooltip()
        {
            using (MainForm form = Open())
            {
                // The tooltip component is a private field, so it is reached by reflection.
                ToolTip tip = (ToolTip)typeof(MainForm).GetField("MainToolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.All(BoxNames, name => Assert.False(string.IsNullOrWhiteSpace(tip.GetToolTip(Box(form, name))), name));
            }
        }

        [Fact]
        public void DeserializeThrowsOnAMissingPropertyUnlessIgnoreMissing()
        {
            SdlSerializer.Serialize(FilePath, new LaunchOptions { Force60Hz = true });
            // IgnoreMissing is static and shared, so its value is saved here and restored in the
            // finally block.
            bool ignoreMissing = SdlSerializer.IgnoreMissing;
            SdlSerializer.IgnoreMissing = false;
            try
            {
                Assert.True(SdlSerializer.Deserialize<LaunchOptions>(FilePath).Force60Hz);

                // Serialize writes properties in declaration order, so Skip(1) drops the
                // ForceWindowed line, which is the name the error must report.
                File.WriteAllLines(FilePath, File.ReadAllLines(FilePath).Skip(1));
                InvalidDataException error = Assert.Throws<InvalidDataException>(() => SdlSerializer.Deserialize<LaunchOptions>(FilePath));
                Assert.Contains("ForceWindowed", error.Message);
            }
            finally
            {
                SdlSerializer.IgnoreMissing = ignoreMissing;
            }
        }
    }
}
