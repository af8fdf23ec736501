/*
 * Sets up the one shared SQLManager connection, then, for each database class, calls load() before
 * reading its counts or calling search, printing one line per result. Everything runs in order
 * over that single connection. The first argument is the search text and the second the admin
 * login, and each has a default when missing.
 */
using System;
using Oblara.CLR;

// Loads every OblaraCLR database class from database oblara and searches it, then reads the
// server gadget and an admin's rights. Usage: OblaraExample.exe [search text] [admin login]
static class Program
{
    static void Main(string[] args)
    {
        string text = args.Length > 0 ? args[0] : "anna";
        // Connected is printed but not checked, so the loads below run even when the login failed.
        SQLManager.Instance.setUser("MapManager", "<password>", "sqlhost.example");
        Console.WriteLine("Connected: " + SQLManager.Instance.Connected);

        SupporterDB supporters = new SupporterDB();
        supporters.load();
        Console.WriteLine(supporters.SupportersLoaded + " supporters, matching: " + string.Join(", ", supporters.search(text)));

        AliasDB aliases = new AliasDB();
        aliases.load();
        Console.WriteLine(aliases.AliasesLoaded + " aliases of " + aliases.PlayersLoaded + " players");
        foreach (AliasStats stats in aliases.search(text))
            Console.WriteLine("  " + stats.SteamID + ": " + stats.Aliases + " aliases, most used " + stats.MostUsed + ", last " + stats.LastUsed + " at " + stats.LastConnected);

        BlacklistDB blacklist = new BlacklistDB();
        blacklist.load();
        Console.WriteLine(blacklist.NumLoaded + " blacklisted, matching: " + blacklist.search(text).Count);

        MapRateDB rates = new MapRateDB();
        rates.load();
        Console.WriteLine(rates.MapsLoaded + " rated maps, " + rates.RatersLoaded + " ratings");
        foreach (RatedMap map in rates.search(text))
            Console.WriteLine("  " + map.Name + ": " + map.Rate + " from " + map.NumRaters);

        MapBalanceDB balance = new MapBalanceDB();
        balance.load();
        // This search uses empty text instead of the argument.
        foreach (MapBalanceMap map in balance.search(""))
            Console.WriteLine("  " + map.Name + ": T " + map.TWinPro + ", CT " + map.CTWinPro + " over " + map.NumSessions + " sessions, last " + map.LastPlayed);

        PlayerKDRDB kdr = new PlayerKDRDB();
        kdr.load();
        foreach (PlayerKDR player in kdr.search(text))
            Console.WriteLine("  " + player.Name + ": KDR " + player.KDR.ToString("F2"));

        PlayerTimeDB times = new PlayerTimeDB();
        // From is set to one year back before load() is called.
        times.From = DateTime.Now.AddYears(-1);
        times.load();
        foreach (PlayerTime player in times.search(text))
            Console.WriteLine("  " + player.Name + " played " + player.TimeStr + " in " + player.NumSessions + " sessions");

        Gadget gadget = new Gadget();
        gadget.load();
        Console.WriteLine("Server online: " + gadget.Online + ", up " + gadget.ServerStartSpan + ", map " + gadget.Map + " for " + gadget.MapStartSpan);
        foreach (GadgetPlayer player in gadget.Players)
            Console.WriteLine("  " + player.Name + " (" + player.Team + ", admin " + player.Admin + ") connected " + player.ConnectionTimeSpan);

        string login = args.Length > 1 ? args[1] : "bertil";
        // The login goes in as the @Login parameter, not pasted into the SQL text. No matching row
        // prints nothing; several rows print each admin.
        foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM admins WHERE Login=@Login;", new SQLVar("Login", login)))
        {
            Admin admin = new Admin(row);
            // Rights is enumerated as key and value pairs, one line per right.
            foreach (var right in admin.Rights)
                Console.WriteLine("  " + admin.Name + " " + right.Key + ": " + right.Value);
        }
    }
}
