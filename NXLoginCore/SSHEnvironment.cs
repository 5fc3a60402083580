using System;
using System.Collections.Generic;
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
        Dictionary<string, string> savedEnv = new Dictionary<string, string>();

        public SSHEnvironment(ClientConnectionSettings settings, string password) {
            this.settings = settings;
            this.pathUtil = new PathUtil(PathUtil.ProgramDirectory(), settings);
            if(password != null) {
                askPassScript = Path.GetTempFileName();
                File.WriteAllText(askPassScript, "#!/bin/sh\nprintf '%s\\n' \"$" + PasswordVariable + "\"\n");
                System.Diagnostics.Process.Start("chmod", "700 " + askPassScript).WaitForExit();
                SetEnv(PasswordVariable, password);
                SetEnv("SSH_ASKPASS", askPassScript);
                SetEnv("SSH_ASKPASS_REQUIRE", "force");
            }
        }

        void SetEnv(string name, string value) {
            savedEnv[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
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
            foreach(KeyValuePair<string, string> e in savedEnv) {
                Environment.SetEnvironmentVariable(e.Key, e.Value);
            }
            savedEnv.Clear();
            if(askPassScript != null) {
                File.Delete(askPassScript);
                askPassScript = null;
            }
        }
    }
}
