/*
 * Shows a borderless progress window that downloads one zip pack into the user's application data
 * folder and then extracts it into the install path given to the constructor. Downloader and
 * UnPacker report back through events whose handlers mostly just set fields such as m_unpacking,
 * m_done and m_abort. The UI timer polls those fields, draws either download or unpack progress,
 * and does the actual closing. Most error paths, the Abort button and the close button only set
 * m_abort, so the timer closes with DialogResult.Abort, while a finished unpack closes with
 * DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FenbeTro.CLR;
using Oblara.CLR;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace MapManager
{
    public class SoundDownloader : BorderlessWindow
    {
        private IContainer components;
        private System.Windows.Forms.Timer DownloadTimer;
        private ProgressBar progressBar1;

        Downloader m_downloader;
        /// <summary>
        /// Read stream over the downloaded zip, opened in DownloadComplete and handed to the
        /// unpacker; closed again once unpacking completes.
        /// </summary>
        FileStream m_packedPack;
        private Label ProgressLabel;
        private Label SpeedLabel;
        string m_packFile;
        string m_installPath;
        private Label CaptionLabel;
        private Button AbortButton;
        UnPacker m_unpacker;
        private Label ETALabel;
        /// <summary>
        /// Set when the download completes; it switches the timer from Download_Tick to
        /// Unpack_Tick.
        /// </summary>
        bool m_unpacking;
        bool m_done;
        /// <summary>
        /// Lets Unpack_Tick hide the ETA and reset the progress bar only once.
        /// </summary>
        bool m_firstUnpackTick = true;
        /// <summary>
        /// Set by every abort path; the timer reads it, stops both workers and closes the window.
        /// </summary>
        bool m_abort = false;
        public SoundDownloader(string installPath)
        {
            InitializeComponent();
            AddControlAsMoveHandle(CaptionLabel);
            AddControlAsMoveHandle(ProgressLabel);
            AddControlAsMoveHandle(SpeedLabel);
            AddControlAsMoveHandle(progressBar1);
            // Centres the caption horizontally, e.g. a window width of 536 and a label width of
            // 303 give Left = 268 - 151 = 117 with integer division.
            CaptionLabel.Left = Width / 2 - CaptionLabel.Width / 2;
            m_installPath = installPath;

            m_packFile = Application.UserAppDataPath + "\\csgo.zip";

            m_downloader = new Downloader();
            m_downloader.addDownload(new Uri("http://downloads.example/download/csgo.zip"), m_packFile);
        }

        private void SoundDownloader_Load(object sender, EventArgs e)
        {
            try
            {
                // Removes a copy left by an earlier run before the new download begins.
                if (File.Exists(m_packFile)) File.Delete(m_packFile);

                // Handlers and the unpacker are set up before start() so they exist by the time
                // the download reports back.
                m_downloader.DownloadComplete += new Downloader.DownloadEvent(DownloadComplete);
                m_downloader.DownloadError += new Downloader.DownloadEvent(DownloadError);

                m_unpacker = new UnPacker();
                m_unpacker.UnpackCompleteEvent += new EventHandler(UnpackCompleteEvent);

                DownloadTimer.Enabled = true;
                m_downloader.start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught an exception in SoundDownloader::SoundDownloader_Load\n\nException:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AbortButton_Click(sender, e);
            }
        }

        void DownloadError(Downloader sender, Download download)
        {
            try
            {
                MessageBox.Show("Error during download of sound pack", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AbortButton_Click(sender, new EventArgs());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught an exception in SoundDownloader::DownloadError\n\nException:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AbortButton_Click(sender, new EventArgs());
            }
        }

        void DownloadComplete(Downloader sender, Download download)
        {
            try
            {
                // Opens the finished file and raises the unpacking flag before the unpack thread
                // starts, so the next timer tick already shows unpack progress.
                m_packedPack = File.OpenRead(m_packFile);
                m_unpacking = true;
                m_unpacker.unpack(m_packedPack, m_installPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught an exception in SoundDownloader::DownloadComplete\n\nException:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AbortButton_Click(sender, new EventArgs());
            }
        }

        void UnpackCompleteEvent(object sender, EventArgs e)
        {
            try
            {
                // Runs on the unpacker's worker thread, so it only records completion; the timer
                // closes the window.
                m_done = true;
                m_packedPack.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught an exception in SoundDownloader::UnpackCompleteEvent\n\nException:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // A finished job closes with OK and the abort branch closes with Abort; both stop the
            // downloader and unpacker first.
            if (m_done)
            {
                if (m_downloader != null) m_downloader.abort();
                if (m_unpacker != null) m_unpacker.abort();
                DialogResult = DialogResult.OK;
                Close();
            }
            if (m_abort)
            {
                if (m_downloader != null) m_downloader.abort();
                if (m_unpacker != null) m_unpacker.abort();
                DialogResult = DialogResult.Abort;
                Close();
            }
            if (m_unpacking)
                Unpack_Tick();
            else
                Download_Tick();
        }

        void Download_Tick()
        {
            try
            {
                if (m_downloader.CurrentDownload != null)
                {
                    // The bar keeps its default 0 to 100 range during the download and takes
                    // Progress directly.
                    progressBar1.Value = m_downloader.CurrentDownload.Progress;
                    ProgressLabel.Text = "Downloading: " + "csgo.zip" + m_downloader.CurrentDownload.DownloadedStr + " / " + m_downloader.CurrentDownload.SizeStr +
                        " [ " + m_downloader.CurrentDownload.ProgressStr + " ]";
                    SpeedLabel.Text = "Speed: " + m_downloader.SpeedStr;
                    ETALabel.Text = "ETA: " + m_downloader.CurrentDownload.ETAStr;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught an exception in SoundDownloader::Download_Tick\n\nException:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AbortButton_Click(null, new EventArgs());
            }
        }

        void Unpack_Tick()
        {
            try
            {
                // Runs on the first unpack tick only: hides the ETA and resets the bar for the
                // percentage from UnPacker.Progress.
                if (m_firstUnpackTick)
                {
                    ETALabel.Visible = false;
                    m_firstUnpackTick = false;
                    progressBar1.Value = 0;
                    progressBar1.Minimum = 0;
                    progressBar1.Maximum = 100;
                }

                // A failed unpack was shown by the unpacker; the window closes as aborted.
                if (m_unpacker.Status == UnPacker.UnpackStatus.Error) AbortButton_Click(null, new EventArgs());

                ProgressLabel.Text = "Unpacking: " + m_unpacker.Progress.ToString() + "%";
                // While entries remain, the value stays below 100, e.g. at the last of 12 entries
                // it reads 91.
                progressBar1.Value = m_unpacker.Progress;
                SpeedLabel.Text = "File: " + m_unpacker.CurrentFile;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught an exception in SoundDownloader::Unpack_Tick\n\nException:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AbortButton_Click(null, new EventArgs());
            }
        }

        /// <summary>
        /// Only records the request; the timer does the stopping and closing, which lets every
        /// error handler reuse it.
        /// </summary>
        private void AbortButton_Click(object sender, EventArgs e)
        {
            m_abort = true;
        }

        /// <summary>
        /// The window's own close button is treated as Abort.
        /// </summary>
        private void SoundDownloader_CloseButtonClicked(object sender, EventArgs e)
        {
            AbortButton_Click(sender, e);
        }

        /// <summary>
        /// Builds and places the controls; the timer is wired to Timer_Tick with no interval set
        /// here, so it uses the Timer default.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SoundDownloader));
            DownloadTimer = new System.Windows.Forms.Timer(components);
            progressBar1 = new ProgressBar();
            ProgressLabel = new Label();
            SpeedLabel = new Label();
            CaptionLabel = new Label();
            AbortButton = new Button();
            ETALabel = new Label();
            SuspendLayout();
            // 
            // DownloadTimer
            // 
            DownloadTimer.Tick += new EventHandler(Timer_Tick);
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(12, 122);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(506, 23);
            progressBar1.TabIndex = 0;
            //
            // ProgressLabel
            //
            ProgressLabel.AutoSize = true;
            ProgressLabel.Location = new Point(15, 106);
            ProgressLabel.Name = "ProgressLabel";
            ProgressLabel.Size = new Size(127, 13);
            ProgressLabel.TabIndex = 2;
            ProgressLabel.Text = "Downloading: 1 / 1 ( 0% )";
            //
            // SpeedLabel
            //
            SpeedLabel.AutoSize = true;
            SpeedLabel.Location = new Point(9, 148);
            SpeedLabel.Name = "SpeedLabel";
            SpeedLabel.Size = new Size(77, 13);
            SpeedLabel.TabIndex = 3;
            SpeedLabel.Text = "Speed: 1 KB/s";
            //
            // CaptionLabel
            //
            CaptionLabel.AutoSize = true;
            CaptionLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            CaptionLabel.Location = new Point(106, 5);
            CaptionLabel.Name = "CaptionLabel";
            CaptionLabel.Size = new Size(303, 20);
            CaptionLabel.TabIndex = 8;
            CaptionLabel.Text = "Downloading Sound And Radar Files";
            //
            // AbortButton
            //
            AbortButton.FlatStyle = FlatStyle.Flat;
            AbortButton.Location = new Point(449, 153);
            AbortButton.Name = "AbortButton";
            AbortButton.Size = new Size(75, 23);
            AbortButton.TabIndex = 13;
            AbortButton.Text = "Abort";
            AbortButton.UseVisualStyleBackColor = true;
            AbortButton.Click += new EventHandler(AbortButton_Click);
            //
            // ETALabel
            //
            this.ETALabel.AutoSize = true;
            this.ETALabel.Location = new System.Drawing.Point(9, 166);
            this.ETALabel.Name = "ETALabel";
            this.ETALabel.Size = new System.Drawing.Size(79, 13);
            this.ETALabel.TabIndex = 14;
            this.ETALabel.Text = "ETA : 00:00:00";
            //
            // SoundDownloader
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(137)))), ((int)(((byte)(170)))));
            ClientSize = new Size(536, 188);
            Controls.Add(this.ETALabel);
            Controls.Add(this.AbortButton);
            Controls.Add(CaptionLabel);
            Controls.Add(SpeedLabel);
            Controls.Add(ProgressLabel);
            Controls.Add(progressBar1);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "SoundDownloader";
            Resizeable = false;
            Text = "Sound And Radar Downloader";
            CloseButtonClicked += new EventHandler(SoundDownloader_CloseButtonClicked);
            Load += new EventHandler(SoundDownloader_Load);
            Controls.SetChildIndex(this.progressBar1, 0);
            Controls.SetChildIndex(this.ProgressLabel, 0);
            Controls.SetChildIndex(this.SpeedLabel, 0);
            Controls.SetChildIndex(this.CaptionLabel, 0);
            Controls.SetChildIndex(this.AbortButton, 0);
            Controls.SetChildIndex(this.ETALabel, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // components holds DownloadTimer, so disposing it also stops the polling.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
