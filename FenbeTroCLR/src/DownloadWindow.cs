/*
 * Shows a borderless, non-resizable window that runs a Downloader and reports its progress. The
 * downloader's completion and error events only set the m_done and m_abort flags, and the error
 * event also shows a message box. The Abort button sets m_abort as well. A Windows Forms timer,
 * enabled in the constructor, checks those flags on the UI thread. When a flag is set, it closes
 * the window with DialogResult Abort or OK; otherwise it copies the current file's progress and
 * the overall progress into the labels and bars. The downloader is only started in the Load
 * handler, after the event subscriptions are in place.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenbeTro.CLR {
    /// <summary>
    /// Simple window showing downloading status.
    /// </summary>
    public class DownloadWindow : BorderlessWindow
    {
        #region attributes

        /// <summary>
        /// Its Interval is never set, so it keeps the Windows Forms default of 100 ms, and ticks
        /// only arrive while the form's message loop runs.
        /// </summary>
        private System.Windows.Forms.Timer DownloadTimer;
        private System.Windows.Forms.ProgressBar ProgressBar1;
        private System.Windows.Forms.Label ProgressLabel;
        private System.Windows.Forms.Label SpeedLabel;
        private System.Windows.Forms.Label CaptionLabel;
        private System.Windows.Forms.ProgressBar TotalProgressBar;
        private System.Windows.Forms.Label TotalLabel;
        private System.Windows.Forms.Button AbortButton;

        /// <summary>
        /// Supplied by the caller, started in Downloader_Load and sent abort() on both ways the
        /// window closes.
        /// </summary>
        private Downloader m_downloader;
        private String m_installer;
        /// <summary>
        /// Set by DownloadError or AbortButton_Click and only acted on by the next
        /// DownloadTimer_Tick.
        /// </summary>
        private Boolean m_abort;
        /// <summary>
        /// Set only once the downloader's TotalProgress equals exactly 100.
        /// </summary>
        private Boolean m_done;

        #endregion

        #region constructor

        public DownloadWindow(Downloader downloader) {

            try {

                m_done = false;
                m_abort = false;

                // The handlers are attached here, before start() can run in Downloader_Load, so no
                // completion or error is raised before the window listens.
                m_downloader = downloader;

                // Subscribe for events
                m_downloader.DownloadComplete +=
                    new Downloader.DownloadEvent(DownloadComplete);
                m_downloader.DownloadError +=
                    new Downloader.DownloadEvent(DownloadError);

                //
                // Initialize gui
                //

                // timer
                DownloadTimer = new System.Windows.Forms.Timer();

                // progress bar
                ProgressBar1 = new System.Windows.Forms.ProgressBar();

                // progress labels
                ProgressLabel = new System.Windows.Forms.Label();
                TotalLabel = new System.Windows.Forms.Label();

                // total progress bar
                TotalProgressBar = new System.Windows.Forms.ProgressBar();

                // speed label
                SpeedLabel = new System.Windows.Forms.Label();

                // gui caption
                CaptionLabel = new System.Windows.Forms.Label();

                // abort button
                AbortButton = new System.Windows.Forms.Button();

                // Layout stays suspended while every control is configured and added;
                // ResumeLayout(false) followed by PerformLayout at the end then applies a single
                // layout pass.
                this.SuspendLayout();

                // downloadTimer
                DownloadTimer.Enabled = true;
                // The timer does both the shutdown and the display refresh, so the event handlers
                // never touch controls other than showing a message box.
                DownloadTimer.Tick +=
                    new EventHandler(this.DownloadTimer_Tick);

                //
                // progressBar1
                //

                ProgressBar1.Location = new System.Drawing.Point(18, 61);
                ProgressBar1.Name = "ProgressBar1";
                // The bar is 506 wide starting at x 18, so it ends at 524, the same right edge as
                // the Abort button (449 + 75), leaving 12 pixels inside the 536-wide client area.
                ProgressBar1.Size = new System.Drawing.Size(506, 23);
                ProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
                ProgressBar1.TabIndex = 0;

                //
                // progressLabel
                //

                ProgressLabel.AutoSize = true;
                ProgressLabel.Location = new System.Drawing.Point(15, 45);
                ProgressLabel.Name = "ProgressLabel";
                ProgressLabel.Size = new System.Drawing.Size(127, 13);
                ProgressLabel.TabIndex = 2;
                // Placeholder text, replaced on the first tick that finds a current download.
                ProgressLabel.Text = "Downloading: 1 / 1 ( 0% )";

                //
                // speedLabel
                //

                SpeedLabel.AutoSize = true;
                SpeedLabel.Location = new System.Drawing.Point(15, 87);
                SpeedLabel.Name = "SpeedLabel";
                SpeedLabel.Size = new System.Drawing.Size(77, 13);
                SpeedLabel.TabIndex = 3;
                SpeedLabel.Text = "Speed: 1 KB/s";

                //
                // toatalProgressBar
                //

                TotalProgressBar.Location = new System.Drawing.Point(18, 134);
                TotalProgressBar.Name = "TotalProgressBar";
                TotalProgressBar.Size = new System.Drawing.Size(506, 23);
                TotalProgressBar.TabIndex = 10;
                TotalProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;

                //
                // TotalLabel
                // 

                TotalLabel.AutoSize = true;
                TotalLabel.Location = new System.Drawing.Point(15, 118);
                TotalLabel.Name = "TotalLabel";
                TotalLabel.Size = new System.Drawing.Size(151, 13);
                TotalLabel.TabIndex = 11;
                TotalLabel.Text = "Downloading Map: 1 / 1 ( 0% )";


                //
                // CaptionLabel
                //

                CaptionLabel.AutoSize = true;
                // The caption uses a 12 pt bold font, unlike the default-font labels below it.
                CaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                CaptionLabel.Location = new System.Drawing.Point(174, 9);
                CaptionLabel.Name = "CaptionLabel";
                CaptionLabel.Size = new System.Drawing.Size(160, 20);
                CaptionLabel.TabIndex = 8;
                CaptionLabel.Text = "Downloading";

                //
                // AbortButton
                //
                AbortButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                AbortButton.Location = new System.Drawing.Point(449, 178);
                AbortButton.Name = "AbortButton";
                AbortButton.Size = new System.Drawing.Size(75, 23);
                AbortButton.TabIndex = 13;
                AbortButton.Text = "Abort";
                AbortButton.UseVisualStyleBackColor = true;
                // The button is not passed to AddControlAsMoveHandle in Downloader_Load, so
                // clicking it only raises this handler.
                AbortButton.Click += new EventHandler(AbortButton_Click);

                //
                // Form settings
                //

                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.BackColor = Color.FromArgb(122, 137, 170);

                // The client area is 536 by 215; the Abort button's bottom edge sits at 201 (178 +
                // 23).
                this.ClientSize = new System.Drawing.Size(536, 215);

                //
                // Add controls
                //
                this.Controls.Add(this.AbortButton);
                this.Controls.Add(this.CaptionLabel);
                this.Controls.Add(this.SpeedLabel);
                this.Controls.Add(this.ProgressLabel);
                this.Controls.Add(this.ProgressBar1);
                this.Controls.Add(this.TotalLabel);
                this.Controls.Add(this.TotalProgressBar);

                this.Name = "Downloader";
                this.Resizeable = false;
                this.Text = "Downloader";
                this.Load += new System.EventHandler(Downloader_Load);
                // Each SetChildIndex(..., 0) moves that control to the front of the z-order, so
                // after this sequence TotalProgressBar is frontmost and ProgressBar1 is rearmost
                // among the seven controls.
                this.Controls.SetChildIndex(this.ProgressBar1, 0);
                this.Controls.SetChildIndex(this.ProgressLabel, 0);
                this.Controls.SetChildIndex(this.SpeedLabel, 0);
                this.Controls.SetChildIndex(this.CaptionLabel, 0);
                this.Controls.SetChildIndex(this.AbortButton, 0);
                this.Controls.SetChildIndex(this.TotalLabel, 0);
                this.Controls.SetChildIndex(this.TotalProgressBar, 0);
                this.ResumeLayout(false);
                this.PerformLayout();
            }
            catch {
                // If building the window fails, the partly built form is disposed before the same
                // exception is rethrown to the caller.
                Dispose();
                throw;
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// When a file finishes but TotalProgress has not reached 100, for example the first of
        /// several files, nothing changes and the window stays open.
        /// </summary>
        protected void DownloadComplete(
            Downloader sender,
            Download download) {

            // Are we done ?
            if (m_downloader.TotalProgress == 100)
                m_done = true;
        }

        /// <summary>
        /// The message box blocks this handler until OK is pressed; only afterwards is m_abort set,
        /// so the window closes with DialogResult.Abort on a later tick.
        /// </summary>
        protected void DownloadError(
            Downloader sender,
            Download download) {

            // Show message
            MessageBox.Show(
                "DownloadError : " + download.ErrorStr,
                "Download Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            
            // Abort
            m_abort = true;
        }


        protected void Downloader_Load(object sender, EventArgs e) {

            // The caption, both bars and all labels are handed to the base class's
            // AddControlAsMoveHandle; the Abort button is left out.
            AddControlAsMoveHandle(CaptionLabel);
            AddControlAsMoveHandle(ProgressBar1);
            AddControlAsMoveHandle(ProgressLabel);
            AddControlAsMoveHandle(SpeedLabel);
            AddControlAsMoveHandle(TotalProgressBar);
            AddControlAsMoveHandle(TotalLabel);
           
            // start the downloader
            m_downloader.start();
        }

        /// <summary>
        /// Like a download error, the abort happens on the next timer tick.
        /// </summary>
        protected void AbortButton_Click(object sender, EventArgs e) {
            m_abort = true;
        }

        /// <summary>
        /// Timer tick event.
        /// </summary>
        protected void DownloadTimer_Tick(object sender, EventArgs e) {

            // Abort?
            if (m_abort) {

                // Signal abort..
                if (m_downloader != null)
                    m_downloader.abort();

                // The timer is stopped before closing so no further tick runs against the closing
                // form, and DialogResult lets a ShowDialog caller tell an abort from a success.
                DownloadTimer.Stop();
                DialogResult = DialogResult.Abort;
                Close();
                return;
            }

            // Done ?
            if (m_done) {

                // Kill downloader
                if (m_downloader != null)
                    m_downloader.abort();

                // Same shutdown as the abort path but with DialogResult.OK, and the finished
                // downloader also receives abort(). Because the abort branch is checked first, the
                // result is Abort when both flags are set.
                DownloadTimer.Stop();
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            // Update stats
            if (m_downloader.CurrentDownload != null) {

                // Update gui
                ProgressBar1.Value = m_downloader.CurrentDownload.Progress;
                // The label shows the file name, the downloaded and total size strings and the
                // progress string, all as formatted by the current Download object.
                ProgressLabel.Text = "Downloading: " + m_downloader.CurrentDownload.FileName + " " +
                    m_downloader.CurrentDownload.DownloadedStr + " / " + m_downloader.CurrentDownload.SizeStr +
                    " [ " + m_downloader.CurrentDownload.ProgressStr + " ]";

                // The speed string comes from the downloader as a whole, not from the current
                // download.
                SpeedLabel.Text = "Speed: " + m_downloader.SpeedStr;
                 
                // Set progress bar
                uint total = m_downloader.TotalFiles;
                // DownloadedFiles counts finished files, so adding 1 shows the one in progress:
                // with 2 of 5 done the label reads "3 / 5 Maps".
                uint downl = m_downloader.DownloadedFiles + 1;
                TotalLabel.Text =
                    "Total Progress : " +
                    downl.ToString() +
                    " / " +
                    total.ToString() +
                    " Maps " +
                    " ( " +
                    m_downloader.TotalBytesDownloadedStr +
                    " [ " + m_downloader.TotalProgressStr +
                    " ] )";

                // Both bars keep the default Maximum of 100, so TotalProgress and the current
                // download's Progress must lie in 0 to 100, or setting Value throws
                // ArgumentOutOfRangeException.
                TotalProgressBar.Value = m_downloader.TotalProgress;

            }
        }
        #endregion
    }
}
