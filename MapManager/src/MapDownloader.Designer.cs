namespace MapManager
{
  partial class MapDownloader
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapDownloader));
      this.DownloadTimer = new System.Windows.Forms.Timer(this.components);
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.ProgressLabel = new System.Windows.Forms.Label();
      this.SpeedLabel = new System.Windows.Forms.Label();
      this.CaptionLabel = new System.Windows.Forms.Label();
      this.TotalProgressBar = new System.Windows.Forms.ProgressBar();
      this.TotalLabel = new System.Windows.Forms.Label();
      this.AbortButton = new System.Windows.Forms.Button();
      this.ETALabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // DownloadTimer
      // 
      this.DownloadTimer.Enabled = true;
      this.DownloadTimer.Tick += new System.EventHandler(this.DownloadTimer_Tick);
      // 
      // progressBar1
      // 
      this.progressBar1.Location = new System.Drawing.Point(18, 61);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(506, 23);
      this.progressBar1.TabIndex = 0;
      // 
      // ProgressLabel
      // 
      this.ProgressLabel.AutoSize = true;
      this.ProgressLabel.Location = new System.Drawing.Point(15, 45);
      this.ProgressLabel.Name = "ProgressLabel";
      this.ProgressLabel.Size = new System.Drawing.Size(127, 13);
      this.ProgressLabel.TabIndex = 2;
      this.ProgressLabel.Text = "Downloading: 1 / 1 ( 0% )";
      // 
      // SpeedLabel
      // 
      this.SpeedLabel.AutoSize = true;
      this.SpeedLabel.Location = new System.Drawing.Point(15, 87);
      this.SpeedLabel.Name = "SpeedLabel";
      this.SpeedLabel.Size = new System.Drawing.Size(77, 13);
      this.SpeedLabel.TabIndex = 3;
      this.SpeedLabel.Text = "Speed: 1 KB/s";
      // 
      // CaptionLabel
      // 
      this.CaptionLabel.AutoSize = true;
      this.CaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.CaptionLabel.Location = new System.Drawing.Point(174, 9);
      this.CaptionLabel.Name = "CaptionLabel";
      this.CaptionLabel.Size = new System.Drawing.Size(160, 20);
      this.CaptionLabel.TabIndex = 8;
      this.CaptionLabel.Text = "Downloading Maps";
      // 
      // TotalProgressBar
      // 
      this.TotalProgressBar.Location = new System.Drawing.Point(18, 134);
      this.TotalProgressBar.Name = "TotalProgressBar";
      this.TotalProgressBar.Size = new System.Drawing.Size(506, 23);
      this.TotalProgressBar.TabIndex = 10;
      // 
      // TotalLabel
      // 
      this.TotalLabel.AutoSize = true;
      this.TotalLabel.Location = new System.Drawing.Point(15, 118);
      this.TotalLabel.Name = "TotalLabel";
      this.TotalLabel.Size = new System.Drawing.Size(151, 13);
      this.TotalLabel.TabIndex = 11;
      this.TotalLabel.Text = "Downloading Map: 1 / 1 ( 0% )";
      // 
      // AbortButton
      // 
      this.AbortButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.AbortButton.Location = new System.Drawing.Point(449, 178);
      this.AbortButton.Name = "AbortButton";
      this.AbortButton.Size = new System.Drawing.Size(75, 23);
      this.AbortButton.TabIndex = 12;
      this.AbortButton.Text = "Abort";
      this.AbortButton.UseVisualStyleBackColor = true;
      this.AbortButton.Click += new System.EventHandler(this.AbortButton_Click);
      // 
      // ETALabel
      // 
      this.ETALabel.AutoSize = true;
      this.ETALabel.Location = new System.Drawing.Point(15, 160);
      this.ETALabel.Name = "ETALabel";
      this.ETALabel.Size = new System.Drawing.Size(79, 13);
      this.ETALabel.TabIndex = 13;
      this.ETALabel.Text = "ETA : 00:00:00";
      // 
      // MapDownloader
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(137)))), ((int)(((byte)(170)))));
      this.ClientSize = new System.Drawing.Size(536, 215);
      this.Controls.Add(this.ETALabel);
      this.Controls.Add(this.AbortButton);
      this.Controls.Add(this.TotalLabel);
      this.Controls.Add(this.TotalProgressBar);
      this.Controls.Add(this.CaptionLabel);
      this.Controls.Add(this.SpeedLabel);
      this.Controls.Add(this.ProgressLabel);
      this.Controls.Add(this.progressBar1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "MapDownloader";
      this.Resizeable = false;
      this.Text = "Oblara MapManager 3.0";
      this.CloseButtonClicked += new System.EventHandler(this.MapDownloader_CloseButtonClicked);
      this.Load += new System.EventHandler(this.MapDownloader_Load);
      this.Controls.SetChildIndex(this.progressBar1, 0);
      this.Controls.SetChildIndex(this.ProgressLabel, 0);
      this.Controls.SetChildIndex(this.SpeedLabel, 0);
      this.Controls.SetChildIndex(this.CaptionLabel, 0);
      this.Controls.SetChildIndex(this.TotalProgressBar, 0);
      this.Controls.SetChildIndex(this.TotalLabel, 0);
      this.Controls.SetChildIndex(this.AbortButton, 0);
      this.Controls.SetChildIndex(this.ETALabel, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Timer DownloadTimer;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Label ProgressLabel;
    private System.Windows.Forms.Label SpeedLabel;
    private System.Windows.Forms.Label CaptionLabel;
    private System.Windows.Forms.ProgressBar TotalProgressBar;
    private System.Windows.Forms.Label TotalLabel;
    private System.Windows.Forms.Button AbortButton;
    private System.Windows.Forms.Label ETALabel;
  }
}
