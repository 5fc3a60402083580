using System;
using System.IO;
using System.Windows.Forms;

namespace NXLoginW {
    /// <summary>
    /// Entry point: without arguments the Connections window, with a profile file as the one
    /// argument a direct connection to it.
    /// </summary>
    public static class NXLoginW {
        [STAThread]
        public static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if(args.Length == 1) {
                Application.Run(new DirectConnectionForm(args[0]));
            } else {
                Application.Run(new ConnectionForm());
            }
        }

        /// <summary>
        /// The folder of the connection profiles, created when missing.
        /// </summary>
        public static string GetDataDirectory() {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NXLogin");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
