using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using FenbeTro.CLR;

namespace Oblara.CLR
{
    /// <summary>
    /// Offers a newer version of a program, as its row in programs names it.
    /// </summary>
    public class ProgramUpdater
    {
        /// <summary>
        /// When programs holds a newer version, asks; on yes downloads the installer from its URL,
        /// starts it and ends the program. Otherwise, and on any error, it returns.
        /// </summary>
        public static void CheckAndUpdate(string program, double version, Icon icon)
        {
            try
            {
                foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM programs WHERE Name=@Name;", new SQLVar("Name", program)))
                {
                    double newest = double.Parse(row["Version"].StrValue, CultureInfo.InvariantCulture);
                    if (newest <= version)
                    {
                        return;
                    }
                    if (MessageBox.Show("Version " + newest.ToString(CultureInfo.InvariantCulture) + " of " + program + " is out, you have " +
                                        version.ToString(CultureInfo.InvariantCulture) + ".\n\nDownload and install it now?",
                                        program + " Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }

                    Uri url = new Uri(row["URL"].StrValue);
                    string installer = Path.Combine(Path.GetTempPath(), Path.GetFileName(url.AbsolutePath));
                    Downloader downloader = new Downloader();
                    downloader.addDownload(url, installer);
                    DownloadWindow window = new DownloadWindow(downloader);
                    window.Icon = icon;
                    if (window.ShowDialog() == DialogResult.OK)
                    {
                        Process.Start(installer);
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
