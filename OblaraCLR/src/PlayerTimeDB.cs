/*
 * Loads player sessions whose connect time falls in a From–To window and groups them by SteamID
 * into PlayerTime objects. Each PlayerTime holds its PlayerSession list and a running total of
 * seconds. load clears the map, queries playersessions through SQLManager, creates a player the
 * first time an ID appears, and hands each row's session to that player. search builds lower- and
 * upper-cased copies of the text and passes them down through players to their sessions. Status
 * and LoadCompleation report progress, and LoadComplete fires once a load finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oblara.CLR
{
    /// <summary>
    /// Holds one PlayerTime per SteamID, and every call to load replaces the whole set.
    /// </summary>
    public class PlayerTimeDB : GenericDB, IDisposable
    {
        #region Declarations
        public virtual event EventHandler LoadComplete;
        string m_status;
        /// <summary>
        /// Progress percentage: reset to 0 when load starts, and set to 100 only inside
        /// raiseLoadComplete.
        /// </summary>
        int m_compleation;
        
        /// <summary>
        /// Uses the default case-sensitive string comparison, so IDs that differ only in letter
        /// case become separate players.
        /// </summary>
        Dictionary<string, PlayerTime> m_players;
        #endregion

        #region Constructors
        public PlayerTimeDB()
            : base()
        {
            m_status = "";
            m_compleation = 0;
            m_players = new Dictionary<string, PlayerTime>();
            // Both ends start at construction time, which gives an empty or near-empty window
            // until they are set.
            m_from = DateTime.Now;
            m_to = DateTime.Now;
        }
        #endregion

        #region Query
        /// <summary>
        /// These are typed as ValueType, but load unboxes both to DateTime, so assigning anything
        /// else makes load throw InvalidCastException.
        /// </summary>
        ValueType m_from; public ValueType From { get { return m_from; } set { m_from = value; } }
        ValueType m_to; public ValueType To { get { return m_to; } set { m_to = value; } }
        
        void clear()
        {
            m_players.Clear();
        }

        /// <summary>
        /// The sessions that connected between From and To, each added to its player.
        /// </summary>
        public virtual void load()
        {
            m_status = "Loading Player Sessions from DB";
            m_compleation = 0;
            // Clearing first means a load replaces the previous results rather than merging with
            // them.
            clear();
            // Dates go out as parameters in a fixed year-month-day, 24-hour text form to whole
            // seconds, whatever the current culture; fractional seconds are dropped.
            SQLVar from = new SQLVar("From", ((DateTime)m_from).ToString("yyyy-MM-dd HH:mm:ss"));
            SQLVar to = new SQLVar("To", ((DateTime)m_to).ToString("yyyy-MM-dd HH:mm:ss"));
            // BETWEEN includes both ends, so a session connecting exactly at From or To is kept.
            // Only the connect time is tested, so a session may run past To.
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM playersessions WHERE Connect BETWEEN @From AND @To;", from, to))
            {
                string steamID = row["SteamID"].StrValue;
                PlayerTime player = getPlayer(steamID);
                if (player == null)
                {
                    player = new PlayerTime();
                    player.SteamID = steamID;
                    m_players.Add(steamID, player);
                }
                // Name is overwritten on every row, so a player keeps the name from the last row
                // returned for that ID; with no ORDER BY, which row that is is not fixed.
                player.Name = row["Name"].StrValue;
                // addSession both stores the session and adds its seconds to the player's total.
                player.addSession(new PlayerSession(row));
            }
            m_status = "Loading Complete";
            raiseLoadComplete();
        }
        #endregion

        #region Search

        /// <summary>
        /// The cased copies are built once here, so each player and session compares against its
        /// stored pre-cased fields. A null text throws at ToLower. An empty text matches every
        /// player, because every string contains the empty string.
        /// </summary>
        public List<PlayerTime> search(string text)
        {
            string ucSearch, lcSearch;
            lcSearch = text.ToLower();
            ucSearch = text.ToUpper();
            List<PlayerTime> results = new List<PlayerTime>();
            foreach (KeyValuePair<string, PlayerTime> pair in m_players)
                if (pair.Value.search(lcSearch, ucSearch))
                    results.Add(pair.Value);
            return results;
        }

        /// <summary>
        /// Returns null rather than throwing when the ID is absent; a null ID throws from the
        /// dictionary.
        /// </summary>
        public PlayerTime getPlayer(string steamID)
        {
            PlayerTime tm = null;
            m_players.TryGetValue(steamID, out tm);
            return tm;
        }
        #endregion

        #region Accessors
        public virtual string Status { get { return m_status; } }

        public virtual int LoadCompleation { get { return m_compleation; } }
        #endregion

        #region Events
        protected void raiseLoadComplete()
        {
            // Any exception from a handler is caught and discarded, so load still returns
            // normally, but handlers later in the invocation list are not reached.
            try
            {
                // Completion is set before the handlers run, so a handler reading LoadCompleation
                // already sees 100.
                m_compleation = 100;
                // Copying the delegate to a local means the null check and the call use the same
                // snapshot even if a handler unsubscribes in between.
                EventHandler handler = LoadComplete;
                if (handler != null)
                    handler(this, new EventArgs());
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only empties the player map; the PlayerTime objects themselves are not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_players.Clear();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    #region PlayerTime class
    /// <summary>
    /// Keeps one player's sessions in the order they were added, and addSession keeps their summed
    /// duration up to date.
    /// </summary>
    public class PlayerTime : IEnumerable<PlayerSession>, IDisposable
    {
        #region Declarations
        string m_steamID; public string SteamID { get { return m_steamID;} set { m_steamID = value; } }
        string m_name; string m_lcName;
        
        /// <summary>
        /// The setter also stores a lower-cased copy for search, so assigning null throws at
        /// ToLower.
        /// </summary>
        public string Name { get { return m_name; } set { m_name = value; m_lcName = value.ToLower(); } }
        int m_timeSec; public string TimeStr 
        {
            get 
            {  
                // Prints days:hours:minutes:seconds with each part padded to at least two digits.
                // For example, 93784 s is 1 day, 2 h, 3 m and 4 s, and gives 01:02:03:04; a count
                // of 100 days or more prints all its digits.
                TimeSpan ts = TimeSpan.FromSeconds(m_timeSec);
                String dur = "";
                if (ts.Days < 10) dur += "0"; dur += ts.Days + ":";
                if (ts.Hours < 10) dur += "0"; dur += ts.Hours + ":";
                if (ts.Minutes < 10) dur += "0"; dur += ts.Minutes + ":";
                if (ts.Seconds < 10) dur += "0"; dur += ts.Seconds;
                return dur;
            }                                                                                     
        }
        public int TimeSec { get{return m_timeSec; } }
        List<PlayerSession> m_sessions;
        #endregion

        #region Constructors
        public PlayerTime()
        {
            m_sessions = new List<PlayerSession>();
            m_steamID = "";
            m_name = "";
            m_lcName = "";
            m_timeSec = 0;
        }
        #endregion

        #region Session Management
        #region IEnumerable<PlayerSession> Members
        
        /// <summary>
        /// The explicit IEnumerable implementation below calls this method, so overriding it
        /// changes non-generic enumeration but not the generic GetEnumerator.
        /// </summary>
        public virtual IEnumerator GetEnumerator2()
        {
            return m_sessions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator2();
        }

        public virtual IEnumerator<PlayerSession> GetEnumerator()
        {
            // Enumerates the live list, so adding a session during enumeration makes the
            // enumerator throw.
            return m_sessions.GetEnumerator();
        }
        #endregion

        public int NumSessions { get { return m_sessions.Count; } }

        public void addSession(PlayerSession newSession)
        {
            m_sessions.Add(newSession);
            // This is the only place the total changes; a session whose times failed to parse adds
            // 0.
            m_timeSec = newSession.TimeSec + m_timeSec;
        }
        #endregion

        #region Search
        /// <summary>
        /// Checks the SteamID against the upper-cased text, then the stored lower-case name against
        /// the lower-cased text, then each session, and returns at the first match.
        /// </summary>
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_steamID.Contains(ucSearch))
                return true;
            if (m_lcName.Contains(lcSearch))
                return true;
            foreach (PlayerSession session in this.m_sessions)
                if (session.search(lcSearch, ucSearch))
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
    }
    #endregion

    #region PlayerSession class
    /// <summary>
    /// One session row; connect and disconnect stay as the text read from the database, and the
    /// duration is computed once, at construction.
    /// </summary>
    public class PlayerSession : IDisposable
    {
        #region Declarations
        string m_name; string m_lcName; public string Name { get { return m_name; } set { m_name = value; m_lcName = value.ToLower(); } }
        string m_map; public string Map { get { return m_map; } set { m_map = value; }}
        string m_connect; public string Connect { get { return m_connect; } set { m_connect = value; }}
        string m_disconnect; public string Disconnect { get { return m_disconnect; } set { m_disconnect = value; } }
        int m_timeSec; 
        public string TimeStr 
        {
            get
            {                                     
                TimeSpan ts = TimeSpan.FromSeconds(m_timeSec);
                // The constant "c" format gives [d.]hh:mm:ss. For example, 93784 s prints as
                // 1.02:03:04, and 3725 s prints as 01:02:05.
                return ts.ToString(@"c");
            }
        }
        public int TimeSec { get{return m_timeSec; } }
        #endregion

        #region Constructor
        public PlayerSession()
        {
            m_name = "";
            m_lcName = "";
            m_map ="";
            m_connect = "";
            m_disconnect = "";
            m_timeSec = 0;
        }

        /// <summary>
        /// A playersessions row; its time runs from Connect to Disconnect.
        /// </summary>
        public PlayerSession(SQLRow row) : this()
        {
            // Assigned through the setter so that the lower-cased search copy is filled as well.
            Name = row["Name"].StrValue;
            m_map = row["Map"].StrValue;
            m_connect = row["Connect"].StrValue;
            m_disconnect = row["Disconnect"].StrValue;
            DateTime connect, disconnect;
            // If either text fails to parse under the current culture's rules, the duration stays
            // 0.
            if (DateTime.TryParse(m_connect, out connect) && DateTime.TryParse(m_disconnect, out disconnect))
            {
                // The int cast truncates fractional seconds, and a disconnect earlier than the
                // connect gives a negative duration.
                m_timeSec = (int)(disconnect - connect).TotalSeconds;
            }
        }
        #endregion

        #region Search
        /// <summary>
        /// Matches the lower-cased name, or the map as stored, against the lower-cased text.
        /// </summary>
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_lcName.Contains(lcSearch))
                return true;
            if (m_map.Contains(lcSearch))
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
    }
    #endregion
}
