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
        Dictionary<string, AliasStats> m_aliases;
        string m_status;
        int m_compleation;
        int m_totalAliases;
        #endregion

        #region Public methods
        /// <summary>
        /// An unknown ID yields a fresh, empty AliasStats that is not stored, so changes to it are
        /// lost. Lookup is case-sensitive, and a null ID throws.
        /// </summary>
        public AliasStats getStats(string steamID)
        {
            if (m_aliases.ContainsKey(steamID)) { return m_aliases[steamID]; }
            return new AliasStats();
        }
        #endregion

        #region Public members

        /// <summary>
        /// Counted separately from the map; PlayersLoaded is the number of distinct IDs.
        /// </summary>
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
            // Null until it is set, since the constructor leaves it unset.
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
            // Exceptions thrown by handlers are caught here and do not reach the caller.
            try
            {
                // Completion reads 100 before handlers run, so they see a finished load.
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
