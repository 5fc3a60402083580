using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace NXLoginCore {
    /// <summary>
    /// One connection profile. The file format is one Key=Value line per property, the key being
    /// the property name.
    /// </summary>
    public class ClientConnectionSettings {
        /// <summary>
        /// The name of the connection; the profile is saved as this name plus ".nxlogin".
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// The host to connect to with SSH, optionally as user@host.
        /// </summary>
        public string RemoteHost { get; set; } = "";

        /// <summary>
        /// The display number of the NX session on the remote host (0 to 61535). The NX link uses
        /// port 4000 plus this number, so every session running at the same time needs its own.
        /// </summary>
        public int NxDisplayNum { get; set; } = 50;

        /// <summary>
        /// The local X display number the session is shown on. Leave it empty to use the NX
        /// display number.
        /// </summary>
        public int LocalX11DisplayNum { get; set; } = -1;

        /// <summary>
        /// Start the builtin X server (XWin.exe from the Cygwin installation) for the session.
        /// </summary>
        public bool UseBuiltinX { get; set; } = true;

        /// <summary>
        /// Do not give the builtin X server the default font path; only the additional font path
        /// is used.
        /// </summary>
        public bool BuiltinXNoDefaultFontpath { get; set; }

        /// <summary>
        /// The full command line of another X server to start for the session. Leave it empty when
        /// an X server already runs on the local display.
        /// </summary>
        public string LocalXServerToStart { get; set; } = "";

        /// <summary>
        /// Protect the local X server and the NX session with X authentication cookies.
        /// </summary>
        public bool XAuthEnabled { get; set; } = true;

        /// <summary>
        /// The folder of the Cygwin installation that holds ssh, xauth, nxproxy and XWin in its
        /// bin folder. Leave it empty for the cygwin folder beside the program.
        /// </summary>
        public string LocalCygwinPrefix { get; set; } = "";

        /// <summary>
        /// Address the local X server as localhost:display (a TCP link) instead of :display.
        /// </summary>
        public bool UseLocalX11HostDisplayNotation { get; set; }

        /// <summary>
        /// Leave the X server started for the session running when the session ends.
        /// </summary>
        public bool NoLocalXServerTerminate { get; set; }

        /// <summary>
        /// The local Xauthority file the X server cookie is written to. Leave it empty for
        /// .Xauthority in the home folder.
        /// </summary>
        public string LocalXAuthority { get; set; } = "";

        /// <summary>
        /// The command that starts nxagent on the remote host.
        /// </summary>
        public string RemoteNxAgentCmd { get; set; } = "nxagent";

        /// <summary>
        /// The size of the remote desktop, e.g. 1024x768. Leave it empty for nxagent's default.
        /// </summary>
        public string NxGeometry { get; set; } = "";

        /// <summary>
        /// Options for the NX link, e.g. link=adsl, separated by commas.
        /// </summary>
        public string NxLinkArgs { get; set; } = "link=adsl";

        /// <summary>
        /// Ask for the SSH password before connecting. Leave it off when you log in with a key.
        /// </summary>
        public bool RemotePassword { get; set; }

        /// <summary>
        /// The xauth command on the remote host.
        /// </summary>
        public string RemoteXauthCmd { get; set; } = "xauth";

        /// <summary>
        /// The Xauthority file on the remote host that holds the NX session's cookie.
        /// </summary>
        public string RemoteNXAuthority { get; set; } = ".nxauthority";

        /// <summary>
        /// The script or command that starts the X session on the remote host; the session ends
        /// when it exits.
        /// </summary>
        public string RemoteXSessionCmd { get; set; } = "/etc/X11/Xsession";

        /// <summary>
        /// Start nxagent in rootless mode: the remote windows appear one by one instead of in a
        /// desktop window.
        /// </summary>
        public bool Rootless { get; set; }

        /// <summary>
        /// The startup timeout: how many seconds to wait for the NX session to start before the
        /// connection is given up.
        /// </summary>
        public int DisownSessionAfterSeconds { get; set; } = 30;

        /// <summary>
        /// Leave SSH's own X11 forwarding on (ssh -X) for the session.
        /// </summary>
        public bool EnableTraditionalSSHXForwarding { get; set; }

        /// <summary>
        /// More font path entries for the builtin X server, separated by commas.
        /// </summary>
        public string BuiltinXAdditionalFontpath { get; set; } = "";

        /// <summary>
        /// More arguments for the builtin X server.
        /// </summary>
        public string BuiltinXCommonArgs { get; set; } = "";

        /// <summary>
        /// Start the builtin X server in full screen mode.
        /// </summary>
        public bool BuiltinXFullscreen { get; set; }

        /// <summary>
        /// Start the builtin X server in multiwindow mode, with its own window manager.
        /// </summary>
        public bool BuiltinXMultiwindow { get; set; }

        /// <summary>
        /// Writes every setting as a Key=Value line.
        /// </summary>
        public void Save(string path) {
            StringBuilder sb = new StringBuilder();
            foreach(PropertyInfo p in GetType().GetProperties()) {
                sb.AppendLine(p.Name + "=" + Convert.ToString(p.GetValue(this), CultureInfo.InvariantCulture));
            }
            File.WriteAllText(path, sb.ToString());
        }

        /// <summary>
        /// Sets the settings found in the file; the others keep their values. Throws on an unknown
        /// key or a value that does not parse.
        /// </summary>
        public void Load(string path) {
            foreach(string line in File.ReadAllLines(path)) {
                if(line.Trim().Length == 0) {
                    continue;
                }
                int eq = line.IndexOf('=');
                string key = eq < 0 ? line : line.Substring(0, eq);
                PropertyInfo p = GetType().GetProperty(key);
                if(eq < 0 || p == null) {
                    throw new FormatException("Unknown setting '" + key + "' in " + path);
                }
                string value = line.Substring(eq + 1);
                try {
                    p.SetValue(this, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
                } catch(Exception) {
                    throw new FormatException("Bad value '" + value + "' for " + key + " in " + path);
                }
            }
        }

        /// <summary>
        /// Returns null when the settings can be used, else the problems, one per line.
        /// </summary>
        public string ValidationIssues() {
            StringBuilder sb = new StringBuilder();
            if(String.IsNullOrEmpty(Name)) {
                sb.AppendLine("The connection name is empty.");
            }
            if(String.IsNullOrEmpty(RemoteHost)) {
                sb.AppendLine("The remote host is empty.");
            }
            if(NxDisplayNum < 0 || NxDisplayNum > 61535) {
                sb.AppendLine("The NX display number must be between 0 and 61535.");
            }
            if(DisownSessionAfterSeconds <= 0) {
                sb.AppendLine("The startup timeout must be a positive number of seconds.");
            }
            return sb.Length == 0 ? null : sb.ToString();
        }
    }
}
