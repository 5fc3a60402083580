/*
 * Drives the connections window and the Define Connection dialog over .nxlogin profiles, and also
 * checks the settings file format, validation and help lookup directly. Each window test first
 * fills the data directory with TestEnv.Profiles, then runs on the UI thread. TestEnv.Dialogs
 * answers each dialog or message box as it opens, and a message box raised by a click inside a
 * dialog step is handled by the following step. Results are checked in the list box and by
 * reloading the saved files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NXLoginCore;
using NXLoginW;
using Xunit;

namespace NXLoginTests {
    public class ProfileTests {
        /// <summary>
        /// The Cygwin prefix that TestEnv writes into default.nxlogin beside the program. New
        /// profiles, and profiles that do not set it, are expected to show it.
        /// </summary>
        static string Stub = Path.Combine(TestEnv.Stubs, "cygwin");

        /// <summary>
        /// Loads a profile named name from the data directory.
        /// </summary>
        static ClientConnectionSettings Load(string name) {
            ClientConnectionSettings s = new ClientConnectionSettings();
            s.Load(Path.Combine(TestEnv.DataDir, name + ".nxlogin"));
            return s;
        }

        static string[] Listed(ConnectionForm form) {
            return TestEnv.Get<ListBox>(form, "connectionsBox").Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// Makes a Dialogs step that checks a message box's caption and text together and then
        /// presses the given button.
        /// </summary>
        static Action<Form> Answer(string expected, string button) {
            return f => {
                Assert.Contains(expected, TestEnv.Message(f));
                TestEnv.Click(f, button);
            };
        }

        [Fact]
        public void ConnectionsWindowListsProfilesSortedWithTheFirstSelected() {
            TestEnv.OnUiThread(() => {
                // notes.txt is not a .nxlogin file, so it must not be listed. The two profiles are
                // written out of order to show that the list is sorted.
                TestEnv.Profiles("zeta", "Name=zeta\n", "alpha", "Name=alpha\n");
                File.WriteAllText(Path.Combine(TestEnv.DataDir, "notes.txt"), "");
                using(ConnectionForm form = new ConnectionForm()) {
                    form.Show();
                    Assert.Equal(new[] { "alpha", "zeta" }, Listed(form));
                    Assert.Equal("alpha", TestEnv.Get<ListBox>(form, "connectionsBox").SelectedItem);
                    ComboBox mode = TestEnv.Get<ComboBox>(form, "connectionMode");
                    // The mode list offers Default and then Direct, with Default selected.
                    Assert.Equal(new object[] { SessionTypes.Default, SessionTypes.Direct }, mode.Items.Cast<object>().ToArray());
                    Assert.Equal(SessionTypes.Default, mode.SelectedItem);
                    Assert.EndsWith(" " + Application.ProductVersion, TestEnv.Get<Label>(form, "versionLabel").Text);
                }
            });
        }

        [Fact]
        public void NewStartsFromSiteDefaultsReportsBadValuesAndAsksBeforeOverwrite() {
            TestEnv.OnUiThread(() => {
                TestEnv.Profiles("existing", "Name=existing\nRemoteHost=old\n");
                using(ConnectionForm form = new ConnectionForm()) {
                    form.Show();
                    TestEnv.Dialogs(() => TestEnv.Click(form, "New..."), dlg => {
                        Assert.Equal(Stub, TestEnv.Get<TextBox>(dlg, "localCygwinPrefix").Text);
                        // A new profile starts with display number 50 from the site defaults.
                        Assert.Equal("50", TestEnv.Get<TextBox>(dlg, "nxDisplayNum").Text);
                        TestEnv.Get<TextBox>(dlg, "connectionName").Text = "existing";
                        TestEnv.Get<TextBox>(dlg, "nxDisplayNum").Text = "x";
                        TestEnv.Click(dlg, "OK");
                        TestEnv.Get<TextBox>(dlg, "nxDisplayNum").Text = "52";
                        TestEnv.Click(dlg, "OK");
                        TestEnv.Get<TextBox>(dlg, "remoteHost").Text = "nxtest@nxremote";
                        TestEnv.Click(dlg, "OK");
                        TestEnv.Get<TextBox>(dlg, "connectionName").Text = "fresh";
                        TestEnv.Click(dlg, "OK");
                    },
                        Answer("An illegal value was entered", "OK"),
                        Answer("The remote host is empty", "OK"),
                        Answer("Confirm Overwrite", "No"));
                    Assert.Equal(new[] { "existing", "fresh" }, Listed(form));
                }
                // Answering No kept the existing profile's host as "old".
                Assert.Equal("old", Load("existing").RemoteHost);
                ClientConnectionSettings saved = Load("fresh");
                Assert.Equal("nxtest@nxremote", saved.RemoteHost);
                Assert.Equal(52, saved.NxDisplayNum);
                // The saved profile keeps the site-default prefix, even though it was never
                // edited.
                Assert.Equal(Stub, saved.LocalCygwinPrefix);
            });
        }

        [Fact]
        public void PropertiesEditsTheSelectionAndSavesARenamedCopy() {
            TestEnv.OnUiThread(() => {
                TestEnv.Profiles("work", "Name=work\nRemoteHost=w\nNxDisplayNum=51\n");
                using(ConnectionForm form = new ConnectionForm()) {
                    form.Show();
                    ListBox box = TestEnv.Get<ListBox>(form, "connectionsBox");
                    box.ClearSelected();
                    TestEnv.Dialogs(() => TestEnv.Click(form, "Properties..."), Answer("Please select an entry", "OK"));
                    box.SelectedIndex = 0;
                    TestEnv.Dialogs(() => TestEnv.Click(form, "Properties..."), dlg => {
                        Assert.Equal("51", TestEnv.Get<TextBox>(dlg, "nxDisplayNum").Text);
                        Assert.Equal(Stub, TestEnv.Get<TextBox>(dlg, "localCygwinPrefix").Text);
                        TestEnv.Get<TextBox>(dlg, "remoteHost").Text = "w2";
                        TestEnv.Click(dlg, "OK");
                    });
                    Assert.Equal("w2", Load("work").RemoteHost);
                    TestEnv.Dialogs(() => TestEnv.Click(form, "Properties..."), dlg => {
                        TestEnv.Get<TextBox>(dlg, "connectionName").Text = "home";
                        TestEnv.Click(dlg, "OK");
                    }, Answer("create a copy", "Yes"));
                    Assert.Equal(new[] { "home", "work" }, Listed(form));
                }
                Assert.Equal("w2", Load("home").RemoteHost);
                // The original file keeps its own name after the copy is made.
                Assert.Equal("work", Load("work").Name);
            });
        }

        [Fact]
        public void DeleteAsksAndRefreshRereads() {
            TestEnv.OnUiThread(() => {
                TestEnv.Profiles("a", "Name=a\n", "b", "Name=b\n");
                using(ConnectionForm form = new ConnectionForm()) {
                    form.Show();
                    TestEnv.Dialogs(() => TestEnv.Click(form, "Delete"), Answer("OK to delete connection a?", "No"));
                    Assert.Equal(new[] { "a", "b" }, Listed(form));
                    TestEnv.Dialogs(() => TestEnv.Click(form, "Delete"), Answer("OK to delete connection a?", "Yes"));
                    Assert.Equal(new[] { "b" }, Listed(form));
                    Assert.False(File.Exists(Path.Combine(TestEnv.DataDir, "a.nxlogin")));
                    File.WriteAllText(Path.Combine(TestEnv.DataDir, "c.nxlogin"), "Name=c\n");
                    TestEnv.Get<Button>(form, "refreshConn").PerformClick();
                    Assert.Equal(new[] { "b", "c" }, Listed(form));
                }
            });
        }

        [Fact]
        public void HelpShowsTheSettingsDocumentation() {
            XmlDocumentation doc = new XmlDocumentation();
            Assert.Equal("The host to connect to with SSH, optionally as user@host.", doc.LookupSettingsProperty("remoteHost"));
            Assert.Contains("port 4000 plus this number", doc.LookupSettingsProperty("nxDisplayNum"));
            Assert.Equal("No help is available for this setting.", doc.LookupSettingsProperty("useCustomXRb"));
        }

        [Fact]
        public void SettingsFileOverlaysKeysAndRejectsUnknownKeysAndBadValues() {
            string path = Path.GetTempFileName();
            ClientConnectionSettings s = new ClientConnectionSettings { Name = "n", RemoteHost = "h", NxDisplayNum = 7, Rootless = true };
            s.Save(path);
            ClientConnectionSettings loaded = new ClientConnectionSettings();
            loaded.Load(path);
            Assert.Equal(File.ReadAllText(path), Saved(loaded));

            File.WriteAllText(path, "\nRemoteHost=x=y\n\n");
            loaded.Load(path);
            Assert.Equal("x=y", loaded.RemoteHost);
            Assert.Equal(7, loaded.NxDisplayNum);

            File.WriteAllText(path, "Colour=blue\n");
            Assert.Contains("Colour", Assert.Throws<FormatException>(() => loaded.Load(path)).Message);
            File.WriteAllText(path, "NxDisplayNum=fifty\n");
            Assert.Contains("fifty", Assert.Throws<FormatException>(() => loaded.Load(path)).Message);
            File.WriteAllText(path, "Rootless=maybe\n");
            Assert.Throws<FormatException>(() => loaded.Load(path));
            File.Delete(path);
        }

        /// <summary>
        /// Returns the exact text Save writes, by way of a temporary file.
        /// </summary>
        static string Saved(ClientConnectionSettings s) {
            string path = Path.GetTempFileName();
            s.Save(path);
            string text = File.ReadAllText(path);
            File.Delete(path);
            return text;
        }

        [Fact]
        public void ValidationReportsEachProblemOnItsOwnLine() {
            ClientConnectionSettings s = new ClientConnectionSettings { Name = "n", RemoteHost = "h", NxDisplayNum = 61535 };
            Assert.Null(s.ValidationIssues());
            s.NxDisplayNum = 0;
            Assert.Null(s.ValidationIssues());
            s = new ClientConnectionSettings { NxDisplayNum = 61536, DisownSessionAfterSeconds = 0 };
            string[] issues = s.ValidationIssues().Trim().Split('\n');
            Assert.Equal(4, issues.Length);
            s.NxDisplayNum = -1;
            Assert.Contains("between 0 and 61535", s.ValidationIssues());
        }
    }
}
