/*
 * Keeps every alias in memory, grouped by SteamID with one AliasStats per group, so searches and
 * lookups run without further queries. load clears the cache, reads the whole aliases table and
 * buckets the rows by SteamID. It then recomputes each group's summary and raises LoadComplete.
 * search and getStats read only this cache, so they find nothing until load has run. Status and
 * LoadCompleation report progress; LoadCompleation becomes 100 when loading ends.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    public class AliasDB : GenericDB, IDisposable
    {
        #region Constructors
        public AliasDB()
        {
            m_aliases = new Dictionary<string, AliasStats>();
            m_totalAliases = 0;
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
			
        #region Internals
        /// <summary>
        /// The key is Alias.SteamID exactly as read from the row, and the dictionary's default
        /// comparison is case-sensitive.
        /// </summary>
        Dictionary<string, AliasStats> m_aliases;
        string m_status;
        int m_compleation;
        int m_totalAliases;
        #endregion

        #region Public methods
        /// <summary>
        /// Groups the aliases by SteamID, one AliasStats each.
        /// </summary>
        public virtual void load()
        {
            m_status = "Loading Aliases from DB";
            m_compleation = 0;
            m_aliases.Clear();
            m_totalAliases = 0;
            // Rows that share a SteamID go to the same AliasStats, so three rows for one ID give
            // PlayersLoaded 1 and AliasesLoaded 3.
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM aliases;"))
            {
                Alias alias = new Alias(row["SteamID"].StrValue, row["Name"].StrValue, row["LastUsed"].StrValue, row["UsedNum"].StrValue, row["Address"].StrValue);
                AliasStats stats;
                if (!m_aliases.TryGetValue(alias.SteamID, out stats))
                {
                    stats = new AliasStats();
                    stats.SteamID = alias.SteamID;
                    m_aliases.Add(alias.SteamID, stats);
                }
                stats.AliasList.Add(alias);
                m_totalAliases++;
            }
            // Summaries are computed only after all rows are in, because each group's most-used
            // and last-used names depend on its full list.
            foreach (AliasStats stats in m_aliases.Values)
            {
                stats.updateStats();
            }
            m_status = "Loading Complete";
            raiseLoadComplete();
        }

        /// <summary>
        /// The players whose SteamID or any alias matches the text.
        /// </summary>
        public List<AliasStats> search(string text)
        {
            string lcSearch = text.ToLower();
            string ucSearch = text.ToUpper();
            List<AliasStats> results = new List<AliasStats>();
            // A group is added at most once, when its SteamID or any of its aliases matches.
            foreach (AliasStats stats in m_aliases.Values)
            {
                if (stats.search(lcSearch, ucSearch)) { results.Add(stats); }
            }
            return results;
        }

        public AliasStats getStats(string steamID)
        {
            // An unknown or differently cased SteamID yields a fresh empty AliasStats rather than
            // null, and that object is not added to the cache.
            if (m_aliases.ContainsKey(steamID)) { return m_aliases[steamID]; }
            return new AliasStats();
        }
        #endregion

        #region Public members

        public int AliasesLoaded
        {
            get { return m_totalAliases; }
        }

        public int PlayersLoaded
        {
            get { return m_aliases.Count; }
        }

        // Status 
        public virtual string Status
        {
            get { return m_status; }
        }

        // Completion property loading
        public virtual int LoadCompleation
        {
            get { return m_compleation; }
        }
        #endregion

        #region LoadCompleteEvent
        public virtual event EventHandler LoadComplete;

        protected void raiseLoadComplete()
        {
            // LoadCompleation is set to 100 before the handlers run, and any exception a handler
            // throws is swallowed, so load returns normally.
            try
            {
                m_compleation = 100;
                if (LoadComplete != null)
                {
                    LoadComplete(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
