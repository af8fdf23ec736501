/*
 * Keeps a set of map names that callers fill and query through Maps. The set ignores duplicates
 * and by default compares names case-sensitively. Disposing clears it.
 */
using System;
using System.Collections.Generic;

namespace Oblara.CLR
{
    #region OriginalMaps

    public class OriginalMaps : IDisposable
    {
        private HashSet<string> m_maps;

        public OriginalMaps()
        {
            m_maps = new HashSet<string>();
        }

        private void m_uninit()
        {
            m_maps.Clear();
        }

        /// <summary>
        /// Returns the live set, so changes made by one caller are seen by every holder.
        /// </summary>
        public HashSet<string> Maps
        {
            get
            {
                return m_maps;
            }
        }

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

    #endregion
}
