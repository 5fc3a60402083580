using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using NXLoginCore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NXLoginTests {
    /// <summary>
    /// Sets the program up as stubs/start does (site defaults pointing at the Cygwin stand-in,
    /// COMSPEC at the cmd.exe stand-in), with a data directory of its own, and drives the
    /// program's modal dialogs.
    /// </summary>
    static class TestEnv {
        public static readonly string Stubs;
        public static readonly string DataDir;
        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        static TestEnv() {
            string dir = PathUtil.ProgramDirectory();
            while(!Directory.Exists(Path.Combine(dir, "stubs"))) {
                dir = Path.GetDirectoryName(dir);
            }
            Stubs = Path.Combine(dir, "stubs");
            string config = Path.Combine(Path.GetTempPath(), "nxlogin-tests");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("COMSPEC", Path.Combine(Stubs, "cmd.exe"));
            File.WriteAllText(Path.Combine(PathUtil.ProgramDirectory(), "default.nxlogin"),
                "LocalCygwinPrefix=" + Path.Combine(Stubs, "cygwin") + "\n");
            DataDir = Path.Combine(config, "NXLogin");
            Thread ui = new Thread(() => {
                foreach(Action a in uiWork.GetConsumingEnumerable()) {
                    a();
                }
            });
            ui.IsBackground = true;
            ui.Start();
        }

        /// <summary>
        /// Runs a test body on the one thread that all windows of the tests live on, as in the
        /// program.
        /// </summary>
        public static void OnUiThread(Action body) {
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            uiWork.Add(() => {
                try {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    body();
                } catch(Exception e) {
                    error = e;
                } finally {
                    done.Set();
                }
            });
            done.Wait();
            if(error != null) {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// A new profile's settings: the site defaults, as the program starts from.
        /// </summary>
        public static ClientConnectionSettings SiteDefaults() {
            return NXLoginW.ConnectionSettings.GetDefaultConnectionSettings();
        }

        /// <summary>
        /// An empty data directory holding the given profiles (name, file text).
        /// </summary>
        public static void Profiles(params string[] nameAndText) {
            if(Directory.Exists(DataDir)) {
                Directory.Delete(DataDir, true);
            }
            Directory.CreateDirectory(DataDir);
            for(int i = 0; i < nameAndText.Length; i += 2) {
                File.WriteAllText(Path.Combine(DataDir, nameAndText[i] + ".nxlogin"), nameAndText[i + 1]);
            }
        }

        /// <summary>
        /// Stops (SIGTERM) this process's children of the given name, which the program started.
        /// </summary>
        public static void StopChildren(string name) {
            Process pgrep = Process.Start(new ProcessStartInfo("pgrep", "-P " + Process.GetCurrentProcess().Id + " -x " + name) {
                UseShellExecute = false, RedirectStandardOutput = true });
            string pids = pgrep.StandardOutput.ReadToEnd().Replace('\n', ' ');
            pgrep.WaitForExit();
            if(pids.Trim().Length > 0) {
                Process.Start("kill", pids).WaitForExit();
            }
        }

        public static T Get<T>(object o, string field) {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Click(Form f, string text) {
            f.Controls.OfType<Button>().Concat(f.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()))
                .First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        /// <summary>
        /// A message box's caption and text.
        /// </summary>
        public static string Message(Form f) {
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return f.Text + ": " + (text == null ? "" : text.GetValue(f));
        }

        /// <summary>
        /// Runs start; each form that opens meanwhile goes to the next step. A failing step or a
        /// form no step is left for closes every form opened since and fails the test, so nothing
        /// waits for ever.
        /// </summary>
        public static void Dialogs(Action start, params Action<Form>[] steps) {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            HashSet<Form> seen = new HashSet<Form>(before);
            List<string> failures = new List<string>();
            Action<string> fail = reason => {
                failures.Add(reason);
                foreach(Form o in Application.OpenForms.Cast<Form>().Except(before).ToList()) {
                    o.DialogResult = DialogResult.Cancel;
                    o.Close();
                }
            };
            List<Timer> timers = new List<Timer>();
            // A step that opens a modal dialog blocks its own timer's tick, so each step runs
            // with a fresh timer watching for the next form.
            Action watch = null;
            watch = () => {
                Timer timer = new Timer { Interval = 100 };
                timers.Add(timer);
                timer.Tick += (s, e) => {
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && !seen.Contains(x));
                    if(f == null) {
                        return;
                    }
                    seen.Add(f);
                    timer.Stop();
                    watch();
                    if(failures.Count > 0 || queue.Count == 0) {
                        fail("Unexpected window " + Message(f));
                        return;
                    }
                    try {
                        queue.Dequeue()(f);
                    } catch(Exception ex) {
                        fail(ex.ToString());
                    }
                };
                timer.Start();
            };
            watch();
            try {
                start();
            } finally {
                timers.ForEach(t => t.Dispose());
            }
            Assert.True(failures.Count == 0, String.Join(Environment.NewLine, failures));
            Assert.Empty(queue);
        }
    }
}
