/*
 * Builds per-map win statistics from the mapbalance table. MapBalanceDB.load reads every row and
 * turns each into a MapBalanceSession. It groups the sessions by map name into MapBalanceMap
 * objects and then raises LoadComplete. Each MapBalanceMap keeps running totals as sessions
 * arrive: on every addSession it recomputes its win percentages and newest play date and clears
 * its cached display strings, so the getters rebuild them on next read. Lookups by name and
 * substring search run over the loaded dictionary, so they find nothing until load has filled it.
 */
using System;
using System.Collections.Generic;

using FenbeTro.CLR;

namespace Oblara.CLR
{
    public class MapBalanceSession : IDisposable
    {
        private string m_map;
        /// <summary>
        /// Boxed DateTime parsed from the Date column; DateStr keeps the text exactly as read.
        /// </summary>
        private ValueType m_date;
        private string m_dateStr;
        private int m_tWins;
        private int m_ctWins;
        private int m_players;

        /// <summary>
        /// A session from a mapbalance row.
        /// </summary>
        public MapBalanceSession(SQLRow row)
        {
            m_map = row["Map"].StrValue;
            m_dateStr = row["Date"].StrValue;
            // Parsed with the invariant culture so the result does not depend on the machine's
            // regional settings; text that is not a date throws FormatException, which stops the
            // whole load.
            m_date = Convert.ToDateTime(m_dateStr, System.Globalization.CultureInfo.InvariantCulture);
            // Each count is written straight into its field through the ref argument.
            row["TWins"].getValue(ref m_tWins);
            row["CTWins"].getValue(ref m_ctWins);
            row["Players"].getValue(ref m_players);
        }

        private void m_uninit()
        {
        }

        public string Map
        {
            get
            {
                return m_map;
            }
            set
            {
                m_map = value;
            }
        }

        public ValueType Date
        {
            get
            {
                return m_date;
            }
        }

        public string DateStr
        {
            get
            {
                return m_dateStr;
            }
        }

        public int TWins
        {
            get
            {
                return m_tWins;
            }
            set
            {
                m_tWins = value;
            }
        }

        public int CTWins
        {
            get
            {
                return m_ctWins;
            }
            set
            {
                m_ctWins = value;
            }
        }

        public int Players
        {
            get
            {
                return m_players;
            }
            set
            {
                m_players = value;
            }
        }

        #region dispose

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                m_uninit();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            
        }

        #endregion
    }

    public class MapBalanceMap : IDisposable, IEnumerable<MapBalanceSession>
    {
        private string m_name;

        private string m_tWinStr;
        private string m_ctWinStr;
        private string m_tWinProStr;
        private string m_ctWinProStr;

        private int m_tWins;
        private int m_ctWins;
        private int m_tWinPro;
        private int m_ctWinPro;

        /// <summary>
        /// Null until the first session arrives; addSession tests for that before casting to
        /// DateTime.
        /// </summary>
        private ValueType m_lastPlayed;
        private string m_lastPlayedStr;

        /// <summary>
        /// Sessions in the order they were added; sessions sharing a date are all kept.
        /// </summary>
        List<MapBalanceSession> m_sessions;

        public MapBalanceMap(string name)
        {
            m_name = name;
            m_lastPlayedStr = "";
            m_sessions = new List<MapBalanceSession>();
        }

        private void m_uninit()
        {
            m_sessions.Clear();
        }

        /// <summary>
        /// Adds the session to the totals, the win percentages and the last played date.
        /// </summary>
        public void addSession(MapBalanceSession session)
        {
            m_sessions.Add(session);
            m_tWins += session.TWins;
            m_ctWins += session.CTWins;
            // Percentages use the running totals over all sessions so far, not just the one being
            // added.
            int rounds = m_tWins + m_ctWins;
            // Math.Round rounds halves to even: 1 T win out of 8 rounds gives 12.5, stored as 12.
            // With 7 T and 3 CT wins the results are 70 and 30.
            m_tWinPro = rounds > 0 ? (int)Math.Round(100.0 * m_tWins / rounds) : 0;
            // Taken as the remainder so the two always sum to 100 once any round was won; with no
            // wins at all both stay 0.
            m_ctWinPro = rounds > 0 ? 100 - m_tWinPro : 0;
            // Drops the cached text so each getter rebuilds it from the new numbers on its next
            // read.
            m_tWinStr = m_ctWinStr = m_tWinProStr = m_ctWinProStr = null;

            // A later session date replaces the last played date; an equal or earlier one leaves
            // it unchanged.
            if (m_lastPlayed == null || (DateTime)session.Date > (DateTime)m_lastPlayed)
            {
                m_lastPlayed = session.Date;
                m_lastPlayedStr = session.DateStr;
            }
        }

        //////////////////////////////////////
        // IEnumerable methods
        //////////////////////////////////////

        #region IEnumerable

        public virtual System.Collections.IEnumerator GetEnumerator2()
        {
            // Non-generic enumerator over the same list, used by the explicit IEnumerable
            // implementation.
            return m_sessions.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator2();
        }

        public virtual IEnumerator<MapBalanceSession> GetEnumerator()
        {
            return m_sessions.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Compares by value through DateTime.Equals on the boxed dates and returns the first
        /// session added with that date, or null.
        /// </summary>
        public MapBalanceSession getSession(ValueType date)
        {
            foreach(MapBalanceSession session in m_sessions)
            {
                if (object.Equals(session.Date, date))
                {
                    return session;
                }
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive text match against DateStr, so a differently formatted string for
        /// the same moment is not found.
        /// </summary>
        public MapBalanceSession getSession(string date)
        {
            foreach (MapBalanceSession session in m_sessions)
            {
                if (session.DateStr == date)
                {
                    return session;
                }
            }

            return null;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public string TWin
        {
            get
            {
                // Built lazily and cached until the next addSession clears it; the other three
                // text getters work the same way.
                if (m_tWinStr == null)
                {
                    m_tWinStr = m_tWins.ToString();
                }

                return m_tWinStr;
            }
        }

        public string CTWin
        {
            get
            {
                if (m_ctWinStr == null)
                {
                    m_ctWinStr = m_ctWins.ToString();
                }

                return m_ctWinStr;
            }
        }

        public string TWinPro
        {
            get
            {
                if (m_tWinProStr == null)
                {
                    // The number followed by a space and a percent sign, e.g. "70 %".
                    m_tWinProStr = m_tWinPro.ToString() + " %";
                }

                return m_tWinProStr;
            }
        }

        public string CTWinPro
        {
            get
            {
                if (m_ctWinProStr == null)
                {
                    m_ctWinProStr = m_ctWinPro.ToString() + " %";
                }

                return m_ctWinProStr;
            }
        }

        public int NumSessions
        {
            get
            {
                return m_sessions.Count;
            }
        }

        public string LastPlayed
        {
            get
            {
                return m_lastPlayedStr;
            }
        }

        public DateTime LastPlayedDate
        {
            get
            {
                // Unboxing needs at least one session; with none the cast of null throws
                // NullReferenceException.
                return (DateTime)m_lastPlayed;
            }
        }

        #region dispose

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // free managed
                m_sessions.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);    
        }

        #endregion
    }

    /////////////////////////////////////////
    // MapBalanceDB
    /////////////////////////////////////////

    public class MapBalanceDB : GenericDB, IDisposable
    {
        public virtual event EventHandler LoadComplete;

        private string m_status;
        private int m_compleation;

        /// <summary>
        /// Map name to its aggregate; filled only by load.
        /// </summary>
        Dictionary<string, MapBalanceMap> m_maps;

        public MapBalanceDB()
        {
            m_maps = new Dictionary<string, MapBalanceMap>();
        }

        private void m_uninit()
        {
            m_maps.Clear();
        }

        public virtual void load()
        {
            m_status = "Loading Map Balance from DB";
            m_compleation = 0;
            // Clearing first makes load a full reload rather than an addition, so sessions are not
            // counted twice.
            m_maps.Clear();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM mapbalance;"))
            {
                MapBalanceSession session = new MapBalanceSession(row);
                // getMap returns either the existing map or a new unstored one, so the assignment
                // on the next line is what registers a new name.
                MapBalanceMap map = getMap(session.Map);
                m_maps[session.Map] = map;
                map.addSession(session);
            }
            m_status = "Loading Complete";
            raiseLoadComplete();
        }

        /// <summary>
        /// Case-sensitive substring match on the map name; an empty text matches every map and a
        /// null text throws ArgumentNullException.
        /// </summary>
        public List<MapBalanceMap> search(string text)
        {
            List<MapBalanceMap> matches = new List<MapBalanceMap>();

            foreach (KeyValuePair<string, MapBalanceMap> pair in m_maps)
            {
                if (pair.Key.Contains(text))
                {
                    matches.Add(pair.Value);
                }
            }

            return matches;
        }

        public MapBalanceMap getMap(string mapName)
        {
            if (m_maps.ContainsKey(mapName))
            {
                return m_maps[mapName];
            }
            else
            {
                // The new map is not stored, so a caller outside load gets a fresh empty map on
                // every call for an unknown name.
                return new MapBalanceMap(mapName);
            }
        }

        public int NumMapsLoaded
        {
            get
            {
                return m_maps.Count;
            }
        }

        #region IGenericDB

        public virtual string Status
        {
            get
            {
                return m_status;
            }
        }

        /// <summary>
        /// 0 while load runs and 100 once raiseLoadComplete has run; no value in between is ever
        /// set.
        /// </summary>
        public virtual int LoadCompleation
        {
            get
            {
                return m_compleation;
            }
        }

        protected void raiseLoadComplete()
        {
            try
            {
                // Set before the event fires so handlers already see completion at 100.
                m_compleation = 100;
                if (LoadComplete != null)
                {
                    // Handlers run synchronously on the thread that called load; any exception
                    // they throw is swallowed here and never reaches load's caller.
                    LoadComplete(this, new EventArgs());
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region dispose

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // free managed

                m_maps.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);   
        }

        #endregion
    }
}
