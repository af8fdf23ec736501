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
                return m_maps.Count;
            }
        }

        public int RatersLoaded
        {
            get
            {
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
