/*
 * Extracts every file entry of a zip stream into a target folder on a background thread and skips
 * entries whose resolved path would leave that folder. The worker writes the status, the current
 * entry name and the counters into fields that callers poll through Status, Progress, CurrentFile
 * and UnpackInProgress. After a successful run it raises UnpackCompleteEvent on the worker thread.
 * abort() ends the worker and resets the progress fields, and the constructor calls it so a new
 * instance starts Idle with zeroed counters.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace MapManager
{
    public class UnPacker
    {
        public enum UnpackStatus { Idle, Unpacking, Loading, Error };
        private Thread m_thread;
        bool m_unpacking;
        string m_currentFile;
        int m_numFiles;
        int m_currentFileNum;
        /// <summary>
        /// Packs the stream and the output folder into the single object that Thread.Start can
        /// pass.
        /// </summary>
        struct ThreadInput {
            public Stream str;
            public string OutDir;
        }

        UnpackStatus m_status;

        public event EventHandler UnpackCompleteEvent;

        public UnPacker()
        {
            m_thread = null;
            abort();
        }

        public void unpack(Stream str, string outPath)
        {
            // Only one extraction runs at a time, so a running one is aborted first.
            if (m_unpacking) abort();
            ThreadInput threadInput = new ThreadInput();
            threadInput.OutDir = outPath;
            threadInput.str = str;

            m_thread = new Thread(unpackThread);
            m_thread.Start(threadInput);                
        }

        void unpackThread(object inputObj)
        {
            ThreadInput input = (ThreadInput)inputObj;
            ZipFile zf = null;

            try
            {
                m_status = UnpackStatus.Unpacking;
                m_unpacking = true;
                zf = new ZipFile(input.str);
                m_numFiles = (int)zf.Count;
                // Starts at -1 so the first entry becomes index 0, which means Progress reads 0
                // until the second entry.
                m_currentFileNum = -1;
                foreach (ZipEntry zipEntry in zf)
                {
                    m_currentFileNum++;
                    m_currentFile = zipEntry.Name;
                    if (zipEntry.IsFile)
                    {
                        byte[] buffer = new byte[4096];

                        string fullZipToPath = Path.Combine(input.OutDir, zipEntry.Name);
                        // Entries whose names climb out of the folder, such as "../x.txt", are
                        // skipped silently.
                        if (!IsInsideFolder(input.OutDir, fullZipToPath))
                            continue;

                        // Decompress the file and write data to file stream
                        Stream zipStream = zf.GetInputStream(zipEntry);
                        
                        string basePath = Path.GetDirectoryName(fullZipToPath);

                        // An entry with no directory part yields an empty base path, so no folder
                        // is created for it.
                        if (basePath.Length > 0)
                            Directory.CreateDirectory(basePath);

                        if (File.Exists(fullZipToPath)) File.Delete(fullZipToPath);

                        using (FileStream streamWriter = File.Create(fullZipToPath))
                        {
                            StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }
                        zipStream.Close();
                    }
                }
                // Makes Close also close the source stream handed to unpack().
                zf.IsStreamOwner = true;
                zf.Close();

                m_unpacking = false;
                m_status = UnpackStatus.Idle;
                // Raised on the worker thread, so handlers must not touch controls directly.
                if (UnpackCompleteEvent != null)
                    UnpackCompleteEvent(this, new EventArgs());
            }
            catch (ThreadAbortException)
            {
                // An abort() during extraction ends here quietly, without raising the completion
                // event.
                m_status = UnpackStatus.Idle;
                m_unpacking = false;
            }
            catch (Exception ex)
            {
                // Pollers such as SoundDownloader watch for the Error status; the message box is
                // shown from this worker thread.
                m_status = UnpackStatus.Error;
                m_unpacking = false;
                MessageBox.Show("Fångade ett undantag i UnPacker::unpackThread()\n\nUndantag:\n" + ex.Message, "Programfel :/", MessageBoxButtons.OK);
            }
            finally
            {
                // Closes the pack too when extracting stops early.
                if (zf != null) zf.Close();
            }
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            // An empty base means the current directory.
            string root = Path.GetFullPath(baseDir.Length > 0 ? baseDir : ".");
            // The trailing separator stops a sibling such as "out2" from matching the prefix
            // "out"; the comparison below ignores case.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public void abort()
        {
            try
            {
                // Thread.Abort raises ThreadAbortException in the worker, where unpackThread
                // catches it; any exception here is swallowed, and the fields below then stay
                // unchanged.
                if (m_thread != null)
                    m_thread.Abort();

                m_thread = null;
                m_unpacking = false;
                m_currentFile = "";
                m_numFiles = 0;
                m_currentFileNum = 0;
                m_status = UnpackStatus.Idle;
            }
            catch (Exception) { }
        }

        public bool UnpackInProgress { get { return m_unpacking; } }
        public UnpackStatus Status { get { return m_status; } }
        public int Progress
        {
            get
            {
                // Gives the truncated percentage of the entry index reached, e.g. index 3 of 12
                // gives 25; before any counts exist it gives 0.
                if ((m_numFiles > 0) && (m_currentFileNum > 0))
                    return (int)(((double) m_currentFileNum / (double) m_numFiles)*100.0);
                else return 0;
            }
        }
        public string CurrentFile
        {
            get { return m_currentFile; }
        }
    }
}
