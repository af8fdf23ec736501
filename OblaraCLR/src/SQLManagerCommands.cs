/*
 * Opens, closes and uses the MySQL connection that SQLManager keeps in m_connection. Each method
 * does its work inside a MutexLock on m_mutex, so calls from several threads go one at a time.
 * execCommand is the only path to the server: the delete and insert-or-update helpers just build
 * statement text and pass their values to it as parameters. Rows come back as named text values
 * made by toText, so callers parse numbers and dates themselves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FenbeTro.CLR;
using MySqlConnector;

namespace Oblara.CLR
{
    /// <summary>
    /// Connecting and running statements on database oblara through MySqlConnector.
    /// </summary>
    public partial class SQLManager
    {
        /// <summary>
        /// Closes any old connection and opens a new one; a failed open leaves Connected false.
        /// </summary>
        public void reConnect()
        {
            using (MutexLock lck = new MutexLock(m_mutex))
            {
                // Disposes any earlier connection before a new one is built, so only one
                // connection object is ever held.
                disconnect();
                MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
                builder.Server = m_host;
                builder.Database = "oblara";
                builder.UserID = m_user;
                builder.Password = m_pass;
                m_connection = new MySqlConnection(builder.ConnectionString);
                // The connection object is kept even when Open throws; it is just not open.
                try
                {
                    m_connection.Open();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void disconnect()
        {
            using (MutexLock lck = new MutexLock(m_mutex))
            {
                if (m_connection != null)
                {
                    m_connection.Dispose();
                    m_connection = null;
                }
            }
        }

        /// <summary>
        /// Runs a statement; each value is the parameter @Name. Returns one row per result row,
        /// each column as text (dates yyyy-MM-dd HH:mm:ss, booleans 1/0) or null for NULL.
        /// </summary>
        public List<SQLRow> execCommand(string command, params SQLVar[] values)
        {
            using (MutexLock lck = new MutexLock(m_mutex))
            using (MySqlCommand cmd = new MySqlCommand(command, m_connection))
            {
                foreach (SQLVar value in values)
                {
                    // The "@" prefix is added here, so SQLVar names are given without it. Every
                    // non-null value is sent as its text.
                    cmd.Parameters.AddWithValue("@" + value.Name, value.IsNull ? (object)DBNull.Value : value.StrValue);
                }
                List<SQLRow> rows = new List<SQLRow>();
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SQLRow row = new SQLRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Each column keeps its result-set name; a NULL cell uses the
                            // name-only SQLVar constructor.
                            row.addValue(reader.IsDBNull(i) ? new SQLVar(reader.GetName(i)) : new SQLVar(reader.GetName(i), toText(reader.GetValue(i))));
                        }
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        public void execDeleteCommand(string table, SQLVar key)
        {
            // With table "maps" and key Name this runs DELETE FROM `maps` WHERE `Name`=@Name; with
            // the value bound as a parameter.
            execCommand("DELETE FROM `" + table + "` WHERE `" + key.Name + "`=@" + key.Name + ";", key);
        }

        /// <summary>
        /// Inserts the row with match as its key, or updates the toSet columns of the existing one.
        /// </summary>
        public void execInsertOrUpdateCommand(string table, SQLVar match, List<SQLVar> toSet)
        {
            // For match Id and toSet A, B: columns is `Id`, `A`, `B`, values is @Id, @A, @B and
            // updates is `A`=@A, `B`=@B.
            string columns = "`" + match.Name + "`";
            string values = "@" + match.Name;
            string updates = "";
            foreach (SQLVar value in toSet)
            {
                columns += ", `" + value.Name + "`";
                values += ", @" + value.Name;
                updates += (updates.Length > 0 ? ", `" : "`") + value.Name + "`=@" + value.Name;
            }
            // Parameters are bound by name, so adding match after toSet still covers every
            // placeholder.
            List<SQLVar> all = new List<SQLVar>(toSet);
            all.Add(match);
            execCommand("INSERT INTO `" + table + "` (" + columns + ") VALUES (" + values + ") ON DUPLICATE KEY UPDATE " + updates + ";", all.ToArray());
        }

        public string DateTimeNow
        {
            // Uses the same format toText gives DateTime columns, in local time.
            get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        }

        static string toText(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            // Any other type uses the invariant culture, so a decimal 1.5 gives "1.5" on every
            // machine.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
