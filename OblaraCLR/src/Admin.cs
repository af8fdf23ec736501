/*
 * Holds one administrator built from a database row. The Login and Password columns become the
 * name and password, and every other column becomes a named right. The indexer reads those rights,
 * and Delete removes the matching admins row through the shared SQLManager after quoting the
 * login.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    public class Admin : IDisposable
    {
        #region Protected
        string m_username;
        string m_password;

        Dictionary<string, bool> m_rights;
        #endregion

        #region Constructors
        /// <summary>
        /// From an admins row: Login, Password, and each other column a right ("1" grants it).
        /// </summary>
        public Admin(SQLRow row)
        {
            m_rights = new Dictionary<string, bool>();
            // Column names become right names exactly as spelled, so the indexer lookup is
            // case-sensitive; a column named "Kick" is not found as "kick".
            foreach (KeyValuePair<string, SQLVar> pair in row)
            {
                if (pair.Key == "Login") { m_username = pair.Value.StrValue; }
                else if (pair.Key == "Password") { m_password = pair.Value.StrValue; }
                else { m_rights[pair.Key] = pair.Value.StrValue == "1"; }
            }
        }
        #endregion

        #region Destructor
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public new void Dispose()
        {
            Dispose(true);

            // Don't call finalizer:
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Public methods
        public void Delete()
        {
            // The login is escaped before it is spliced into the SQL text; a null name becomes an
            // empty string, so the statement then targets Login=''.
            SQLManager.Instance.execCommand("DELETE FROM admins WHERE Login='" + escape(m_username) + "';");
        }

        private static string escape(string value)
        {
            if (value == null) { return ""; }
            // Backslashes and single quotes are both doubled, so a\b'c becomes a\\b''c inside the
            // quoted literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region Public members
        // Name
        public string Name
        {
            get { return m_username; }
        }

        // Password
        public string Password
        {
            get { return m_password; }
        }

        // Access Rights
        public bool this[string index]
        {
            get
            {
                // A right the row never had reads as denied instead of throwing
                // KeyNotFoundException.
                if (m_rights.ContainsKey(index) == false)
                { return false; }
                return m_rights[index];
            }
        }

        /// <summary>
        /// This returns the live dictionary, so changes made through it alter what the indexer
        /// answers.
        /// </summary>
        public Dictionary<string, bool> Rights
        {
            get { return m_rights; }
        }
        #endregion
    }
}
