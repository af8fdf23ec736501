/*
 * Runs a dialog that downloads a list of maps into an install folder and shows progress for the
 * current file and for the whole batch. The constructor queues one download per map and adds up
 * their listed sizes, and loading the form starts the downloader. The downloader's completion and
 * error handlers only set the done or abort flags. A form timer polls those flags to close the
 * dialog, and otherwise refreshes the labels, the bars and an ETA based on an averaged speed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Oblara.CLR;
using FenbeTro.CLR;

namespace MapManager
{
  public partial class MapDownloader : BorderlessWindow
  {
    Downloader m_downloader;
    bool m_done;
    bool m_abort;

    /// <summary>
    /// Recent speed readings, one per timer tick. The queue is trimmed once it reaches 1000, so it
    /// holds at most 999 samples after each tick.
    /// </summary>
    Queue<UInt64> m_speedSamples;
    UInt64 m_longSpeed;
    UInt64 m_totalSize;
    UInt64 m_eta;

    public MapDownloader(List<ManagedMap> Maps, string InstallPath)
    {
      InitializeComponent();

      m_downloader = new Downloader();
      m_downloader.DownloadComplete += new Downloader.DownloadEvent(DownloadComplete);
      m_downloader.DownloadError += new Downloader.DownloadEvent(DownloadError);

      m_speedSamples = new Queue<UInt64>();
      m_longSpeed   = 0;

      // Centres the caption horizontally. For example, a form 536 wide and a label 160 wide give
      // Left = 268 - 80 = 188.
      CaptionLabel.Left = Width / 2 - CaptionLabel.Width / 2;

      m_totalSize = 0;
      foreach(ManagedMap Map in Maps)
      {
        // InstallPath is joined to the file name without a separator, so it must already end with
        // one.
        m_downloader.addDownload( new Uri( "http://maps.example/downloads/csgo/maps/" + Map.Name + ".bsp"), InstallPath + Map.Name + ".bsp");
        m_totalSize += Map.Size;
      }

      progressBar1.Value = 0;
      progressBar1.Minimum = 0;
      progressBar1.Maximum = 100;

      TotalProgressBar.Value = 0;
      TotalProgressBar.Maximum = 100;
      TotalProgressBar.Minimum = 0;

    }

    void DownloadError(Downloader sender, Download download)
    {
      MessageBox.Show("Download Error\n\nError: " + download.ErrorStr, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      m_abort = true;
    }
    void DownloadComplete(Downloader sender, Download download)
    {
      // Only sets the flag once overall progress reaches 100, so finishing an earlier file leaves
      // the dialog open.
      if(sender.TotalProgress == 100)
        m_done = true;
    }

    private void MapDownloader_Load(object sender, EventArgs e)
    {
      AddControlAsMoveHandle(progressBar1);
      AddControlAsMoveHandle(ProgressLabel);
      AddControlAsMoveHandle(SpeedLabel);
      AddControlAsMoveHandle(CaptionLabel);
      AddControlAsMoveHandle(TotalProgressBar);
      AddControlAsMoveHandle(TotalLabel);
      AddControlAsMoveHandle(ETALabel);
      m_downloader.start();
    }

    private void DownloadTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        if (m_done)
        {
          DialogResult = DialogResult.OK;
          Close();
        }

        // Stops the downloader before closing, and the Abort result tells the caller the batch did
        // not finish.
        if (m_abort)
        {
          m_downloader.abort();
          DialogResult = DialogResult.Abort;
          Close();
        }

        if (m_downloader.CurrentDownload != null)
        {
          progressBar1.Value = m_downloader.CurrentDownload.Progress;
          ProgressLabel.Text = "Downloading: " + m_downloader.CurrentDownload.FileName + " ( " +
                                                 m_downloader.CurrentDownload.DownloadedStr + " / " +
                                                 m_downloader.CurrentDownload.SizeStr + "  [ " +
                                                 m_downloader.CurrentDownload.ProgressStr + " ] )";
          SpeedLabel.Text = "Speed: " + m_downloader.SpeedStr;
          m_speedSamples.Enqueue(m_downloader.Speed);
          if (m_speedSamples.Count == 1000)
            m_speedSamples.Dequeue();
          m_longSpeed = 0;
          foreach (UInt64 x in m_speedSamples)
            m_longSpeed += x;
          // Count is at least 1 here because a sample was just enqueued, so this cannot divide by
          // zero. For example, samples of 100, 200 and 300 average to 200.
          m_longSpeed = System.Convert.ToUInt64((double)m_longSpeed / (double)m_speedSamples.Count);

          // If more bytes have been downloaded than the listed map sizes add up to, none are left.
          UInt64 bytesLeft = m_totalSize > m_downloader.TotalBytesDownloaded ? m_totalSize - m_downloader.TotalBytesDownloaded : 0;
          if (m_downloader.Speed > 0 && m_longSpeed > 0 && bytesLeft > 0)
          {
            // Bytes left divided by the average speed. For example, 600000 bytes left at an
            // average of 2000 gives 300.
            m_eta = bytesLeft / m_longSpeed;
            ETALabel.Visible = true;
          }
          else { m_eta = 0; }
          ETALabel.Text = "ETA: " + StrUtil.etaToText(m_eta);

          int percentage = (int)(((double)m_downloader.TotalBytesDownloaded / (double)m_totalSize) * 100);
          // The clamp keeps the value inside the bar's 0 to 100 range, which ProgressBar.Value
          // requires.
          if(percentage < 0) percentage = 0;
          if (percentage > 100) percentage = 100;

          // Adding one shows the file in progress as a one-based position.
          TotalLabel.Text = "Total Progress : " + (m_downloader.DownloadedFiles + 1).ToString() + " / " +
                                                  m_downloader.TotalFiles.ToString() + " Maps  ( " +
                                                  m_downloader.TotalBytesDownloadedStr + " / " +
                                                  StrUtil.sizeToText(m_totalSize) + " [ " +
                                                  percentage.ToString() + "% ] )";
          TotalProgressBar.Value = percentage;
        }
      }

      catch(Exception err)
      {
        // The timer keeps running after the message, so an error that repeats shows again on every
        // tick.
        MessageBox.Show("Caught an exception in MapDownloader::DownloadTimer_Tick()\n\nException:\n" + err.Message, "Error :/", MessageBoxButtons.OK);
      }
    }

    private void AbortButton_Click(object sender, EventArgs e)
    {
      m_abort = true;
    }

    private void MapDownloader_CloseButtonClicked(object sender, EventArgs e)
    {
      // Closing from the title bar goes through the abort flag, so the timer stops the downloader
      // before the form closes.
      AbortButton_Click(sender, e);
    }
  }
}
