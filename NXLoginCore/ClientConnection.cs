using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace NXLoginCore {
    /// <summary>
    /// Runs one NX session: the local X server, ssh starting nxagent and the X session on the
    /// remote host, and the local nxproxy that links the two.
    /// </summary>
    public class ClientConnection {
        const string AgentWaitingMarker = "Info: Waiting for connection from";
        const string SessionStartedMarker = "Session: Session started";
        static readonly Regex ErrorLine = new Regex(@"^(Error|ssh:)|denied|failed|refused|timed out", RegexOptions.IgnoreCase);

        ClientConnectionSettings settings;
        SessionTypes sessionType;
        string password;
        bool noStrictHostKeyChecking;
        PathUtil pathUtil;
        List<string> errors = new List<string>();
        string nxOptions;
        object proxyLock = new object();
        Process proxy;
        volatile bool sessionStarted;

        public SetupFinished SetupFinishedDelegate;

        public ClientConnection(ClientConnectionSettings settings, string basedir, SessionTypes sessionType, string password, bool noStrictHostKeyChecking) {
            this.settings = settings;
            this.sessionType = sessionType;
            this.password = password;
            this.noStrictHostKeyChecking = noStrictHostKeyChecking;
            this.pathUtil = new PathUtil(basedir, settings);
        }

        /// <summary>
        /// The local directory for nxproxy's options file and the session traces.
        /// </summary>
        public string GetLocalNxProxyOptionsPath() {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nx");
        }

        /// <summary>
        /// The error lines that ssh and nxproxy printed.
        /// </summary>
        public string GetConnectionErrorStr() {
            lock(errors) {
                return String.Join(Environment.NewLine, errors);
            }
        }

        /// <summary>
        /// Runs the session and returns when it is over; throws ClientConnectionException when it
        /// cannot be set up or fails.
        /// </summary>
        public void Run() {
            pathUtil.InitEnvironmentForCygwinUtils(true);
            Process xserver = null;
            Process ssh = null;
            try {
                int n = settings.NxDisplayNum;
                string xauthority = null;
                string remoteCookie = null;
                if(settings.XAuthEnabled) {
                    xauthority = String.IsNullOrEmpty(settings.LocalXAuthority)
                        ? Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".Xauthority") : settings.LocalXAuthority;
                    remoteCookie = NewCookie();
                }
                xserver = StartXServer(xauthority);

                nxOptions = "nx/nx" + (String.IsNullOrEmpty(settings.NxLinkArgs) ? "" : "," + settings.NxLinkArgs) +
                    (remoteCookie == null ? "" : ",cookie=" + remoteCookie);
                // The askpass script must outlive ssh's login, so the environment stays for the
                // whole session.
                using(SSHEnvironment env = new SSHEnvironment(settings, password)) {
                    string args = env.GetOpenSSHNXConnArgs(noStrictHostKeyChecking);
                    if(sessionType == SessionTypes.Default) {
                        args = "-L " + (4000 + n) + ":localhost:" + (4000 + n) + " " + args;
                    }
                    ssh = Start(env.GetSSHBin(), args + " \"" + RemoteCommand(remoteCookie).Replace("\"", "\\\"") + "\"", "ssh",
                        line => { if(line.Contains(AgentWaitingMarker)) StartProxy(xauthority); });

                    // Once the session has started, it is over when ssh or nxproxy ends.
                    DateTime deadline = DateTime.Now.AddSeconds(settings.DisownSessionAfterSeconds);
                    while(!ssh.WaitForExit(200) && !(sessionStarted && proxy.HasExited)) {
                        if(!sessionStarted && DateTime.Now > deadline) {
                            throw new ClientConnectionException("The session did not start within " +
                                settings.DisownSessionAfterSeconds + " second(s).");
                        }
                    }
                }
                if(!sessionStarted) {
                    throw new ClientConnectionException("The connection ended before the session started (ssh exit code " + ssh.ExitCode + ").");
                }
                if(ssh.HasExited && ssh.ExitCode != 0) {
                    throw new ClientConnectionException("The connection ended with ssh exit code " + ssh.ExitCode + ".");
                }
            } finally {
                // ssh first: once its output has ended, no proxy can be started any more
                Stop(ssh);
                Stop(proxy);
                if(!settings.NoLocalXServerTerminate) {
                    Stop(xserver);
                }
                pathUtil.SwapEnvVars();
            }
        }

        /// <summary>
        /// The remote sh command: the session cookie, nxagent in the background, the X session once
        /// the agent's display is up, then the agent is stopped.
        /// </summary>
        string RemoteCommand(string remoteCookie) {
            int n = settings.NxDisplayNum;
            // When ssh's input ends (ssh has gone), everything the command started is stopped; a
            // socket left by a stopped agent must not pass for the new agent's display.
            string cmd = "exec 3<&0; { cat >/dev/null; kill 0; } <&3 >/dev/null 2>&1 & " +
                "kill -0 $(cat /tmp/.X" + n + "-lock 2>/dev/null) 2>/dev/null || rm -f /tmp/.X11-unix/X" + n + "; ";
            string auth = "";
            if(remoteCookie != null) {
                // relative to the remote home folder, wherever the session's clients run
                string authority = (settings.RemoteNXAuthority.StartsWith("/") ? "" : "$HOME/") + settings.RemoteNXAuthority;
                cmd += settings.RemoteXauthCmd + " -f " + authority + " add :" + n +
                    " MIT-MAGIC-COOKIE-1 " + remoteCookie + "; XAUTHORITY=" + authority + "; export XAUTHORITY; ";
                auth = " -auth " + authority;
            }
            return cmd + settings.RemoteNxAgentCmd + " -display " + nxOptions + ":" + n + auth +
                (settings.Rootless ? " -R" : "") +
                (String.IsNullOrEmpty(settings.NxGeometry) ? "" : " -geometry " + settings.NxGeometry) +
                " :" + n + " & AGENT=$!; " +
                "while [ ! -e /tmp/.X11-unix/X" + n + " ] && kill -0 $AGENT 2>/dev/null; do sleep 1; done; " +
                "DISPLAY=:" + n + " " + settings.RemoteXSessionCmd + "; kill $AGENT";
        }

        /// <summary>
        /// Starts the builtin or the other X server with a new cookie in xauthority (when not
        /// null); returns null when an X server already runs, which keeps the cookie it has.
        /// </summary>
        Process StartXServer(string xauthority) {
            if(!settings.UseBuiltinX && String.IsNullOrEmpty(settings.LocalXServerToStart)) {
                return null;
            }
            if(xauthority != null) {
                Process xauth = Start(pathUtil.CygwinBin("xauth.exe"), "-f \"" + xauthority + "\" add :" +
                    pathUtil.LocalDisplayNum() + " MIT-MAGIC-COOKIE-1 " + NewCookie(), "xauth");
                xauth.WaitForExit();
            }
            string auth = xauthority == null ? "" : " -auth \"" + xauthority + "\"";
            if(settings.UseBuiltinX) {
                string fontpath = settings.BuiltinXNoDefaultFontpath ? "" : "catalogue:/etc/X11/fontpath.d,built-ins";
                if(!String.IsNullOrEmpty(settings.BuiltinXAdditionalFontpath)) {
                    fontpath += (fontpath.Length > 0 ? "," : "") + settings.BuiltinXAdditionalFontpath;
                }
                return Start(pathUtil.CygwinBin("XWin.exe"), ":" + pathUtil.LocalDisplayNum() + auth +
                    (settings.BuiltinXFullscreen ? " -fullscreen" : "") +
                    (settings.BuiltinXMultiwindow ? " -multiwindow" : "") +
                    (fontpath.Length > 0 ? " -fp " + fontpath : "") + " " + settings.BuiltinXCommonArgs, "X");
            }
            Match m = Regex.Match(settings.LocalXServerToStart.Trim(), "^(\"[^\"]*\"|\\S+)\\s*(.*)$");
            return Start(m.Groups[1].Value.Trim('"'), m.Groups[2].Value, "X");
        }

        void StartProxy(string xauthority) {
            lock(proxyLock) {
                if(proxy != null) {
                    return;
                }
                string host = settings.RemoteHost.Substring(settings.RemoteHost.IndexOf('@') + 1);
                string optionsFile = Path.Combine(GetLocalNxProxyOptionsPath(), "options-" + settings.NxDisplayNum);
                // This runs on ssh's output thread, where an exception would end the program.
                try {
                    File.WriteAllText(optionsFile, nxOptions + ",connect=" +
                        (sessionType == SessionTypes.Direct ? host : "localhost") + ":" + settings.NxDisplayNum);
                    proxy = Start(pathUtil.CygwinBin("nxproxy.exe"), "-S nx/nx,options=" + optionsFile + ":" + settings.NxDisplayNum, "nxproxy",
                        line => {
                            if(!sessionStarted && line.Contains(SessionStartedMarker)) {
                                sessionStarted = true;
                                if(SetupFinishedDelegate != null) {
                                    SetupFinishedDelegate();
                                }
                            }
                        }, xauthority);
                } catch(Exception e) {
                    lock(errors) {
                        errors.Add("Error: cannot start nxproxy: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a child whose output lines go to Trace, error lines are collected and each line is
        /// handed to onLine.
        /// </summary>
        Process Start(string file, string args, string tag, Action<string> onLine = null, string xauthority = null) {
            ProcessStartInfo psi = new ProcessStartInfo(file, args);
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.RedirectStandardInput = true;
            if(xauthority != null) {
                psi.EnvironmentVariables["XAUTHORITY"] = xauthority;
            }
            Process p = new Process();
            p.StartInfo = psi;
            DataReceivedEventHandler handler = (sender, e) => {
                if(e.Data == null) {
                    return;
                }
                Trace.WriteLine(tag + ": " + e.Data);
                if(tag != "X" && ErrorLine.IsMatch(e.Data)) {
                    lock(errors) {
                        errors.Add(e.Data);
                    }
                }
                if(onLine != null) {
                    onLine(e.Data);
                }
            };
            p.OutputDataReceived += handler;
            p.ErrorDataReceived += handler;
            Trace.WriteLine("Starting " + file + " " + args);
            p.Start();
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        static void Stop(Process p) {
            if(p == null) {
                return;
            }
            try {
                if(!p.HasExited) {
                    p.Kill();
                }
                p.WaitForExit();
            } catch(InvalidOperationException) {
            }
        }

        static string NewCookie() {
            return Guid.NewGuid().ToString("N");
        }
    }
}
