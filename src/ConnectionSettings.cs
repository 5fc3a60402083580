/*
 * Runs a fixed-size dialog that edits the settings of one connection and saves them to a file. The
 * constructor builds the controls, starts from the site defaults (or built-in defaults), loads the
 * named connection file from settingsPath over them and copies every value into the controls with
 * UpdateFrom. OK copies the controls back into the shared cSettings object with SetIn, checks it
 * with ValidationIssues, asks before renaming or overwriting, and saves it as Name plus
 * ConnectionForm.DefaultExtension. The SSH test and key generation buttons instead build a
 * separate settings object from the defaults plus the current form values, so cSettings is not
 * touched. Any input control that asks for help shows text looked up by its control Name in a
 * timed tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Diagnostics;
using NXLoginCore;

namespace NXLoginW
{
	public class ConnectionSettings : Form
	{
		/// <summary>
		/// Folder that holds the connection files; the constructor and okBtn_Click combine it with
		/// a file name to get a full path.
		/// </summary>
		private string settingsPath;
		/// <summary>
		/// File name of the connection being edited, including its extension, or null for a new
		/// connection; okBtn_Click uses null to mean "no original file" and otherwise strips the
		/// extension by length to compare with the entered name.
		/// </summary>
		private string originalFilename;
		/// <summary>
		/// The settings object this dialog edits and returns through CSettings; SetIn writes into
		/// it each time OK is pressed, even when a later check stops the save.
		/// </summary>
		private ClientConnectionSettings cSettings;
		/// <summary>
		/// Name of the optional site-wide defaults file, looked up in the program directory by
		/// GetDefaultConnectionSettings.
		/// </summary>
		private const string siteDefaultConnectionSettingsFile = "default.nxlogin";

		/// <summary>
		/// Owns the non-control components (toolTip1) so Dispose can release them together.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox connectionName;
		private System.Windows.Forms.Label ConnectionNameLabel;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.TextBox remoteHost;
		private System.Windows.Forms.Label hostNameLabel;
		private System.Windows.Forms.TextBox localX11DisplayNum;
		private System.Windows.Forms.TextBox nxDisplayNum;
		private System.Windows.Forms.Label localDisplayNoLabel;
		private System.Windows.Forms.Label nxDpyLabel;
		private System.Windows.Forms.RadioButton useBuiltinX;
		private System.Windows.Forms.RadioButton useCustomXRb;
		private System.Windows.Forms.TextBox localXServerToStart;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox builtinXCommonArgs;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox builtinXAdditionalFontpath;
		private System.Windows.Forms.CheckBox builtinXFullscreen;
		private System.Windows.Forms.CheckBox builtinXMultiwindow;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox remoteNxAgentCmd;
		private System.Windows.Forms.CheckBox remotePassword;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox disownSessionAfterSeconds;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox rootless;
		private System.Windows.Forms.CheckBox enableTraditionalSSHXForwarding;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox localXAuthority;
		private System.Windows.Forms.TextBox remoteNXAuthority;
		private System.Windows.Forms.CheckBox xAuthEnabled;
		private System.Windows.Forms.CheckBox noLocalXServerTerminate;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox nxGeometry;
		private System.Windows.Forms.TextBox remoteXauthCmd;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox nxLinkArgs;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox remoteXSessionCmd;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.CheckBox useLocalX11HostDisplayNotation;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox localCygwinPrefix;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.CheckBox builtinXNoDefaultFontpath;
		private System.Windows.Forms.Button sshKeygen;
		private System.Windows.Forms.Button testSSHConnection;
		/// <summary>
		/// Shared by the hover hints on the two SSH buttons and by the help text shown from
		/// ConnectionSettings_HelpRequested.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Releases the component container only on an explicit Dispose (disposing true); the base
		/// Form then disposes the child controls.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Creates every control, places it at fixed pixel positions, groups related options in six
		/// group boxes and wires the event handlers. The Name strings assigned here are not only
		/// designer labels: ConnectionSettings_HelpRequested uses them as keys for help lookup, so
		/// renaming a control changes which help text it shows.
		/// </summary>
		private void InitializeComponent ()
		{
			// The container must exist before toolTip1 is created below, because the tooltip
			// registers itself with it.
			this.components = new System.ComponentModel.Container ();
			// Resource reader for this form type, used only to load the window icon near the end.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof(ConnectionSettings));
			this.connectionName = new System.Windows.Forms.TextBox ();
			this.ConnectionNameLabel = new System.Windows.Forms.Label ();
			this.okBtn = new System.Windows.Forms.Button ();
			this.cancelBtn = new System.Windows.Forms.Button ();
			this.remoteHost = new System.Windows.Forms.TextBox ();
			this.hostNameLabel = new System.Windows.Forms.Label ();
			this.localX11DisplayNum = new System.Windows.Forms.TextBox ();
			this.nxDisplayNum = new System.Windows.Forms.TextBox ();
			this.localDisplayNoLabel = new System.Windows.Forms.Label ();
			this.nxDpyLabel = new System.Windows.Forms.Label ();
			this.useBuiltinX = new System.Windows.Forms.RadioButton ();
			this.useCustomXRb = new System.Windows.Forms.RadioButton ();
			this.localXServerToStart = new System.Windows.Forms.TextBox ();
			this.label1 = new System.Windows.Forms.Label ();
			this.builtinXCommonArgs = new System.Windows.Forms.TextBox ();
			this.label2 = new System.Windows.Forms.Label ();
			this.label3 = new System.Windows.Forms.Label ();
			this.builtinXAdditionalFontpath = new System.Windows.Forms.TextBox ();
			this.builtinXFullscreen = new System.Windows.Forms.CheckBox ();
			this.builtinXMultiwindow = new System.Windows.Forms.CheckBox ();
			this.label4 = new System.Windows.Forms.Label ();
			this.remoteNxAgentCmd = new System.Windows.Forms.TextBox ();
			this.remotePassword = new System.Windows.Forms.CheckBox ();
			this.label5 = new System.Windows.Forms.Label ();
			this.disownSessionAfterSeconds = new System.Windows.Forms.TextBox ();
			this.label6 = new System.Windows.Forms.Label ();
			this.rootless = new System.Windows.Forms.CheckBox ();
			this.enableTraditionalSSHXForwarding = new System.Windows.Forms.CheckBox ();
			this.groupBox1 = new System.Windows.Forms.GroupBox ();
			this.sshKeygen = new System.Windows.Forms.Button ();
			this.testSSHConnection = new System.Windows.Forms.Button ();
			this.groupBox2 = new System.Windows.Forms.GroupBox ();
			this.label8 = new System.Windows.Forms.Label ();
			this.label7 = new System.Windows.Forms.Label ();
			this.localXAuthority = new System.Windows.Forms.TextBox ();
			this.remoteNXAuthority = new System.Windows.Forms.TextBox ();
			this.xAuthEnabled = new System.Windows.Forms.CheckBox ();
			this.noLocalXServerTerminate = new System.Windows.Forms.CheckBox ();
			this.label9 = new System.Windows.Forms.Label ();
			this.nxGeometry = new System.Windows.Forms.TextBox ();
			this.remoteXauthCmd = new System.Windows.Forms.TextBox ();
			this.label11 = new System.Windows.Forms.Label ();
			this.nxLinkArgs = new System.Windows.Forms.TextBox ();
			this.label12 = new System.Windows.Forms.Label ();
			this.remoteXSessionCmd = new System.Windows.Forms.TextBox ();
			this.label13 = new System.Windows.Forms.Label ();
			this.useLocalX11HostDisplayNotation = new System.Windows.Forms.CheckBox ();
			this.label14 = new System.Windows.Forms.Label ();
			this.localCygwinPrefix = new System.Windows.Forms.TextBox ();
			this.groupBox3 = new System.Windows.Forms.GroupBox ();
			this.groupBox4 = new System.Windows.Forms.GroupBox ();
			this.builtinXNoDefaultFontpath = new System.Windows.Forms.CheckBox ();
			this.groupBox5 = new System.Windows.Forms.GroupBox ();
			this.groupBox6 = new System.Windows.Forms.GroupBox ();
			// Passing components ties the tooltip's lifetime to the container released in Dispose.
			this.toolTip1 = new System.Windows.Forms.ToolTip (this.components);
			// Layout is suspended on every group box and the form while children are added, so
			// positions are computed once when ResumeLayout and PerformLayout run at the end.
			this.groupBox1.SuspendLayout ();
			this.groupBox2.SuspendLayout ();
			this.groupBox3.SuspendLayout ();
			this.groupBox4.SuspendLayout ();
			this.groupBox5.SuspendLayout ();
			this.groupBox6.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// connectionName
			// 
			this.connectionName.Location = new System.Drawing.Point (110, 15);
			// This Name is remapped to "Name" in ConnectionSettings_HelpRequested; the other input
			// controls use their Name directly as the lookup key.
			this.connectionName.Name = "connectionName";
			this.connectionName.Size = new System.Drawing.Size (179, 20);
			this.connectionName.TabIndex = 0;
			// Every editable field subscribes to the same help handler, which reads the sender's
			// Name to decide what to show.
			this.connectionName.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// ConnectionNameLabel
			// 
			this.ConnectionNameLabel.AutoSize = true;
			this.ConnectionNameLabel.Location = new System.Drawing.Point (12, 18);
			this.ConnectionNameLabel.Name = "ConnectionNameLabel";
			this.ConnectionNameLabel.Size = new System.Drawing.Size (92, 13);
			this.ConnectionNameLabel.TabIndex = 1;
			this.ConnectionNameLabel.Text = "Connection Name";
			// 
			// okBtn
			// 
			this.okBtn.Location = new System.Drawing.Point (510, 439);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size (75, 23);
			this.okBtn.TabIndex = 2;
			this.okBtn.Text = "OK";
			this.okBtn.UseVisualStyleBackColor = true;
			// okBtn has no DialogResult set, so clicking it keeps the dialog open unless
			// okBtn_Click succeeds and sets DialogResult itself.
			this.okBtn.Click += new System.EventHandler (this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point (429, 439);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size (75, 23);
			this.cancelBtn.TabIndex = 3;
			this.cancelBtn.Text = "Cancel";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new System.EventHandler (this.cancelBtn_Click);
			// 
			// remoteHost
			// 
			this.remoteHost.Location = new System.Drawing.Point (110, 41);
			this.remoteHost.Name = "remoteHost";
			this.remoteHost.Size = new System.Drawing.Size (179, 20);
			this.remoteHost.TabIndex = 1;
			this.remoteHost.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// hostNameLabel
			// 
			this.hostNameLabel.AutoSize = true;
			this.hostNameLabel.Location = new System.Drawing.Point (12, 44);
			this.hostNameLabel.Name = "hostNameLabel";
			this.hostNameLabel.Size = new System.Drawing.Size (69, 13);
			this.hostNameLabel.TabIndex = 6;
			this.hostNameLabel.Text = "Remote Host";
			// 
			// localX11DisplayNum
			// 
			this.localX11DisplayNum.Location = new System.Drawing.Point (110, 67);
			this.localX11DisplayNum.Name = "localX11DisplayNum";
			this.localX11DisplayNum.Size = new System.Drawing.Size (43, 20);
			this.localX11DisplayNum.TabIndex = 2;
			this.localX11DisplayNum.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// nxDisplayNum
			// 
			this.nxDisplayNum.Location = new System.Drawing.Point (246, 67);
			this.nxDisplayNum.Name = "nxDisplayNum";
			this.nxDisplayNum.Size = new System.Drawing.Size (43, 20);
			this.nxDisplayNum.TabIndex = 3;
			this.nxDisplayNum.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// localDisplayNoLabel
			// 
			this.localDisplayNoLabel.AutoSize = true;
			this.localDisplayNoLabel.Location = new System.Drawing.Point (12, 70);
			this.localDisplayNoLabel.Name = "localDisplayNoLabel";
			this.localDisplayNoLabel.Size = new System.Drawing.Size (80, 13);
			this.localDisplayNoLabel.TabIndex = 9;
			this.localDisplayNoLabel.Text = "Local Display #";
			// 
			// nxDpyLabel
			// 
			this.nxDpyLabel.AutoSize = true;
			this.nxDpyLabel.Location = new System.Drawing.Point (171, 70);
			this.nxDpyLabel.Name = "nxDpyLabel";
			this.nxDpyLabel.Size = new System.Drawing.Size (69, 13);
			this.nxDpyLabel.TabIndex = 10;
			this.nxDpyLabel.Text = "NX Display #";
			// 
			// useBuiltinX
			// 
			this.useBuiltinX.AutoSize = true;
			// Built-in X is preselected only as the initial state; UpdateFrom selects one of the
			// two radio buttons from the loaded settings anyway.
			this.useBuiltinX.Checked = true;
			this.useBuiltinX.Location = new System.Drawing.Point (9, 20);
			this.useBuiltinX.Name = "useBuiltinX";
			this.useBuiltinX.Size = new System.Drawing.Size (183, 17);
			this.useBuiltinX.TabIndex = 6;
			this.useBuiltinX.TabStop = true;
			this.useBuiltinX.Text = "Start Default X Server (XWin.exe)";
			this.useBuiltinX.UseVisualStyleBackColor = true;
			this.useBuiltinX.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// useCustomXRb
			// 
			this.useCustomXRb.AutoSize = true;
			// Both radio buttons sit in groupBox4, so selecting one clears the other; SetIn reads
			// only useBuiltinX.Checked and treats unchecked as choosing this option.
			this.useCustomXRb.Location = new System.Drawing.Point (9, 160);
			this.useCustomXRb.Name = "useCustomXRb";
			this.useCustomXRb.Size = new System.Drawing.Size (218, 17);
			this.useCustomXRb.TabIndex = 11;
			this.useCustomXRb.Text = "Use Other X Server (specify to start one):";
			this.useCustomXRb.UseVisualStyleBackColor = true;
			this.useCustomXRb.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// localXServerToStart
			// 
			this.localXServerToStart.Location = new System.Drawing.Point (130, 183);
			this.localXServerToStart.Name = "localXServerToStart";
			this.localXServerToStart.Size = new System.Drawing.Size (137, 20);
			this.localXServerToStart.TabIndex = 12;
			this.localXServerToStart.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (26, 186);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (96, 13);
			this.label1.TabIndex = 14;
			this.label1.Text = "Full Command Line";
			// 
			// builtinXCommonArgs
			// 
			this.builtinXCommonArgs.Location = new System.Drawing.Point (130, 85);
			this.builtinXCommonArgs.Name = "builtinXCommonArgs";
			this.builtinXCommonArgs.Size = new System.Drawing.Size (137, 20);
			this.builtinXCommonArgs.TabIndex = 9;
			this.builtinXCommonArgs.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point (26, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (101, 13);
			this.label2.TabIndex = 16;
			this.label2.Text = "Common Arguments";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point (26, 114);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size (98, 13);
			this.label3.TabIndex = 17;
			this.label3.Text = "Additional Fontpath";
			// 
			// builtinXAdditionalFontpath
			// 
			this.builtinXAdditionalFontpath.Location = new System.Drawing.Point (130, 111);
			this.builtinXAdditionalFontpath.Name = "builtinXAdditionalFontpath";
			this.builtinXAdditionalFontpath.Size = new System.Drawing.Size (137, 20);
			this.builtinXAdditionalFontpath.TabIndex = 10;
			this.builtinXAdditionalFontpath.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// builtinXFullscreen
			// 
			this.builtinXFullscreen.AutoSize = true;
			this.builtinXFullscreen.Location = new System.Drawing.Point (29, 44);
			this.builtinXFullscreen.Name = "builtinXFullscreen";
			this.builtinXFullscreen.Size = new System.Drawing.Size (74, 17);
			this.builtinXFullscreen.TabIndex = 7;
			this.builtinXFullscreen.Text = "Fullscreen";
			this.builtinXFullscreen.UseVisualStyleBackColor = true;
			this.builtinXFullscreen.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// builtinXMultiwindow
			// 
			this.builtinXMultiwindow.AutoSize = true;
			this.builtinXMultiwindow.Location = new System.Drawing.Point (29, 63);
			this.builtinXMultiwindow.Name = "builtinXMultiwindow";
			this.builtinXMultiwindow.Size = new System.Drawing.Size (143, 17);
			this.builtinXMultiwindow.TabIndex = 8;
			this.builtinXMultiwindow.Text = "Multiwindow (builtin WM)";
			this.builtinXMultiwindow.UseVisualStyleBackColor = true;
			this.builtinXMultiwindow.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point (7, 23);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size (77, 13);
			this.label4.TabIndex = 21;
			this.label4.Text = "Command Line";
			// 
			// remoteNxAgentCmd
			// 
			this.remoteNxAgentCmd.Location = new System.Drawing.Point (104, 20);
			this.remoteNxAgentCmd.Name = "remoteNxAgentCmd";
			this.remoteNxAgentCmd.Size = new System.Drawing.Size (163, 20);
			this.remoteNxAgentCmd.TabIndex = 16;
			this.remoteNxAgentCmd.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// remotePassword
			// 
			this.remotePassword.AutoSize = true;
			this.remotePassword.Location = new System.Drawing.Point (9, 19);
			this.remotePassword.Name = "remotePassword";
			this.remotePassword.Size = new System.Drawing.Size (110, 17);
			this.remotePassword.TabIndex = 4;
			this.remotePassword.Text = "Provide password";
			this.remotePassword.UseVisualStyleBackColor = true;
			this.remotePassword.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point (7, 122);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size (82, 13);
			this.label5.TabIndex = 24;
			this.label5.Text = "Startup Timeout";
			// 
			// disownSessionAfterSeconds
			// 
			this.disownSessionAfterSeconds.Location = new System.Drawing.Point (104, 119);
			this.disownSessionAfterSeconds.Name = "disownSessionAfterSeconds";
			this.disownSessionAfterSeconds.Size = new System.Drawing.Size (104, 20);
			this.disownSessionAfterSeconds.TabIndex = 19;
			this.disownSessionAfterSeconds.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point (214, 122);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size (53, 13);
			this.label6.TabIndex = 26;
			this.label6.Text = "second(s)";
			// 
			// rootless
			// 
			this.rootless.AutoSize = true;
			this.rootless.Location = new System.Drawing.Point (104, 46);
			this.rootless.Name = "rootless";
			this.rootless.Size = new System.Drawing.Size (127, 17);
			this.rootless.TabIndex = 17;
			this.rootless.Text = "Start in rootless mode";
			this.rootless.UseVisualStyleBackColor = true;
			this.rootless.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// enableTraditionalSSHXForwarding
			// 
			this.enableTraditionalSSHXForwarding.AutoSize = true;
			this.enableTraditionalSSHXForwarding.Location = new System.Drawing.Point (9, 38);
			this.enableTraditionalSSHXForwarding.Name = "enableTraditionalSSHXForwarding";
			this.enableTraditionalSSHXForwarding.Size = new System.Drawing.Size (215, 17);
			this.enableTraditionalSSHXForwarding.TabIndex = 5;
			this.enableTraditionalSSHXForwarding.Text = "Leave standard X11 forwarding enabled";
			this.enableTraditionalSSHXForwarding.UseVisualStyleBackColor = true;
			this.enableTraditionalSSHXForwarding.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add (this.sshKeygen);
			this.groupBox1.Controls.Add (this.testSSHConnection);
			this.groupBox1.Controls.Add (this.remotePassword);
			this.groupBox1.Controls.Add (this.enableTraditionalSSHXForwarding);
			this.groupBox1.Location = new System.Drawing.Point (15, 105);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size (276, 95);
			this.groupBox1.TabIndex = 29;
			// Group boxes are containers only, so they are left out of the Tab order.
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "SSH Connection";
			// 
			// sshKeygen
			// 
			this.sshKeygen.Location = new System.Drawing.Point (57, 61);
			this.sshKeygen.Name = "sshKeygen";
			this.sshKeygen.Size = new System.Drawing.Size (100, 23);
			this.sshKeygen.TabIndex = 7;
			this.sshKeygen.Text = "Run ssh-keygen";
			// The tooltip text describes the action; the work itself is done by UserSetupHelper in
			// sshKeygen_Click.
			this.toolTip1.SetToolTip (this.sshKeygen, "Runs the builtin ssh-keygen tool to create an RSA key pair");
			this.sshKeygen.UseVisualStyleBackColor = true;
			this.sshKeygen.Click += new System.EventHandler (this.sshKeygen_Click);
			// 
			// testSSHConnection
			// 
			this.testSSHConnection.Location = new System.Drawing.Point (164, 61);
			this.testSSHConnection.Name = "testSSHConnection";
			this.testSSHConnection.Size = new System.Drawing.Size (100, 23);
			this.testSSHConnection.TabIndex = 6;
			this.testSSHConnection.Text = "Test SSH Login";
			// Clicking runs testSSHConnection_Click, which tests with the values currently in the
			// form rather than the saved file.
			this.toolTip1.SetToolTip (this.testSSHConnection, "Opens a shell window and connects to the remote host interactively");
			this.testSSHConnection.UseVisualStyleBackColor = true;
			this.testSSHConnection.Click += new System.EventHandler (this.testSSHConnection_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add (this.label8);
			this.groupBox2.Controls.Add (this.label7);
			this.groupBox2.Controls.Add (this.localXAuthority);
			this.groupBox2.Controls.Add (this.remoteNXAuthority);
			this.groupBox2.Controls.Add (this.xAuthEnabled);
			this.groupBox2.Location = new System.Drawing.Point (309, 169);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size (276, 100);
			this.groupBox2.TabIndex = 30;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "X Authentication";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point (6, 72);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size (99, 13);
			this.label8.TabIndex = 4;
			this.label8.Text = "Local Xauthority file";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point (6, 46);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size (110, 13);
			this.label7.TabIndex = 3;
			this.label7.Text = "Remote Xauthority file";
			// 
			// localXAuthority
			// 
			this.localXAuthority.Location = new System.Drawing.Point (122, 69);
			this.localXAuthority.Name = "localXAuthority";
			this.localXAuthority.Size = new System.Drawing.Size (145, 20);
			this.localXAuthority.TabIndex = 22;
			this.localXAuthority.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// remoteNXAuthority
			// 
			this.remoteNXAuthority.Location = new System.Drawing.Point (122, 43);
			this.remoteNXAuthority.Name = "remoteNXAuthority";
			this.remoteNXAuthority.Size = new System.Drawing.Size (145, 20);
			this.remoteNXAuthority.TabIndex = 21;
			this.remoteNXAuthority.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// xAuthEnabled
			// 
			this.xAuthEnabled.AutoSize = true;
			this.xAuthEnabled.Location = new System.Drawing.Point (9, 21);
			this.xAuthEnabled.Name = "xAuthEnabled";
			this.xAuthEnabled.Size = new System.Drawing.Size (130, 17);
			this.xAuthEnabled.TabIndex = 20;
			this.xAuthEnabled.Text = "Enable Authentication";
			this.xAuthEnabled.UseVisualStyleBackColor = true;
			this.xAuthEnabled.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// noLocalXServerTerminate
			// 
			this.noLocalXServerTerminate.AutoSize = true;
			// Stored in NoLocalXServerTerminate; like the other fields it is only copied to and
			// from the settings object, never interpreted by this dialog.
			this.noLocalXServerTerminate.Location = new System.Drawing.Point (9, 211);
			this.noLocalXServerTerminate.Name = "noLocalXServerTerminate";
			this.noLocalXServerTerminate.Size = new System.Drawing.Size (168, 17);
			this.noLocalXServerTerminate.TabIndex = 13;
			this.noLocalXServerTerminate.Text = "Always leave X server running";
			this.noLocalXServerTerminate.UseVisualStyleBackColor = true;
			this.noLocalXServerTerminate.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point (8, 70);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size (95, 13);
			this.label9.TabIndex = 32;
			this.label9.Text = "Desktop Geometry";
			// 
			// nxGeometry
			// 
			this.nxGeometry.Location = new System.Drawing.Point (104, 67);
			this.nxGeometry.Name = "nxGeometry";
			this.nxGeometry.Size = new System.Drawing.Size (163, 20);
			this.nxGeometry.TabIndex = 18;
			this.nxGeometry.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// remoteXauthCmd
			// 
			this.remoteXauthCmd.Location = new System.Drawing.Point (122, 18);
			this.remoteXauthCmd.Name = "remoteXauthCmd";
			this.remoteXauthCmd.Size = new System.Drawing.Size (145, 20);
			this.remoteXauthCmd.TabIndex = 24;
			this.remoteXauthCmd.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point (6, 21);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size (65, 13);
			this.label11.TabIndex = 36;
			this.label11.Text = "xauth Binary";
			// 
			// nxLinkArgs
			// 
			this.nxLinkArgs.Location = new System.Drawing.Point (104, 93);
			this.nxLinkArgs.Name = "nxLinkArgs";
			this.nxLinkArgs.Size = new System.Drawing.Size (163, 20);
			this.nxLinkArgs.TabIndex = 18;
			this.nxLinkArgs.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point (8, 96);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size (84, 13);
			this.label12.TabIndex = 38;
			this.label12.Text = "NX Link Options";
			// 
			// remoteXSessionCmd
			// 
			this.remoteXSessionCmd.Location = new System.Drawing.Point (122, 44);
			this.remoteXSessionCmd.Name = "remoteXSessionCmd";
			this.remoteXSessionCmd.Size = new System.Drawing.Size (145, 20);
			this.remoteXSessionCmd.TabIndex = 25;
			this.remoteXSessionCmd.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point (6, 47);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size (84, 13);
			this.label13.TabIndex = 40;
			this.label13.Text = "X Session Script";
			// 
			// useLocalX11HostDisplayNotation
			// 
			this.useLocalX11HostDisplayNotation.AutoSize = true;
			// Checkbox state maps directly to UseLocalX11HostDisplayNotation in both UpdateFrom
			// and SetIn.
			this.useLocalX11HostDisplayNotation.Location = new System.Drawing.Point (9, 230);
			this.useLocalX11HostDisplayNotation.Name = "useLocalX11HostDisplayNotation";
			this.useLocalX11HostDisplayNotation.Size = new System.Drawing.Size (152, 17);
			this.useLocalX11HostDisplayNotation.TabIndex = 14;
			this.useLocalX11HostDisplayNotation.Text = "Use TCP (host:display) link";
			this.useLocalX11HostDisplayNotation.UseVisualStyleBackColor = true;
			this.useLocalX11HostDisplayNotation.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point (6, 22);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size (108, 13);
			this.label14.TabIndex = 43;
			this.label14.Text = "Custom Cygwin Prefix";
			// 
			// localCygwinPrefix
			// 
			this.localCygwinPrefix.Location = new System.Drawing.Point (122, 19);
			this.localCygwinPrefix.Name = "localCygwinPrefix";
			this.localCygwinPrefix.Size = new System.Drawing.Size (145, 20);
			this.localCygwinPrefix.TabIndex = 15;
			this.localCygwinPrefix.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add (this.nxGeometry);
			this.groupBox3.Controls.Add (this.label9);
			this.groupBox3.Controls.Add (this.remoteNxAgentCmd);
			this.groupBox3.Controls.Add (this.label4);
			this.groupBox3.Controls.Add (this.rootless);
			this.groupBox3.Controls.Add (this.label12);
			this.groupBox3.Controls.Add (this.label5);
			this.groupBox3.Controls.Add (this.nxLinkArgs);
			this.groupBox3.Controls.Add (this.disownSessionAfterSeconds);
			this.groupBox3.Controls.Add (this.label6);
			// The right-hand column of group boxes starts at x 309, beside the left-hand column at
			// x 15, on a 600 pixel wide client area.
			this.groupBox3.Location = new System.Drawing.Point (309, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size (276, 151);
			this.groupBox3.TabIndex = 45;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Remote nxagent Invocation";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add (this.builtinXNoDefaultFontpath);
			this.groupBox4.Controls.Add (this.builtinXFullscreen);
			this.groupBox4.Controls.Add (this.useBuiltinX);
			this.groupBox4.Controls.Add (this.useCustomXRb);
			this.groupBox4.Controls.Add (this.useLocalX11HostDisplayNotation);
			this.groupBox4.Controls.Add (this.noLocalXServerTerminate);
			this.groupBox4.Controls.Add (this.localXServerToStart);
			this.groupBox4.Controls.Add (this.label1);
			this.groupBox4.Controls.Add (this.builtinXCommonArgs);
			this.groupBox4.Controls.Add (this.label2);
			this.groupBox4.Controls.Add (this.label3);
			this.groupBox4.Controls.Add (this.builtinXAdditionalFontpath);
			this.groupBox4.Controls.Add (this.builtinXMultiwindow);
			this.groupBox4.Location = new System.Drawing.Point (15, 206);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size (276, 256);
			this.groupBox4.TabIndex = 46;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Local X Server";
			// 
			// builtinXNoDefaultFontpath
			// 
			this.builtinXNoDefaultFontpath.AutoSize = true;
			this.builtinXNoDefaultFontpath.Location = new System.Drawing.Point (29, 135);
			this.builtinXNoDefaultFontpath.Name = "builtinXNoDefaultFontpath";
			this.builtinXNoDefaultFontpath.Size = new System.Drawing.Size (148, 17);
			this.builtinXNoDefaultFontpath.TabIndex = 18;
			this.builtinXNoDefaultFontpath.Text = "Don't use default fontpath";
			this.builtinXNoDefaultFontpath.UseVisualStyleBackColor = true;
			this.builtinXNoDefaultFontpath.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.ConnectionSettings_HelpRequested);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add (this.label11);
			this.groupBox5.Controls.Add (this.remoteXauthCmd);
			this.groupBox5.Controls.Add (this.remoteXSessionCmd);
			this.groupBox5.Controls.Add (this.label13);
			this.groupBox5.Location = new System.Drawing.Point (309, 275);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size (276, 74);
			this.groupBox5.TabIndex = 47;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Remote Path Settings";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add (this.label14);
			this.groupBox6.Controls.Add (this.localCygwinPrefix);
			this.groupBox6.Location = new System.Drawing.Point (309, 355);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size (276, 50);
			this.groupBox6.TabIndex = 48;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Local Path Settings";
			// 
			// ConnectionSettings
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size (600, 476);
			this.Controls.Add (this.groupBox6);
			this.Controls.Add (this.groupBox5);
			this.Controls.Add (this.groupBox4);
			this.Controls.Add (this.groupBox3);
			this.Controls.Add (this.groupBox2);
			this.Controls.Add (this.groupBox1);
			this.Controls.Add (this.nxDpyLabel);
			this.Controls.Add (this.localDisplayNoLabel);
			this.Controls.Add (this.nxDisplayNum);
			this.Controls.Add (this.localX11DisplayNum);
			this.Controls.Add (this.hostNameLabel);
			this.Controls.Add (this.remoteHost);
			this.Controls.Add (this.cancelBtn);
			this.Controls.Add (this.okBtn);
			this.Controls.Add (this.ConnectionNameLabel);
			this.Controls.Add (this.connectionName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			// WinForms shows the title-bar help button only when both MaximizeBox and MinimizeBox
			// are false, as set below; using it on a control, or pressing F1, raises
			// HelpRequested.
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectionSettings";
			this.ShowInTaskbar = false;
			this.Text = "Define Connection";
			// The Load handler only moves focus to the connection name field once the form is
			// shown.
			this.Load += new System.EventHandler (this.ConnectionSettings_Load);
			// Each container is resumed without an immediate layout and then laid out once, in
			// child-to-parent order ending with the form.
			this.groupBox1.ResumeLayout (false);
			this.groupBox1.PerformLayout ();
			this.groupBox2.ResumeLayout (false);
			this.groupBox2.PerformLayout ();
			this.groupBox3.ResumeLayout (false);
			this.groupBox3.PerformLayout ();
			this.groupBox4.ResumeLayout (false);
			this.groupBox4.PerformLayout ();
			this.groupBox5.ResumeLayout (false);
			this.groupBox5.PerformLayout ();
			this.groupBox6.ResumeLayout (false);
			this.groupBox6.PerformLayout ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		/// <summary>
		/// InitializeComponent must run first because UpdateFrom writes into the controls it
		/// creates. The named file is loaded into an object already filled by
		/// GetDefaultConnectionSettings; unlike the defaults file, a failure to load it is not
		/// caught here and propagates out of the constructor.
		/// </summary>
		public ConnectionSettings (string settingsPath, string filename)
		{
			InitializeComponent ();
			this.settingsPath = settingsPath;
			originalFilename = filename;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			cSettings = GetDefaultConnectionSettings ();
			// A null filename means a new connection, which starts from the defaults alone.
			if (filename != null) {
				cSettings.Load (Path.Combine (this.settingsPath, filename));
			}
			UpdateFrom (cSettings);
		}
		
		
		/// <summary>
		/// The object edited by this dialog; callers should read it after the dialog closes with
		/// DialogResult.OK, since a pressed OK that failed validation has already written form
		/// values into it.
		/// </summary>
		public ClientConnectionSettings CSettings {
			get {
				return cSettings;
			}
		}
		
		/// <summary>
		/// Returns a new settings object, filled from the site defaults file in the program
		/// directory when that file exists. Any exception while locating or loading it is only
		/// traced and the same object is returned as it stands, so this method does not throw for a
		/// missing or unreadable defaults file.
		/// </summary>
		public static ClientConnectionSettings GetDefaultConnectionSettings () {
			ClientConnectionSettings settings = new ClientConnectionSettings ();
			try {
				var defaultSettingsFile = Path.Combine (PathUtil.ProgramDirectory (),
				                                        siteDefaultConnectionSettingsFile);
				if (File.Exists (defaultSettingsFile)) {
					settings.Load (defaultSettingsFile);
					Trace.TraceInformation ("Site defaults loaded from " + defaultSettingsFile);
				} else {
					Trace.TraceInformation (
						"No site defaults exist, using hard-coded connection settings defaults");
				}
			} catch (Exception e) {
				Trace.TraceInformation (
					"Error retrieving site defaults file, using hard-coded connection settings defaults: " +
					e);
			}
			return settings;
		}
		
		/// <summary>
		/// Copies each settings property into its control; it is the inverse of SetIn and must list
		/// the same properties for a round trip to keep every value.
		/// </summary>
		protected void UpdateFrom (ClientConnectionSettings settings) {
			Trace.TraceInformation ("Setting form data from settings object");
			this.connectionName.Text = settings.Name;
			this.remoteHost.Text = settings.RemoteHost;
			this.nxDisplayNum.Text = settings.NxDisplayNum.ToString ();
			// A negative local display number means "not set" and shows an empty box; for example
			// -1 shows blank while 0 shows "0". SetIn turns an empty box back into -1.
			this.localX11DisplayNum.Text = settings.LocalX11DisplayNum >= 0
				? settings.LocalX11DisplayNum.ToString () : null;
			// Select checks the chosen radio button and clears its partner in the same group box.
			if (settings.UseBuiltinX) {
				this.useBuiltinX.Select ();
			} else {
				this.useCustomXRb.Select ();
			}
			this.builtinXNoDefaultFontpath.Checked = settings.BuiltinXNoDefaultFontpath;
			this.localXServerToStart.Text = settings.LocalXServerToStart;
			this.xAuthEnabled.Checked = settings.XAuthEnabled;
			this.localCygwinPrefix.Text = settings.LocalCygwinPrefix;
			this.useLocalX11HostDisplayNotation.Checked = settings.UseLocalX11HostDisplayNotation;
			this.noLocalXServerTerminate.Checked = settings.NoLocalXServerTerminate;
			this.localXAuthority.Text = settings.LocalXAuthority;
			this.remoteNxAgentCmd.Text = settings.RemoteNxAgentCmd;
			this.nxGeometry.Text = settings.NxGeometry;
			this.nxLinkArgs.Text = settings.NxLinkArgs;
			this.remotePassword.Checked = settings.RemotePassword;
			this.remoteXauthCmd.Text = settings.RemoteXauthCmd;
			this.remoteNXAuthority.Text = settings.RemoteNXAuthority;
			this.remoteXSessionCmd.Text = settings.RemoteXSessionCmd;
			this.rootless.Checked = settings.Rootless;
			// Numeric values are shown with ToString and parsed back with int.Parse in SetIn.
			this.disownSessionAfterSeconds.Text = settings.DisownSessionAfterSeconds.ToString ();
			this.enableTraditionalSSHXForwarding.Checked = settings.EnableTraditionalSSHXForwarding;
			this.builtinXAdditionalFontpath.Text = settings.BuiltinXAdditionalFontpath;
			this.builtinXCommonArgs.Text = settings.BuiltinXCommonArgs;
			this.builtinXFullscreen.Checked = settings.BuiltinXFullscreen;
			this.builtinXMultiwindow.Checked = settings.BuiltinXMultiwindow;
		}
		
		/// <summary>
		/// Copies every control back into the given settings object. int.Parse throws
		/// FormatException for empty or non-numeric text and OverflowException outside the int
		/// range; callers catch this and report it. Assignments are made in order, so properties
		/// set before the failing one (for example Name and RemoteHost when nxDisplayNum is bad)
		/// are already changed.
		/// </summary>
		protected void SetIn (ClientConnectionSettings settings) {
			Trace.TraceInformation ("Setting form data in settings object");
			settings.Name = this.connectionName.Text;
			settings.RemoteHost = this.remoteHost.Text;
			// Unlike the local display number, the NX display number has no empty-means-unset
			// case, so an empty box throws.
			settings.NxDisplayNum = int.Parse (this.nxDisplayNum.Text);
			settings.LocalX11DisplayNum = (string.IsNullOrEmpty (this.localX11DisplayNum.Text) ? -1 : int.Parse (
			                                                                                               this.
				localX11DisplayNum.Text));
			// Only the built-in radio button is read; the other option is implied when it is
			// unchecked.
			settings.UseBuiltinX = this.useBuiltinX.Checked;
			settings.BuiltinXNoDefaultFontpath = this.builtinXNoDefaultFontpath.Checked;
			settings.LocalXServerToStart = this.localXServerToStart.Text;
			settings.XAuthEnabled = this.xAuthEnabled.Checked;
			settings.LocalCygwinPrefix = this.localCygwinPrefix.Text;
			settings.UseLocalX11HostDisplayNotation = this.useLocalX11HostDisplayNotation.Checked;
			settings.NoLocalXServerTerminate = this.noLocalXServerTerminate.Checked;
			settings.LocalXAuthority = this.localXAuthority.Text;
			settings.RemoteNxAgentCmd = this.remoteNxAgentCmd.Text;
			settings.NxGeometry = this.nxGeometry.Text;
			settings.NxLinkArgs = this.nxLinkArgs.Text;
			settings.RemotePassword = this.remotePassword.Checked;
			settings.RemoteXauthCmd = this.remoteXauthCmd.Text;
			settings.RemoteNXAuthority = this.remoteNXAuthority.Text;
			settings.RemoteXSessionCmd = this.remoteXSessionCmd.Text;
			settings.Rootless = this.rootless.Checked;
			// The startup timeout must also be a whole number; text such as "30s" fails to parse
			// and aborts the copy.
			settings.DisownSessionAfterSeconds = int.Parse (this.disownSessionAfterSeconds.Text);
			settings.EnableTraditionalSSHXForwarding = this.enableTraditionalSSHXForwarding.Checked;
			settings.BuiltinXAdditionalFontpath = this.builtinXAdditionalFontpath.Text;
			settings.BuiltinXCommonArgs = this.builtinXCommonArgs.Text;
			settings.BuiltinXFullscreen = this.builtinXFullscreen.Checked;
			settings.BuiltinXMultiwindow = this.builtinXMultiwindow.Checked;
		}
		
		/// <summary>
		/// Shows the parse error's message in a modal box owned by this form; the caller then
		/// returns so the dialog stays open for correction.
		/// </summary>
		private void ReportValidationError (Exception e0) {
			MessageBox.Show (this,
			                "An illegal value was entered:" + Environment.NewLine + e0.Message, "Validation Error");
		}

		/// <summary>
		/// Copies the form into cSettings, rejects unparsable or invalid values, confirms a rename
		/// and any overwrite, and saves. The dialog is closed with OK only after a successful save;
		/// every earlier return leaves it open.
		/// </summary>
		private void okBtn_Click (object sender, EventArgs e) {

			try {
				SetIn (cSettings);
			} catch (Exception e0) {
				ReportValidationError (e0);
				return;
			}
			
			// ValidationIssues returns null when there is nothing to report; any other value is
			// shown to the user and the save is abandoned.
			var validationIssues = cSettings.ValidationIssues ();
			if (validationIssues != null) {
				MessageBox.Show (this,
				                "The configuration has validation issues:" + Environment.NewLine +
				                    validationIssues, "Validation Error");
				return;
			}

			// Removes the extension by length only, assuming originalFilename ends with
			// DefaultExtension. For example, for "work" plus the extension the base is "work"; an
			// entered name of "home" makes useAltFilename true. The comparison is case-sensitive,
			// so "Work" also counts as a rename.
			bool useAltFilename = originalFilename != null && !originalFilename.Substring (
				0, originalFilename.Length - ConnectionForm.DefaultExtension.Length).Equals (cSettings.Name);

			// A rename saves under the new name and leaves the original file in place, which is
			// why the prompt calls it a copy.
			if (useAltFilename) {
				var dres = MessageBox.Show (this,
				                            "The connection name is different from the file name." + Environment.NewLine +
				                            "Saving the connection will create a copy of the original file. Continue?", "Connection Name Changed", MessageBoxButtons.YesNo);
				if (dres == DialogResult.No)
					return;
			}

			try {
				// The target path always comes from the entered name, so the file name follows the
				// connection name.
				var filename = Path.Combine (settingsPath, cSettings.Name + ConnectionForm.DefaultExtension);
				// The overwrite prompt appears only for new or renamed connections; saving an
				// unchanged name overwrites its own file without asking.
				if (useAltFilename || originalFilename == null) {
					if (File.Exists (filename)) {
						var dres = MessageBox.Show (this,
  						                            "A connection file with this name already exists. Do you want to overwrite it?", "Confirm Overwrite", MessageBoxButtons.YesNo);
						if (dres == DialogResult.No)
							return;
					}
				}

				// Any failure here, including a name that makes an invalid path, is caught below
				// and shown, and the dialog stays open.
				cSettings.Save (filename);

			} catch (Exception ex) {
				MessageBox.Show (this, "There was an error saving the connection:" + Environment.NewLine + ex.Message,
				                 "Error");
				return;
			}
			// Setting DialogResult marks success for the caller of ShowDialog before the form
			// closes.
			this.DialogResult = DialogResult.OK;
			this.Close ();
		}

		/// <summary>
		/// Intentionally empty: closing with Cancel comes from the button's DialogResult set in
		/// InitializeComponent.
		/// </summary>
		private void cancelBtn_Click (object sender, EventArgs e) {
		}

		/// <summary>
		/// Focus goes to the name field once the form is shown.
		/// </summary>
		private void ConnectionSettings_Load (object sender, EventArgs e) {
			this.ActiveControl = this.connectionName;
		}

		/// <summary>
		/// Created on the first help request and reused for later ones.
		/// </summary>
		XmlDocumentation xmldoc;
		
		/// <summary>
		/// The sender's control Name is the lookup key into the settings documentation;
		/// connectionName is mapped to "Name" to match the settings property it edits. The help is
		/// shown for 15000 ms (15 seconds) at the mouse position, converted from screen to the
		/// control's client coordinates because the tooltip positions relative to the control.
		/// </summary>
		private void ConnectionSettings_HelpRequested (object sender, HelpEventArgs hlpevent) {
			if (xmldoc == null)
				xmldoc = new XmlDocumentation ();
			var control = (Control)sender;
			var cname = control.Name;
			if (cname.Equals ("connectionName")) {
				cname = "Name";
			}
			var help = xmldoc.LookupSettingsProperty (cname);
			// Help.ShowPopup does nothing under Mono, so the form's tooltip shows the help text.
			toolTip1.Show (help, control, control.PointToClient (hlpevent.MousePos), 15000);
		}

		/// <summary>
		/// Builds a temporary settings object from the defaults plus the current form values, so an
		/// unsaved edit can be tested without changing cSettings or writing any file. A parse error
		/// is reported and no test is started.
		/// </summary>
		private void testSSHConnection_Click (object sender, EventArgs e) {
			
			var settings = GetDefaultConnectionSettings ();
			try {
				SetIn (settings);
			} catch (Exception e0) {
				ReportValidationError (e0);
				return;
			}
			
			// The helper gets this form as its owner window, the program directory and the
			// temporary settings.
			var userSetupHelper = new UserSetupHelper (this, PathUtil.ProgramDirectory (), settings);
			userSetupHelper.TestSSHConnection ();
			
		}

		/// <summary>
		/// Uses the same temporary settings approach as the SSH test, so key generation sees the
		/// values currently typed into the form; a parse error stops it before UserSetupHelper is
		/// created.
		/// </summary>
		private void sshKeygen_Click (object sender, EventArgs e) {
			var settings = GetDefaultConnectionSettings ();
			try {
				SetIn (settings);
			} catch (Exception e0) {
				ReportValidationError (e0);
				return;
			}
			
			var userSetupHelper = new UserSetupHelper (this, PathUtil.ProgramDirectory (), settings);
			userSetupHelper.RunSSHKeyGen ();
		}
	}
}
