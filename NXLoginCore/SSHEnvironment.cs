using System;
using System.IO;

namespace NXLoginCore {
    /// <summary>
    /// Prepares the environment ssh runs in. With a password, a temporary askpass script hands it
    /// to ssh through an environment variable; Dispose restores the environment and deletes the
    /// script.
    /// </summary>
    public class SSHEnvironment : IDisposable {
        const string PasswordVariable = "NXLOGIN_SSH_PASSWORD";

        ClientConnectionSettings settings;
        PathUtil pathUtil;
        string askPassScript;

        public SSHEnvironment(ClientConnectionSettings settings, string password) {
            this.settings = settings;
            this.pathUtil = new PathUtil(PathUtil.ProgramDirectory(), settings);
            if(password != null) {
                askPassScript = Path.GetTempFileName();
                File.WriteAllText(askPassScript, "#!/bin/sh\nprintf '%s\\n' \"$" + PasswordVariable + "\"\n");
                System.Diagnostics.Process.Start("chmod", "700 " + askPassScript).WaitForExit();
                pathUtil.SetEnv(PasswordVariable, password);
                pathUtil.SetEnv("SSH_ASKPASS", askPassScript);
                pathUtil.SetEnv("SSH_ASKPASS_REQUIRE", "force");
            }
        }

        /// <summary>
        /// The ssh program of the Cygwin installation.
        /// </summary>
        public string GetSSHBin() {
            return pathUtil.CygwinBin("ssh.exe");
        }

        /// <summary>
        /// The ssh options and the host for a connection; the host key is confirmed by the user
        /// when noStrictHostKeyChecking, else it must be known.
        /// </summary>
        public string GetOpenSSHNXConnArgs(bool noStrictHostKeyChecking) {
            return "-o StrictHostKeyChecking=" + (noStrictHostKeyChecking ? "ask" : "yes") +
                (settings.EnableTraditionalSSHXForwarding ? " -X " : " -x ") + settings.RemoteHost;
        }

        public void Dispose() {
            if(askPassScript != null) {
                pathUtil.SwapEnvVars();
                File.Delete(askPassScript);
                askPassScript = null;
            }
        }
    }
}
