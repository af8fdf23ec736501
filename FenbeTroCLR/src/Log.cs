/*
 * Appends lines to a text file, opening and closing it on each call so nothing stays open between
 * writes. write puts the local time in 24-hour form and " > " before each line, and writeEmptyLine
 * adds a blank line. Every exception is swallowed, so logging never throws to the caller.
 */
using System;
using System.Linq;
using System.IO;
using FenbeTro.CLR;

namespace FenbeTro.CLR
{
    public class Log : IDisposable
    {
        #region Fields
        /// <summary>
        /// Path given at construction; the file is created on the first write if it is missing.
        /// </summary>
        private string m_file;
        #endregion

        #region Constructor
        public Log(string filePath)
        {
            m_file = filePath;
        }
        #endregion

        public void writeEmptyLine()
        {
            try
            {
                //open file / create file
                FileStream fs = null;
                // A missing file is created; an existing one is opened for append with read
                // sharing, so others can read the log while it is written.
                if (!System.IO.File.Exists(m_file))
                {
                    fs = System.IO.File.Create(m_file);
                }
                else
                {
                    fs = System.IO.File.Open(m_file,
                        FileMode.Append, FileAccess.Write, FileShare.Read);
                }

                //make sure we got a file stream
                if (fs != null)
                {
                    //write log
                    using (StreamWriter swr = new StreamWriter(fs))
                    {
                        // Disposing the writer also closes fs, which releases the file after each
                        // call.
                        swr.WriteLine();
                        swr.Flush();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void write(string line)
        {
            try
            {
                //open file / create file
                FileStream fs = null;
                if (!System.IO.File.Exists(m_file))
                {
                    fs = System.IO.File.Create(m_file);
                }
                else
                {
                    fs = System.IO.File.Open(m_file,
                        FileMode.Append, FileAccess.Write, FileShare.Read);
                }

                //make sure we got a file stream
                if (fs != null)
                {
                    //write log
                    using (StreamWriter swr = new StreamWriter(fs))
                    {
                        // Example: write("started") appends "yyyy-MM-dd HH:mm:ss > started" filled
                        // with the current local time.
                        swr.WriteLine(DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss") + " > " + line);
                        swr.Flush();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// No file handle is kept between calls, so there is nothing to release here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        #region Properties
        public string File
        {
            get { return m_file; }
        }
        #endregion
    }
}
