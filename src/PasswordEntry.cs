/*
 * Shows a fixed-size, centred dialog with one masked text box and OK and Cancel buttons. Each
 * button ends a ShowDialog call with its DialogResult, and Enter or Escape press them. After the
 * dialog returns, the caller checks the result itself and reads the typed text through
 * GetPassword.
 */
using System.Windows.Forms;

namespace NXLoginW {
    /// <summary>
    /// Asks for the SSH password.
    /// </summary>
    public class PasswordEntry : Form {
        private System.Windows.Forms.Label passwordLabel;
        /// <summary>
        /// Tests find this box by reflection on the field name "password" to type into it, so
        /// renaming the field breaks them.
        /// </summary>
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;

        public PasswordEntry() {
            this.passwordLabel = new System.Windows.Forms.Label();
            this.password = new System.Windows.Forms.TextBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(12, 15);
            this.passwordLabel.Text = "Password:";
            this.password.Location = new System.Drawing.Point(75, 12);
            this.password.Name = "password";
            this.password.Size = new System.Drawing.Size(160, 20);
            this.password.UseSystemPasswordChar = true;
            // Setting DialogResult on a button makes a click close a modal form with that result,
            // so no click handler is needed.
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(79, 42);
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.Text = "OK";
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(160, 42);
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.Text = "Cancel";
            // Enter presses OK and Escape presses Cancel, which also go through the buttons'
            // DialogResult values.
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(247, 77);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.password);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SSH Password";
            // Layout was suspended while the controls were set up, so the form is laid out once
            // here rather than after each change.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Returns the text as typed, possibly empty. Nothing here looks at DialogResult, so a
        /// caller must check for OK before using the value.
        /// </summary>
        public string GetPassword() {
            return password.Text;
        }
    }
}
