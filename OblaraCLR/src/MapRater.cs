/*
 * Holds map ratings and searches them. MapRater is one player's rating of one map. It stores the
 * map name in lower case, the player ID in upper case, and the player name in both its given and
 * lower-case forms, so search can compare without changing case on each call. RatedMap groups the
 * raters for one map, keeps its display values as strings, and averages the raters' scores in
 * reCalculate. Nothing updates the rate by itself, so reCalculate must be called after the Raters
 * list changes. Both search methods expect the caller to pass the search text already lowered and
 * already uppered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Oblara.CLR
{
    public class MapRater : IDisposable
    {
        private string m_map;
        private string m_steamID;
        private string m_name;
        /// <summary>
        /// Lower-case copy of the name, kept in step by the Name setter and read only by search.
        /// </summary>
        private string m_lcName;
        private string m_rate;
        private string m_date;

        public MapRater()
        {
            // init variables

            m_map = "".ToLower();
            m_steamID  = "".ToUpper();
            // Set through the property so the lower-case copy is filled too; search reads that
            // copy and would throw on null.
            Name = "";
            m_rate = "";
            m_date = "";
        }

        private void m_uninit()
        {
        }

        /// <summary>
        /// Returns true at the first field that contains its text: map, lower-case name and date
        /// against lcSearch, ID against ucSearch. The rate is never searched, and an empty search
        /// text matches any rater.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_map.Contains(lcSearch))
            {
                return true;
            }
            else if (m_lcName.Contains(lcSearch))
            {
                return true;
            }
            else if (m_steamID.Contains(ucSearch))
            {
                return true;
            }
            else if (m_date.Contains(lcSearch))
            {
                return true;
            }

            return false;
        }

        public string Map
        {
            get
            {
                return m_map;
            }
            set
            {
                // Stored lower case so it matches a lowered search text; like the other casing
                // setters, a null value throws NullReferenceException.
                m_map = value.ToLower();
            }
        }

        public string SteamID
        {
            get
            {
                return m_steamID;
            }
            set
            {
                // Stored upper case, matching the ucSearch argument of search.
                m_steamID = value.ToUpper();
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name   = value;
                m_lcName = value.ToLower();
            }
        }

        public string Rate
        {
            get
            {
                return m_rate;
            }
            set
            {
                m_rate = value;
            }
        }

        public string Date
        {
            get
            {
                return m_date;
            }
            set
            {
                m_date = value;
            }
        }

        #region dispose

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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

    public class RatedMap : IDisposable, IEnumerable<MapRater>
    {
        private string m_name;
        private string m_plays;
        private string m_lastPlay;
        private string m_lastRated;
        private string m_rate;
        /// <summary>
        /// Plain flags set and read by callers; neither search nor reCalculate looks at them.
        /// </summary>
        private bool    m_ignore;
        bool    m_christmas;
        bool    m_halloween;
        /// <summary>
        /// Count of raters as text, written by reCalculate or directly by callers.
        /// </summary>
        private string m_numRaters;

        private List<MapRater> m_list;

        public RatedMap()
        {
            // initz

            m_name = "".ToLower();
            m_plays = "0";
            m_lastPlay = "";
            m_lastRated = "";
            // Starts as "0.0", while reCalculate writes "0.00" for an empty list and three
            // decimals otherwise.
            m_rate = "0.0";
            m_numRaters = "0";

            m_list = new List<MapRater>();
        }

        private void m_uninit()
        {
        }

        //////////////////////////////////////
        // IEnumerable methods
        //////////////////////////////////////

        #region IEnumerable

        public virtual System.Collections.IEnumerator GetEnumerator2()
        {
            return m_list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator2();
        }

        public virtual IEnumerator<MapRater> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Checks the map's own lower-case name and both dates against lcSearch first, then asks
        /// each rater in turn, stopping at the first match.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool search(string lcSearch, string ucSearch)
        {
            if (m_name.Contains(lcSearch))
            {
                return true;
            }
            else if (m_lastPlay.Contains(lcSearch))
            {
                return true;
            }
            else if (m_lastRated.Contains(lcSearch))
            {
                return true;
            }

            foreach(MapRater r in m_list)
            {
                if (r.search(lcSearch, ucSearch))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Averages the raters' scores. Rates "4", "5" and "x" give (4 + 5 + 0) / 3, stored as
        /// "3.000", because text that does not parse counts as 0 yet still counts as a rater.
        /// Parsing uses the current culture, so a decimal comma or point is read according to the
        /// machine's settings.
        /// </summary>
        public void reCalculate()
        {
            // calculcate m_rate

            double rate, total, nrate;

            total = 0.0;
            nrate  = 0.0;

            rate      = 0.0;

            foreach (MapRater rater in m_list)
            {
                rate = 0;

                double.TryParse(rater.Rate, out rate);

                nrate = rate + nrate;

                // Always ends equal to the list count, which is why the count is used directly
                // below.
                total = total + 1;
            }

            if (total > 0)
            {
                rate    = nrate / total;
                m_rate = rate.ToString("F3");
                m_numRaters = m_list.Count.ToString();
            }
            else
            {
                m_rate = "0.00";
                m_numRaters = "0";
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                // Lower case so search can compare it against lcSearch.
                m_name = value.ToLower();
            }
        }

        public string Plays
        {
            get
            {
                return m_plays;
            }
            set
            {
                m_plays = value;
            }
        }

        public string LastPlay
        {
            get
            {
                return m_lastPlay;
            }
            set
            {
                m_lastPlay = value;
            }
        }

        public string LastRated
        {
            get
            {
                return m_lastRated;
            }
            set
            {
                m_lastRated = value;
            }
        }
        
        public string Rate
        {
            get
            {
                return m_rate;
            }
            set
            {
                m_rate = value;
            }
        }

        public bool Ignore
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_ignore;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_ignore = value;
            }
        }

        public bool Christmas
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_christmas;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_christmas = value;
            }
        }

        public bool Halloween
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_halloween;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_halloween = value;
            }
        }

        public string NumRaters
        {
            get
            {
                return m_numRaters;
            }
            set
            {
                m_numRaters = value;
            }
        }

        /// <summary>
        /// Returns the live list; after adding or removing raters, call reCalculate to refresh Rate
        /// and NumRaters.
        /// </summary>
        public List<MapRater> Raters
        {
            get
            {
                return m_list;
            }
        }

        #region dispose

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
}
