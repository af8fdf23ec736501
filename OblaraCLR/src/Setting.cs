/*
 * Holds one named setting: the name is fixed at construction, and the value starts empty and can
 * be replaced. Dispose does no work beyond suppressing finalization.
 */
using System;

namespace Oblara.CLR
{
    public class Setting : IDisposable
    {
        string m_name;
        string m_value;

        public Setting(string name)
        {            
            m_name = name;
            m_value = "";
        }

        public string Name { get { return m_name; } }
        public string Value { get { return m_value; } set { m_value = value; }}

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
}
