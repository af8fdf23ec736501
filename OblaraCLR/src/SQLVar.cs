/*
 * Holds one named column value as text, plus a separate null flag, so that an empty string and SQL
 * NULL stay distinct. The setters write the text and the flag together: booleans become "1" or
 * "0", numbers their text form, and marking the value null clears its text. The getValue overloads
 * read back the same encodings and do nothing for NULL, which lets callers keep their defaults for
 * missing data.
 */
using System;

namespace Oblara.CLR
{
    public class SQLVar : IDisposable
    {
        private string m_name;
        private string m_value;
        private bool m_isNull;

        /// <summary>
        /// Copies the name, the text and the null flag one field at a time.
        /// </summary>
        public SQLVar(SQLVar copy)
        {
            m_name = copy.m_name;
            m_value = copy.m_value;
            m_isNull = copy.m_isNull;
        }

        /// <summary>
        /// The value goes through StrValue: only the exact, case-sensitive text NULL marks it as
        /// null, with empty text; "null" stays ordinary text.
        /// </summary>
        public SQLVar(string name, string value)
        {
            m_name = name;
            StrValue = value;
        }

        /// <summary>
        /// A name given without a value starts as NULL with empty text; SQLRow uses this for
        /// columns it does not have.
        /// </summary>
        public SQLVar(string name)
        {
            m_name = name;
            m_value = "";
            m_isNull = true;
        }

        public SQLVar()
        {
            m_name = "";
            m_value = "";
            m_isNull = true;
        }

        #region Public properies
        // -----------------------------
        // Property Name
        // -----------------------------
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        // -----------------------------
        // Property StrValue
        // -----------------------------
        public string StrValue
        {
            get { return m_value; }
            set
            {
                // A null argument does not equal "NULL", so it takes the else branch and is stored
                // as non-null with null text.
                if (value == "NULL")
                {
                    m_isNull = true;
                    m_value = "";
                }
                else
                {
                    m_isNull = false;
                    m_value = value;
                }
            }
        }
        public void setValue(bool value)
        {
            // Booleans are stored as "1" or "0", the form that getValue(ref bool) and Admin's
            // rights read back.
            if (value == true) { m_value = "1"; }
            else { m_value = "0"; }
            m_isNull = false;
        }
        /// <summary>
        /// Written in the invariant culture, so 1.5 is stored as "1.5" whatever the thread's culture.
        /// </summary>
        public void setValue(Double value)
        {
            m_value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            m_isNull = false;
        }
        public void setValue(long value)
        {
            m_value = value.ToString();
            m_isNull = false;
        }
        public void setValue(int value)
        {
            m_value = value.ToString();
            m_isNull = false;
        }
        /// <summary>
        /// A null value leaves the target as it was.
        /// </summary>
        public void getValue(ref int value)
        {
            // Parsing uses the invariant culture and throws on text that is not a whole number in
            // int range, such as "1.5".
            if (!m_isNull) { value = int.Parse(m_value, System.Globalization.CultureInfo.InvariantCulture); }
        }
        public void getValue(ref bool value)
        {
            // Only "1" reads as true; "true", "0" and any other text give false.
            if (!m_isNull) { value = m_value == "1"; }
        }

        // -----------------------------
        // Property IsNull
        // -----------------------------
        public bool IsNull
        {
            get { return m_isNull; }
            set
            {
                // Setting the flag to true clears the text. Setting it to false keeps the current
                // text, which is empty after a NULL.
                if (value == true)
                {
                    m_value = "";
                }
                m_isNull = value;
            }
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

    }
}
