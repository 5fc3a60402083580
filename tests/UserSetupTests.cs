/*
 * Presses a console button of the Define Connection dialog and uses pgrep to check whether the
 * expected command line is running, then ends the program's xterm children and checks that it has
 * gone. Press writes a one-profile data directory, opens the dialog on that profile and sets the
 * display number before pressing. A process is expected only when no dialog steps are passed,
 * because each step answers a message that means the press was refused.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using NXLoginW;
using Xunit;

namespace NXLoginTests {
    /// <summary>
    /// The Define Connection dialog's console buttons, with the cmd.exe stand-in.
    /// </summary>
    public class UserSetupTests {
        /// <summary>
        /// Waits up to ten seconds for a process matching the pattern to be there (or gone).
        /// </summary>
        static bool Running(string pattern, bool there = true) {
            // Polls pgrep -f up to 100 times, 100 ms apart, and exit code 0 means a match. The
            // result is whether the process was last seen running: there is returned as soon as
            // the state matches, and the opposite after about ten seconds.
            for(int i = 0; i < 100; i++) {
                Process p = Process.Start(new ProcessStartInfo("pgrep", "-f \"" + pattern + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                p.WaitForExit();
                if((p.ExitCode == 0) == there) {
                    return there;
                }
                Thread.Sleep(100);
            }
            return !there;
        }

        static void Press(string button, string pattern, string nxDisplayNum = "50", params System.Action<Form>[] dialogs) {
            TestEnv.Profiles("p", "Name=p\nRemoteHost=nxtest@nxremote\n");
            TestEnv.OnUiThread(() => {
                using(ConnectionSettings dlg = new ConnectionSettings(TestEnv.DataDir, "p.nxlogin")) {
                    dlg.Show();
                    TestEnv.Get<TextBox>(dlg, "nxDisplayNum").Text = nxDisplayNum;
                    TestEnv.Dialogs(() => TestEnv.Click(dlg, button), dialogs);
                }
            });
            try {
                // The command should be running exactly when no dialog steps were expected.
                Assert.Equal(dialogs.Length == 0, Running(pattern));
            } finally {
                // xterm is ended even if the assert failed, and the command must then disappear.
                TestEnv.StopChildren("xterm");
                Assert.False(Running(pattern, false));
            }
        }

        [Fact]
        public void TestSshLoginRunsTheProfilesSshInAConsole() {
            Press("Test SSH Login", "^ssh -o StrictHostKeyChecking=ask -x nxtest@nxremote$");
        }

        [Fact]
        public void RunSshKeygenRunsItInAConsole() {
            Press("Run ssh-keygen", "^ssh-keygen -t rsa$");
        }

        [Fact]
        public void ABadNumberIsReportedAndStartsNothing() {
            // "x" is not a number, so the press is refused with a message and no ssh starts. The
            // pattern has no end anchor, so any ssh command line with this start counts.
            Press("Test SSH Login", "^ssh -o StrictHostKeyChecking=ask", "x", f => {
                Assert.Contains("An illegal value was entered", TestEnv.Message(f));
                TestEnv.Click(f, "OK");
            });
        }
    }
}
