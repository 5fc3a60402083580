using System;
using System.Collections.Generic;
using System.IO;

namespace NXLoginCore {
    /// <summary>
    /// Finds the Cygwin tools and sets up the environment they run in.
    /// </summary>
    public class PathUtil {
        string basedir;
        ClientConnectionSettings settings;
        Dictionary<string, string> savedEnv = new Dictionary<string, string>();

        public PathUtil(string basedir, ClientConnectionSettings settings) {
            this.basedir = basedir;
            this.settings = settings;
        }

        /// <summary>
        /// The Cygwin installation: LocalCygwinPrefix, else the cygwin folder in the base directory.
        /// </summary>
        public string CygwinPrefix() {
            return String.IsNullOrEmpty(settings.LocalCygwinPrefix)
                ? Path.Combine(basedir, "cygwin") : settings.LocalCygwinPrefix;
        }

        public string CygwinBin(string program) {
            return Path.Combine(CygwinPrefix(), "bin", program);
        }

        /// <summary>
        /// The local X display number: LocalX11DisplayNum, or the NX display number when negative.
        /// </summary>
        public int LocalDisplayNum() {
            return settings.LocalX11DisplayNum < 0 ? settings.NxDisplayNum : settings.LocalX11DisplayNum;
        }

        public string LocalDisplay() {
            return (settings.UseLocalX11HostDisplayNotation ? "localhost:" : ":") + LocalDisplayNum();
        }

        /// <summary>
        /// Saves PATH, HOME and (when setDisplay) DISPLAY, then sets them for the Cygwin tools;
        /// SwapEnvVars puts the saved values back.
        /// </summary>
        public void InitEnvironmentForCygwinUtils(bool setDisplay) {
            savedEnv.Clear();
            SetEnv("PATH", CygwinBin("") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            SetEnv("HOME", Environment.GetEnvironmentVariable("HOME") ??
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if(setDisplay) {
                SetEnv("DISPLAY", LocalDisplay());
            }
        }

        /// <summary>
        /// Sets an environment variable, saving its value for SwapEnvVars.
        /// </summary>
        internal void SetEnv(string name, string value) {
            savedEnv[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        /// <summary>
        /// Swaps the saved environment values with the current ones.
        /// </summary>
        public void SwapEnvVars() {
            foreach(string name in new List<string>(savedEnv.Keys)) {
                SetEnv(name, savedEnv[name]);
            }
        }

        /// <summary>
        /// The folder that holds NXLoginCore.dll.
        /// </summary>
        public static string ProgramDirectory() {
            return Path.GetDirectoryName(typeof(PathUtil).Assembly.Location);
        }

        /// <summary>
        /// The command interpreter: %COMSPEC%, else cmd.exe.
        /// </summary>
        public static string GetCmdExe() {
            return Environment.GetEnvironmentVariable("COMSPEC") ?? "cmd.exe";
        }
    }
}
