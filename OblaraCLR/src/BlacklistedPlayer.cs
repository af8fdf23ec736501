/*
 * Holds one blacklist entry: who was banned, by which admin, why, any extra info, and when. Each
 * text setter also stores a lower-case copy, and the SteamID is stored upper case, so search can
 * match a pre-cased query without re-casing every field. In the database the entry is identified
 * by its SteamID plus the exact date text, and Delete uses these two as its parameters.
 */
using System;

namespace Oblara.CLR
{
    public class BlacklistedPlayer : IDisposable
    {
        #region Constructors
        public BlacklistedPlayer()
        {
            m_admin = "";
            m_info = "";
            m_lcAdmin = "";
            m_lcInfo = "";
            m_lcName = "";
            m_lcReason = "";
            m_name = "";
            m_reason = "";
            m_steamID = "";

            System.DateTime date = System.DateTime.Now;
            // A new entry defaults to the local current time in a sortable text form. Delete later
            // matches on this same text, so DateStr must hold the database's exact form.
            m_date = date.ToString("yyyy-MM-dd HH:mm:ss");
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
			
        #region Private members
        string m_steamID;
        string m_name;
        string m_lcName;
        string m_reason;
        string m_lcReason;
        string m_admin;
        string m_lcAdmin;
        string m_info;
        string m_lcInfo;
        string m_date;
        #endregion

        #region Methods
        /// <summary>
        /// Checks the SteamID first, then the name, reason, admin and info; the first hit returns
        /// true.
        /// </summary>
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_steamID.Contains(ucSearch)) { return true; }
            if (m_lcName.Contains(lcSearch)) { return true; }
            if (m_lcReason.Contains(lcSearch)) { return true; }
            if (m_lcAdmin.Contains(lcSearch)) { return true; }
            if (m_lcInfo.Contains(lcSearch)) { return true; }
            return false;
        }

        public void Delete()
        {
            SQLManager.Instance.execCommand("DELETE FROM blacklist WHERE SteamID=@SteamID AND Date=@Date;", new SQLVar("SteamID", m_steamID), new SQLVar("Date", m_date));
        }
        #endregion

        #region Public members
        public string SteamID
        {
            get { return m_steamID; }
            set { m_steamID = value.ToUpper(); }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; m_lcName = value.ToLower(); }
        }
        /// <summary>
        /// The stored text is parsed on every read and returned boxed as a DateTime. Text that
        /// Convert.ToDateTime cannot parse throws a FormatException here.
        /// </summary>
        public ValueType Date
        {
            get { return Convert.ToDateTime(m_date); }
        }
        public string DateStr
        {
            get { return m_date; }
            // Unlike the other text setters, this one keeps no lower-case copy, because dates are
            // not part of search.
            set { m_date = value; }
        }
        public string Reason
        {
            get { return m_reason; }
            set { m_reason = value; m_lcReason = value.ToLower(); }
        }
        public string Admin
        {
            get { return m_admin; }
            set { m_admin = value; m_lcAdmin = value.ToLower(); }
        }
        public string Info
        {
            get { return m_info; }
            set { m_info = value; m_lcInfo = value.ToLower(); }
        }
        #endregion
    }
}
