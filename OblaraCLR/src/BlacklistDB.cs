/*
 * Caches the whole blacklist table as BlacklistedPlayer objects for searching and lookup. load
 * empties the cache and reads every row, copying the columns through the player's setters, which
 * also build the lower-case search copies. It then raises LoadComplete. search and getPlayer
 * consult only this cache, and Delete drops an entry from the list and then from the database.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    public class BlacklistDB : GenericDB, IDisposable
    {
        #region Contstructors
        public BlacklistDB()
        {
            m_list = new List<BlacklistedPlayer>();
            m_compleation = 0;
            m_status = "";
        }
        #endregion
		
		#region Destructor
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
				m_list.Clear();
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
        public virtual void load()
        {
            m_status = "Loading Blacklist from DB";
            m_compleation = 0;
            m_list.Clear();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM blacklist;"))
            {
                BlacklistedPlayer player = new BlacklistedPlayer();
                // The setter upper-cases the SteamID, and getPlayer compares it exactly, so
                // callers must pass an upper-case ID.
                player.SteamID = row["SteamID"].StrValue;
                player.Name = row["Name"].StrValue;
                player.Reason = row["Reason"].StrValue;
                player.Admin = row["Admin"].StrValue;
                player.Info = row["Info"].StrValue;
                // The date text is kept verbatim because, together with the SteamID, it identifies
                // the row when the entry is deleted.
                player.DateStr = row["Date"].StrValue;
                m_list.Add(player);
            }
            m_status = "Loading Complete";
            raiseLoadComplete();
        }

        public void Delete(BlacklistedPlayer player)
        {
            // The cache entry is removed before the database row is deleted.
            m_list.Remove(player);
            player.Delete();
        }
        #endregion

        #region Private members
        List<BlacklistedPlayer> m_list;
        int m_compleation;
        string m_status;
        #endregion

        #region Public members
        public int NumLoaded
        {
            get { return m_list.Count; }
        }
        #endregion

        #region Status/Compleation methods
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
            try
            {
                // LoadCompleation is set to 100 before the handlers run, and handler exceptions
                // are swallowed, so load returns normally.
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

        #region Search

        public List<BlacklistedPlayer> search(string text)
        {
            List<BlacklistedPlayer> ret = new List<BlacklistedPlayer>();

            // The query is cased both ways once, so each player's search compares against
            // pre-cased fields without re-casing them.
            string lcText = text.ToLower();
            string ucText = text.ToUpper();

            foreach (BlacklistedPlayer p in m_list)
            {
                if (p.search(lcText, ucText))
                {
                    ret.Add(p);
                }
            }

            return ret;
        }

        public BlacklistedPlayer getPlayer(string steamID, string date)
        {
            foreach (BlacklistedPlayer p in m_list)
            {
                // A match needs both an exact SteamID and an exact date string. With no match, a
                // new blank player stamped with the current time is returned, not null.
                if (p.SteamID == steamID && p.DateStr == date) { return p; }
            }
            return new BlacklistedPlayer();
        }

        #endregion
    }
}
