namespace NXLoginW
{
  partial class ConnectionForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionForm));
      this.connectionsBox = new System.Windows.Forms.ListBox();
      this.label1 = new System.Windows.Forms.Label();
      this.connectBtn = new System.Windows.Forms.Button();
      this.propertiesBtn = new System.Windows.Forms.Button();
      this.newBtn = new System.Windows.Forms.Button();
      this.versionLabel = new System.Windows.Forms.Label();
      this.aboutLabel = new System.Windows.Forms.LinkLabel();
      this.deleteBtn = new System.Windows.Forms.Button();
      this.connectionMode = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.connectionWorker = new System.ComponentModel.BackgroundWorker();
      this.refreshConn = new System.Windows.Forms.Button();
      this.openConnFolder = new System.Windows.Forms.Button();
      this.tooltip1 = new System.Windows.Forms.ToolTip(this.components);
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // connectionsBox
      // 
      this.connectionsBox.FormattingEnabled = true;
      this.connectionsBox.Location = new System.Drawing.Point(12, 40);
      this.connectionsBox.Name = "connectionsBox";
      this.connectionsBox.Size = new System.Drawing.Size(149, 69);
      this.connectionsBox.TabIndex = 0;
      this.connectionsBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.connectionsBox_MouseDoubleClick);
      this.connectionsBox.SelectedIndexChanged += new System.EventHandler(this.connectionsBox_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(115, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "Available Connections:";
      this.label1.Click += new System.EventHandler(this.label1_Click);
      // 
      // connectBtn
      // 
      this.connectBtn.BackColor = System.Drawing.SystemColors.Control;
      this.connectBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.connectBtn.Location = new System.Drawing.Point(17, 21);
      this.connectBtn.Name = "connectBtn";
      this.connectBtn.Size = new System.Drawing.Size(105, 23);
      this.connectBtn.TabIndex = 3;
      this.connectBtn.Text = "&Connect";
      this.connectBtn.UseVisualStyleBackColor = false;
      this.connectBtn.Click += new System.EventHandler(this.connectBtn_Click);
      // 
      // propertiesBtn
      // 
      this.propertiesBtn.BackColor = System.Drawing.SystemColors.Control;
      this.propertiesBtn.Location = new System.Drawing.Point(12, 115);
      this.propertiesBtn.Name = "propertiesBtn";
      this.propertiesBtn.Size = new System.Drawing.Size(87, 23);
      this.propertiesBtn.TabIndex = 1;
      this.propertiesBtn.Text = "&Properties...";
      this.propertiesBtn.UseVisualStyleBackColor = false;
      this.propertiesBtn.Click += new System.EventHandler(this.propertiesBtn_Click);
      // 
      // newBtn
      // 
      this.newBtn.BackColor = System.Drawing.SystemColors.Control;
      this.newBtn.Location = new System.Drawing.Point(130, 11);
      this.newBtn.Name = "newBtn";
      this.newBtn.Size = new System.Drawing.Size(62, 23);
      this.newBtn.TabIndex = 5;
      this.newBtn.Text = "&New...";
      this.newBtn.UseVisualStyleBackColor = false;
      this.newBtn.Click += new System.EventHandler(this.newBtn_Click);
      // 
      // versionLabel
      // 
      this.versionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.versionLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.versionLabel.Location = new System.Drawing.Point(208, 117);
      this.versionLabel.Name = "versionLabel";
      this.versionLabel.Size = new System.Drawing.Size(114, 20);
      this.versionLabel.TabIndex = 8;
      this.versionLabel.Text = "versionLabel";
      this.versionLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
      // 
      // aboutLabel
      // 
      this.aboutLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.aboutLabel.AutoSize = true;
      this.aboutLabel.Location = new System.Drawing.Point(322, 124);
      this.aboutLabel.Name = "aboutLabel";
      this.aboutLabel.Size = new System.Drawing.Size(25, 13);
      this.aboutLabel.TabIndex = 9;
      this.aboutLabel.TabStop = true;
      this.aboutLabel.Text = "Info";
      this.aboutLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
      this.aboutLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.aboutLabel_LinkClicked);
      // 
      // deleteBtn
      // 
      this.deleteBtn.BackColor = System.Drawing.SystemColors.Control;
      this.deleteBtn.Location = new System.Drawing.Point(105, 115);
      this.deleteBtn.Name = "deleteBtn";
      this.deleteBtn.Size = new System.Drawing.Size(87, 23);
      this.deleteBtn.TabIndex = 2;
      this.deleteBtn.Text = "&Delete";
      this.deleteBtn.UseVisualStyleBackColor = false;
      this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
      // 
      // connectionMode
      // 
      this.connectionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.connectionMode.FormattingEnabled = true;
      this.connectionMode.Location = new System.Drawing.Point(17, 68);
      this.connectionMode.Name = "connectionMode";
      this.connectionMode.Size = new System.Drawing.Size(105, 21);
      this.connectionMode.TabIndex = 4;
      this.connectionMode.SelectedIndexChanged += new System.EventHandler(this.connectionMode_SelectedIndexChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(14, 52);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(94, 13);
      this.label2.TabIndex = 9;
      this.label2.Text = "Connection Mode:";
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.connectBtn);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this.connectionMode);
      this.groupBox1.Location = new System.Drawing.Point(208, 6);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(139, 103);
      this.groupBox1.TabIndex = 10;
      this.groupBox1.TabStop = false;
      this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
      // 
      // connectionWorker
      // 
      this.connectionWorker.WorkerReportsProgress = true;
      this.connectionWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.connectionWorker_DoWork);
      this.connectionWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.connectionWorker_RunWorkerCompleted);
      this.connectionWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.connectionWorker_ProgressChanged);
      // 
      // refreshConn
      // 
      this.refreshConn.BackColor = System.Drawing.Color.Silver;
      this.refreshConn.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
      this.refreshConn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.refreshConn.Image = ((System.Drawing.Image) (resources.GetObject("refreshConn.Image")));
      this.refreshConn.Location = new System.Drawing.Point(167, 71);
      this.refreshConn.Margin = new System.Windows.Forms.Padding(0);
      this.refreshConn.Name = "refreshConn";
      this.refreshConn.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
      this.refreshConn.Size = new System.Drawing.Size(25, 25);
      this.refreshConn.TabIndex = 7;
      this.tooltip1.SetToolTip(this.refreshConn, "Reread Data Folder");
      this.refreshConn.UseVisualStyleBackColor = false;
      this.refreshConn.Click += new System.EventHandler(this.refreshConn_Click);
      // 
      // openConnFolder
      // 
      this.openConnFolder.BackColor = System.Drawing.Color.Silver;
      this.openConnFolder.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
      this.openConnFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.openConnFolder.Image = ((System.Drawing.Image) (resources.GetObject("openConnFolder.Image")));
      this.openConnFolder.Location = new System.Drawing.Point(167, 40);
      this.openConnFolder.Margin = new System.Windows.Forms.Padding(0);
      this.openConnFolder.Name = "openConnFolder";
      this.openConnFolder.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
      this.openConnFolder.Size = new System.Drawing.Size(25, 25);
      this.openConnFolder.TabIndex = 6;
      this.tooltip1.SetToolTip(this.openConnFolder, "Open Data Folder");
      this.openConnFolder.UseVisualStyleBackColor = false;
      this.openConnFolder.Click += new System.EventHandler(this.openConnFolder_Click);
      // 
      // ConnectionForm
      // 
      this.AcceptButton = this.connectBtn;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlLight;
      this.ClientSize = new System.Drawing.Size(359, 148);
      this.Controls.Add(this.openConnFolder);
      this.Controls.Add(this.refreshConn);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.deleteBtn);
      this.Controls.Add(this.aboutLabel);
      this.Controls.Add(this.versionLabel);
      this.Controls.Add(this.newBtn);
      this.Controls.Add(this.propertiesBtn);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.connectionsBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "ConnectionForm";
      this.Text = "NXLogin - Connections";
      this.Load += new System.EventHandler(this.ConnectionForm_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ListBox connectionsBox;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button connectBtn;
    private System.Windows.Forms.Button propertiesBtn;
    private System.Windows.Forms.Button newBtn;
    private System.Windows.Forms.Label versionLabel;
    private System.Windows.Forms.LinkLabel aboutLabel;
    private System.Windows.Forms.Button deleteBtn;
    private System.Windows.Forms.ComboBox connectionMode;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.ComponentModel.BackgroundWorker connectionWorker;
    private System.Windows.Forms.Button refreshConn;
    private System.Windows.Forms.Button openConnFolder;
    private System.Windows.Forms.ToolTip tooltip1;
  }
}
