/*
 * Provides one process-wide point of database access. The single SQLManager is created with the
 * class and reached through Instance. A static mutex guards the connection fields: setUser stores
 * the credentials and host and calls reConnect while holding it, and Connected reads the
 * connection state under the same lock. Disposing the instance calls disconnect.
 */
using System;
using Oblara.CLR;
using FenbeTro.CLR;
using MySqlConnector;

namespace Oblara.CLR
{
    public partial class SQLManager : IDisposable
    {
        #region Singleton
        /// <summary>
        /// Created by the type initializer, so every caller shares this one instance and its
        /// connection.
        /// </summary>
        protected static readonly SQLManager ms_instance = new SQLManager();

        public static SQLManager Instance
        {
            get { return ms_instance; }
        }
        #endregion

        #region Construction/Destruction
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed resources
                disconnect();
            }
        }

        public new void Dispose()
        {
            Dispose(true);

            // Don't call finalizer:
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Properies Private
        // -----------------------------
        // Property Connected
        // -----------------------------

        static System.Threading.Mutex m_mutex = new System.Threading.Mutex();

        string m_host;
        string m_user;
        string m_pass;

        /// <summary>
        /// The connection to database oblara; null until the first reConnect.
        /// </summary>
        MySqlConnection m_connection;

        /// <summary>
        /// True only when a connection object exists and reports Open. It is false while
        /// m_connection is still null.
        /// </summary>
        public bool Connected
        {
            get
            {
                using (MutexLock lck = new MutexLock(m_mutex))
                {
                    return m_connection != null && m_connection.State == System.Data.ConnectionState.Open;
                }
            }
        }

        #endregion

        #region Public methods
        public void setUser(string user, string pass, string host)
        {
            // The credentials are replaced and reConnect is called under one lock, so a Connected
            // check cannot run between the update and the reconnect.
            using (MutexLock lck = new MutexLock(m_mutex))
            {
                m_user = user;
                m_pass = pass;
                m_host = host;
                reConnect();
            }
        }
        #endregion
    }
}
