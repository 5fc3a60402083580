/*
 * Runs real NX sessions against the remote test host and checks them both through the windows,
 * answered in order by TestEnv.Dialogs, and through the per-display trace file under the user's
 * .nx folder. Each test uses its own NxDisplayNum from 60 to 64, so trace files and forwarded
 * ports such as 4060 for display 60 do not collide. The remote command prints the X display name,
 * so a trace line such as "ssh: name of display: :60" shows that the remote session reached the NX
 * display. Window tests run on the shared UI thread, while the others call NXConnection, PathUtil
 * or SSHEnvironment directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NXLoginCore;
using NXLoginW;
using Xunit;

namespace NXLoginTests {
    /// <summary>
    /// Real NX sessions with the remote test host (stubs/remote-host).
    /// </summary>
    public class ConnectTests {
        // run outside the home folder, where a relative XAUTHORITY would not be found
        const string Session = "env -C /tmp xdpyinfo | grep 'name of display'";
        /// <summary>
        /// The text the connection-closed window is expected to show when a session ends normally.
        /// </summary>
        const string ClosedText = "The connection was closed.";

        /// <summary>
        /// Builds profile text of newline-separated Key=Value lines, with extra appended unchanged.
        /// For example, Profile(60, "") gives Name, RemoteHost, NxDisplayNum=60 and
        /// RemoteXSessionCmd lines, each ending in "\n".
        /// </summary>
        static string Profile(int display, string extra) {
            return "Name=t\nRemoteHost=nxtest@nxremote\nNxDisplayNum=" + display + "\nRemoteXSessionCmd=" + Session + "\n" + extra;
        }

        /// <summary>
        /// Reads the current trace for a display, for example .nx/NXLogin-60.trace in the user
        /// profile folder.
        /// </summary>
        static string Trace(int display) {
            return File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nx", "NXLogin-" + display + ".trace"));
        }

        /// <summary>
        /// Runs the message loop every 20 ms for up to 60 seconds so forms and the Dialogs timers
        /// keep working while a connection runs. The final assert fails the test if the deadline
        /// came first. It must be called on the UI thread.
        /// </summary>
        static void PumpUntil(Func<bool> done) {
            DateTime deadline = DateTime.Now.AddSeconds(60);
            while(!done() && DateTime.Now < deadline) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Makes a Dialogs step that expects the connection-closed window, looks for the expected
        /// text in its message and error text together, requires a .trace file name in its trace
        /// label, and then presses the named button.
        /// </summary>
        static Action<Form> Closed(string expected, string button) {
            return f => {
                Assert.IsType<ConnectionClosedForm>(f);
                Assert.Contains(expected, TestEnv.Get<Label>(f, "messageLabel").Text + " " + TestEnv.Get<TextBox>(f, "errorText").Text);
                Assert.EndsWith(".trace", TestEnv.Get<Label>(f, "traceLabel").Text);
                TestEnv.Click(f, button);
            };
        }

        [Fact]
        public void ConnectInDefaultModeHidesTheWindowAndReconnects() {
            TestEnv.OnUiThread(() => {
                TestEnv.Profiles("t", Profile(60, ""));
                using(ConnectionForm form = new ConnectionForm()) {
                    form.Show();
                    List<bool> visible = new List<bool>();
                    form.VisibleChanged += (s, e) => visible.Add(form.Visible);
                    TestEnv.Dialogs(() => {
                        TestEnv.Click(form, "Connect");
                        // Waits for the window to be enabled again, which marks the end of the
                        // whole connect and reconnect cycle.
                        PumpUntil(() => form.Enabled);
                    }, Closed(ClosedText, "Reconnect"), Closed(ClosedText, "Close"));
                    Assert.Equal(new[] { false, true, false, true }, visible);
                }
                string trace = Trace(60);
                // A trace starts with a timestamp in the form yyyy-MM-dd HH:mm:ss.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d", trace);
                // In default mode ssh forwards port 4000 plus the display number, so display 60
                // gives 4060 on both ends.
                Assert.Contains("-L 4060:localhost:4060", trace);
                Assert.Contains("ssh: name of display:    :60", trace);
                Assert.Contains("Connection setup finished.", trace);
            });
        }

        [Fact]
        public void ConnectWithAProfileFileUsesDirectModeOnAnotherXServer() {
            TestEnv.OnUiThread(() => {
                // Turns the test's own display, for example ":99", into "99" for
                // LocalX11DisplayNum. With UseBuiltinX=False, nxproxy forwards to that existing X
                // server.
                string display = Environment.GetEnvironmentVariable("DISPLAY").TrimStart(':');
                TestEnv.Profiles("direct", Profile(61, "NxLinkArgs=\nUseBuiltinX=False\nLocalX11DisplayNum=" + display + "\n" +
                    "LocalCygwinPrefix=" + Path.Combine(TestEnv.Stubs, "cygwin") + "\n"));
                DirectConnectionForm form = new DirectConnectionForm(Path.Combine(TestEnv.DataDir, "direct.nxlogin"));
                TestEnv.Dialogs(() => {
                    form.Show();
                    PumpUntil(() => form.IsDisposed);
                }, f => Assert.Same(form, f), Closed(ClosedText, "Close"));
                string trace = Trace(61);
                // Direct mode runs no xauth.exe and no ssh tunnel. nxproxy connects to nxremote on
                // 4061 itself.
                Assert.DoesNotContain("xauth.exe", trace);
                Assert.DoesNotContain("-L ", trace);
                Assert.Contains("nxproxy: Info: Connecting to remote host 'nxremote:4061'", trace);
                Assert.Contains("nxproxy: Info: Forwarding X11 connections to display ':" + display + "'", trace);
                Assert.Contains("ssh: name of display:    :61", trace);
            });
        }

        [Fact]
        public void PasswordIsAskedForAndPassedToSshOrShowsSshsReason() {
            TestEnv.OnUiThread(() => {
                ClientConnectionSettings settings = TestEnv.SiteDefaults();
                settings.RemoteHost = "nxpass@nxremote";
                // With RemotePassword set, AcquirePassword opens the password dialog before any
                // connection is made.
                settings.RemotePassword = true;
                settings.NxDisplayNum = 62;
                settings.RemoteXSessionCmd = Session;
                NXConnection conn = new NXConnection(settings, SessionTypes.Default, null);
                bool acquired = true;
                // Pressing Cancel in the password dialog makes AcquirePassword return false.
                TestEnv.Dialogs(() => acquired = conn.AcquirePassword(), f => TestEnv.Click(f, "Cancel"));
                Assert.False(acquired);
                // Builds a fresh connection for each attempt, types the given password, and
                // connects. It returns ConnectionError, which is null on success.
                Func<string, Exception> connect = password => {
                    conn = new NXConnection(settings, SessionTypes.Default, null);
                    TestEnv.Dialogs(() => acquired = conn.AcquirePassword(), f => {
                        TestEnv.Get<TextBox>(f, "password").Text = password;
                        TestEnv.Click(f, "OK");
                    });
                    Assert.True(acquired);
                    conn.Connect();
                    return conn.ConnectionError;
                };
                // A wrong password surfaces ssh's own reason in the connection error.
                Assert.Contains("Permission denied", connect("wrong").Message);
                Assert.Null(connect("nxpass"));
                Assert.Contains("ssh: name of display:    :62", Trace(62));
            });
        }

        [Fact]
        public void RefusedHostAndStartupTimeoutEndInAnErrorStopTheRemoteSideAndTracesRotate() {
            ClientConnectionSettings settings = TestEnv.SiteDefaults();
            settings.NxDisplayNum = 63;
            // Nothing accepts ssh on localhost, so the first attempt fails with ssh's "Connection
            // refused".
            settings.RemoteHost = "nxtest@localhost";
            NXConnection conn = new NXConnection(settings, SessionTypes.Default, null);
            conn.Connect();
            Assert.Contains("Connection refused", conn.ConnectionError.Message);

            settings.RemoteHost = "nxtest@nxremote";
            settings.RemoteXSessionCmd = Session;
            // DisownSessionAfterSeconds is the startup timeout, and its value appears in the error
            // text, here "3 second(s)".
            settings.DisownSessionAfterSeconds = 3;
            // nxproxy reaches this silent port instead of the forwarded one; the agent waits on.
            TcpListener port = new TcpListener(IPAddress.Loopback, 4063);
            port.Start();
            conn = new NXConnection(settings, SessionTypes.Default, null);
            conn.Connect();
            // Stopping the listener frees port 4063, so the third connection reaches the forwarded
            // port.
            port.Stop();
            Assert.Contains("did not start within 3 second(s)", conn.ConnectionError.Message);

            settings.DisownSessionAfterSeconds = 30;
            conn = new NXConnection(settings, SessionTypes.Default, null);
            conn.Connect();
            Assert.Null(conn.ConnectionError);
            Assert.Contains("ssh: name of display:    :63", Trace(63));
            // After three runs the refused run's trace is .1 and the timed-out run's is .0. Each
            // new run shifts the older traces one step along.
            Assert.Contains("Connection refused", File.ReadAllText(conn.TraceFilename + ".1"));
            Assert.Contains("ssh: Info: Waiting for connection from", File.ReadAllText(conn.TraceFilename + ".0"));
        }

        [Fact]
        public void EndingTheLocalXServerEndsTheSessionOnBothSides() {
            ClientConnectionSettings settings = TestEnv.SiteDefaults();
            settings.NxDisplayNum = 64;
            settings.RemoteHost = "nxtest@nxremote";
            settings.RemoteXSessionCmd = "sleep 60";
            DateTime start = DateTime.Now;
            NXConnection conn = new NXConnection(settings, SessionTypes.Default, () => {
                Thread.Sleep(2000);
                TestEnv.StopChildren("Xvfb");
            });
            conn.Connect();
            Assert.Null(conn.ConnectionError);
            Assert.InRange(DateTime.Now - start, TimeSpan.Zero, TimeSpan.FromSeconds(30));

            settings.RemoteXSessionCmd = Session;
            conn = new NXConnection(settings, SessionTypes.Default, null);
            conn.Connect();
            Assert.Null(conn.ConnectionError);
            Assert.Contains("ssh: name of display:    :64", Trace(64));
        }

        [Fact]
        public void LocalDisplayDefaultsToTheNxDisplayAndTheEnvironmentIsRestored() {
            ClientConnectionSettings s = new ClientConnectionSettings { NxDisplayNum = 57 };
            PathUtil p = new PathUtil("/base", s);
            string path = Environment.GetEnvironmentVariable("PATH");
            string display = Environment.GetEnvironmentVariable("DISPLAY");
            p.InitEnvironmentForCygwinUtils(true);
            Assert.Equal(":57", Environment.GetEnvironmentVariable("DISPLAY"));
            Assert.StartsWith("/base/cygwin/bin", Environment.GetEnvironmentVariable("PATH"));
            p.SwapEnvVars();
            Assert.Equal(path, Environment.GetEnvironmentVariable("PATH"));
            Assert.Equal(display, Environment.GetEnvironmentVariable("DISPLAY"));

            s.LocalX11DisplayNum = 3;
            // With LocalX11DisplayNum 3 and host notation, DISPLAY becomes "localhost:3".
            s.UseLocalX11HostDisplayNotation = true;
            p.InitEnvironmentForCygwinUtils(true);
            Assert.Equal("localhost:3", Environment.GetEnvironmentVariable("DISPLAY"));
            p.SwapEnvVars();
            // Passing false leaves DISPLAY as it was, yet a later SwapEnvVars still restores PATH.
            p.InitEnvironmentForCygwinUtils(false);
            Assert.Equal(display, Environment.GetEnvironmentVariable("DISPLAY"));
            p.SwapEnvVars();
            Assert.Equal(path, Environment.GetEnvironmentVariable("PATH"));
        }

        [Fact]
        public void SshArgumentsFollowTheProfileAndThePasswordGoesThroughAskpass() {
            ClientConnectionSettings s = new ClientConnectionSettings { RemoteHost = "u@h" };
            string askpass;
            using(SSHEnvironment env = new SSHEnvironment(s, "se'cr et")) {
                Assert.Equal("-o StrictHostKeyChecking=yes -x u@h", env.GetOpenSSHNXConnArgs(false));
                s.EnableTraditionalSSHXForwarding = true;
                Assert.Equal("-o StrictHostKeyChecking=ask -X u@h", env.GetOpenSSHNXConnArgs(true));
                // SSH_ASKPASS_REQUIRE=force makes OpenSSH use the askpass program even when a
                // terminal is present.
                Assert.Equal("force", Environment.GetEnvironmentVariable("SSH_ASKPASS_REQUIRE"));
                askpass = Environment.GetEnvironmentVariable("SSH_ASKPASS");
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(askpass, "Password:") {
                    UseShellExecute = false, RedirectStandardOutput = true });
                // The askpass program prints the password exactly, quote and space included,
                // followed by a newline.
                Assert.Equal("se'cr et\n", p.StandardOutput.ReadToEnd());
            }
            // Disposing SSHEnvironment clears SSH_ASKPASS and deletes the askpass program.
            Assert.Null(Environment.GetEnvironmentVariable("SSH_ASKPASS"));
            Assert.False(File.Exists(askpass));
        }
    }
}
