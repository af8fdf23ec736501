/*
 * Represents one name that a SteamID has used, with its last use time, use count and address.
 * AliasDB loads these, and the parameterless constructor makes a blank one for a new entry. A
 * lower-case copy of the name is kept beside it, so search can compare against a pre-lowered
 * query. The constructors and the Name setter keep the two names in step. Delete removes the
 * aliases row keyed by SteamID and Name, using bound parameters.
 */
using System;

namespace Oblara.CLR
{
    public class Alias : IDisposable
    {
        #region Constructors
        public Alias(string steamID, string name, string lastUsed, string usedNum, string address)
        {
            m_steamID = steamID;
            m_name = name;
            // A null name yields an empty lower-case copy, so search does not fail on it.
            m_lcName = (name != null) ? name.ToLower() : "";
            m_lastUsed = lastUsed;
            m_usedNum = usedNum;
            m_address = address;
            m_blocked = false;
        }

        public Alias()
        {
            m_steamID = "";
            m_name = "";
            m_lcName = "";
            // A new alias takes its LastUsed text from SQLManager.DateTimeNow and starts with a
            // use count of "0".
            m_lastUsed = SQLManager.Instance.DateTimeNow;
            m_usedNum = "0";
            m_address = "";
            m_blocked = false;
        }
        #endregion

        #region Private members
        string m_steamID;
        string m_name;
        string m_lastUsed;
        string m_usedNum;
        string m_address;
        bool m_blocked;
        
        // Private temp variables
        string m_lcName;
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

        public void Delete()
        {
            SQLManager.Instance.execCommand("DELETE FROM aliases WHERE SteamID=@SteamID AND Name=@Name;", new SQLVar("SteamID", m_steamID), new SQLVar("Name", m_name));
        }

        #region member access
        /// <summary>
        /// lcSearch must already be lower case and ucSearch upper case. The SteamID is checked
        /// against the upper form; the name, address and LastUsed are checked against the lower
        /// form. For example, "bob" matches the name "BobX", because its copy is "bobx".
        /// </summary>
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_steamID.Contains(ucSearch)) { return true; }
            if (m_lcName.Contains(lcSearch)) { return true; }
            if (m_address.Contains(lcSearch)) { return true; }
            if (m_lastUsed.Contains(lcSearch)) { return true; }
            return false;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; m_lcName = value.ToLower(); }
        }
        public string SteamID
        {
            get { return m_steamID; }
            // The ID is stored upper case so that it matches search's upper-cased query whatever
            // case was passed in; the first constructor assigns its argument as given.
            set { m_steamID = value.ToUpper(); }
        }
        public string LastUsed
        {
            get { return m_lastUsed; }
            set { m_lastUsed = value; }
        }
        public string UsedNum
        {
            get { return m_usedNum; }
            set { m_usedNum = value; }
        }
        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }

        public bool Blocked
        {
            get { return m_blocked; }
            set { m_blocked = value; }
        }
        #endregion

    }
}
