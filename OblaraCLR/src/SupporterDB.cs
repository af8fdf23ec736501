/*
 * Keeps an in-memory list of supporters filled by load from Supporter.LoadSupporters. add inserts
 * a supporter and drops any earlier entry with the same SteamID. search filters the list with
 * pre-cased text. getSupporter looks in the list first and otherwise asks the database. Status and
 * LoadCompleation report the progress of load.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    public class SupporterDB : GenericDB, IDisposable
    {
        #region Declarations
        public virtual event EventHandler LoadComplete;
        List<Supporter> m_supporters;
        private String m_status;
        private int m_compleation;
        #endregion

        #region Constructor
        public SupporterDB()
            : base()
        {
            m_compleation = 0;
            m_status = "";
            m_supporters = new List<Supporter>();
        }
        #endregion

        #region Loading
        public virtual void load()
        {
            m_status = "Loading Supporters from DB";
            m_compleation = 0;
            // Replaces the whole list with a fresh query result, discarding anything added through
            // add.
            m_supporters = Supporter.LoadSupporters();
            m_compleation = 100;
            m_status = "Loading Complete";

        }

        #endregion

        #region Management
        public void add(Supporter newSupporter)
        {
            // A removal is followed at once by break, because continuing to enumerate a changed
            // list throws, so at most one matching entry is removed.
            foreach (Supporter supporter in m_supporters)
            {
                if (supporter.SteamID == newSupporter.SteamID)
                {
                    m_supporters.Remove(supporter);
                    break;
                }
            }
            // The new entry is appended, so a replaced supporter moves to the end of the list.
            m_supporters.Add(newSupporter);
        }
        
        public int SupportersLoaded 
        {
            get { return m_supporters.Count; }
        }
        #endregion
        
        #region Search

        public List<Supporter> search(String text)
        {
            string ucSearch, lcSearch;
            lcSearch = text.ToLower();
            // An empty text matches every supporter; a null text throws at ToLower.
            ucSearch = text.ToUpper();
            
            List<Supporter> results = new List<Supporter>();
            foreach(Supporter supporter in m_supporters)
                if (supporter.search(lcSearch, ucSearch))
                    results.Add(supporter);
            return results;
        }

        public Supporter getSupporter(String steamID)
        {
            foreach (Supporter s in m_supporters)
                if (s.SteamID == steamID)
                    return s;
            // A supporter fetched or created here is not added to the list.
            return Supporter.GetSupporter(steamID);
        }
        #endregion

        #region Accessors

        public virtual String Status { get { return m_status; } }
        
        public virtual int LoadCompleation { get { return m_compleation; } }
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
    }
}
