/*
 * Holds one result row as a map from column name to SQLVar. The string indexer never returns null:
 * reading an absent column creates a NULL SQLVar under that name and keeps it. Later reads then
 * return the same object, and NumValues grows by one. Enumeration yields the name/value pairs,
 * which Admin walks to split its columns into login, password and rights.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Oblara.CLR
{
    public class SQLRow : IDisposable, IEnumerable<KeyValuePair<string, SQLVar>>
    {
        private Dictionary<string, SQLVar> m_values;

        public SQLRow()
        {
            m_values = new Dictionary<string, SQLVar>();
        }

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

        #region Methods
        public void clear()
        {
            m_values.Clear();
        }

        public void addValue(SQLVar var)
        {
            // A value whose name is already present replaces the earlier one instead of throwing.
            m_values[var.Name] = var;
        }
        #endregion

        #region Indexed accessor for the member variables
        public SQLVar this[string key]
        {
            get {
                if (m_values.ContainsKey(key))
                    return m_values[key];

                // Reading a missing column adds it to the row. Its StrValue is then empty, and
                // getValue on it leaves the target unchanged, which is how GadgetPlayer keeps its
                // defaults.
                SQLVar var = new SQLVar(key);
                m_values[key] = var;
                return var; 
            }
            // Setting through the indexer stores the value under the given key, even if that key
            // differs from value.Name.
            set { m_values[key] = value; }
        }
        #endregion

        #region IEnumerable<KeyValuePair<string,SQLVar>> Members

        public virtual IEnumerator<KeyValuePair<string,SQLVar>> GetEnumerator()
        {
            return m_values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public virtual IEnumerator GetEnumerator2()
        {
            return m_values.GetEnumerator();
        }

        #endregion

        #region Properies Public
        // -----------------------------
        // Property NumValues
        // -----------------------------
        public int NumValues
        {
            get { return m_values.Count; }
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic enumerator forwards to GetEnumerator2, which walks the same dictionary.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator2();
        }

        #endregion
    }
}
