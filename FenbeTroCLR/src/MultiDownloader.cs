/*
 * Downloads a queue of HTTP URLs to local files over raw TCP sockets, with a fixed number of
 * worker threads, and tracks bytes, speed and finished files. addDownload fills the queue; start
 * launches a coordinator thread in downloadManager, which spawns the workers and samples the speed
 * until every worker has left. Each worker pulls jobs through allocateWork, sends an HTTP/1.0 GET,
 * and reads the reply with readHeader and then readFile. Every shared counter, the queue and the
 * current-download list are changed only while m_mutex is held, and the completion, error and
 * retry events are raised on worker threads while that mutex is held.
 */
#define DEBUG

#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Diagnostics;

#endregion

namespace FenbeTro.CLR
{
  public class MultiDownloader : IDisposable
  {
    #region Private members

    public delegate void DownloadEvent(MultiDownloader sender, Download download);

    /// <summary>
    /// Raised by onDownloadComplete on a worker thread; exceptions thrown by a handler are
    /// swallowed there.
    /// </summary>
    public event DownloadEvent DownloadComplete;
    /// <summary>
    /// Raised by onError, both for failed connections and responses and for downloads whose reply
    /// has no Content-Length.
    /// </summary>
    public event DownloadEvent DownloadError;
    /// <summary>
    /// Raised by reportRetries before the same Download object is reset and fetched again.
    /// </summary>
    public event DownloadEvent DownloadRetry;
      

    /// <summary>
    /// Jobs not yet taken by a worker. allocateWork moves each one to m_currentDownloads when a
    /// worker takes it.
    /// </summary>
    Queue<Download> m_downloadQue;
    /// <summary>
    /// Jobs being worked on. onDownloadComplete and onError remove them, but a retried job stays in
    /// this list.
    /// </summary>
    List<Download> m_currentDownloads;

    /// <summary>
    /// Workers remove themselves when the queue is empty, and downloadManager loops until this list
    /// is empty.
    /// </summary>
    List<Thread> m_workThreads;
    Thread m_coordinatorThread;
    Mutex m_mutex;

    ushort m_maxThreads;
      
    ulong m_speed;
    /// <summary>
    /// Bytes received since the last speed sample. downloadManager turns this into m_speed and
    /// zeroes it about once a second.
    /// </summary>
    ulong m_speedDownloaded;

    ulong m_eta;

    /// <summary>
    /// Running total over all downloads. reportRetries subtracts a retried attempt's bytes, so a
    /// repeated download is counted only once.
    /// </summary>
    ulong m_downloaded;
    /// <summary>
    /// Counts finished jobs, whether they succeeded or failed, so TotalProgress also advances on
    /// errors.
    /// </summary>
    uint m_filesDownloaded;
    uint m_filesTotal;

    #endregion

    #region Constructor and Destructor
    
    public MultiDownloader()
    {
      m_downloadQue = new Queue<Download>();
      m_currentDownloads = new List<Download>();

      m_mutex = new Mutex();
      m_workThreads = new List<Thread>();

      m_downloaded = 0;
      m_speedDownloaded = 0;
      m_filesTotal = 0;
      m_filesDownloaded = 0;
      m_maxThreads = 1;
    }

      
    #endregion
      
    #region Public functions
    

    public void addDownload(Uri url, string file)
    {
      using (MutexLock lock_ = new MutexLock(m_mutex))
      {
        Download download = new Download();
        download.URL = url;
        download.FilePath = file;
        m_filesTotal++;
        m_downloadQue.Enqueue(download);
      }
    }

    /// <summary>
    /// Any earlier coordinator and workers are aborted first, so two runs never share the worker
    /// list.
    /// </summary>
    public void start()
    {
      abort();

      using (MutexLock lock_ = new MutexLock(m_mutex))
      {
        Thread thread = new Thread(downloadManager);
        m_coordinatorThread = thread;

        thread.Start();
      }
    }

    /// <summary>
    /// Workers catch ThreadAbortException and close their socket, and files already written stay on
    /// disk.
    /// </summary>
    public void abort()
    {
      using (MutexLock lock_ = new MutexLock(m_mutex))
      {
        Thread thread = m_coordinatorThread;
        if (thread != null)
        {
          thread.Abort();
        }

        foreach (Thread t in m_workThreads)
        {
          t.Abort();
        }

        m_workThreads.Clear();
      }
    }

    public ushort MaxConcurentDownloads
    {
      get
      {
        return m_maxThreads;
      }
      // Values below 1 are raised to 1. downloadManager reads this only when it spawns workers, so
      // a change during a run takes effect on the next start.
      set
      {
        m_maxThreads = value;
        if (value < 1) m_maxThreads = 1;
      }
    }

    /// <summary>
    /// Returns a copy taken under the mutex, so callers can iterate it while workers add and remove
    /// jobs.
    /// </summary>
    public List<Download> CurrentDownloads
    {
      get
      {
        using (MutexLock lock_ = new MutexLock(m_mutex))
        {
          List<Download> downloads = new List<Download>();
            downloads.AddRange(m_currentDownloads);
          return downloads;
        }
      }
    }

    /// <summary>
    /// Returns the live queue without taking the mutex.
    /// </summary>
    public Queue<Download> DownloadQue
    {
        get
        {
            return m_downloadQue;
        }
    }

    public ulong TotalBytesDownloaded
    {
      get
      {
        return m_downloaded;
      }
    }

    public string TotalBytesDownloadedStr
    {
      get
      {
        return StrUtil.sizeToText(m_downloaded);
      }
    }

    public ulong Speed
    {
      get
      {
        return m_speed;
      }
    }

    public string SpeedStr
    {
      get
      {
        return StrUtil.sizeToText(m_speed) + "/s";
      }
    }

    public uint DownloadedFiles
    {
      get
      {
        return m_filesDownloaded;
      }
    }

    public uint TotalFiles
    {
      get
      {
        return m_filesTotal;
      }
    }

    /// <summary>
    /// Integer percent of finished files over queued files, truncated. For example, 2 of 3 gives
    /// (2/3)*100 = 66.67, returned as 66.
    /// </summary>
    public int TotalProgress
    {
      get
      {
        if (m_filesDownloaded != 0 && m_filesTotal != 0)
        {
          return (int)(((double)m_filesDownloaded / (double)m_filesTotal) * 100);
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

    #region Private functions
    
    /// <summary>
    /// Runs on the coordinator thread. It spawns m_maxThreads workers under the mutex, so none can
    /// remove itself from m_workThreads before all have been added.
    /// </summary>
    protected void downloadManager()
    {
      try
      {
        int i = 0;
        using (MutexLock lock_ = new MutexLock(m_mutex))
        {
          for (; i < m_maxThreads; i++)
          {
            Thread t = new Thread(this.downloadThread);
            m_workThreads.Add(t);
            t.Start();
          }
        }

        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        m_speed = 0;
        m_speedDownloaded = 0;

        // The loop ends when every worker has removed itself after the queue ran dry, or when
        // abort clears the list.
        while (m_workThreads.Count > 0)
        {
          // Speed is bytes since the last sample divided by the actual elapsed seconds. For
          // example, 300000 bytes over 1200 ms gives 300000 / 1.2 = 250000 bytes per second.
          if (stopwatch.ElapsedMilliseconds > 1000)
          {
            using (MutexLock lock_ = new MutexLock(m_mutex))
            {
              stopwatch.Stop();
              double stopVal = (double)(stopwatch.ElapsedMilliseconds) / 1000;
              m_speed = (ulong)((double)this.m_speedDownloaded / stopVal);
              stopwatch.Reset();
              stopwatch.Start();
              this.m_speedDownloaded = 0;
            }
          }
          // Polls every 10 ms, so a sample is taken shortly after each second has passed, never
          // exactly on it.
          Thread.Sleep(10);
        }
      }
      catch (ThreadAbortException)
      {
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Takes one download at a time and repeats it until Progress reaches 100, then takes the next;
    /// a failed one is reported and left. The thread returns when the queue is empty.
    /// </summary>
    protected void downloadThread()
    {
      Download download = null;
      try
      {
        download = allocateWork();
        while (download != null)
        {
          // readHeader recreates the file anyway; deleting it first also clears a leftover from an
          // earlier run when the reply never arrives.
          if (File.Exists(download.FilePath))
          {
            File.Delete(download.FilePath);
          }
          download.m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
          download.m_socket.Connect(download.URL.Host, download.URL.Port);
          if (!download.m_socket.Connected)
          {
            download.Status = Download.DownloadStatus.Error;
            download.ErrorStr = "Faild to connect to " + download.URL.Host;
            onError(download);
          }
          download.Status = Download.DownloadStatus.SendingRequest;

          // HTTP/1.0 with no keep-alive header makes the server close the connection after the
          // body, and readFile relies on that close to stop reading.
          string request = "GET " + download.URL.PathAndQuery + " HTTP/1.0\r\n" +
                  "Host: " + download.URL.Host + "\r\n\r\n";
          download.m_socket.Send(Encoding.ASCII.GetBytes(request));

          download.Status = Download.DownloadStatus.WaitingForResponce;

          readHeader(download);
          download.Status = Download.DownloadStatus.Downloading;

          // Size is only set from a Content-Length header in readHeader, so a response without it
          // is reported as an error, and not retried.
          if (download.Size > 0)
          {
            readFile(download);
          }
          else
          {
            onError(download);
          }
          download.m_socket.Close();

          // Size is still zero when no Content-Length was found; that case was already reported by
          // onError, so the worker moves to the next job.
          if (download.Size == 0)
          {
            download = allocateWork();
          }
          else if (download.Progress != 100)
          {
            reportRetries(download);
            // URL and FilePath are copied out before reset() and written back, so the retry
            // fetches the same resource into the same file.
            Uri url = download.URL;
            String path = download.FilePath;
            download.reset();
            download.Retries = download.Retries + 1;
            download.URL = url;
            download.FilePath = path;
          }
          else
          {
            onDownloadComplete(download);
            download = allocateWork();
          }
        }

        // Removing itself is what lets downloadManager's wait loop end.
        using (MutexLock lock_ = new MutexLock(m_mutex))
        {
          m_workThreads.Remove(Thread.CurrentThread);
        }
      }
      catch (ThreadAbortException)
      {
        // An aborted worker only closes its socket; it does not remove itself from m_workThreads,
        // because abort clears that list.
        if (download != null)
        {
          if (download.m_socket != null)
          {
            download.m_socket.Close();
            download.m_socket = null;
          }
        }
      }
      catch (Exception e)
      {
        if (download != null)
        {
          if (download.m_socket != null)
          {
            download.m_socket.Close();
            download.m_socket = null;
          }
          download.ErrorStr = e.Message;
          onError(download);
          // The worker goes on with the rest of the queue, and removes itself when it is empty.
          downloadThread();
        }
      }
    }

    /// <summary>
    /// Returns null when the queue is empty, which ends the worker's loop in downloadThread.
    /// </summary>
    protected Download allocateWork()
    {
      using (MutexLock lock_ = new MutexLock(m_mutex))
      {
        if (m_downloadQue.Count <= 0)
        {
          return null;
        }

        Download download = m_downloadQue.Dequeue();
        m_currentDownloads.Add(download);
        return download;
      }
    }

    /// <summary>
    /// Adds the same byte count to three counters under one lock: the job's own total, the overall
    /// total and the speed sample.
    /// </summary>
    protected void reportDownloaded(Download download, ulong bytes)
    {
      using (MutexLock lock_ = new MutexLock(m_mutex))
      {
        download.Downloaded = download.Downloaded + bytes;
        m_downloaded = m_downloaded + bytes;
        m_speedDownloaded = m_speedDownloaded + bytes;
      }
    }

    /// <summary>
    /// Only m_downloaded is rolled back. Bytes of the failed attempt stay in the current speed
    /// sample.
    /// </summary>
    protected void reportRetries(Download download)
    {
      using (MutexLock lock_ = new MutexLock(m_mutex))
      {
        m_downloaded = m_downloaded - download.Downloaded;
        DownloadEvent downloadRetry = this.DownloadRetry;
        if (downloadRetry != null)
        {
          downloadRetry(this, download);
        }
      }
    }

    /// <summary>
    /// Removal, counting and the event happen under one lock, so a handler sees counts that already
    /// include this file.
    /// </summary>
    protected void onDownloadComplete(Download download)
    {
      try
      {
        using (MutexLock lock_ = new MutexLock(m_mutex))
        {
          Debug.WriteLine("Success: " + download.FileName + " " + download.ProgressStr);
          m_currentDownloads.Remove(download);
          m_filesDownloaded++;
          DownloadEvent downloadComplete = this.DownloadComplete;
          if (downloadComplete != null)
          {
            downloadComplete(this, download);
          }
        }
      }
      catch (Exception)
      {
        // ignore
      }
    }

    protected void onError(Download download)
    {
      try
      {
        using (MutexLock lock_ = new MutexLock(m_mutex))
        {
          Debug.WriteLine("Error: " + download.FileName + " " + download.ProgressStr);
          m_currentDownloads.Remove(download);
          m_filesDownloaded++;
          DownloadEvent downloadError = this.DownloadError;
          if (downloadError != null)
          {
            downloadError(this, download);
          }
        }
      }
      catch (Exception)
      {
        // ignore
      }
    }

    /// <summary>
    /// Creates or truncates the target file and writes any body bytes that arrived with the header.
    /// readFile then appends the rest.
    /// </summary>
    protected void readHeader(Download download)
    {
      MemoryStream stream = new MemoryStream();
      byte[] recvBuff = new byte[512];
      string readStr = "";
      bool foundHeader = false;
      int index = 0;

      FileStream fs = File.Open(
              download.FilePath,
              FileMode.Create,
              FileAccess.Write,
              FileShare.Read);

      try
      {

        while (true)
        {
          int rlen = download.m_socket.Receive(recvBuff, 0, recvBuff.Length,
                  SocketFlags.None);
          if (0 >= rlen)
          {
            break;
          }

          stream.Write(recvBuff, 0, rlen);
          // Encoding.ASCII turns each byte into exactly one char, so the character index of the
          // header end is also its byte offset in stream.
          readStr += Encoding.ASCII.GetString(recvBuff, 0, rlen);

          if (readStr.Contains("\r\n\r\n"))
          {
            index = readStr.IndexOf("\r\n\r\n");
            foundHeader = true;
            break;
          }
          Thread.Sleep(0);
        }

        // If the connection closes before a blank line arrives, nothing is parsed and Size keeps
        // its earlier value.
        if (foundHeader)
        {
          // For example, if the blank line starts at index 116 of 512 bytes received, the header
          // is 120 bytes long and the remaining 392 bytes are body data.
          readStr = readStr.Substring(0, index + 4);
          stream.Position = readStr.Length;
          int leftChars = (int)(stream.Length - stream.Position);
          if (leftChars > 0)
          {
            recvBuff = null;
            recvBuff = new byte[leftChars];

            stream.Read(recvBuff, 0, leftChars);
            fs.Write(recvBuff, 0, leftChars);
            reportDownloaded(download, (UInt64)leftChars);
          }
          string[] headerParts = readStr.Split(new string[] { "\r\n" },
                  StringSplitOptions.RemoveEmptyEntries);
          // The status line reads e.g. "HTTP/1.0 200 OK"; any other than a 2xx reply is an error.
          if (!headerParts[0].Split(' ')[1].StartsWith("2"))
          {
            throw new Exception(headerParts[0]);
          }
          for (int i = 0; i < headerParts.Length; i++)
          {
            // Matches the text "Content-Length:" in any case, followed by one space. A value that
            // cannot be parsed throws, and downloadThread reports it as an error.
            string[] lineParts = headerParts[i].Split(' ');

            for (int j = 0; j < lineParts.Length; j++)
            {
              if (string.Equals(lineParts[j], "Content-Length:", StringComparison.OrdinalIgnoreCase))
              {
                download.Size = UInt64.Parse(lineParts[j + 1]);
              }
            }
          }
        }
        stream.Close();
        fs.Close();
        stream = null;
        fs = null;

      }
      catch (Exception ex)
      {
        stream.Close();
        fs.Close();
        throw ex;
      }

    }

    /// <summary>
    /// Opens the file in append mode after the body bytes written by readHeader, and reads until
    /// Receive returns 0 when the server closes the connection.
    /// </summary>
    protected void readFile(Download download)
    {
      MemoryStream ms = new MemoryStream();
      FileStream file = File.Open(
              download.FilePath,
              FileMode.Append,
              FileAccess.Write,
              FileShare.Read);

      byte[] recvBuff = new byte[4096];

      SocketError err = SocketError.Success;
      try
      {
        while (true)
        {

          int rlen = download.m_socket.Receive(recvBuff, 0, recvBuff.Length,
                  SocketFlags.None, out err);
          if (0 >= rlen)
          {
            break;
          }

          reportDownloaded(download, (UInt64)rlen);

          ms.Write(recvBuff, 0, rlen);

          // Data is buffered in memory and written once it passes 1 MiB (1048576 bytes), so the
          // disk sees a few large writes instead of many 4 KiB ones.
          if (ms.Length > 1024 * 1024)
          {
            int len = (int)ms.Length;
            file.Write(ms.ToArray(), 0, len);
            file.Flush();
            ms.Position = 0;
            ms.SetLength(0);
          }
          Thread.Sleep(0);
        }

        // Writes whatever stayed below the 1 MiB threshold when the connection closed.
        if (ms.Length > 0)
        {
          int len = (int)ms.Length;
          file.Write(ms.ToArray(), 0, len);
          file.Flush();
        }
        ms.Close();
        file.Close();
      }
      catch (Exception ex)
      {
        ms.Close();
        file.Close();
        throw ex;
      }

    }
    #endregion


    #region IDisposable Members

    /// <summary>
    /// Only the queue is cleared and released; running threads are not stopped here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_downloadQue.Clear();
        m_downloadQue = null;
      }
    }

    public void Dispose()
    {
      // call the dispose method with true to tell it that we want it to actually dispose disposable objects
      Dispose(true);
      GC.SuppressFinalize(this);
    }
      
    #endregion
  }
}
