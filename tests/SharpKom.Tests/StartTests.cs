/*
 * Exercises the GUI's startup surfaces without a server: the main window's menus and status, two
 * option pages whose settings a reload of Options reads back, the about box, and the version check
 * against a local file. Each test first calls TestEnvironment.UseFreshPreferences, so settings
 * come from an empty temporary folder and the language starts as en-US. Both version-check tests
 * go through RunVersionCheck, which opens the check form and pumps messages until its control
 * reports a result. Find and SetChecked locate controls by name at any depth below a parent and
 * demand exactly one match.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SharpKom.GUI;
using Xunit;

namespace SharpKom.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithItsMenus()
        {
            TestEnvironment.UseFreshPreferences();
            using (var form = new MainForm())
            {
                form.Show();
                // DoEvents lets the newly shown form handle its pending messages before the menu
                // strip is inspected.
                Application.DoEvents();
                var menu = form.MainMenuStrip;
                Assert.Equal(new[] { "&File", "&Commands", "&Tools", "&Help" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Index 3 is the fourth top-level item, the Help menu asserted above; the cast
                // throws if that item is not a ToolStripMenuItem.
                var help = (ToolStripMenuItem)menu.Items[3];
                Assert.Equal(new[] { "&About...", "&Check for new version..." }, help.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal("Not connected", form.StatusText);
            }
        }

        [Fact]
        public void OptionPagesApplyAndSurviveReload()
        {
            // The returned folder is kept because the test writes a cache file there and later
            // reloads Options from it.
            string path = TestEnvironment.UseFreshPreferences();
            var main = new PageMain();
            main.OnInit();
            var network = new PageNetwork();
            network.OnInit();
            SetChecked(main, "startAsMaximized", true);
            SetChecked(main, "chkMinimizeToTray", true);
            SetChecked(main, "optDontSaveLayout", true);
            // Index 1 of the language list is the entry later expected to be saved as sv-SE and to
            // translate the File menu string.
            Find<ComboBox>(main, "languageComboBox").SelectedIndex = 1;
            SetChecked(network, "rememberConnections", true);
            SetChecked(network, "chkUseOfflineCache", false);
            // A cache file in the preference folder; with the offline cache unchecked, applying
            // the network page is expected to delete it, as asserted after the reload.
            File.WriteAllText(Path.Combine(path, "OfflineCache1.xml"), "<cache/>");

            main.OnApply();
            network.OnApply();
            // Applying the main page switches the language at once, so the translated string is
            // visible before any reload; the ampersand mnemonic marker is stripped before
            // comparing.
            Assert.Equal("Arkiv", LanguageManager.GetString("Mnu_File").Replace("&", ""));

            // Loading again from the same folder shows that the values were written to disk and
            // were not only held in memory.
            Options.PreferencePath = path;
            Options.Load();
            Assert.True(Options.StartAsMaximized);
            // Start maximized and start minimized are exclusive: choosing the maximized radio
            // button leaves the minimized start off.
            Assert.False(Options.StartAsMinimized);
            Assert.True(Options.MinimizeToTray);
            Assert.False(Options.SaveLayout);
            Assert.Equal("sv-SE", Options.Language);
            Assert.True(Options.RememberConnections);
            Assert.False(Options.UseOfflineCache);
            Assert.False(File.Exists(Path.Combine(path, "OfflineCache1.xml")));

            // A fresh page initialized from the reloaded options must show the saved choices
            // again.
            var again = new PageMain();
            again.OnInit();
            Assert.True(Find<RadioButton>(again, "startAsMaximized").Checked);
            Assert.Equal(1, Find<ComboBox>(again, "languageComboBox").SelectedIndex);
            // The language is process-wide state, so it is set back to English for later tests
            // that compare English strings.
            LanguageManager.SetLanguage("en-US");
        }

        [Fact]
        public void AboutBoxShowsTheCopyright()
        {
            TestEnvironment.UseFreshPreferences();
            using (var about = new AboutBox())
            {
                Assert.Equal("Copyright © 2007-2009 The SharpKOM developers", Find<TextBox>(about, "copyRightTextBox").Text);
                Assert.Contains("LysKOM", Find<TextBox>(about, "textBox2").Text);
                Assert.Equal("About SharpKOM", about.Text);
            }
        }

        [Theory]
        [InlineData(1, VersionCheckControl.CheckResult.Newer)]
        [InlineData(0, VersionCheckControl.CheckResult.Same)]
        [InlineData(-1, VersionCheckControl.CheckResult.Older)]
        public void VersionCheckComparesWithThePublishedNumber(int step, VersionCheckControl.CheckResult expected)
        {
            string path = TestEnvironment.UseFreshPreferences();
            // Application.ProductVersion, as the program's own code sees it.
            var current = typeof(MainForm).Assembly.GetName().Version;
            // Only the minor number moves: with a current version of 3.4, a step of 1 publishes
            // 3.5 (Newer), 0 publishes 3.4 (Same) and -1 publishes 3.3 (Older).
            string published = new Version(current.Major, current.Minor + step, 0).ToString();
            string file = Path.Combine(path, "version.txt");
            File.WriteAllText(file, published + "\n");
            // A file URI lets the check read the number from disk without network access.
            Options.VersionCheckUrl = new Uri(file).AbsoluteUri;
            Assert.Equal(expected, RunVersionCheck().Result);
        }

        [Fact]
        public void VersionCheckReportsAnUnreachableAddress()
        {
            string path = TestEnvironment.UseFreshPreferences();
            // The file is never created, so the read fails and the control must report Unreachable
            // with an explanatory message.
            Options.VersionCheckUrl = new Uri(Path.Combine(path, "missing.txt")).AbsoluteUri;
            var control = RunVersionCheck();
            Assert.Equal(VersionCheckControl.CheckResult.Unreachable, control.Result);
            Assert.StartsWith("Could not read the newest version number", control.Message);
        }

        private static VersionCheckControl RunVersionCheck()
        {
            var form = new VersionCheckForm();
            var control = Find<VersionCheckControl>(form, "versionCheckControl1");
            form.Show();
            // The check finishes while the message loop is pumped; Result leaves NotChecked once
            // it ends, and WaitFor gives up after its default timeout.
            Assert.True(TestEnvironment.WaitFor(() => control.Result != VersionCheckControl.CheckResult.NotChecked));
            form.Close();
            return control;
        }

        private static void SetChecked(Control page, string name, bool value)
        {
            // Single throws unless exactly one control with that name exists at any depth below
            // the page.
            var control = page.Controls.Find(name, true).Single();
            // The pages use both radio buttons and check boxes; any other control type fails the
            // cast.
            if (control is RadioButton)
                ((RadioButton)control).Checked = value;
            else
                ((CheckBox)control).Checked = value;
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // The cast throws if the named control is of a different type than the caller asked
            // for.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
