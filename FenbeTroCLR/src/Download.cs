/*
 * Holds the state of one download (target path, source URL, status, byte counts, estimated time
 * remaining and retry count) and exposes it both as raw values and as display strings. Status,
 * error, size, downloaded and ETA have internal setters, so only code in the same assembly can
 * advance a download. Calling reset returns everything except the retry count to idle defaults,
 * and disposing only drops the socket reference.
 */
using System;

namespace FenbeTro.CLR
{
    public class Download : IDisposable
    {
        internal System.Net.Sockets.Socket m_socket;
        private string m_path;
        private Uri m_url;
        private DownloadStatus m_status;
        private string m_error;
        private UInt64 m_downloaded;
        private UInt64 m_size;
        private UInt64 m_eta;
        private int m_retries;

        /// <summary>
        /// Retries are zeroed here rather than in reset, so the retry count survives later calls to
        /// reset.
        /// </summary>
        public Download()
        {
            reset();
            m_retries = 0;
        }

        /// <summary>
        /// Only clears the reference; nothing is called on the socket itself.
        /// </summary>
        private void releaseSocket()
        {
            m_socket = null;
        }

        public void reset()
        {
            m_path = "";
            m_error = "";
            m_url = null;
            m_status = DownloadStatus.Idle;
            m_downloaded = 0;
            // Dropping the socket reference here means a reset download no longer points at any
            // earlier connection.
            m_socket = null;
            m_size = 0;
            m_eta = 0;
        }

        public string FilePath
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public string FileName
        {
            get
            {
                if (m_path != null)
                {
                    // Takes the text after the last backslash, so "C:\dl\a.zip" gives "a.zip",
                    // while a path with no backslash, such as "a.zip", gives an empty string.
                    int index = m_path.LastIndexOf("\\");
                    if (index > -1) {
                        return m_path.Substring(index + 1);
                    }
                }
                return "";
            }
        }

        public System.Uri URL
        {
            get { return m_url; }
            set { m_url = value; }
        }

        public DownloadStatus Status
        {
            get { return m_status; }
            internal set { m_status = value; }
        }

        public string StatusStr
        {
            get
            {
                switch (m_status)
                {
                    case DownloadStatus.Idle: return "Idle";
                    case DownloadStatus.Downloading: return "Downloading";
                    case DownloadStatus.SendingRequest: return "Sending Request";
                    case DownloadStatus.WaitingForResponce: return "Waiting For Responce";
                    case DownloadStatus.Error: return "Error";
                    // Any value outside the declared statuses falls through to an empty string.
                    default: return "";
                }
            }
        }

        public string ErrorStr
        {
            get { return m_error; }
            internal set { m_error = value; }
        }

        public UInt64 Size
        {
            get { return m_size; }
            internal set { m_size = value; }
        }

        public string SizeStr
        {
            get { return StrUtil.sizeToText(m_size); }
        }

        public UInt64 Downloaded
        {
            get { return m_downloaded; }
            internal set { m_downloaded = value; }
        }

        public string DownloadedStr
        {
            get { return StrUtil.sizeToText(m_downloaded); }
        }

        public int Progress
        {
            get
            {
                // Returns 0 when either count is zero, which avoids dividing by a zero size;
                // otherwise the cast truncates, so 1023 of 1024 bytes gives 99.9 and reports 99.
                UInt64 downloaded = m_downloaded;
                if (downloaded != 0)
                {
                    UInt64 size = m_size;
                    if (size != 0)
                    {
                        return (int)((double)downloaded / (double)size * 100);
                    }
                }
                return 0;
            }
        }

        public int Retries
        {
            get { return m_retries; }
            set { m_retries = value; }
        }

        public string ProgressStr
        {
            get { return Progress + "%"; }
        }

        public UInt64 ETA
        {
            get { return m_eta; }
            internal set { m_eta = value; }
        }

        public string ETAStr
        {
            get { return StrUtil.etaToText(m_eta); }
        }

        public enum DownloadStatus
        {
            Idle,
            Downloading,
            SendingRequest,
            WaitingForResponce,
            Error
        }

        /// <summary>
        /// When called with false, nothing is cleared, because only the socket reference is managed
        /// here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_socket = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Use SupressFinalize in case a subclass
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }
    }
}
