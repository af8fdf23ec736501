/*
 * Reads rated maps from the maps table and their ratings from maprates into a name-keyed
 * dictionary, then serves lookups and substring searches over them, with status and completion
 * values other code can poll. load works in three passes: map rows first, then rater rows attached
 * to maps already loaded, then a rating recalculation per map. Completion stays 0 throughout and
 * becomes 100 only in raiseLoadComplete, just before LoadComplete fires.
 */
using System;
using System.Collections.Generic;


using FenbeTro.CLR;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Oblara.CLR
{
    /// <summary>
    /// Rated maps keyed by name, plus load progress.
    /// </summary>
    public class MapRateDB : GenericDB, IDisposable
    {
        public virtual event EventHandler LoadComplete;

        /// <summary>
        /// Keys come from RatedMap.Name, which lowercases on set, so every key is lowercase and
        /// lookups must use lowercase names.
        /// </summary>
        Dictionary<string, RatedMap> m_maps;

        string m_status;
        int m_ratersLoaded;
        int m_compleation;

        public MapRateDB()
        {
            m_maps          = new Dictionary<string, RatedMap>();
            m_compleation  = 0;
            m_ratersLoaded = 0;
            // Status text shown before any load.
            m_status        = "Not Loaded";
        }

        private void m_uninit()
        {
        }

        public RatedMap getMap(string mapName)
        {
            // The indexer throws KeyNotFoundException for an unknown name, unlike
            // MapBalanceDB.getMap, which returns a new object.
            return m_maps[mapName];
        }

        /// <summary>
        /// Loads the maps, then each rating into its map's raters, and recalculates each map.
        /// </summary>
        public virtual void load()
        {
            m_status = "Loading Maps from DB";
            m_compleation = 0;
            // Clearing first makes a reload replace the previous contents instead of merging with
            // them.
            m_maps.Clear();
            m_ratersLoaded = 0;
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM maps;"))
            {
                RatedMap map = new RatedMap();
                map.Name = row["Name"].StrValue;
                map.Plays = row["Plays"].StrValue;
                map.LastPlay = row["LastPlay"].StrValue;
                map.LastRated = row["LastRated"].StrValue;
                // Only the exact text "1" sets a flag; any other value, such as "true", leaves it
                // false.
                map.Ignore = row["Ignore"].StrValue == "1";
                map.Christmas = row["Christmas"].StrValue == "1";
                map.Halloween = row["Halloween"].StrValue == "1";
                // Indexer assignment, so a duplicate name silently replaces the earlier map
                // instead of throwing.
                m_maps[map.Name] = map;
            }

            m_status = "Loading Map Raters from DB";
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM maprates;"))
            {
                MapRater rater = new MapRater();
                rater.Map = row["Map"].StrValue;
                rater.SteamID = row["SteamID"].StrValue;
                rater.Name = row["Name"].StrValue;
                rater.Rate = row["Rate"].StrValue;
                rater.Date = row["Date"].StrValue;
                RatedMap map;
                // MapRater.Map is lowercased on set, matching the lowercase keys. A rating whose
                // map has no row is skipped and not counted in RatersLoaded.
                if (m_maps.TryGetValue(rater.Map, out map))
                {
                    map.Raters.Add(rater);
                    m_ratersLoaded++;
                }
            }

            foreach (RatedMap map in m_maps.Values)
            {
                // Rate and NumRaters keep their constructor defaults until this pass, so it must
                // run after every rater is attached.
                map.reCalculate();
            }
            m_status = "Loading Complete";
            raiseLoadComplete();
        }

        /// <summary>
        /// The maps whose name, dates or any rater match the text.
        /// </summary>
        public List<RatedMap> search(string text)
        {
            // Cased once here rather than per map. A null text throws NullReferenceException, and
            // an empty text matches every map because Contains("") is true.
            string lcSearch = text.ToLower();
            string ucSearch = text.ToUpper();
            List<RatedMap> results = new List<RatedMap>();
            foreach (RatedMap map in m_maps.Values)
            {
                if (map.search(lcSearch, ucSearch))
                {
                    results.Add(map);
                }
            }
            return results;
        }

        #region IGenericDB

        public virtual string Status
        {
            get
            {
                return m_status;
            }
        }

        public virtual int LoadCompleation
        {
            get
            {
                return m_compleation;
            }
        }

        /// <summary>
        /// Public here, so code outside the class can mark the load finished. Completion becomes
        /// 100, and handler exceptions are caught.
        /// </summary>
        public void raiseLoadComplete()
        {
            try
            {
                m_compleation = 100;
                if (LoadComplete != null)
                {
                    LoadComplete(this, new EventArgs());
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        public int MapsLoaded
        {
            get 
            {
                // Counts distinct names, so rows with duplicate names count once.
                return m_maps.Count;
            }
        }

        public int RatersLoaded
        {
            get
            {
                // Counts only ratings attached to a loaded map, so it can be lower than the
                // maprates row count.
                return m_ratersLoaded;
            }
        }

        #region dispose

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
