/*
 * Starts the application: enables visual styles, gives SQLManager its login, builds the main
 * window, checks for updates unless in dev mode, then runs the window's message loop.
 */
using System;
using System.Windows.Forms;
using Oblara.CLR;

namespace MapManager
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            SQLManager.Instance.setUser("MapManager", "<password>", "sqlhost.example");

            // Set to true to skip the update check.
            bool dev = false;

            MainWindow window = new MainWindow(dev);

            if (!dev)
                ProgramUpdater.CheckAndUpdate("MapManager", 5.3, window.Icon);
            Application.Run(window);
        }
    }
}
