/*
 * Drives the MapManager windows and helpers end to end: the download selector's checkbox totals
 * and results, the multi-map downloader, comparing and updating a maps folder, unpacking sound and
 * radar files, mail registration and the update check. The assertions expect the server-side map
 * list to hold de_oblara, aim_oblara and cs_oblara_xmas. Each test makes its own temp folders with
 * NewFolder and WriteMap and shows forms directly. Handlers for dialogs are passed to UI.When
 * before the click that opens the dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenbeTro;
using FenbeTro.CLR;
using MapManager;
using Oblara.CLR;
using Xunit;

namespace Tests
{
    public class MapManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Db.Connect runs once before each test.
        /// </summary>
        public MapManagerTests()
        {
            Db.Connect();
        }

        static string NewFolder()
        {
            // The GUID in "N" format gives a unique folder name without dashes, so repeated runs
            // never share a folder.
            string path = Path.Combine(Path.GetTempPath(), "mapmanager-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        static void WriteMap(string folder, string name, int size)
        {
            byte[] data = new byte[size];
            // Seeding Random with the size makes the bytes repeatable for a given size. The update
            // test expects its 4000-byte de_oblara, written this way, to be reported as updated.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(Path.Combine(folder, name + ".bsp"), data);
        }

        static ManagedMap Map(string name, ulong size)
        {
            ManagedMap map = new ManagedMap();
            map.Name = name;
            map.Size = size;
            return map;
        }

        static MainWindow ShownMainWindow(string gameFolder)
        {
            MainWindow window = new MainWindow(false);
            window.Show();
            // The game folder is typed into the text box as a user would enter it. An empty string
            // is passed where a test needs no folder.
            UI.Find<TextBox>(window, "GameFolderText").Text = gameFolder;
            return window;
        }

        [Fact]
        public void MainWindowClosesFromItsCloseButton()
        {
            MainWindow window = ShownMainWindow("");
            Button close = UI.Find<Button>(window, "CloseButton");
            // The close button must lie inside the client width, not off its edge.
            Assert.True(close.Right <= window.ClientSize.Width && close.Left >= 0);
            close.PerformClick();
            Assert.False(window.Visible);
        }

        [Fact]
        public void SelectorReturnsTheCheckedMapsAndShowsTheirSize()
        {
            List<ManagedMap> newMaps = new List<ManagedMap> { Map("de_a", 300 * 1024), Map("de_b", 450 * 1024) };
            List<ManagedMap> updated = new List<ManagedMap> { Map("de_c", 2048) };
            List<ManagedMap> remove = new List<ManagedMap> { Map("de_d", 5000), Map("de_e", 7000) };
            MapDownloadSelector selector = new MapDownloadSelector(newMaps, updated, remove, false, true);
            selector.Show();
            // DoEvents lets the newly shown form handle its pending messages before its controls
            // are read.
            Application.DoEvents();

            Assert.Equal("Remove Non Oblara Maps", UI.Find<Label>(selector, "RemoveMapLabel").Text);
            Assert.All(UI.Find<ListView>(selector, "RemoveMapListView").Items.Cast<ListViewItem>(), item => Assert.False(item.Checked));

            UI.Find<ListView>(selector, "NewListView").Items.Cast<ListViewItem>().First(item => item.Text == "de_a").Checked = false;
            // After de_a is unchecked, de_b's 450*1024 = 460800 bytes remain, and the label is
            // expected to show "450 KB Selected".
            Assert.Equal("450 KB Selected", UI.Find<Label>(selector, "NewMapsSizeLabel").Text);
            UI.Click(selector, "ChooseAllRemoveButton");
            // The removals total 5000 + 7000 = 12000 bytes. 12000 / 1024 = 11.7, and the label is
            // expected to show "11 KB", so the size is truncated, not rounded.
            Assert.Equal("11 KB Selected", UI.Find<Label>(selector, "RemoveMapSizeLabel").Text);

            UI.Click(selector, "ExecuteButton");
            Assert.Equal(DialogResult.OK, selector.DialogResult);
            // Only the checked maps of the new and updated lists come back, in list order. de_a is
            // missing because it was unchecked.
            Assert.Equal(new[] { "de_b", "de_c" }, selector.SelectedMaps.Select(m => m.Name));
            Assert.Equal(new[] { "de_d", "de_e" }, selector.RemoveMaps.Select(m => m.Name));
        }

        [Fact]
        public void MultiMapDownloaderDownloadsAndLogsEachMap()
        {
            string folder = NewFolder();
            // Keyed by Name, the mapmanagermaps rows supply the CRC32 that each downloaded file
            // must match.
            Dictionary<string, SQLRow> offered = Db.Exec("SELECT * FROM mapmanagermaps;").ToDictionary(row => row["Name"].StrValue);
            List<ManagedMap> maps = new List<ManagedMap> { Map("de_oblara", 40000), Map("aim_oblara", 25000) };
            MultiMapDownloader downloader = new MultiMapDownloader(maps, folder + "\\");
            using (UI.Deadline(60))
                Assert.Equal(DialogResult.OK, downloader.ShowDialog());

            foreach (ManagedMap map in maps)
                Assert.Equal(offered[map.Name]["CRC32"].StrValue, CRC32.calculate(Path.Combine(folder, map.Name + ".bsp")).ToString());
            string log = UI.Find<RTextBox>(downloader, "logText").Text;
            // 40000 / 1024 = 39.06 and 25000 / 1024 = 24.4, so the log is expected to show the
            // truncated 39 KB and 24 KB.
            Assert.Contains("Success de_oblara.bsp 100% 39 KB", log);
            Assert.Contains("Success aim_oblara.bsp 100% 24 KB", log);
        }

        [Fact]
        public void UpdateMapsBringsTheMapsFolderInStepWithTheServer()
        {
            string game = NewFolder();
            string maps = Path.Combine(game, "maps");
            Directory.CreateDirectory(maps);
            WriteMap(maps, "de_dust2", 2000);
            WriteMap(maps, "de_testcustom", 3000);
            WriteMap(maps, "de_oblara", 4000);
            MainWindow window = ShownMainWindow(game);

            List<ManagedMap> newMaps = new List<ManagedMap>(), updated = new List<ManagedMap>(), remove = new List<ManagedMap>();
            window.compareMaps(maps, newMaps, updated, remove);
            // OrderBy makes the check independent of the order in which the new maps are listed.
            // de_dust2 is expected in none of the three lists.
            Assert.Equal(new[] { "aim_oblara", "cs_oblara_xmas" }, newMaps.Select(m => m.Name).OrderBy(n => n));
            Assert.Equal(new[] { "de_oblara" }, updated.Select(m => m.Name));
            Assert.Equal(new[] { "de_testcustom" }, remove.Select(m => m.Name));

            // The handler selects every removal and then executes, so de_testcustom is deleted and
            // the new and updated maps are fetched.
            UI.When(form => form is MapDownloadSelector, selector =>
            {
                UI.Click(selector, "ChooseAllRemoveButton");
                UI.Click(selector, "ExecuteButton");
            });
            using (UI.Deadline(60))
                UI.Click(window, "UpdateMapsButton");

            // Only listed removals are deleted; de_dust2 was in no list and stays.
            Assert.False(File.Exists(Path.Combine(maps, "de_testcustom.bsp")));
            Assert.True(File.Exists(Path.Combine(maps, "de_dust2.bsp")));
            // The lists are cleared so entries from the first compare can't satisfy the Empty
            // checks of the second. The second compare shows the folder now matches.
            newMaps.Clear(); updated.Clear(); remove.Clear();
            window.compareMaps(maps, newMaps, updated, remove);
            Assert.Empty(newMaps);
            Assert.Empty(updated);
            Assert.Empty(remove);
            window.Close();
        }

        [Fact]
        public void SoundAndRadarFilesUnpackIntoTheGameFolderOnlyOnceItIsGiven()
        {
            MainWindow window = ShownMainWindow("");
            string message = null;
            // With an empty game folder, SoundButton is expected to open a form titled "Game
            // Folder" instead of unpacking. The handler records that form's Text and closes it.
            UI.When(form => !(form is MainWindow), box => { message = box.Text; box.Close(); });
            UI.Click(window, "SoundButton");
            Assert.Equal("Game Folder", message);

            string game = NewFolder();
            UI.Find<TextBox>(window, "GameFolderText").Text = game;
            using (UI.Deadline(60))
                UI.Click(window, "SoundButton");
            Assert.True(File.Exists(Path.Combine(game, "sound", "oblara", "welcome.wav")));
            Assert.Contains("\"scale\" \"4.4\"", File.ReadAllText(Path.Combine(game, "resource", "overviews", "de_oblara.txt")));
            window.Close();
        }

        /// <summary>
        /// Fills the name and mail boxes of the Mail form that the given button opens, then presses
        /// OK. The handler is registered before the click.
        /// </summary>
        static void MailDialog(MainWindow window, string button, string name, string mail)
        {
            UI.When(form => form is Mail, dialog =>
            {
                UI.Find<TextBox>(dialog, "NameText").Text = name;
                UI.Find<TextBox>(dialog, "MailText").Text = mail;
                UI.Click(dialog, "OkButton");
            });
            using (UI.Deadline(30))
                UI.Click(window, button);
        }

        [Fact]
        public void MailRegistersAndUnregistersAnAddress()
        {
            SQLVar address = new SQLVar("MailAddress", "player@oblara.example");
            MainWindow window = ShownMainWindow("");
            MailDialog(window, "RegisterMailButton", "Player One", "player@oblara.example");
            Assert.Equal("Player One", Assert.Single(Db.Exec("SELECT * FROM mapmanagermail WHERE MailAddress=@MailAddress;", address))["Name"].StrValue);

            // Unregistering passes an empty name, and the row for the address is still expected to
            // go.
            MailDialog(window, "UnregisterMailButton", "", "player@oblara.example");
            Assert.Empty(Db.Exec("SELECT * FROM mapmanagermail WHERE MailAddress=@MailAddress;", address));
            window.Close();
        }

        [Fact]
        public void MailRefusesAnAddressWithoutAt()
        {
            Mail mail = new Mail(true);
            mail.Show();
            UI.Find<TextBox>(mail, "MailText").Text = "player.oblara.example";
            string message = null;
            // Text without "@" is expected to raise an "Input error" form, leave the Mail form
            // open and write no row.
            UI.When(form => !(form is Mail), box => { message = box.Text; box.Close(); });
            using (UI.Deadline(30))
                UI.Click(mail, "OkButton");
            Assert.Equal("Input error", message);
            Assert.True(mail.Visible);
            Assert.Empty(Db.Exec("SELECT * FROM mapmanagermail WHERE MailAddress='player.oblara.example';"));
            mail.Close();
        }

        [Fact]
        public void UpdateCheckGoesOnWithoutANewerVersionAndAsksForOne()
        {
            string asked = null;
            // The handler answers No on any form, so an update offer is declined. asked stays null
            // when no form appears.
            UI.When(form => true, box => { asked = box.Text; box.DialogResult = DialogResult.No; });
            // The stored version equals the running 5.3, so no prompt is expected.
            using (UI.Deadline(30))
                ProgramUpdater.CheckAndUpdate("MapManager", 5.3, null);
            Assert.Null(asked);

            // Raising the stored version to 9.9 makes 5.3 the older one, so the "MapManager
            // Update" prompt is expected. The finally restores 5.3 for the other tests.
            Db.Exec("UPDATE programs SET Version=9.9 WHERE Name='MapManager';");
            try
            {
                using (UI.Deadline(30))
                    ProgramUpdater.CheckAndUpdate("MapManager", 5.3, null);
                Assert.Equal("MapManager Update", asked);
            }
            finally
            {
                Db.Exec("UPDATE programs SET Version=5.3 WHERE Name='MapManager';");
            }
        }

        [Fact]
        public void ProgramStartInstallsANewerVersionOnYes()
        {
            string log = Path.Combine(Path.GetTempPath(), "MapManagerSetup.log");
            // The log is deleted first, so only a line written during this run can satisfy the
            // last assertion.
            File.Delete(log);
            Db.Exec("UPDATE programs SET Version=9.9 WHERE Name='MapManager';");
            Process program = null;
            try
            {
                // Starts the built MapManager.exe under mono as its own process, so its real
                // startup runs.
                program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MapManager.exe") + "\"") { UseShellExecute = false });
                // A shell command waits until a window titled "MapManager Update" is visible,
                // pauses a second, then sends Return to it.
                Process yes = Process.Start(new ProcessStartInfo("sh", "-c \"xdotool search --sync --onlyvisible --name 'MapManager Update' && sleep 1 && xdotool key Return\"") { UseShellExecute = false });
                // The key sender must finish within 30 s, and the program within 60 s with exit
                // code 0.
                Assert.True(yes.WaitForExit(30000));
                Assert.True(program.WaitForExit(60000));
                Assert.Equal(0, program.ExitCode);
                Assert.Contains("installer stand-in ran", File.ReadAllText(log));
            }
            finally
            {
                Db.Exec("UPDATE programs SET Version=5.3 WHERE Name='MapManager';");
                // The program is killed if it is still running after a failed wait, so no window
                // outlives the test.
                if (program != null && !program.HasExited) program.Kill();
            }
        }
    }
}
