namespace MapManager
{
    partial class MainWindow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.CaptionLabel = new System.Windows.Forms.Label();
            this.GameFolderLabel = new System.Windows.Forms.Label();
            this.GameFolderText = new System.Windows.Forms.TextBox();
            this.UpdateMapsButton = new System.Windows.Forms.Button();
            this.SoundButton = new System.Windows.Forms.Button();
            this.RegisterMailButton = new System.Windows.Forms.Button();
            this.UnregisterMailButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.AutoSize = true;
            this.CaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaptionLabel.Location = new System.Drawing.Point(120, 9);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new System.Drawing.Size(160, 20);
            this.CaptionLabel.TabIndex = 0;
            this.CaptionLabel.Text = "Oblara MapManager";
            // 
            // GameFolderLabel
            // 
            this.GameFolderLabel.AutoSize = true;
            this.GameFolderLabel.ForeColor = System.Drawing.Color.White;
            this.GameFolderLabel.Location = new System.Drawing.Point(27, 45);
            this.GameFolderLabel.Name = "GameFolderLabel";
            this.GameFolderLabel.Size = new System.Drawing.Size(67, 13);
            this.GameFolderLabel.TabIndex = 1;
            this.GameFolderLabel.Text = "Game Folder";
            // 
            // GameFolderText
            // 
            this.GameFolderText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(212)))), ((int)(((byte)(251)))));
            this.GameFolderText.Location = new System.Drawing.Point(27, 64);
            this.GameFolderText.Name = "GameFolderText";
            this.GameFolderText.Size = new System.Drawing.Size(346, 20);
            this.GameFolderText.TabIndex = 2;
            // 
            // UpdateMapsButton
            // 
            this.UpdateMapsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UpdateMapsButton.Location = new System.Drawing.Point(27, 100);
            this.UpdateMapsButton.Name = "UpdateMapsButton";
            this.UpdateMapsButton.Size = new System.Drawing.Size(170, 23);
            this.UpdateMapsButton.TabIndex = 3;
            this.UpdateMapsButton.Text = "Update Maps";
            this.UpdateMapsButton.UseVisualStyleBackColor = true;
            this.UpdateMapsButton.Click += new System.EventHandler(this.UpdateMapsButton_Click);
            // 
            // SoundButton
            // 
            this.SoundButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SoundButton.Location = new System.Drawing.Point(203, 100);
            this.SoundButton.Name = "SoundButton";
            this.SoundButton.Size = new System.Drawing.Size(170, 23);
            this.SoundButton.TabIndex = 4;
            this.SoundButton.Text = "Sound And Radar Files";
            this.SoundButton.UseVisualStyleBackColor = true;
            this.SoundButton.Click += new System.EventHandler(this.SoundButton_Click);
            // 
            // RegisterMailButton
            // 
            this.RegisterMailButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RegisterMailButton.Location = new System.Drawing.Point(27, 129);
            this.RegisterMailButton.Name = "RegisterMailButton";
            this.RegisterMailButton.Size = new System.Drawing.Size(170, 23);
            this.RegisterMailButton.TabIndex = 5;
            this.RegisterMailButton.Text = "Register Mail";
            this.RegisterMailButton.UseVisualStyleBackColor = true;
            this.RegisterMailButton.Click += new System.EventHandler(this.RegisterMailButton_Click);
            // 
            // UnregisterMailButton
            // 
            this.UnregisterMailButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UnregisterMailButton.Location = new System.Drawing.Point(203, 129);
            this.UnregisterMailButton.Name = "UnregisterMailButton";
            this.UnregisterMailButton.Size = new System.Drawing.Size(170, 23);
            this.UnregisterMailButton.TabIndex = 6;
            this.UnregisterMailButton.Text = "Unregister Mail";
            this.UnregisterMailButton.UseVisualStyleBackColor = true;
            this.UnregisterMailButton.Click += new System.EventHandler(this.UnregisterMailButton_Click);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(137)))), ((int)(((byte)(170)))));
            this.ClientSize = new System.Drawing.Size(400, 170);
            this.Controls.Add(this.CaptionLabel);
            this.Controls.Add(this.GameFolderLabel);
            this.Controls.Add(this.GameFolderText);
            this.Controls.Add(this.UpdateMapsButton);
            this.Controls.Add(this.SoundButton);
            this.Controls.Add(this.RegisterMailButton);
            this.Controls.Add(this.UnregisterMailButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainWindow";
            this.Resizeable = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Oblara MapManager";
            this.CloseButtonClicked += new System.EventHandler(this.MainWindow_CloseButtonClicked);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label CaptionLabel;
        private System.Windows.Forms.Label GameFolderLabel;
        private System.Windows.Forms.TextBox GameFolderText;
        private System.Windows.Forms.Button UpdateMapsButton;
        private System.Windows.Forms.Button SoundButton;
        private System.Windows.Forms.Button RegisterMailButton;
        private System.Windows.Forms.Button UnregisterMailButton;
    }
}
