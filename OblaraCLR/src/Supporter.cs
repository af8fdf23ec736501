/*
 * Represents a row of the supporters table. Alongside each searched field it keeps a pre-cased
 * copy: lower-case name, group and notes, upper-case SteamID and lower-case mail. search can then
 * match by plain Contains against text the caller has already cased. Static loaders read the table
 * through SQLManager, and GetSupporter falls back to an ID-only object when no row exists. Admin
 * and Expires are derived from the stored group and expiry text.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    public class Supporter : IDisposable 
    {
        #region Declarations
        string m_name; string m_lcName;
        string m_steamID; 
        string m_group; string m_lcGroup;
        string m_lastEdited;
        string m_notes; string m_lcNotes;
        string m_expireDate;
        string m_mail;
        int m_donated;
        bool m_mailed;
        public string Name { get { return m_name; } set { m_name = value; m_lcName = value.ToLower(); } }
        
        public string SteamID { get { return m_steamID; } set { m_steamID = value.ToUpper(); } }
        public string Group { get { return m_group; } set { m_group = value; m_lcGroup = value.ToLower(); } }
        public string LastEdited { get { return m_lastEdited; } set { m_lastEdited = value; } }
        public string Notes { get { return m_notes; } set { m_notes = value; m_lcNotes = value.ToLower(); } }
        public string ExpireDate { get { return m_expireDate; } private set { m_expireDate = value; } }
        public string Mail { get { return m_mail; } set { m_mail = value.ToLower(); } }
        public int Donated { get { return m_donated; } set { m_donated = value; } }
        public bool Mailed { get { return m_mailed; } set { m_mailed = value; } }
        /// <summary>
        /// Exact, case-sensitive match against four group names; any other group, including an
        /// empty one, is not an admin.
        /// </summary>
        public bool Admin { get { return m_group == "Head_Admin" || m_group == "Guard_Admin_1" || m_group == "Guard_Admin_2" || m_group == "Guard_Admin_3"; } }
        /// <summary>
        /// True whenever any expiry text was loaded; the text is not parsed as a date.
        /// </summary>
        public bool Expires { get { return m_expireDate.Length > 0; } }
        bool m_hasExpired; public bool HasExpired { get { return m_hasExpired; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Every field starts empty or zero, so a column missing from the row keeps its default,
        /// and a column not named below is ignored.
        /// </summary>
        public Supporter(SQLRow row)
        {
            m_name = "";
            m_steamID = "";
            m_group = "";
            m_lastEdited = "";
            m_notes = "";
            m_expireDate = "";
            m_mail = "";
            m_lcName = "";
            m_lcGroup = "";
            m_lcNotes = "";
            m_donated = 0;
            m_mailed = false;
            m_hasExpired = false;
            // SteamID, Name, Group, Notes and Mail go through their setters so the cased copies
            // are set. LastEdited is stored as read, and getValue writes Donated and Mailed
            // straight into their fields.
            foreach (KeyValuePair<string, SQLVar> pair in row)
                if (pair.Key == "SteamID")
                    SteamID = pair.Value.StrValue;
                else if (pair.Key == "Name")
                    Name = pair.Value.StrValue;
                else if (pair.Key == "Group")
                    Group = pair.Value.StrValue;
                else if (pair.Key == "LastEdited")
                    m_lastEdited = pair.Value.StrValue;
                else if (pair.Key == "Notes")
                    Notes = pair.Value.StrValue;
                else if (pair.Key == "ExpireDate")
                    ExpireDate = pair.Value.StrValue;
                else if (pair.Key == "Mail")
                    Mail = pair.Value.StrValue;
                else if (pair.Key == "Donated")
                    pair.Value.getValue(ref m_donated);
                else if (pair.Key == "Mailed")
                    pair.Value.getValue(ref m_mailed);
        }

        /// <summary>
        /// Stores the ID upper-cased, as the SteamID setter does. The search copy of the group is
        /// "supporter" while Group itself is empty, so a group search can match it.
        /// </summary>
        public Supporter(string SteamID)
        {
            m_name = "";
            m_steamID = SteamID.ToUpper();
            m_group = "";
            m_lastEdited = "";
            m_notes = "";
            m_expireDate = "";
            m_mail = "";
            m_donated = 0;
            m_lcName = "";
            m_lcGroup = "supporter";
            m_lcNotes = "";
            m_mailed = false;
            m_hasExpired = false;
        }

        public Supporter()
        {
            m_name = "";
            m_steamID = "";
            m_group = "";
            m_lastEdited = "";
            m_notes = "";
            m_expireDate = "";
            m_mail = "";
            m_donated = 0;
            m_lcName = "";
            m_lcGroup = "";
            m_lcNotes = "";
            m_mailed = false;
            m_hasExpired = false;
        }
        #endregion

        #region Loading
        /// <summary>
        /// Returns one Supporter per row of the table, in the order the query returns them.
        /// </summary>
        public static List<Supporter> LoadSupporters()
        {
            List<Supporter> supporters = new List<Supporter>();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM supporters;"))
                supporters.Add(new Supporter(row));
            return supporters;
        }

        /// <summary>
        /// The supporter with that SteamID, or a new one holding only the ID when there is none.
        /// </summary>
        public static Supporter GetSupporter(string steamID)
        {
            // Returning from inside the loop means only the first matching row is used. The ID is
            // sent as given, not upper-cased.
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM supporters WHERE SteamID=@SteamID;", new SQLVar("SteamID", steamID)))
                return new Supporter(row);
            return new Supporter(steamID);
        }
        #endregion

        #region Search
        /// <summary>
        /// The caller passes the text already lower- and upper-cased. SteamID is matched against
        /// the upper-cased form and every other field against the lower-cased form, with expiry
        /// text compared as stored.
        /// </summary>
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_lcName.Contains(lcSearch))
                return true;
            if (m_lcNotes.Contains(lcSearch))
                return true;
            if (m_lcGroup.Contains(lcSearch))
                return true;
            if (m_steamID.Contains(ucSearch))
                return true;
            if (m_mail.Contains(lcSearch))
                return true;
            if( m_expireDate.Contains(lcSearch) )
                return true;
            return false;
        }
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion

        public override string ToString()
        {
            return m_name + " [" + m_steamID + "]";
        }
    }
}
