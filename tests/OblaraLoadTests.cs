/*
 * Checks the load-and-search classes of Oblara.CLR against rows each test writes first: aliases,
 * blacklist, map rates, map balance, kill/death ratios, play time, admin rights and the server
 * snapshot. Each test clears or replaces its own keys, such as the STEAM_L ids and test map names,
 * before inserting, so reruns start from the same data. It then calls load and checks the derived
 * values and search results. Tests that empty whole tables run between START TRANSACTION and a
 * ROLLBACK in finally.
 */
using System;
using Oblara.CLR;
using Xunit;

namespace Tests
{
    public class OblaraLoadTests
    {
        public OblaraLoadTests()
        {
            Db.Connect();
        }

        [Fact]
        public void AliasDBGroupsAliasesPerPlayerAndSearches()
        {
            // The LIKE pattern clears every STEAM_L alias, so players 0:1 and 0:2 end up with
            // exactly the three rows inserted next.
            Db.Exec("DELETE FROM aliases WHERE SteamID LIKE 'STEAM_L:%';");
            Db.Exec("INSERT INTO aliases VALUES ('STEAM_L:0:1', 'Quokka', '2026-01-01 10:00:00', 5, '10.0.0.1'), ('STEAM_L:0:1', 'Quokka2', '2026-02-01 10:00:00', 1, '10.0.0.1'), ('STEAM_L:0:2', 'Other', '2026-01-05 10:00:00', 1, '10.0.0.2');");
            AliasDB db = new AliasDB();
            bool completed = false;
            // The handler is attached before load, so the assertion shows that LoadComplete was
            // raised during the call.
            db.LoadComplete += (s, e) => completed = true;
            db.load();
            Assert.True(completed);
            Assert.Equal(100, db.LoadCompleation);

            AliasStats stats = db.getStats("STEAM_L:0:1");
            Assert.Equal(2, stats.AliasList.Count);
            // Quokka's count of 5 beats Quokka2's 1, making it most used. Quokka2 carries the
            // later timestamp, making it last used.
            Assert.Equal("Quokka", stats.MostUsed);
            Assert.Equal("Quokka2", stats.LastUsed);
            Assert.Single(db.getStats("STEAM_L:0:2").AliasList);
            Assert.True(db.AliasesLoaded >= db.PlayersLoaded + 1);
            // Search ignores case, and both aliases of player 0:1 match, yet one entry comes back.
            // That entry is the same object getStats returned, so results are per player.
            Assert.Same(stats, Assert.Single(db.search("QUOKKA")));
        }

        [Fact]
        public void BlacklistDBLoadsAndSearches()
        {
            Db.Exec("REPLACE INTO blacklist VALUES ('STEAM_L:0:3', 'Spinbot', 'Speedhack on inferno', 'Tester', NULL, '2026-04-04 04:04:04');");
            BlacklistDB db = new BlacklistDB();
            db.load();
            // The lower-case phrase is expected to match inside the stored reason "Speedhack on
            // inferno".
            BlacklistedPlayer player = Assert.Single(db.search("speedhack on"));
            Assert.Equal("Spinbot", player.Name);
            // The NULL column is expected to read back as an empty Info string.
            Assert.Equal("", player.Info);
            // Lookup takes both SteamID and time, since one SteamID can hold several blacklist
            // entries.
            Assert.Same(player, db.getPlayer("STEAM_L:0:3", "2026-04-04 04:04:04"));
        }

        [Fact]
        public void MapRateDBCollectsRatersAndAverages()
        {
            Db.Exec("REPLACE INTO maps VALUES ('de_ratetest', 3, '2026-05-01 20:00:00', '2026-05-01 21:00:00', 0, 1, 0);");
            Db.Exec("DELETE FROM maprates WHERE Map='de_ratetest';");
            Db.Exec("INSERT INTO maprates VALUES ('de_ratetest', 'STEAM_L:0:1', 'Rater One', 5, '2026-05-01 21:00:00'), ('de_ratetest', 'STEAM_L:0:2', 'Rater Two', 4, '2026-05-01 21:00:00'), ('de_ratetest', 'STEAM_L:0:3', 'Rater Three', 4, '2026-05-01 21:00:00');");
            MapRateDB db = new MapRateDB();
            db.load();
            RatedMap map = db.getMap("de_ratetest");
            Assert.Equal(3, map.Raters.Count);
            // (5 + 4 + 4) / 3 = 4.333..., which is expected as "4.333" with three decimals.
            Assert.Equal("4.333", map.Rate);
            Assert.Equal("3", map.NumRaters);
            Assert.True(map.Christmas);
            Assert.False(map.Ignore);
            Assert.True(db.RatersLoaded >= 3);
            // Searching for a rater's name, in any case, returns the rated map itself.
            Assert.Same(map, Assert.Single(db.search("rater three")));
        }

        [Fact]
        public void MapBalanceDBTotalsTheSessionsOfAMap()
        {
            Db.Exec("DELETE FROM mapbalance WHERE Map='de_baltest';");
            // T wins are 5 + 9 = 14 and CT wins are 11 + 7 = 18, for 32 in all. 14/32 = 43.75 %
            // shows as "44 %" and 18/32 = 56.25 % as "56 %", so the percentages are rounded.
            // LastPlayed is the later session even though it is inserted first.
            Db.Exec("INSERT INTO mapbalance VALUES ('de_baltest', '2026-06-02 20:00:00', 5, 11, 16), ('de_baltest', '2026-06-01 20:00:00', 9, 7, 20);");
            MapBalanceDB db = new MapBalanceDB();
            db.load();
            MapBalanceMap map = Assert.Single(db.search("de_baltest"));
            Assert.Equal(2, map.NumSessions);
            Assert.Equal("14", map.TWin);
            Assert.Equal("18", map.CTWin);
            Assert.Equal("44 %", map.TWinPro);
            Assert.Equal("56 %", map.CTWinPro);
            Assert.Equal("2026-06-02 20:00:00", map.LastPlayed);
            Assert.Equal(new DateTime(2026, 6, 2, 20, 0, 0), map.LastPlayedDate);
            // A session is looked up by its start time, and that row's last value, 20, is its
            // Players.
            Assert.Equal(20, map.getSession("2026-06-01 20:00:00").Players);

            // An unknown map name still yields a named map with zero sessions, not null.
            MapBalanceMap unknown = db.getMap("de_unplayed");
            Assert.Equal("de_unplayed", unknown.Name);
            Assert.Equal(0, unknown.NumSessions);
        }

        [Fact]
        public void PlayerKDRDBComputesRatiosAndReadsNullAsZero()
        {
            // Alpha's 30 and 20 give a KDR of 1.5. Beta's NULL reads as 0 Deaths, and the KDR is
            // then expected to equal the kill count, 12.
            Db.Exec("REPLACE INTO playerkdr VALUES ('STEAM_L:0:4', 'Kdr Alpha', 30, 20), ('STEAM_L:0:5', 'Kdr Beta', 12, NULL);");
            PlayerKDRDB db = new PlayerKDRDB();
            db.load();
            // "kdr " with its trailing space is expected to match both "Kdr Alpha" and "Kdr Beta".
            Assert.Equal(2, db.search("kdr ").Count);
            // Search also matches the SteamID, given here in lower case.
            PlayerKDR alpha = Assert.Single(db.search("steam_l:0:4"));
            Assert.Equal(1.5, alpha.KDR);
            PlayerKDR beta = Assert.Single(db.search("kdr beta"));
            Assert.Equal(0, beta.Deaths);
            Assert.Equal(12.0, beta.KDR);
        }

        [Fact]
        public void PlayerKDRDBLoadsAnEmptyTable()
        {
            // Every row of playerkdr is deleted inside this transaction, and the ROLLBACK in
            // finally ends it.
            Db.Exec("START TRANSACTION;");
            try
            {
                Db.Exec("DELETE FROM playerkdr;");
                PlayerKDRDB db = new PlayerKDRDB();
                db.load();
                Assert.Equal(0, db.PlayersLoaded);
                Assert.Equal("Loading Complete", db.Status);
                // On an empty table, load still reports completion and an empty search term finds
                // nothing.
                Assert.Empty(db.search(""));
            }
            finally
            {
                Db.Exec("ROLLBACK;");
            }
        }

        [Fact]
        public void PlayerTimeDBAddsTheSessionsBetweenFromAndTo()
        {
            Db.Exec("DELETE FROM playersessions WHERE SteamID='STEAM_L:0:6';");
            Db.Exec("INSERT INTO playersessions VALUES ('STEAM_L:0:6', 'Timer', 'de_dust2', '2020-01-01 10:00:00', '2020-01-01 11:00:00'), ('STEAM_L:0:6', 'Timer', 'cs_office', '2020-01-31 23:00:00', '2020-01-31 23:30:00'), ('STEAM_L:0:6', 'Timer', 'de_nuke', '2020-02-01 10:00:00', '2020-02-01 12:00:00'), ('STEAM_L:0:6', 'Timer', 'de_nuke', '2019-12-31 23:00:00', '2020-01-01 01:00:00');");
            PlayerTimeDB db = new PlayerTimeDB();
            // From and To cover one month. The two sessions fully inside last 3600 s and 1800 s,
            // 5400 s in all. The session after To is left out, and so is the one that starts
            // before From, even though it ends inside.
            db.From = new DateTime(2020, 1, 1);
            db.To = new DateTime(2020, 1, 31, 23, 59, 59);
            db.load();
            PlayerTime player = db.getPlayer("STEAM_L:0:6");
            Assert.Equal(2, player.NumSessions);
            Assert.Equal(5400, player.TimeSec);
            // 5400 s is 1 h 30 min, written as days:hours:minutes:seconds.
            Assert.Equal("00:01:30:00", player.TimeStr);
            // Searching for a map played inside the window finds the player.
            Assert.Same(player, Assert.Single(db.search("cs_office")));
        }

        [Fact]
        public void AdminReadsLoginPasswordAndRights()
        {
            Db.Exec("REPLACE INTO admins VALUES ('tester', 'pw', 1, 0, 1, NULL);");
            Admin admin = new Admin(Assert.Single(Db.Exec("SELECT * FROM admins WHERE Login=@Login;", new SQLVar("Login", "tester"))));
            Assert.Equal("tester", admin.Name);
            Assert.Equal("pw", admin.Password);
            Assert.True(admin["Supporters"]);
            Assert.False(admin["Blacklist"]);
            Assert.False(admin["Maps"]);
            // An unknown right name reads as false, not as an error.
            Assert.False(admin["NoSuchRight"]);
        }

        [Fact]
        public void GadgetLoadsTheServerAndItsPlayers()
        {
            Db.Exec("START TRANSACTION;");
            try
            {
                Db.Exec("DELETE FROM gadget;");
                Db.Exec("DELETE FROM gadget_players;");
                // Times are set relative to NOW(), so the spans are known: the server started 2
                // days 3 hours ago, and the map 5 minutes ago.
                Db.Exec("INSERT INTO gadget VALUES (1, NOW() - INTERVAL 2 DAY - INTERVAL 3 HOUR, 'de_inferno', NOW() - INTERVAL 5 MINUTE, 'de_nuke', 7, 3, 1, 0, NOW());");
                Db.Exec("INSERT INTO gadget_players VALUES (4, 'STEAM_L:0:7', 'Guard', 11, 9, 2, NOW() - INTERVAL 3 HOUR - INTERVAL 5 MINUTE, 'OB', 'CounterTerrorist', 'Guard_Admin_2', '03:05:00', '127.0.0.1', 1);");
                Gadget gadget = new Gadget();
                gadget.load();
                Assert.True(gadget.Online);
                Assert.Equal("de_inferno", gadget.Map);
                Assert.Equal(7, gadget.Terrorist_Score);
                // The seconds depend on how long the test takes, so only the prefix is compared.
                // The map span has no day or hour parts.
                Assert.StartsWith("2 days and 3 hours and 0 minutes and ", gadget.ServerStartSpan);
                Assert.StartsWith("5 minutes and ", gadget.MapStartSpan);
                GadgetPlayer player = Assert.Single(gadget.Players);
                Assert.Equal(GadgetPlayer.PlayerTeam.CounterTerrorist, player.Team);
                Assert.True(player.Admin);
                Assert.True(player.Alive);
                // The player connected 3 hours 5 minutes ago, and the span is expected without
                // leading zeros.
                Assert.StartsWith("3:5:", player.ConnectionTimeSpan);
            }
            finally
            {
                Db.Exec("ROLLBACK;");
            }
        }
    }
}
