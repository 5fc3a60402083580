/*
 * Opens console windows for checking the SSH connection to the remote host and for generating an
 * SSH key. Each method calls InitEnvironmentForCygwinUtils first, builds an SSHEnvironment from
 * the settings, starts cmd.exe with a command chain, and calls SwapEnvVars in finally, so that
 * call runs whether or not starting succeeds. The console process is not waited for: the
 * SSHEnvironment is disposed as soon as Start returns. Errors during setup or start appear in a
 * message box owned by the given window.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using NXLoginCore;

namespace NXLoginW {
    /// <summary>
    /// Implements some SSH utility functions (testing the SSH connection and generating keys)
    /// </summary>
    public class UserSetupHelper {
        ClientConnectionSettings settings;
        PathUtil pathUtil;
        IWin32Window window;

        public UserSetupHelper(IWin32Window window, string basedir, ClientConnectionSettings settings) {
            this.window = window;
            this.settings = settings;
            this.pathUtil = new PathUtil(basedir, settings);
        }

        public void TestSSHConnection() {
            pathUtil.InitEnvironmentForCygwinUtils(false);

            try {
                using(SSHEnvironment env = new SSHEnvironment(settings, null)) {
                    string sshbin = env.GetSSHBin();
                    string sshargs = env.GetOpenSSHNXConnArgs(true);
                    string msg = "NOTE: In this console window, strict host key checking " +
                        "is disabled so you can confirm the remote host key as necessary. " +
                        "Actual connections will use strict checking and will FAIL if the key is unknown.";

                    // In the /C argument, & separates the commands: show the note, print HOME,
                    // then run ssh. With || pause the window stays open only if ssh exits with a
                    // nonzero status, so its error stays readable.
                    ProcessStartInfo psi = new ProcessStartInfo(PathUtil.GetCmdExe(),
                        "/C \"echo " + msg + "&echo HOME is \"%HOME%\"&" + sshbin + " " + sshargs + " || pause\"");
                    // Shell execution gives the command a visible console of its own; redirection
                    // is turned off, as .NET requires whenever UseShellExecute is true.
                    psi.UseShellExecute = true;
                    psi.CreateNoWindow = false;
                    psi.RedirectStandardError = false;
                    psi.RedirectStandardOutput = false;
                    psi.RedirectStandardInput = false;

                    Process proc = new Process();
                    proc.StartInfo = psi;

                    Trace.WriteLine("Opening SSH connection to remote machine: " + sshbin + ", args: " + sshargs);
                    proc.Start();
                }
            } catch(Exception e) {
                MessageBox.Show(window, "There was an error connecting to the host:" + Environment.NewLine + e);
            } finally {
                pathUtil.SwapEnvVars();
            }
        }

        public void RunSSHKeyGen() {
            pathUtil.InitEnvironmentForCygwinUtils(false);

            try {
                using(SSHEnvironment env = new SSHEnvironment(settings, null)) {
                    // Generates an RSA key; ssh-keygen asks for the file name and passphrase
                    // interactively in the console.
                    string keygenargs = "-t rsa";

                    // ssh-keygen.exe is named without a folder, so cmd resolves it through the
                    // search path, unlike the ssh binary, which comes from SSHEnvironment.
                    ProcessStartInfo psi = new ProcessStartInfo(PathUtil.GetCmdExe(),
                        "/C \"ssh-keygen.exe " + keygenargs + " || pause\"");
                    psi.UseShellExecute = true;
                    psi.CreateNoWindow = false;

                    Process proc = new Process();
                    proc.StartInfo = psi;

                    Trace.WriteLine("Running ssh-keygen.exe " + keygenargs);
                    proc.Start();
                }
            } catch(Exception e) {
                MessageBox.Show(window, "There was an error running ssh-keygen:" + Environment.NewLine + e);
            } finally {
                pathUtil.SwapEnvVars();
            }
        }
    }
}
