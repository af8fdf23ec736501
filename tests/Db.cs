using System.Collections.Generic;
using Oblara.CLR;

// The tests share SQLManager's one connection, and some run inside a transaction on it.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Connects SQLManager to the stand-in database as Program.Main does.
    /// </summary>
    static class Db
    {
        static readonly object ms_lock = new object();

        public static void Connect()
        {
            lock (ms_lock)
            {
                if (!SQLManager.Instance.Connected)
                    SQLManager.Instance.setUser("MapManager", "<password>", "sqlhost.example");
            }
        }

        public static List<SQLRow> Exec(string command, params SQLVar[] values)
        {
            Connect();
            return SQLManager.Instance.execCommand(command, values);
        }
    }
}
