/*
 * Downloads a list of maps, at most four files at a time, and shows one progress row per active
 * slot along with total progress, speed, an averaged ETA and a colored log that can be shown
 * beside the main pane. The constructor queues every map and builds the rows, Load starts the
 * downloader, and a Windows Forms timer then polls it on the UI thread. The downloader's handlers
 * only append to m_newLog under m_mutex and set m_done, and the buttons only set m_abort. The tick
 * drains the log, acts on both flags, trims surplus rows and refreshes every figure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Oblara.CLR;
using FenbeTro.CLR;
using System.IO;
using System.Threading;

namespace MapManager
{
    public partial class MultiMapDownloader : BorderlessWindow
    {
        MultiDownloader m_downloader;
        List<FileProgress> m_fileProgress;
        bool m_done = false;
        bool m_abort = false;
        bool m_showLog = false;
        Queue<ulong> m_speedSamples; // Used for calculating ETA
        /// <summary>
        /// Mean of m_speedSamples, recomputed every tick and used as the ETA divisor.
        /// </summary>
        ulong m_longSpeed = 0;
        /// <summary>
        /// Sum of the maps' Size values, taken before any download starts; it is the base for both
        /// remaining size and percent.
        /// </summary>
        ulong m_totalSize = 0;
        ulong m_eta;
        /// <summary>
        /// Log lines raised by the downloader's handlers that wait for the next tick to write them;
        /// they are read and written only while m_mutex is held.
        /// </summary>
        List<LogLine> m_newLog;
        Mutex m_mutex;
        
        public MultiMapDownloader(List<ManagedMap> Maps, string InstallPath)
        {
            // Created first: where font scaling resizes the form inside InitializeComponent (as
            // under Mono), the Resize handler already lays out these rows.
            m_fileProgress = new List<FileProgress>();
            InitializeComponent();

            m_downloader = new MultiDownloader();
            m_speedSamples = new Queue<ulong>();
            m_newLog = new List<LogLine>();

            // The row loop below creates one FileProgress per concurrent slot, so this value also
            // sets the number of rows shown at start.
            m_downloader.MaxConcurentDownloads = 4;
            m_downloader.DownloadComplete += Downloader_DownloadComplete;
            m_downloader.DownloadError += Downloader_DownloadError;
            m_downloader.DownloadRetry += Downloader_Retry;

            m_mutex = new Mutex();

            foreach (ManagedMap Map in Maps)
            {
                // The target path is a plain concatenation, so InstallPath must already end with a
                // directory separator.
                m_downloader.addDownload(new Uri("http://www.mapserver.example/downloads/csgo/maps/" + Map.Name + ".bsp"), InstallPath + Map.Name + ".bsp");
                m_totalSize += Map.Size;
            }

            TotalProgressBar.Value = 0;
            TotalProgressBar.Maximum = 100;
            TotalProgressBar.Minimum = 0;

            for (int i = 0; i < m_downloader.MaxConcurentDownloads; ++i)
            {
                FileProgress progress = new FileProgress();
                progress.Width = Width - 20;
                // Provisional stacking under the caption; MultiMapDownloader_Resize later sets the
                // final positions and widths.
                progress.Top = CaptionLabel.Top + CaptionLabel.Height + (progress.Height * i);
                progress.Left = 0;

                m_fileProgress.Add(progress);

                Controls.Add(progress);

                foreach (Control C in progress.Controls)
                {
                    AddControlAsMoveHandle(C);
                }
                AddControlAsMoveHandle(progress);
            }

            AddControlAsMoveHandle(CaptionLabel);
            AddControlAsMoveHandle(TotalLabel);
            AddControlAsMoveHandle(TotalProgressBar);
            AddControlAsMoveHandle(SpeedLabel);
            AddControlAsMoveHandle(ETALabel);
            AddControlAsMoveHandle(logText);
            AddControlAsMoveHandle(LogLink);
            AddControlAsMoveHandle(LogLabel);

            // Closing the window only requests an abort, as the Abort button does; the timer tick
            // performs the actual abort and close.
            CloseButtonClicked += MultiMapDownloader_CloseButtonClicked;
        }

        void Downloader_Retry(MultiDownloader sender, Download download)
        {
            // Uses the same mutex the tick holds while draining m_newLog, so a line cannot be
            // added while the list is being enumerated or cleared.
            using (MutexLock lck = new MutexLock(m_mutex))
            {
                m_newLog.Add(new LogLine(LogLine.LogType.Retry, download.Retries, download.FileName, download.SizeStr, download.ProgressStr));
            }
        }

        void Downloader_DownloadError(MultiDownloader sender, Download download)
        {
            // Danger zone!
            using (MutexLock lck = new MutexLock(m_mutex))
            {
                m_newLog.Add(new LogLine(LogLine.LogType.Error, download.Retries, download.FileName, download.SizeStr, download.ProgressStr));
                // A failed last download finishes the run as a completed one does.
                if (m_downloader.CurrentDownloads.Count == 0 && m_downloader.DownloadQue.Count == 0)
                {
                    m_done = true;
                }
            }
        }

        void Downloader_DownloadComplete(MultiDownloader sender, Download download)
        {
            // Danger zone!
            using (MutexLock lck = new MutexLock(m_mutex))
            {
                m_newLog.Add(new LogLine(LogLine.LogType.Success, download.Retries, download.FileName, download.SizeStr, download.ProgressStr));
                // When nothing is running or queued the run is over; the next timer tick reads
                // this flag and closes the dialog with OK.
                if (m_downloader.CurrentDownloads.Count == 0 && m_downloader.DownloadQue.Count == 0)
                {
                    m_done = true;
                }
            }
        }

        void MultiMapDownloader_CloseButtonClicked(object sender, EventArgs e)
        {
            m_abort = true;
        }

        /// <summary>
        /// Downloads start only once the form loads, after the constructor has queued every map.
        /// </summary>
        void MultiMapDownloader_Load(object sender, EventArgs e)
        {
            m_downloader.start();
        }

        void AbortButton_Click(object sender, EventArgs e)
        {
            // Only a flag: the abort call and the close happen in the timer tick.
            m_abort = true;
        }

        void DownloadTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // There is no return after Close, so the rest of this tick still runs.
                if (m_done)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }

                using (MutexLock lck = new MutexLock(m_mutex))
                {
                    if (m_newLog.Count > 0)
                    {
                        foreach (LogLine Log in m_newLog)
                        {
                            switch (Log.Type)
                            {
                                case LogLine.LogType.Success:
                                    logText.addText("Success ", Color.DarkGreen);
                                    logText.addText(Log.File, Color.White);
                                    logText.addText(" " + Log.Progress, Color.White);
                                    logText.addText(" " + Log.Size + "\n", Color.White);
                                    break;
                                case LogLine.LogType.Error:
                                    logText.addText("Error ", Color.Red);
                                    logText.addText(Log.File, Color.White);
                                    logText.addText(" " + Log.Progress, Color.White);
                                    logText.addText(" " + Log.Size + "\n", Color.White);
                                    break;
                                case LogLine.LogType.Retry:
                                    logText.addText("Retry (" + Log.Retry + ") ", Color.Yellow);
                                    logText.addText(Log.File, Color.White);
                                    logText.addText(" " + Log.Progress, Color.White);
                                    logText.addText(" " + Log.Size + "\n", Color.White);
                                    break;
                            }
                        }
                        // Cleared inside the lock after writing, so each line is written once and
                        // no line added meanwhile is lost.
                        m_newLog.Clear();
                    }
                }

                if (m_abort)
                {
                    // Stops the downloader before closing, and the Abort result tells the caller
                    // the run ended early rather than finished.
                    m_downloader.abort();
                    DialogResult = DialogResult.Abort;
                    Close();
                }

                // Drops rows from the end while fewer downloads remain than rows: with four rows,
                // one download running and one queued, two rows go. Each removal re-runs the
                // layout so the window shrinks.
                while (m_downloader.CurrentDownloads.Count + m_downloader.DownloadQue.Count < m_fileProgress.Count)
                {
                    FileProgress Progress = m_fileProgress[m_fileProgress.Count - 1];
                    Controls.Remove(Progress);
                    m_fileProgress.RemoveAt(m_fileProgress.Count - 1);
                    MultiMapDownloader_Resize(sender, e);
                }

                int i = 0;
                // Running downloads fill rows in order; the guard skips any download beyond the
                // row count.
                foreach (Download Download in m_downloader.CurrentDownloads)
                {
                    if (m_fileProgress.Count > i)
                    {
                        m_fileProgress[i++].update(Download.FileName, Download.Progress);
                    }
                }

                SpeedLabel.Text = m_downloader.SpeedStr;
                m_speedSamples.Enqueue(m_downloader.Speed);

                // The count reaches 100 only right after an enqueue, so at most 99 samples remain
                // between ticks, about 9.9 s at the timer's default 100 ms interval.
                if (m_speedSamples.Count == 100) // 10 s of history
                {
                    m_speedSamples.Dequeue();
                }

                m_longSpeed = 0;
                foreach (ulong V in m_speedSamples)
                {
                    m_longSpeed += V;
                }

                // The queue holds at least the sample just added, so the divisor is never zero;
                // for samples of 100, 200 and 250, the sum 550 divided by 3 gives 183.
                m_longSpeed = Convert.ToUInt64((double)m_longSpeed / (double)m_speedSamples.Count);

                // Clamped because the subtraction is unsigned: with a total of 1000 and 1200
                // downloaded it yields 0 instead of wrapping to a huge number.
                ulong remainingSize = m_totalSize > m_downloader.TotalBytesDownloaded ? m_totalSize - m_downloader.TotalBytesDownloaded : 0;
                // Both the current and the averaged speed must be above zero, since the division
                // uses the averaged one. The label is shown here and is not hidden again in the
                // else branch.
                if (m_downloader.Speed > 0 && m_longSpeed > 0 && remainingSize > 0)
                {
                    // Integer division: 5,000,000 remaining at an averaged speed of 250,000 gives
                    // 20.
                    m_eta = remainingSize / m_longSpeed;
                    ETALabel.Visible = true;
                }
                else
                {
                    m_eta = 0;
                }

                ETALabel.Text = "ETA: " + StrUtil.etaToText(m_eta);

                // Percent of all bytes: 3,000 of 12,000 gives 25. The clamp keeps the value inside
                // the bar's 0 to 100 range, since ProgressBar.Value throws outside Minimum and
                // Maximum.
                int progressOfTotal = (int)(((double)m_downloader.TotalBytesDownloaded / (double)m_totalSize) * 100.0);
                if (progressOfTotal < 0) { progressOfTotal = 0; }
                else if (progressOfTotal > 100) { progressOfTotal = 100; }
                TotalLabel.Text = "Total Progress : " + m_downloader.DownloadedFiles + " / " + m_downloader.TotalFiles + " Maps  ( " + m_downloader.TotalBytesDownloadedStr + " / " + (StrUtil.sizeToText(m_totalSize)) + " [ " + progressOfTotal + "% ] )";
                TotalProgressBar.Value = progressOfTotal;
            }
            catch (Exception ex)
            {
                // Any failure in a tick is reported and ends that tick; the timer stays enabled,
                // so later ticks still run.
                MessageBox.Show("Caught an exception in MapDownloader::DownloadTimer_Tick()\n\nException:\n" + ex.Message, "Error :/", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Lays the form out top to bottom with a running heightCounter, sets the width to 530, or
        /// 900 with the log shown, and sets the height from the stacked controls. It runs on
        /// Resize, when the log is toggled and after a row is removed.
        /// </summary>
        void MultiMapDownloader_Resize(object sender, EventArgs e)
        {
            // Resizing window for whatever reason
            if (m_showLog) { Width = 900; }
            else { Width = 530; }
            int heightCounter = 5;

            CaptionLabel.Top = heightCounter;
            if (m_showLog) 
            { 
                // Centers the caption over the left pane: with Width 900, a 362-wide log and a
                // 160-wide caption, Left = 538 / 2 - 80 = 189.
                CaptionLabel.Left = (Width - logText.Width) / 2 - CaptionLabel.Width / 2; 
            }
            else
            {
                CaptionLabel.Left = Width / 2 - CaptionLabel.Width / 2;
            }
            heightCounter += CaptionLabel.Height;

            for (int i = 0; i < m_fileProgress.Count; ++i)
            {
                FileProgress Progress = m_fileProgress[i];
                // Leaves an 8 px margin on each side and subtracts the log's width when the log
                // sits on the right.
                if (m_showLog) { Progress.Width = Width - 16 - logText.Width; }
                else { Progress.Width = Width - 16; }
                Progress.Top = heightCounter;
                Progress.Left = 8;

                heightCounter += Progress.Height;
            }

            heightCounter += 10;

            TotalLabel.Left = 8;
            TotalLabel.Top = heightCounter;
            heightCounter += TotalLabel.Height + 2;

            TotalProgressBar.Left = 8;
            TotalProgressBar.Top = heightCounter;
            if (m_showLog) { TotalProgressBar.Width = Width - 16 - logText.Width; }
            else { TotalProgressBar.Width = Width - 16; }
            heightCounter += TotalProgressBar.Height + 2;

            SpeedLabel.Left = 8;
            SpeedLabel.Top = heightCounter;
            heightCounter += SpeedLabel.Height + 2;

            ETALabel.Left = 8;
            ETALabel.Top = heightCounter;
            heightCounter += ETALabel.Height;

            if (m_showLog) { AbortButton.Left = Width - AbortButton.Width - 8 - logText.Width; }
            else { AbortButton.Left = Width - AbortButton.Width - 8; }
            AbortButton.Top = heightCounter;

            heightCounter += AbortButton.Height;

            // Height follows the rows, so removing a row shortens the window.
            Height = heightCounter + 5;

            LogLabel.Top = CaptionLabel.Top + LogLabel.Height;
            LogLabel.Visible = m_showLog;

            logText.Top = LogLabel.Top + LogLabel.Height;
            // The log box stretches from under its label down to the bottom of the total progress
            // bar.
            logText.Height = TotalProgressBar.Top + TotalProgressBar.Height - logText.Top;
            logText.Visible = m_showLog;
        }

        private void LogLink_Click(object sender, EventArgs e)
        {
            // Toggles the log pane and re-runs the layout, which widens or narrows the window.
            m_showLog = !m_showLog;

            if (m_showLog)
            {
                LogLink.Text = "<< Hide Log";
            }
            else
            {
                LogLink.Text = "Show Log >>";
            }
            MultiMapDownloader_Resize(sender, e);
        }
    }
}
