namespace NXLoginW {
    partial class DirectConnectionForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectConnectionForm));
            this.label1 = new System.Windows.Forms.Label();
            this.directConnectionWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Establishing connection...";
            this.label1.UseWaitCursor = true;
            // 
            // directConnectionWorker
            // 
            this.directConnectionWorker.WorkerReportsProgress = true;
            this.directConnectionWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.directConnectionWorker_DoWork);
            this.directConnectionWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.directConnectionWorker_RunWorkerCompleted);
            this.directConnectionWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.directConnectionWorker_ProgressChanged);
            // 
            // DirectConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(195, 57);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DirectConnectionForm";
            this.Text = "NXLogin";
            this.UseWaitCursor = true;
            this.Load += new System.EventHandler(this.DirectConnectionForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker directConnectionWorker;
    }
}
