/*
 * Loads players' kill and death counts from the playerkdr table and searches them.
 * PlayerKDRDB.load empties its list, builds one PlayerKDR per row and derives each kill-to-death
 * ratio. It then sets completion to 100 and raises LoadComplete. PlayerKDR keeps the player ID in
 * upper case and a lower-case copy of the name. PlayerKDRDB.search cases the search text once per
 * call, and each player's search compares it against those stored forms.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Oblara.CLR
{
    public class PlayerKDR : IDisposable
    {
        private string m_steamID;
        private string m_name;
        /// <summary>
        /// Lower-case copy kept in step by the Name setter; read by search and LcName.
        /// </summary>
        private string m_lcName;

        private int m_kills;
        private int m_deaths;
        private double m_kdr;

        public PlayerKDR()
        {
            m_steamID = "";
            m_name   = "";
            m_lcName = "";

            m_kills  = 0;
            m_deaths = 0;
            m_kdr    = 0.0;
        }

        private void m_uninit()
        {
        }
    
        /// <summary>
        /// The name is matched against the lowered text and the ID against the uppered text; an
        /// empty text matches every player.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool search(string lcase, string ucase)
        {
            if (m_lcName.Contains(lcase))
            {
                return true;
            }
            else if (m_steamID.Contains(ucase))
            {
                return true;
            }

            return false;
        }

        public string SteamID
        {
            get
            {
                return m_steamID;
            }
            set
            {
                // Stored upper case so ucase matches however the row spells the ID; a null value
                // throws NullReferenceException.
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

        public string LcName
        {
            get
            {
                return m_lcName;
            }
        }

        public int Kills
        {
            get
            {
                return m_kills;
            }
            set
            {
                m_kills = value;
            }
        }

        public int Deaths
        {
            get
            {
                return m_deaths;
            }
            set
            {
                m_deaths = value;
            }
        }

        /// <summary>
        /// Set by load, not computed from Kills and Deaths here, so changing either of those leaves
        /// KDR stale.
        /// </summary>
        public double KDR
        {
            get
            {
                return m_kdr;
            }
            set
            {
                m_kdr = value;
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

    public class PlayerKDRDB : GenericDB, IDisposable
    {
        public virtual event EventHandler LoadComplete;

        string m_status;
        int    m_compleation;

        /// <summary>
        /// Players in row order; rows with the same ID are kept as separate entries.
        /// </summary>
        System.Collections.Generic.List<PlayerKDR> m_list;

        public PlayerKDRDB()
        {
            m_list = new System.Collections.Generic.List<PlayerKDR>();
        }

        private void m_uninit()
        {
        }

        public System.Collections.Generic.List<PlayerKDR> search(string text)
        {
            System.Collections.Generic.List<PlayerKDR> result;
            string ucase;
            string lcase;

            result = new System.Collections.Generic.List<PlayerKDR>();

            // Cased once here rather than per player; a null text throws NullReferenceException.
            lcase = text.ToLower();
            ucase = text.ToUpper();

            foreach(PlayerKDR p in m_list)
            {
                if (p.search(lcase, ucase))
                {
                    result.Add(p);
                }
            }

            return result;
        }

        /// <summary>
        /// One PlayerKDR per playerkdr row; a player without deaths has kills as the ratio.
        /// </summary>
        public virtual void load()
        {
            m_status = "Loading Player KDR from DB";
            m_compleation = 0;
            // Clearing first makes load a full reload rather than an addition.
            m_list.Clear();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM playerkdr;"))
            {
                PlayerKDR player = new PlayerKDR();
                player.SteamID = row["SteamID"].StrValue;
                player.Name = row["Name"].StrValue;
                int kills = 0, deaths = 0;
                row["Kills"].getValue(ref kills);
                row["Deaths"].getValue(ref deaths);
                player.Kills = kills;
                player.Deaths = deaths;
                // Kills 10 and deaths 4 give 2.5; with 0 deaths the kills count itself is used, so
                // 7 kills give 7 rather than a division by zero.
                player.KDR = deaths > 0 ? (double)kills / deaths : kills;
                m_list.Add(player);
            }
            m_status = "Loading Complete";
            raiseLoadComplete();
        }

        public int PlayersLoaded
        {
            get
            {
                return m_list.Count;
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
                m_compleation = 100;
                if (LoadComplete != null)
                {
                    // Handlers run synchronously on load's thread, and any exception they throw is
                    // swallowed here.
                    LoadComplete(this, new EventArgs());
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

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
