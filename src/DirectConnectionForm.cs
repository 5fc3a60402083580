/*
 * Shows a small waiting dialog that loads connection settings from a file, asks for a password if
 * needed, and runs an NXConnection on a BackgroundWorker. The Load event calls Connect, which
 * passes ConnectionEstablished to the connection as its setup callback and starts the worker. When
 * setup finishes, the progress report hides the form. When the worker ends, ConnectionClosedForm
 * is shown: Retry shows this form again and repeats the whole sequence, and any other result
 * closes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using NXLoginCore;

namespace NXLoginW {
    public partial class DirectConnectionForm : Form {
        string filename;

        public DirectConnectionForm(string filename) {
            InitializeComponent();
            this.filename = filename;
        }

        private ClientConnectionSettings GetSettingsFromFile() {
            ClientConnectionSettings res = new ClientConnectionSettings();
            res.Load(filename);
            return res;
        }

        private void directConnectionWorker_DoWork(object sender,
                                DoWorkEventArgs e) {
            NXConnection conn = (NXConnection)e.Argument;
            e.Result = conn; // so that RunWorkerCompleted does have parameters
            // This blocks the worker thread for the whole session; NXConnection.Connect stores any
            // exception in ConnectionError instead of throwing.
            conn.Connect();
        }

        private void directConnectionWorker_ProgressChanged(object sender,
                                ProgressChangedEventArgs e) {
            // ConnectionEstablished reports 10, so the form is hidden once setup finishes; a
            // report of zero or less leaves it visible.
            if(e.ProgressPercentage > 0) {
                this.Hide();
            }
        }

        private void DirectConnectionForm_Load(object sender, EventArgs e) {
            Connect();
        }

        private void Connect() {
            ClientConnectionSettings settings = GetSettingsFromFile();
            NXConnection conn = new NXConnection(settings, SessionTypes.Direct, ConnectionEstablished);

            // False means the settings need a password and the dialog was not confirmed; the
            // worker is then never started.
            if(!conn.AcquirePassword()) {
                // Abort
                this.Close();
                return;
            }

            // Start the asynchronous setup operation
            this.directConnectionWorker.RunWorkerAsync(conn);
        }

        /// <summary>
        /// Retry rebuilds everything: Connect reloads the settings file, creates a new NXConnection
        /// and asks for the password again.
        /// </summary>
        private void ConnectionWorkerFinished(NXConnection conn) {
            ConnectionClosedForm closedForm = new ConnectionClosedForm(conn);
            closedForm.ShowDialog();

            DialogResult result = closedForm.DialogResult;
            closedForm.Dispose();
            if(result == DialogResult.Retry) {
                this.Show();
                Connect();
            } else {
                this.Close();
            }
        }

        /// <summary>
        /// ReportProgress hands the notification to the ProgressChanged handler instead of touching
        /// the form directly from here.
        /// </summary>
        public void ConnectionEstablished() {
            System.Diagnostics.Trace.WriteLine("Connection setup finished.");
            // failing to report progress here causes silly assertion failures in BackgroundWorker
            directConnectionWorker.ReportProgress(10);
        }

        private void directConnectionWorker_RunWorkerCompleted(object sender,
                                RunWorkerCompletedEventArgs e) {
            // Null only when DoWork did not reach its Result assignment; the form then closes
            // without the closed dialog.
            if(e.Result != null) {
                ConnectionWorkerFinished((NXConnection)e.Result);
            } else {
                this.Close();
            }
        }
    }
}
