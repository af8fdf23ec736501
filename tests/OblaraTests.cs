/*
 * Exercises the lower layers the loaders rest on: parameterised SQL through SQLManager,
 * insert-or-update and delete by key, supporter lookup, alias and blacklist deletes, FTP upload
 * and delete checked by HTTP download, overview images kept on the FTP host and recorded in
 * map_overviews, and a map file's size and CRC32. Tests write their own rows or files first. They
 * then check both the object's derived fields and what the database or server holds afterwards.
 * The Ftp, Jpeg and Fetch helpers build the clients and images the network tests share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using FenbeTro.CLR;
using Oblara.CLR;
using Xunit;

namespace Tests
{
    public class OblaraTests
    {
        public OblaraTests()
        {
            Db.Connect();
        }

        [Fact]
        public void SQLManagerRunsStatementsWithParameters()
        {
            Db.Exec("DELETE FROM supporters WHERE SteamID='STEAM_T:0:1';");
            // Name is an empty string and Notes is a SQLVar with no value, so the read-back can
            // show that "" and NULL stay distinct.
            Db.Exec("INSERT INTO supporters (SteamID, Name, LastEdited, Notes, Donated, Mailed) VALUES (@SteamID, @Name, '2026-01-02 03:04:05', @Notes, 7, 1);",
                new SQLVar("SteamID", "STEAM_T:0:1"), new SQLVar("Name", ""), new SQLVar("Notes"));
            Assert.True(SQLManager.Instance.Connected);

            SQLRow row = Assert.Single(Db.Exec("SELECT * FROM supporters WHERE SteamID=@id;", new SQLVar("id", "STEAM_T:0:1")));
            Assert.False(row["Name"].IsNull);
            Assert.Equal("", row["Name"].StrValue);
            Assert.True(row["Notes"].IsNull);
            Assert.Equal("2026-01-02 03:04:05", row["LastEdited"].StrValue);
            Assert.Equal("7", row["Donated"].StrValue);
            Assert.Equal("1", row["Mailed"].StrValue);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under the German culture 2.5 would print as "2,5", but the query is expected to
                // return "2.5". The finally restores the thread's culture for later tests.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                SQLVar version = new SQLVar("Version");
                version.setValue(2.5);
                Assert.Equal("2.5", Assert.Single(Db.Exec("SELECT @Version + 0 AS Sum;", version))["Sum"].StrValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void InsertOrUpdateReplacesTheRowOfAnExistingKey()
        {
            // The apostrophe in the key must survive the insert, update, select and delete alike.
            SQLVar mail = new SQLVar("MailAddress", "it's@example.org");
            SQLManager.Instance.execInsertOrUpdateCommand("mapmanagermail", mail, new List<SQLVar> { new SQLVar("Name", "First") });
            // A second call with the same key is expected to change Name, not add a row, as the
            // Single below requires.
            SQLManager.Instance.execInsertOrUpdateCommand("mapmanagermail", mail, new List<SQLVar> { new SQLVar("Name", "Second") });
            SQLRow row = Assert.Single(Db.Exec("SELECT * FROM mapmanagermail WHERE MailAddress=@MailAddress;", mail));
            Assert.Equal("Second", row["Name"].StrValue);

            SQLManager.Instance.execDeleteCommand("mapmanagermail", mail);
            Assert.Empty(Db.Exec("SELECT * FROM mapmanagermail WHERE MailAddress=@MailAddress;", mail));
        }

        [Fact]
        public void SupporterDBLoadsSearchesAndLooksUp()
        {
            // The mail is stored with capitals and is expected back in lower case. Donated and the
            // flags are read as typed fields.
            Db.Exec("REPLACE INTO supporters VALUES ('STEAM_T:1:2', 'Zorro Testsson', 'VIP', NULL, 'Gold', '2027-01-01 00:00:00', 'Zorro@Example.org', 15, 1);");
            SupporterDB db = new SupporterDB();
            db.load();
            Assert.Equal(100, db.LoadCompleation);

            Supporter found = Assert.Single(db.search("testsson"));
            Assert.Equal("STEAM_T:1:2", found.SteamID);
            Assert.Equal(15, found.Donated);
            Assert.True(found.Mailed);
            Assert.True(found.Expires);
            Assert.Equal("zorro@example.org", found.Mail);
            Assert.Same(found, db.getSupporter("STEAM_T:1:2"));

            // A row written after load is still found, so getSupporter does not rely only on what
            // load read. A NULL Donated reads as 0.
            Db.Exec("REPLACE INTO supporters (SteamID, Name, Donated) VALUES ('STEAM_T:1:3', 'Later', NULL);");
            Supporter later = db.getSupporter("STEAM_T:1:3");
            Assert.Equal("Later", later.Name);
            Assert.Equal(0, later.Donated);
            // A missing SteamID yields a supporter with an empty Name, not null.
            Assert.Equal("", db.getSupporter("STEAM_T:1:404").Name);
        }

        [Fact]
        public void AliasDeletesRemoveTheirRowsAndStatsFollow()
        {
            Db.Exec("DELETE FROM aliases WHERE SteamID='STEAM_T:0:5';");
            Db.Exec("INSERT INTO aliases VALUES ('STEAM_T:0:5', 'Old', '2026-01-01 10:00:00', 40, '127.0.0.1'), ('STEAM_T:0:5', 'New', '2026-06-01 10:00:00', 2, '127.0.0.1'), ('STEAM_T:0:5', 'Mid', '2026-03-01 10:00:00', 9, '127.0.0.1');");
            AliasStats stats = new AliasStats();
            stats.SteamID = "STEAM_T:0:5";
            Alias old = new Alias("STEAM_T:0:5", "Old", "2026-01-01 10:00:00", "40", "127.0.0.1");
            stats.AliasList.Add(old);
            stats.AliasList.Add(new Alias("STEAM_T:0:5", "New", "2026-06-01 10:00:00", "2", "127.0.0.1"));
            stats.AliasList.Add(new Alias("STEAM_T:0:5", "Mid", "2026-03-01 10:00:00", "9", "127.0.0.1"));
            stats.updateStats();
            Assert.Equal("3", stats.Aliases);
            // Old has the highest count, 40, so it is most used. New carries the latest timestamp.
            Assert.Equal("Old", stats.MostUsed);
            Assert.Equal("New", stats.LastUsed);
            Assert.Equal("2026-06-01 10:00:00", stats.LastConnected);

            // Deleting one alias removes just its row and recomputes the stats: Mid with 9 now
            // beats New with 2.
            stats.Delete(old);
            Assert.Equal(2, Db.Exec("SELECT * FROM aliases WHERE SteamID='STEAM_T:0:5';").Count);
            Assert.Equal("2", stats.Aliases);
            Assert.Equal("Mid", stats.MostUsed);

            // Delete with no argument removes every row of the SteamID and leaves the count at
            // "0".
            stats.Delete();
            Assert.Empty(Db.Exec("SELECT * FROM aliases WHERE SteamID='STEAM_T:0:5';"));
            Assert.Equal("0", stats.Aliases);
        }

        [Fact]
        public void BlacklistDeleteRemovesOnlyThatEntry()
        {
            Db.Exec("DELETE FROM blacklist WHERE SteamID='STEAM_T:0:6';");
            Db.Exec("INSERT INTO blacklist VALUES ('STEAM_T:0:6', 'Bad', 'Aimbot', 'Admin', '', '2026-02-02 02:02:02'), ('STEAM_T:0:6', 'Bad', 'Again', 'Admin', '', '2026-03-03 03:03:03');");
            BlacklistedPlayer player = new BlacklistedPlayer();
            // The SteamID is given in lower case while the rows use upper case, and the delete is
            // still expected to match. The time then picks one of the two entries.
            player.SteamID = "steam_t:0:6";
            player.DateStr = "2026-02-02 02:02:02";
            new BlacklistDB().Delete(player);
            SQLRow left = Assert.Single(Db.Exec("SELECT * FROM blacklist WHERE SteamID='STEAM_T:0:6';"));
            Assert.Equal("Again", left["Reason"].StrValue);
        }

        static SimpleFTP Ftp()
        {
            SimpleFTP ftp = new SimpleFTP();
            ftp.Address = "ftp.mapoverviews.example";
            ftp.Username = "overviews-user";
            ftp.Password = "<FTP_PASSWORD>";
            return ftp;
        }

        static byte[] Jpeg(int width)
        {
            MemoryStream stream = new MemoryStream();
            // The bitmap is width by 10 pixels and saved as JPEG, so the width can be checked
            // after a round trip.
            new Bitmap(width, 10).Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
            return stream.ToArray();
        }

        static byte[] Fetch(string host, string folder, string file)
        {
            SimpleHTTP http = new SimpleHTTP();
            http.Address = host;
            MemoryStream stream = new MemoryStream();
            // downloadFile writes into the stream. A missing file is expected to surface as
            // WebException, which the delete checks rely on.
            http.downloadFile(folder, file, stream);
            return stream.ToArray();
        }

        [Fact]
        public void SimpleFTPUploadsAndDeletes()
        {
            SimpleFTP ftp = Ftp();
            ftp.uploadFile(Encoding.ASCII.GetBytes("uploaded"), "/oblara/overviews/", "ftp_test.txt");
            Assert.Equal("uploaded", Encoding.ASCII.GetString(Fetch("www.mapoverviews.example", "/oblara/overviews/", "ftp_test.txt")));
            ftp.deleteFile("/oblara/overviews/", "ftp_test.txt");
            // After deleteFile, the same download is expected to fail.
            Assert.Throws<WebException>(() => Fetch("www.mapoverviews.example", "/oblara/overviews/", "ftp_test.txt"));
        }

        [Fact]
        public void OverviewImageFetchesAStandardOverviewAndRecordsIt()
        {
            // Removing any earlier row first means the row checked below can only come from
            // getOverview.
            SQLManager.Instance.execDeleteCommand("map_overviews", new SQLVar("Name", "de_ovtest"));
            // An image placed in the standard folder is expected to be found as non-custom and
            // recorded with Custom "0".
            Ftp().uploadFile(Jpeg(12), "/images/maps/160x120/csgo/", "de_ovtest.jpg");

            OverviewImage overview = OverviewImage.getOverview("de_ovtest");
            Assert.False(overview.Custom);
            Assert.Equal(12, overview.Image.Width);
            SQLRow row = Assert.Single(Db.Exec("SELECT * FROM map_overviews WHERE Name='de_ovtest';"));
            Assert.Equal("de_ovtest.jpg", row["Filename"].StrValue);
            Assert.Equal("0", row["Custom"].StrValue);
            Ftp().deleteFile("/images/maps/160x120/csgo/", "de_ovtest.jpg");
        }

        [Fact]
        public void OverviewImageSavesACustomOverviewAndDeletesIt()
        {
            OverviewImage custom = new OverviewImage();
            // The name holds an apostrophe and a dollar sign. The expected URL below turns the
            // dollar sign into an underscore and keeps the apostrophe.
            custom.Name = "de_o'custom$1";
            custom.Image = new Bitmap(20, 10);
            custom.save();

            OverviewImage loaded = OverviewImage.getOverview("de_o'custom$1");
            Assert.True(loaded.Custom);
            Assert.Equal(20, loaded.Image.Width);
            Assert.Equal("http://www.mapoverviews.example/oblara/overviews/de_o'custom_1.jpg", loaded.URL);

            // deleteCustom is expected to remove both the database row and the uploaded file.
            loaded.deleteCustom();
            Assert.Empty(Db.Exec("SELECT * FROM map_overviews WHERE Name=@Name;", new SQLVar("Name", "de_o'custom$1")));
            Assert.Throws<WebException>(() => Fetch("www.mapoverviews.example", "/oblara/overviews/", "de_o'custom_1.jpg"));
        }

        [Fact]
        public void ManagedMapReadsItsFileAndCRC32()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "de_crc.bsp");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // 3000 zero bytes plus 9 ASCII digits make 3009 bytes. 3009 / 1024 = 2.94, shown as "2
            // KB", so the size is truncated.
            File.WriteAllBytes(path, new byte[3000]);
            File.AppendAllText(path, "123456789");
            ManagedMap map = new ManagedMap(path);
            Assert.Equal("de_crc", map.Name);
            Assert.Equal("2 KB", map.SizeStr);
            // Before recalculateCRC the string is eight zeros, so the constructor leaves the
            // checksum unset.
            Assert.Equal("00000000", map.CRC32Str);
            map.recalculateCRC();
            Assert.Equal(CRC32.calculate(path), map.CRC32);
            // CRC32Str is expected to be the checksum as eight upper-case hex digits.
            Assert.Equal(map.CRC32.ToString("X8"), map.CRC32Str);
        }
    }
}
