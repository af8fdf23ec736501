/*
 * Lets the user name a game folder and then sync its maps with lists held in the database, fetch
 * sound and radar files, or open Mail. The map update runs checkGameFolder, then compareMaps, then
 * a selector dialog, then deletes the chosen maps and downloads the selected ones. compareMaps
 * reads the local maps folder and the originalmaps and mapmanagermaps tables. Every handler opens
 * its dialogs with ShowDialog, so each action finishes before the window takes input again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FenbeTro.CLR;
using Oblara.CLR;

namespace MapManager
{
    public partial class MainWindow : BorderlessWindow
    {
        public MainWindow(bool dev)
        {
            InitializeComponent();

            if (dev)
            {
                CaptionLabel.Text += " [DEV]";
                Text += " [DEV]";
            }
            // This runs after the [DEV] suffix is added because the auto-sized label grows with
            // its text. For example, a 400 wide window and a 160 wide label give Left = 200 - 80 =
            // 120.
            CaptionLabel.Left = Width / 2 - CaptionLabel.Width / 2;

            AddControlAsMoveHandle(CaptionLabel);
            AddControlAsMoveHandle(GameFolderLabel);
        }

        /// <summary>
        /// Tells in a message when the game folder field is empty or names no folder.
        /// </summary>
        bool checkGameFolder()
        {
            // The length test short-circuits before Directory.Exists. Either failure shows the
            // same message, and callers just return on false.
            if (GameFolderText.Text.Length == 0 || !Directory.Exists(GameFolderText.Text))
            {
                MessageBox.Show("Enter the game folder first.", "Game Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sorts the maps of the folder against the map server's list: offered maps that are not
        /// here are new, local ones whose CRC32 differs are updated, and local ones neither offered
        /// nor original can be removed.
        /// </summary>
        public void compareMaps(string mapsFolder, List<ManagedMap> newMaps, List<ManagedMap> updatedMaps, List<ManagedMap> removeMaps)
        {
            // The three lists are only appended to, never cleared, so the caller passes empty
            // ones. Example: local maps a, b and c; offered a (same CRC32) and d; original b. This
            // yields new d, no updates, and remove c.
            ManagedMaps local = new ManagedMaps();
            local.load(mapsFolder);

            OriginalMaps originals = new OriginalMaps();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM originalmaps;"))
            {
                originals.Maps.Add(row["Name"].StrValue);
            }

            HashSet<string> offered = new HashSet<string>();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM mapmanagermaps;"))
            {
                ManagedMap map = new ManagedMap();
                map.Name = row["Name"].StrValue;
                // ulong.Parse throws on a non-numeric Size or CRC32. That ends the comparison and
                // goes to the caller's catch.
                map.Size = ulong.Parse(row["Size"].StrValue);
                map.CRC32 = ulong.Parse(row["CRC32"].StrValue);
                offered.Add(map.Name);

                ManagedMap localMap;
                if (!local.Maps.TryGetValue(map.Name, out localMap))
                {
                    newMaps.Add(map);
                }
                else
                {
                    // A local CRC32 is computed only for maps the server also offers, and each one
                    // reads the whole file. What goes into updatedMaps is the server's record,
                    // with its Size and CRC32, not the local one.
                    localMap.recalculateCRC();
                    if (localMap.CRC32 != map.CRC32)
                    {
                        updatedMaps.Add(map);
                    }
                }
            }

            foreach (ManagedMap map in local.Maps.Values)
            {
                if (!offered.Contains(map.Name) && !originals.Maps.Contains(map.Name))
                {
                    removeMaps.Add(map);
                }
            }
        }

        private void UpdateMapsButton_Click(object sender, EventArgs e)
        {
            if (!checkGameFolder())
            {
                return;
            }

            try
            {
                string mapsFolder = Path.Combine(GameFolderText.Text, "maps");
                // Makes sure the maps folder exists before compareMaps loads it. It does nothing
                // when the folder is already there.
                Directory.CreateDirectory(mapsFolder);

                List<ManagedMap> newMaps = new List<ManagedMap>();
                List<ManagedMap> updatedMaps = new List<ManagedMap>();
                List<ManagedMap> removeMaps = new List<ManagedMap>();
                compareMaps(mapsFolder, newMaps, updatedMaps, removeMaps);

                MapDownloadSelector selector = new MapDownloadSelector(newMaps, updatedMaps, removeMaps, false, true);
                if (selector.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Deletion runs only after the dialog returns OK, and before any download. A
                // failing delete skips the remaining deletes and all downloads and lands in the
                // catch below.
                foreach (ManagedMap map in selector.RemoveMaps)
                {
                    File.Delete(map.Path);
                }

                // The downloaders build InstallPath + name + ".bsp" and name files after the last
                // backslash.
                if (selector.SelectedMaps.Count > 0)
                {
                    new MultiMapDownloader(selector.SelectedMaps, mapsFolder + "\\").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Any failure above is shown here, from the database queries to parsing or
                // deleting. Maps already deleted stay deleted.
                MessageBox.Show("Caught an exception in MainWindow::UpdateMapsButton_Click\n\nException: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SoundButton_Click(object sender, EventArgs e)
        {
            if (checkGameFolder())
            {
                // This gets the game folder itself, not its maps subfolder.
                new SoundDownloader(GameFolderText.Text).ShowDialog();
            }
        }

        private void RegisterMailButton_Click(object sender, EventArgs e)
        {
            // Mail needs no game folder, so this skips checkGameFolder. Register passes true here;
            // Unregister passes false below.
            new Mail(true).ShowDialog();
        }

        private void UnregisterMailButton_Click(object sender, EventArgs e)
        {
            new Mail(false).ShowDialog();
        }

        private void MainWindow_CloseButtonClicked(object sender, EventArgs e)
        {
            // This is wired to the base window's CloseButtonClicked event in InitializeComponent.
            Close();
        }
    }
}
