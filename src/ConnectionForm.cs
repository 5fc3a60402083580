using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using NXLoginCore;


namespace NXLoginW
{
  /// <summary>
  /// This form renders the selection UI for connection profiles. Allows connecting, deleting, 
  /// and editing existing connection definitions, as well as creating new connection definitions.
  /// </summary>
  public partial class ConnectionForm : Form
  {
    /// <summary>
    /// The file extension used for newly created or edited connection profiles
    /// </summary>
    public const string       DefaultExtension = ".nxlogin";

    /// <summary>
    /// The URL to the NXLogin website.
    /// </summary>
    public const string       AboutWebsite = "http://nxlogin.example/proj/nxlogin/about.html";


    #region Initialization


    public ConnectionForm()
    {
      InitializeComponent();
      versionLabel.Text = Application.ProductName + " " + Application.ProductVersion;
      // Set after InitializeComponent but before Load, which is when LoadConnections first reads
      // it.
      dataDirectory = NXLoginW.GetDataDirectory();
    }


    /// <summary>
    /// Callback region for events on the form
    /// </summary>
    #region Form Events

    private void ConnectionForm_Load(object sender, EventArgs e)
    {
      LoadConnections();
      // The combo lists every SessionTypes value; Connect casts SelectedItem straight back to
      // SessionTypes.
      connectionMode.DataSource = Enum.GetValues(typeof(SessionTypes));
      connectionMode.SelectedItem = SessionTypes.Default;
    }

    /// <summary>
    /// Reload available connection profiles from disk
    /// </summary>
    private void LoadConnections()
    {
      // selected item, if any (save it because we're going to reload)
      String selected = (String)connectionsBox.SelectedItem;

      try
      {
        // read directory for *.nxlogin files
        string[] files = Directory.GetFiles(dataDirectory, "*" + DefaultExtension);
        // Sorting keeps the list order stable between reloads; GetFiles does not guarantee any
        // order.
        Array.Sort(files);

        Trace.WriteLine(files.Length + " file(s) retrieved with extension " + DefaultExtension + " from directory: " + dataDirectory);

        // reset list and add new items, clear selection
        connectionsBox.Items.Clear();

        for (int i = 0; i < files.Length; i++)
        {
          string name = Path.GetFileName(files[i]);

          //chop off the extension so it doesn't appear in the list
          String connectionName = name.Substring(0, name.Length - DefaultExtension.Length);

          //add to the list
          connectionsBox.Items.Add(connectionName);

          //if selected, set the selection
          if (connectionName.Equals(selected))
          {
            // The index matches the list position because items are added in the same order as the
            // files array, one per file.
            connectionsBox.SelectedIndex = i;
          }
        }

        //if nothing is selected, select the first item
        if (connectionsBox.SelectedItem == null && connectionsBox.Items.Count > 0)
        {
          // When the previous selection was deleted or renamed, the first profile is selected so
          // Connect and Properties always have a target when the list is not empty.
          connectionsBox.SelectedIndex = 0;
        }
      }
      catch (System.Exception ex)
      {
        // Any failure leaves whatever the list held before Items.Clear, or an empty list if it
        // failed after clearing.
        MessageBox.Show(this, "There was an error loading the list of connections: " + System.Environment.NewLine + ex.Message, "Error");
      }
    }

    private void label1_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Get the full path of the profile file that is currently selected
    /// </summary>
    /// <returns>The file path inside the data directory, or null when nothing is selected</returns>
    private String GetFullSelectedFilename()
    {
      String selected = (String)connectionsBox.SelectedItem;

      if (selected == null)
      {
        return null;
      }
      else
      {
        // The list shows names without the extension, so it is added back here to rebuild the file
        // name. For example "work" becomes dataDirectory\work.nxlogin.
        return Path.Combine(dataDirectory, selected + DefaultExtension);
      }
    }

    /// <summary>
    /// Grab the currently-selected connection profile from the connection list
    /// </summary>
    /// <returns>A new <code>ClientConnectionSettings</code> class for the currently-selected profile</returns>
    public ClientConnectionSettings GetSelectedConnection()
    {
      //get the name
      String filename = GetFullSelectedFilename();


      if (filename == null)
      {
        return null;
      }
      else
      {

        // create the settings file
        ClientConnectionSettings settings = ConnectionSettings.GetDefaultConnectionSettings();
        // Load exceptions are not caught here; connectBtn_Click lets them reach the UI thread's
        // handler.
        settings.Load(filename);

        // and return it
        return settings;
      }
    }

    private void connectionsBox_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    private void newBtn_Click(object sender, EventArgs e)
    {
      Trace.WriteLine("NEW button clicked");
      ConnectionSettings dlg = new ConnectionSettings(dataDirectory, null);
      dlg.ShowDialog();

      //user clicked save, reload connections
      if (dlg.DialogResult == DialogResult.OK)
      {
        LoadConnections();
      }
      else
      {
        Trace.WriteLine("Dialog cancelled");
      }

      // Dispose is needed because ShowDialog does not dispose the form when it closes.
      dlg.Dispose();
    }

    private void propertiesBtn_Click(object sender, EventArgs e)
    {
      EditProperties();
    }

    /// <summary>
    /// Brings up the Properties dialog for the selected connection in the connection list
    /// </summary>
    private void EditProperties()
    {
      String currentConnection = (String)connectionsBox.SelectedItem;
      if (currentConnection == null)
      {
        MessageBox.Show(this, "Please select an entry", "Selection Required");
        return;
      }

      try
      {
        //create the dialog
        ConnectionSettings dlg = new ConnectionSettings(dataDirectory, currentConnection + DefaultExtension);

        //show the properties
        dlg.ShowDialog();

        //user clicked save, reload connections
        if (dlg.DialogResult == DialogResult.OK)
        {
          LoadConnections();
        }
        else
        {
          Trace.WriteLine("Dialog cancelled");
        }

        // Dispose is skipped if ShowDialog or LoadConnections throws, since it sits inside the
        // try.
        dlg.Dispose();
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, "Error");
      }
    }

    private void connectBtn_Click(object sender, EventArgs e)
    {
      ClientConnectionSettings selected = GetSelectedConnection();
      if (selected == null)
      {
        MessageBox.Show(this, "Please select an entry", "Selection Required");
      }
      else
      {
        Connect(selected);
      }
    }


    /// <summary>
    /// Initializes an NXConnection class based on the selected connection and attempts a connection.
    /// </summary>
    private void Connect(ClientConnectionSettings settings)
    {
      //disable the UI
      this.Enabled = false;

      //setup the connection class.
      NXConnection conn = new NXConnection(settings, (SessionTypes)connectionMode.SelectedItem, new SetupFinished(ConnectionEstablished));

      //get the password (and username) from the user
      bool success = conn.AcquirePassword();

      // The form stays disabled from here until RunWorkerCompleted, so a second Connect cannot
      // start while the worker is busy; RunWorkerAsync would throw if it did.
      if (success)
      {
        //we got 'em, now we connect
        connectionWorker.RunWorkerAsync(conn);

        //we're starting now, and when the worker completes, we'll unlock the UI again
      }
      else
      {
        //unlock the UI
        this.Enabled = true;
      }
    }

    /// <summary>
    /// Heavy-lifting method for the background thread. Connects, and when the connection dies, finishes disconnecting
    /// </summary>
    private void connectionWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      //grab the argument
      //class is arg -> ret
      NXConnection conn = (NXConnection)e.Argument;

      //set the return
      e.Result = conn;

      //connect
      conn.Connect();
    }

    private void connectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // DoWork stores the connection in e.Result before calling Connect. If Connect throws,
      // reading e.Result rethrows the worker's exception here instead of returning the connection.
      NXConnection conn = (NXConnection)e.Result;
      ConnectionWorkerFinished(conn);
    }

    /// <summary>
    /// Method called when the connection background thread finishes
    /// </summary>
    /// <param name="conn">The NXConnection for which the thread was running</param>
    private void ConnectionWorkerFinished(NXConnection conn)
    {
      //show ourselves again
      Show();

      //create the dialog for after the connection finishes
      ConnectionClosedForm dlg = new ConnectionClosedForm(conn);

      //show it and wait for a result
      dlg.ShowDialog();

      //check the result
      DialogResult result = dlg.DialogResult;
      dlg.Dispose();

      //if the user wants to try again, we retry the connection
      if (result == DialogResult.Retry)
      {
        // Retry returns before re-enabling the form: Connect keeps it disabled and re-enables it
        // itself if the password prompt is cancelled, or the next worker completion does.
        Connect(conn.Settings);
        return;
      }

      //unlock the UI
      this.Enabled = true;
    }

    /// <summary>
    /// This method is the callback called by NXLoginCore when the connection is all set, which is 
    /// a reasonable time to hide ourselves so the remote desktop takes over our screen.
    /// </summary>
    public void ConnectionEstablished()
    {
      Trace.WriteLine("Connection setup finished.");
      // Runs on the worker thread inside conn.Connect; ReportProgress marshals to the UI thread,
      // where ProgressChanged hides the form. Any value above zero triggers the hide.
      connectionWorker.ReportProgress(10);
    }

    private void deleteBtn_Click(object sender, EventArgs e)
    {
      try
      {
        //get the path
        String deletePath = GetFullSelectedFilename();
        if (deletePath == null)
        {
          MessageBox.Show(this, "Please select an entry", "Selection Required");
          return;
        }

        //confirm delete
        DialogResult result = MessageBox.Show(this, "OK to delete connection " + connectionsBox.SelectedItem + "?", "Confirm Delete", MessageBoxButtons.YesNo);
        if (DialogResult.Yes == result)
        {
          Trace.WriteLine("Deleting file " + deletePath);
          // File.Delete does nothing if the file is already gone, so a stale list entry is just
          // removed by the reload.
          File.Delete(deletePath);
          LoadConnections();
        }
      }
      catch (Exception ex)
      {
        // Shows the full exception text, stack trace included, unlike the other error boxes, which
        // show only the message.
        MessageBox.Show(this, "An error occured deleting the connection:" + Environment.NewLine + ex, "Error");
      }
    }

    private void connectionMode_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    private void groupBox1_Enter(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// The directory in which the nxlogin files reside
    /// </summary>
    private String dataDirectory;

    /// <summary>
    /// Opens the user's web browser to the NXLogin URL
    /// </summary>
    private void aboutLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // Starting a URL hands it to the shell's default browser.
        Process.Start(AboutWebsite);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, "There was an error opening your default browser: " + Environment.NewLine + ex.Message);
      }
    }

    /// <summary>
    /// callback for worker thread - hides GUI when connection is successfully established
    /// </summary>
    private void connectionWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Only a positive percentage hides the form; reporting zero leaves it visible.
      if (e.ProgressPercentage > 0)
      {
        Hide();
      }
    }

    private void openConnFolder_Click(object sender, EventArgs e)
    {
      //open the data directory with explorer
      try
      {
        // Starting a directory path opens it through the shell in the file browser.
        Process.Start(dataDirectory);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, "There was an error opening your data directory: " + Environment.NewLine + ex.Message);
      }
    }

    private void refreshConn_Click(object sender, EventArgs e)
    {
      LoadConnections();
    }

    private void connectionsBox_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      EditProperties();
    }

    #endregion
  }
  #endregion //End initialization/properties
}
