/*
 * Groups all aliases of one SteamID and caches a summary of them: the count, the most-used name,
 * and the name and time of the latest use. search, Delete and enumeration all work over the same
 * list. Both Delete overloads remove database rows through Alias.Delete and then rebuild the
 * summary. Code that adds to AliasList directly, as AliasDB.load does, must call updateStats
 * itself afterwards.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    public partial class AliasStats : IEnumerable<Alias>, IDisposable
    {
        #region Protected members
        string m_steamID;
        string m_aliases;
        string m_mostUsed;
        string m_lastUsed;
        string m_lastConnected;
        List<Alias> m_list;
        #endregion

        #region Constructors
        public AliasStats()
        {
            m_steamID = "";
            m_aliases = "";
            m_mostUsed = "";
            m_lastUsed = "";
            m_lastConnected = "";
            m_list = new List<Alias>();
        }
        #endregion

        #region Destructor
        private void releaseResources()
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed resources
                releaseResources();
            }
        }

        public new void Dispose()
        {
            Dispose(true);

            // Don't call finalizer:
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Matches on the SteamID or on any alias, using the same pre-cased query pair as
        /// Alias.search.
        /// </summary>
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_steamID.Contains(ucSearch)) { return true; }
            foreach (Alias a in m_list)
            {
                if (a.search(lcSearch,ucSearch)) { return true; }
            }
            return false;
        }

        public void Delete(Alias alias)
        {
            // The database row is deleted first, then the list entry, and then the summary is
            // rebuilt. Because Alias does not override Equals, Remove matches this exact object.
            alias.Delete();
            m_list.Remove(alias);
            updateStats();
        }

        public void Delete()
        {
            // Each alias row is deleted with its own statement. Afterwards the list is empty, and
            // updateStats leaves every name and time empty with Aliases set to "0".
            foreach (Alias alias in m_list)
            {
                alias.Delete();
            }
            m_list.Clear();
            updateStats();
        }

        /// <summary>
        /// Aliases is the number of aliases, MostUsed the name used most often, LastUsed the name
        /// used last and LastConnected when that was.
        /// </summary>
        public void updateStats()
        {
            // most starts at -1 so the first alias wins even with a count of 0. A UsedNum that
            // fails to parse counts as 0. On a tie the earlier alias is kept, so counts 5, 7, 7
            // pick the second alias.
            int most = -1;
            m_mostUsed = "";
            m_lastUsed = "";
            m_lastConnected = "";
            foreach (Alias alias in m_list)
            {
                int used = 0;
                int.TryParse(alias.UsedNum, out used);
                if (used > most)
                {
                    most = used;
                    m_mostUsed = alias.Name;
                }
                // Times are compared as text, character by character. That orders them by time
                // only when every value uses the same most-significant-first layout, such as
                // yyyy-MM-dd HH:mm:ss. A LastUsed that is empty never replaces the empty starting
                // value.
                if (string.CompareOrdinal(alias.LastUsed, m_lastConnected) > 0)
                {
                    m_lastConnected = alias.LastUsed;
                    m_lastUsed = alias.Name;
                }
            }
            // Aliases holds the count as text.
            m_aliases = m_list.Count.ToString();
        }

        public virtual IEnumerator<Alias> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        public virtual System.Collections.IEnumerator GetEnumerator2()
        {
            return m_list.GetEnumerator();
        }
        #endregion

        #region member access
        public string SteamID
        {
            get { return m_steamID; }
            set { m_steamID = value.ToUpper(); }
        }
        public string Aliases
        {
            get { return m_aliases; }
            set { m_aliases = value; }
        }

        public string MostUsed
        {
            get { return m_mostUsed; }
            set { m_mostUsed = value; }
        }

        public string LastUsed
        {
            get { return m_lastUsed; }
            set { m_lastUsed = value; }
        }

        public string LastConnected
        {
            get { return m_lastConnected; }
            set { m_lastConnected = value; }
        }

        /// <summary>
        /// This is the live list; additions made through it do not show in the summary until
        /// updateStats runs.
        /// </summary>
        public List<Alias> AliasList
        {
            get { return m_list; }
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic enumerator forwards to GetEnumerator2, so both forms walk the same list.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator2();
        }

        #endregion
    }
}
