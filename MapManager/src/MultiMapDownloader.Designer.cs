namespace MapManager
{
    partial class MultiMapDownloader
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiMapDownloader));
            this.ETALabel = new System.Windows.Forms.Label();
            this.AbortButton = new System.Windows.Forms.Button();
            this.TotalLabel = new System.Windows.Forms.Label();
            this.TotalProgressBar = new System.Windows.Forms.ProgressBar();
            this.CaptionLabel = new System.Windows.Forms.Label();
            this.DownloadTimer = new System.Windows.Forms.Timer(this.components);
            this.SpeedLabel = new System.Windows.Forms.Label();
            this.LogLabel = new System.Windows.Forms.Label();
            this.LogLink = new System.Windows.Forms.Label();
            this.logText = new FenbeTro.RTextBox();
            this.SuspendLayout();
            // 
            // ETALabel
            // 
            this.ETALabel.AutoSize = true;
            this.ETALabel.Location = new System.Drawing.Point(8, 260);
            this.ETALabel.Name = "ETALabel";
            this.ETALabel.Size = new System.Drawing.Size(79, 13);
            this.ETALabel.TabIndex = 17;
            this.ETALabel.Text = "ETA : 00:00:00";
            // 
            // AbortButton
            // 
            this.AbortButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.AbortButton.Location = new System.Drawing.Point(442, 260);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(75, 23);
            this.AbortButton.TabIndex = 16;
            this.AbortButton.Text = "Abort";
            this.AbortButton.UseVisualStyleBackColor = true;
            this.AbortButton.Click += new System.EventHandler(this.AbortButton_Click);
            // 
            // TotalLabel
            // 
            this.TotalLabel.AutoSize = true;
            this.TotalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalLabel.Location = new System.Drawing.Point(8, 196);
            this.TotalLabel.Name = "TotalLabel";
            this.TotalLabel.Size = new System.Drawing.Size(180, 13);
            this.TotalLabel.TabIndex = 15;
            this.TotalLabel.Text = "Downloading Map: 1 / 1 ( 0% )";
            // 
            // TotalProgressBar
            // 
            this.TotalProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(212)))), ((int)(((byte)(251)))));
            this.TotalProgressBar.Location = new System.Drawing.Point(11, 216);
            this.TotalProgressBar.Name = "TotalProgressBar";
            this.TotalProgressBar.Size = new System.Drawing.Size(506, 23);
            this.TotalProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.TotalProgressBar.TabIndex = 14;
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.AutoSize = true;
            this.CaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaptionLabel.Location = new System.Drawing.Point(179, 9);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new System.Drawing.Size(160, 20);
            this.CaptionLabel.TabIndex = 19;
            this.CaptionLabel.Text = "Downloading Maps";
            // 
            // DownloadTimer
            // 
            this.DownloadTimer.Enabled = true;
            this.DownloadTimer.Tick += new System.EventHandler(this.DownloadTimer_Tick);
            // 
            // SpeedLabel
            // 
            this.SpeedLabel.AutoSize = true;
            this.SpeedLabel.Location = new System.Drawing.Point(8, 242);
            this.SpeedLabel.Name = "SpeedLabel";
            this.SpeedLabel.Size = new System.Drawing.Size(77, 13);
            this.SpeedLabel.TabIndex = 20;
            this.SpeedLabel.Text = "Speed: 1 KB/s";
            // 
            // LogLabel
            // 
            this.LogLabel.AutoSize = true;
            this.LogLabel.Location = new System.Drawing.Point(523, 28);
            this.LogLabel.Name = "LogLabel";
            this.LogLabel.Size = new System.Drawing.Size(25, 13);
            this.LogLabel.TabIndex = 22;
            this.LogLabel.Text = "Log";
            // 
            // LogLink
            // 
            this.LogLink.AutoSize = true;
            this.LogLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.LogLink.Location = new System.Drawing.Point(447, 28);
            this.LogLink.Name = "LogLink";
            this.LogLink.Size = new System.Drawing.Size(70, 13);
            this.LogLink.TabIndex = 23;
            this.LogLink.Text = "Show Log >>";
            this.LogLink.Click += new System.EventHandler(this.LogLink_Click);
            // 
            // logText
            // 
            this.logText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(137)))), ((int)(((byte)(170)))));
            this.logText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.logText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logText.ForeColor = System.Drawing.Color.White;
            this.logText.Location = new System.Drawing.Point(526, 44);
            this.logText.Name = "logText";
            this.logText.ReadOnly = true;
            this.logText.Size = new System.Drawing.Size(362, 239);
            this.logText.TabIndex = 24;
            this.logText.Text = "";
            this.logText.WordWrap = false;
            // 
            // MultiMapDownloader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(137)))), ((int)(((byte)(170)))));
            this.ClientSize = new System.Drawing.Size(900, 294);
            this.Controls.Add(this.logText);
            this.Controls.Add(this.LogLink);
            this.Controls.Add(this.LogLabel);
            this.Controls.Add(this.SpeedLabel);
            this.Controls.Add(this.CaptionLabel);
            this.Controls.Add(this.ETALabel);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.TotalLabel);
            this.Controls.Add(this.TotalProgressBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MultiMapDownloader";
            this.Resizeable = false;
            this.Text = "Oblara MapManager 3.0";
            this.Load += new System.EventHandler(this.MultiMapDownloader_Load);
            this.Resize += new System.EventHandler(this.MultiMapDownloader_Resize);
            this.Controls.SetChildIndex(this.TotalProgressBar, 0);
            this.Controls.SetChildIndex(this.TotalLabel, 0);
            this.Controls.SetChildIndex(this.AbortButton, 0);
            this.Controls.SetChildIndex(this.ETALabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.Controls.SetChildIndex(this.SpeedLabel, 0);
            this.Controls.SetChildIndex(this.LogLabel, 0);
            this.Controls.SetChildIndex(this.LogLink, 0);
            this.Controls.SetChildIndex(this.logText, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label ETALabel;
        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.Label TotalLabel;
        private System.Windows.Forms.ProgressBar TotalProgressBar;
        private System.Windows.Forms.Label CaptionLabel;
        private System.Windows.Forms.Timer DownloadTimer;
        private System.Windows.Forms.Label SpeedLabel;
        private System.Windows.Forms.Label LogLabel;
        private System.Windows.Forms.Label LogLink;
        private FenbeTro.RTextBox logText;
    }
}
