/*
 * Builds in code a fixed-size dialog that shows how a connection ended. The heading and the error
 * box depend on whether conn.ConnectionError is null, and the trace file name is shown below them.
 * The two buttons carry dialog results, so showing the dialog modally returns the user's choice
 * without any click handlers.
 */
using System.Windows.Forms;

namespace NXLoginW {
    /// <summary>
    /// Shows how a connection ended (its error, if any) and its trace file; Reconnect returns
    /// DialogResult.Retry, Close DialogResult.OK.
    /// </summary>
    public class ConnectionClosedForm : Form {
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.TextBox errorText;
        private System.Windows.Forms.Label traceLabel;
        private System.Windows.Forms.Button reconnectBtn;
        private System.Windows.Forms.Button closeBtn;

        /// <summary>
        /// conn is not kept: ConnectionError and TraceFilename are read once here, so the dialog
        /// does not follow later changes to them.
        /// </summary>
        public ConnectionClosedForm(NXConnection conn) {
            this.messageLabel = new System.Windows.Forms.Label();
            this.errorText = new System.Windows.Forms.TextBox();
            this.traceLabel = new System.Windows.Forms.Label();
            this.reconnectBtn = new System.Windows.Forms.Button();
            this.closeBtn = new System.Windows.Forms.Button();
            // Layout is held while the controls are sized and placed; ResumeLayout(false) and
            // PerformLayout at the end apply it in one pass.
            this.SuspendLayout();
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(12, 12);
            this.messageLabel.Text = conn.ConnectionError == null
                ? "The connection was closed." : "The connection failed with this error:";
            this.errorText.Location = new System.Drawing.Point(15, 32);
            this.errorText.Multiline = true;
            this.errorText.Name = "errorText";
            this.errorText.ReadOnly = true;
            // Read-only with scroll bars, a long error can be scrolled and copied but not edited.
            this.errorText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.errorText.Size = new System.Drawing.Size(450, 150);
            this.errorText.TabIndex = 2;
            this.errorText.Text = conn.ConnectionError == null ? "" : conn.ConnectionError.Message;
            this.traceLabel.AutoSize = true;
            this.traceLabel.Location = new System.Drawing.Point(12, 190);
            this.traceLabel.Name = "traceLabel";
            this.traceLabel.Text = "Trace file: " + conn.TraceFilename;
            // A button's DialogResult closes the form and sets the form's result when the button
            // is clicked.
            this.reconnectBtn.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.reconnectBtn.Location = new System.Drawing.Point(309, 215);
            this.reconnectBtn.Size = new System.Drawing.Size(75, 23);
            this.reconnectBtn.TabIndex = 1;
            this.reconnectBtn.Text = "&Reconnect";
            this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeBtn.Location = new System.Drawing.Point(390, 215);
            this.closeBtn.Size = new System.Drawing.Size(75, 23);
            // Close comes first in the tab order, ahead of Reconnect (1) and the error box (2).
            this.closeBtn.TabIndex = 0;
            this.closeBtn.Text = "&Close";
            // Enter and Escape both choose Close, so dismissing the dialog from the keyboard never
            // reconnects.
            this.AcceptButton = this.closeBtn;
            this.CancelButton = this.closeBtn;
            this.ClientSize = new System.Drawing.Size(477, 250);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.errorText);
            this.Controls.Add(this.traceLabel);
            this.Controls.Add(this.reconnectBtn);
            this.Controls.Add(this.closeBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NXLogin - Connection Closed";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
