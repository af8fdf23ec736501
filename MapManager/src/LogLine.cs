/*
 * Holds one log entry. The constructor stores the type, retry count, file, size and progress, and
 * the read-only properties return them unchanged, since no shown member writes the fields again.
 * Size and progress stay as the text they were given.
 */
namespace MapManager
{
    /// <summary>
    /// One line of MultiMapDownloader's log: how a download ended, or that it is retried.
    /// </summary>
    public class LogLine
    {
        public enum LogType { Success, Error, Retry };

        LogType m_type;
        int m_retry;
        string m_file;
        string m_size;
        string m_progress;

        public LogLine(LogType type, int retry, string file, string size, string progress)
        {
            m_type = type;
            m_retry = retry;
            m_file = file;
            m_size = size;
            m_progress = progress;
        }

        public LogType Type { get { return m_type; } }
        public int Retry { get { return m_retry; } }
        public string File { get { return m_file; } }
        public string Size { get { return m_size; } }
        public string Progress { get { return m_progress; } }
    }
}
