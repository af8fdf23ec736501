/*
 * Downloads a queue of files over plain HTTP/1.0 on a background thread, one file at a time, by
 * writing GET requests by hand on raw TCP sockets. Callers queue URL and file pairs and then call
 * start, which runs downloadManager on a new thread. That method pops each entry, gives it a
 * socket and hands it to downloadThread, which connects and sends the request. readHeader then
 * parses the reply header and saves any body bytes already received, and readFile appends the
 * rest. The worker writes m_current and the counters that the properties read, raises the
 * complete, error and retry events on its own thread, and is aborted and joined by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;

namespace FenbeTro.CLR
{
    public class Downloader : IDisposable
    {
        #region Fileds
        /// <summary>
        /// Entries wait here in the order added; only the worker's Dequeue and cleanup remove them.
        /// </summary>
        private Queue<Download> m_downloadQue;
        /// <summary>
        /// The entry the worker is handling; downloadThread sets it to null when a file completes.
        /// </summary>
        private Download m_current = null;
        private Thread m_thread = null;
        /// <summary>
        /// Taken through MutexLock by start, abort, onError and reportRetries; onDownloadComplete
        /// does not take it.
        /// </summary>
        private Mutex m_mutex = null;

        /// <summary>
        /// Bytes per second over the last measuring window in readFile; it keeps the last window's
        /// value between files.
        /// </summary>
        private ulong m_speed = 0;
        private ulong m_eta = 0;
        /// <summary>
        /// Bytes received across all files, including body bytes found during header reads and
        /// bytes of attempts that were later retried.
        /// </summary>
        private ulong m_downloaded = 0;
        /// <summary>
        /// Raised on completion and on error alike, so it counts files that ended either way and
        /// drives TotalProgress.
        /// </summary>
        private uint m_filesDownloaded = 0;
        /// <summary>
        /// Raised once per addDownload call and never lowered.
        /// </summary>
        private uint m_filesTotal = 0;
        #endregion

        #region Constructor
        public Downloader()
        {
            m_downloadQue = new Queue<Download>();
            m_mutex = new Mutex();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Only queues the entry and raises the total. The worker stops once the queue is empty, so
        /// entries added after it has finished need another start.
        /// </summary>
        public void addDownload(Uri url, string file)
        {
            Download download = new Download();
            download.URL = url;
            download.FilePath = file;
            m_filesTotal++;
            m_downloadQue.Enqueue(download);
        }

        public void start()
        {
            using (MutexLock mLock = new MutexLock(m_mutex))
            {
                // The queue is processed on a new thread so this call returns at once; the thread
                // is kept so abort and cleanup can stop it.
                m_thread = new Thread(new ThreadStart(downloadManager));
                m_thread.Start();
            }
        }

        public void abort()
        {
            try
            {
                using (MutexLock mLock = new MutexLock(m_mutex))
                {
                    // m_thread is null if start was never called; that exception and any thrown by
                    // Abort are swallowed.
                    m_thread.Abort();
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

        #region protected
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                cleanup();
            }
        }

        /// <summary>
        /// Does nothing if the queue is empty when the thread starts. Each entry gets a fresh IPv4
        /// TCP socket before it is handled.
        /// </summary>
        protected void downloadManager()
        {
            if (m_downloadQue.Count != 0)
            {
                do
                {
                    m_current = m_downloadQue.Dequeue();
                    m_current.m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Runs on this same thread, so files are fetched strictly one after another;
                    // its exceptions are caught inside it, so the loop goes on to the next entry.
                    downloadThread();
                    // downloadThread clears m_current once the file is complete.
                    if (m_current != null) m_current.m_socket = null;
                } while (m_downloadQue.Count != 0);
            }
        }

        /// <summary>
        /// Loops on the current entry until it completes and m_current is cleared, the reply has no
        /// size, or an exception ends it. Each pass deletes any earlier file, connects, sends the
        /// request, reads the header and body, and closes the socket.
        /// </summary>
        protected void downloadThread()
        {
            try
            {
                while(m_current != null)
                {
                    if (File.Exists(m_current.FilePath))
                    {
                        File.Delete(m_current.FilePath);
                    }

                    //connect to server
                    m_current.m_socket.Connect(m_current.URL.Host, m_current.URL.Port);
                    if (!m_current.m_socket.Connected)
                    {
                        //not connected report error and abort
                        m_current.Status = Download.DownloadStatus.Error;
                        m_current.ErrorStr = "Faild to connect to " + m_current.URL.Host;
                        onError(m_current);
                    }

                    //build request string
                    m_current.Status = Download.DownloadStatus.SendingRequest;
                    string request = "GET " + m_current.URL.PathAndQuery + " HTTP/1.0\r\nHost: " + m_current.URL.Host + "\r\n\r\n";

                    //send request
                    m_current.m_socket.Send(Encoding.ASCII.GetBytes(request));

                    //read response herder
                    m_current.Status = Download.DownloadStatus.WaitingForResponce;
                    readHeader(m_current);

                    //download the requested file
                    m_current.Status = Download.DownloadStatus.Downloading;
                    
                    // Size comes only from a Content-Length header parsed in readHeader; a reply
                    // without one is reported as an error.
                    if (m_current.Size > 0)
                    {
                        readFile(m_current);
                    }
                    else
                    {
                        onError(m_current);
                    }

                    //close connection
                    m_current.m_socket.Close();

                    // A reply without a size was reported above and is not retried.
                    if (m_current.Size == 0) break;

                    // A Progress other than 100 after the server closed means the transfer fell
                    // short. URL and path are saved around reset so the next pass reuses them, and
                    // Retries is raised after reset.
                    if (m_current.Progress != 100)
                    {
                        reportRetries(m_current);
                        Uri uri = m_current.URL;
                        string file = m_current.FilePath;
                        m_current.reset();
                        m_current.Retries++;
                        m_current.URL = uri;
                        m_current.FilePath = file;
                    }
                    else
                    {
                        onDownloadComplete(m_current);
                        // A null m_current ends the while loop and hands control back to
                        // downloadManager.
                        m_current = null;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort arrives here during a transfer; the socket is closed and no event
                // is raised.
                m_current.m_socket.Close();
            }
            catch (Exception ex)
            {
                m_current.m_socket.Close();
                m_current.ErrorStr = ex.Message;
                // The exception text becomes the entry's error, so a non-2xx status line thrown by
                // readHeader reaches DownloadError handlers word for word.
                onError(m_current);
            }
        }

        protected void onDownloadComplete(Download download)
        {
            try
            {
                // Handler exceptions are swallowed so a listener cannot stop the worker.
                m_filesDownloaded++;
                // Copying the event to a local before the null check keeps a handler removed
                // between the check and the call from causing a null call.
                DownloadEvent handler = DownloadComplete;
                if (handler != null) handler(this, download);
            }
            catch (Exception)
            {
            }
        }

        protected void onError(Download download)
        {
            using (MutexLock mLock = new MutexLock(m_mutex))
            {
                try
                {
                    m_filesDownloaded++;
                    DownloadEvent handler = DownloadError;
                    if (handler != null) handler(this, download);
                }
                catch (Exception)
                {
                }
            }
        }

        protected void reportRetries(Download download)
        {
            using (MutexLock mLock = new MutexLock(m_mutex))
            {
                try
                {
                    DownloadEvent handler = DownloadRetry;
                    if (handler != null) handler(this, download);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reads 512-byte chunks into a memory stream and an ASCII string until the blank line
        /// "\r\n\r\n" ends the header. The target file is created or truncated first, and body
        /// bytes that arrived with the header are written to it. If the connection closes before
        /// that blank line, the file stays empty and Size is not set.
        /// </summary>
        protected void readHeader(Download download)
        {
            MemoryStream mstream;
            byte[] bytes;
            string header;
            int headerLen = 0;
            FileStream fstream;
            header = "";
            int bcount;
            bytes = new byte[512];
            bool headerEndFound = false;
            mstream = new MemoryStream();
            fstream = File.Open(download.FilePath, FileMode.Create, FileAccess.Write, FileShare.Read);
            try
            {
                while ((bcount = download.m_socket.Receive(bytes, 0, bytes.Length, SocketFlags.None)) > 0)
                {
                    mstream.Write(bytes, 0, bcount);
                    header += Encoding.ASCII.GetString(bytes, 0, bcount);
                    if (header.Contains("\r\n\r\n"))
                    {
                        headerLen = header.IndexOf("\r\n\r\n");
                        headerEndFound = true;
                        break;
                    }
                }
                if (headerEndFound)
                {
                    header = header.Substring(0, headerLen + 4); //+ 4 för "\r\n\r\n"
                    // ASCII decoding gives one char per byte, so the header's char length is also
                    // its byte offset in mstream.
                    mstream.Position = header.Length;
                    // Example: a single 512-byte read whose blank line starts at index 200 gives a
                    // 204-byte header, so 308 body bytes go to the file.
                    int count = (int)(mstream.Length - mstream.Position);
                    if (count > 0)
                    {
                        bytes = null;
                        bytes = new byte[count];
                        mstream.Read(bytes, 0, count);
                        fstream.Write(bytes, 0, count);
                        // Assigned rather than added, so each attempt counts its bytes from this
                        // first piece.
                        download.Downloaded = (ulong)count;
                        m_downloaded += (ulong)count;
                    }

                    string[] headers = header.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                    // The status line reads e.g. "HTTP/1.0 200 OK"; any other than a 2xx reply is an error.
                    if (!headers[0].Split(' ')[1].StartsWith("2"))
                        throw new Exception(headers[0]);

                    // Every space-separated token of every header line is checked. A token equal
                    // to "Content-Length:" in any letter case sets Size from the next token, so
                    // "content-length: 5120" gives 5120.
                    for (int i = 0; i < headers.Length; i++)
                    {
                        string[] tmp = headers[i].Split(' ');
                        for (int ii = 0; ii < tmp.Length; ii++)
                        {
                            if (string.Equals(tmp[ii], "Content-Length:", StringComparison.OrdinalIgnoreCase))
                            {
                                download.Size = ulong.Parse(tmp[ii + 1]);
                            }
                        }
                    }
                }

                mstream.Close();
                fstream.Close();
                mstream = null;
                fstream = null;
            }
            catch (Exception ex)
            {
                mstream.Close();
                fstream.Close();
                // The streams are closed before the rethrow so the file is released;
                // downloadThread catches the exception and reports it.
                throw ex;
            }
        }

        /// <summary>
        /// Appends the rest of the body through a 1 MiB buffer until Receive returns 0 when the
        /// server closes. Per-file and total byte counts are raised after each read.
        /// </summary>
        protected void readFile(Download download)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            FileStream fstream;
            int bcount;
            byte[] bytes;
            int totBytes = 0;
            bytes = new byte[1024 * 1024];
            fstream = File.Open(download.FilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
            try
            {
            while ((bcount = download.m_socket.Receive(bytes, 0, bytes.Length, SocketFlags.None)) > 0)
            {
                    fstream.Write(bytes, 0, bcount);
                    ulong bCount = (ulong)bcount;
                    download.Downloaded += bCount;
                m_downloaded += bCount;
                totBytes += bcount;

                // Yields the rest of the time slice to other ready threads between reads.
                Thread.Sleep(0);

                //update statistics
                if (stopWatch.ElapsedMilliseconds > 1000)
                {
                    stopWatch.Stop();

                    // Speed covers only this window's bytes. For example, 3,000,000 bytes in 1.5 s
                    // give 2,000,000 B/s, and with Size 10,000,000 and Downloaded 6,000,000 the
                    // ETA is 4,000,000 / 2,000,000 = 2 seconds.
                    double elapsed = (double)stopWatch.ElapsedMilliseconds / 1000.0;
                    m_speed = (ulong)((double)totBytes / elapsed);

                    if (download.Size > 0 && download.Downloaded > 0)
                    {
                        ulong rest = download.Size - download.Downloaded;
                        download.ETA = m_speed > 0 ? rest / m_speed : 0;
                    }
                    else
                    {
                        download.ETA = 0;
                    }

                    // Resetting the watch and totBytes starts a new window, so speed follows
                    // recent throughput instead of the whole file.
                    stopWatch.Reset();
                    stopWatch.Start();
                    totBytes = 0;
                }
            }
            fstream.Flush();
            fstream.Close();
            fstream = null;
            bytes = null;
            stopWatch = null;
            }
            catch (Exception ex)
            {
                fstream.Flush();
                fstream.Close();
                throw ex;
            }
        }
        #endregion

        private void cleanup()
        {
            // The worker is stopped first, so it does not run on into the cleared fields.
            abort();
            // Join waits for the aborted thread to leave its catch handler before the queue, entry
            // and mutex are cleared.
            if (m_thread != null) m_thread.Join();
            m_downloadQue.Clear();
            m_downloadQue = null;
            m_current = null;
            m_mutex.Close();
        }
        #endregion

        #region Properties
        public Download CurrentDownload
        {
            get { return m_current; }
        }

        /// <summary>
        /// Returns the live queue, not a copy; it shrinks as the worker dequeues.
        /// </summary>
        public Queue<Download> DownloadQue
        {
            get { return m_downloadQue; }
        }

        public ulong TotalBytesDownloaded
        {
            get { return m_downloaded; }
        }

        public string TotalBytesDownloadedStr
        {
            get { return StrUtil.sizeToText(m_downloaded); }
        }

        public ulong Speed
        {
            get { return m_speed; }
        }

        public string SpeedStr
        {
            get { return StrUtil.sizeToText(m_speed) + "/s"; }
        }

        public uint DownloadedFiles
        {
            get { return m_filesDownloaded; }
        }

        public uint TotalFiles
        {
            get { return m_filesTotal; }
        }

        /// <summary>
        /// Gets the total progress of all files in the que
        /// </summary>
        public int TotalProgress
        {
            // Whole-file percentage, truncated: 3 ended of 4 queued gives 75. It is held at 100
            // when more ends than queued files have been counted, and it is 0 when none have ended
            // or none were added.
            get
            {
                uint filesDownloaded = m_filesDownloaded;
                uint filesTotal = m_filesTotal;
                if (filesDownloaded != 0)
                {
                    if (filesTotal != 0)
                    {
                        if (filesDownloaded > filesTotal)
                        {
                            return 100;
                        }
                        else
                        {
                            return (int)((double)filesDownloaded / (double)filesTotal * 100.0);
                        }
                    }
                }
                return 0;
            }
        }

        public string TotalProgressStr
        {
            get 
            {
                return TotalProgress.ToString() + "%"; 
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Handlers get this Downloader and the affected entry, and they run on the worker thread.
        /// </summary>
        public delegate void DownloadEvent(Downloader sender, Download download);
        public event DownloadEvent DownloadComplete;
        public event DownloadEvent DownloadError;
        public event DownloadEvent DownloadRetry;
        #endregion
    }
}
