/*
 * Wraps one NX client session: the settings, the session type, a setup callback and an optional
 * password, which AcquirePassword collects before Connect is called. Connect runs a
 * ClientConnection until it returns and copies all Trace output into a trace file named after the
 * display number. Connect catches every exception into ConnectionError rather than throwing, and
 * sets TraceFilename on every path that reaches the client run, so a caller can report both after
 * a failure.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NXLoginCore;

namespace NXLoginW {
    public class NXConnection {
        /// <summary>
        /// The placeholder takes settings.NxDisplayNum, so display 1001 gives NXLogin-1001.trace.
        /// </summary>
        const string TraceFileTemplate = "NXLogin-{0}.trace";

        ClientConnectionSettings settings;
        SessionTypes sessionType;
        SetupFinished setupFinishedDelegate;
        /// <summary>
        /// Stays null when the settings do not require a remote password, and is passed to
        /// ClientConnection as is.
        /// </summary>
        string password;
        string traceFilename;
        Exception connectionError;

        public ClientConnectionSettings Settings {
            get { return settings; }
        }
        public string TraceFilename {
            get { return traceFilename; }
        }
        public Exception ConnectionError {
            get { return connectionError; }
        }

        public NXConnection(ClientConnectionSettings settings, SessionTypes sessionType, SetupFinished setupFinishedDelegate) {
            this.settings = settings;
            this.sessionType = sessionType;
            this.setupFinishedDelegate = setupFinishedDelegate;
        }

        public bool AcquirePassword() {
            string passwd = null;
            if(settings.RemotePassword) {
                passwd = AskPassword();
                if(passwd == null) {
                    // Abort
                    return false;
                }
                password = passwd;
            }
            return true;
        }

        /// <summary>
        /// Returns null unless the dialog closes with OK; the dialog is disposed after the password
        /// is read.
        /// </summary>
        public static string AskPassword() {
            PasswordEntry passwordEntry = new PasswordEntry();
            passwordEntry.ShowDialog();

            string result = null;
            if(passwordEntry.DialogResult == DialogResult.OK) {
                result = passwordEntry.GetPassword();
            }
            passwordEntry.Dispose();
            return result;
        }

        public void Connect() {
            try {
                Connect0();
            } catch(Exception e) {
                this.connectionError = e;
            }
        }

        private void Connect0() {
            ClientConnection client = new ClientConnection(settings, PathUtil.ProgramDirectory(), sessionType, password, false);
            client.SetupFinishedDelegate = setupFinishedDelegate;
            StreamWriter traceWriter = null;
            DateTimeTextWriterTraceListener fileLog = null;

            // open trace file
            string traceFile = Path.Combine(client.GetLocalNxProxyOptionsPath(), String.Format(TraceFileTemplate, settings.NxDisplayNum));
            // StreamWriter cannot create a file in a missing folder, so the folder is made before
            // rotating and opening the trace.
            if(!Directory.Exists(client.GetLocalNxProxyOptionsPath())){
                Directory.CreateDirectory(client.GetLocalNxProxyOptionsPath());
            }
            // Keeps two older logs: .0 is copied to .1 before the current file overwrites .0,
            // since the opposite order would lose the oldest log. Copy failures are ignored so
            // rotation never stops the connection.
            try {
                if(File.Exists(traceFile + ".0")) {
                    File.Copy(traceFile + ".0", traceFile + ".1", true);
                }
                if(File.Exists(traceFile)) {
                    File.Copy(traceFile, traceFile + ".0", true);
                }
            } catch(Exception) {
            }
            
            try {
                traceWriter = new StreamWriter(traceFile);
                fileLog = new DateTimeTextWriterTraceListener(traceWriter);

                // The listener is global, so every Trace line written anywhere in the process
                // during the run goes to this file and is flushed at once.
                System.Diagnostics.Trace.AutoFlush = true;
                System.Diagnostics.Trace.Listeners.Add(fileLog);
            } catch(Exception e) {
                // The file name depends only on the display number, so two sessions on the same
                // display collide on this open.
                throw new ClientConnectionException("Cannot open session log file. Are you sure no other session is running on the same NX port?" + Environment.NewLine + e.Message);
            }

            try {
                client.Run();
            } catch(Exception e) {
                // The message combines the full exception text with the client's own error
                // description.
                throw new ClientConnectionException(e + Environment.NewLine + client.GetConnectionErrorStr());
            } finally {
                // close trace file
                try {
                    // The listener is removed before its writer is closed, so later trace output
                    // does not reach a closed stream.
                    if(fileLog != null) {
                        System.Diagnostics.Trace.Listeners.Remove(fileLog);
                    }
                    if(traceWriter != null) {
                        traceWriter.Close();
                    }
                } catch(Exception) {
                }

                // Set even when the run fails, so the caller can point to the log of the failed
                // attempt.
                traceFilename = traceFile;
            }
        }
    }
}
