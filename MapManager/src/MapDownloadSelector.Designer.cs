namespace MapManager
{
    partial class MapDownloadSelector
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapDownloadSelector));
            this.CaptionLabel = new System.Windows.Forms.Label();
            this.NewListView = new FenbeTro.CLR.SmartListView();
            this.MapColumn = new System.Windows.Forms.ColumnHeader();
            this.SizeColumn = new System.Windows.Forms.ColumnHeader();
            this.NewMapsLabel = new System.Windows.Forms.Label();
            this.UpdatedMapsLabel = new System.Windows.Forms.Label();
            this.UpdatedListView = new FenbeTro.CLR.SmartListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.ExecuteButton = new System.Windows.Forms.Button();
            this.ChooseAllNewButton = new System.Windows.Forms.Button();
            this.ChooseNoneNewButton = new System.Windows.Forms.Button();
            this.ChooseNoneUpdatedButton = new System.Windows.Forms.Button();
            this.ChooseAllUpdatedButton = new System.Windows.Forms.Button();
            this.RemoveMapListView = new FenbeTro.CLR.SmartListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.RemoveMapLabel = new System.Windows.Forms.Label();
            this.ChooseNoneRemoveButton = new System.Windows.Forms.Button();
            this.ChooseAllRemoveButton = new System.Windows.Forms.Button();
            this.NewMapsSizeLabel = new System.Windows.Forms.Label();
            this.UpdatedMapsSizeLabel = new System.Windows.Forms.Label();
            this.RemoveMapSizeLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.AutoSize = true;
            this.CaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaptionLabel.Location = new System.Drawing.Point(12, 9);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new System.Drawing.Size(404, 20);
            this.CaptionLabel.TabIndex = 3;
            this.CaptionLabel.Text = "Select which maps to download / update / remove";
            // 
            // NewListView
            // 
            this.NewListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(212)))), ((int)(((byte)(251)))));
            this.NewListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.NewListView.CheckBoxes = true;
            this.NewListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.MapColumn,
            this.SizeColumn});
            this.NewListView.FullRowSelect = true;
            this.NewListView.HideSelection = false;
            this.NewListView.Location = new System.Drawing.Point(12, 83);
            this.NewListView.Name = "NewListView";
            this.NewListView.Order = System.Windows.Forms.SortOrder.None;
            this.NewListView.Size = new System.Drawing.Size(316, 271);
            this.NewListView.SortColumn = 0;
            this.NewListView.TabIndex = 4;
            this.NewListView.UseCompatibleStateImageBehavior = false;
            this.NewListView.View = System.Windows.Forms.View.Details;
            this.NewListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.NewListView_ItemChecked);
            // 
            // MapColumn
            // 
            this.MapColumn.Text = "Map";
            this.MapColumn.Width = 191;
            // 
            // SizeColumn
            // 
            this.SizeColumn.Text = "Size";
            this.SizeColumn.Width = 126;
            // 
            // NewMapsLabel
            // 
            this.NewMapsLabel.AutoSize = true;
            this.NewMapsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NewMapsLabel.Location = new System.Drawing.Point(12, 60);
            this.NewMapsLabel.Name = "NewMapsLabel";
            this.NewMapsLabel.Size = new System.Drawing.Size(91, 20);
            this.NewMapsLabel.TabIndex = 5;
            this.NewMapsLabel.Text = "New Maps";
            // 
            // UpdatedMapsLabel
            // 
            this.UpdatedMapsLabel.AutoSize = true;
            this.UpdatedMapsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdatedMapsLabel.Location = new System.Drawing.Point(389, 60);
            this.UpdatedMapsLabel.Name = "UpdatedMapsLabel";
            this.UpdatedMapsLabel.Size = new System.Drawing.Size(126, 20);
            this.UpdatedMapsLabel.TabIndex = 7;
            this.UpdatedMapsLabel.Text = "Updated maps";
            // 
            // UpdatedListView
            // 
            this.UpdatedListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(212)))), ((int)(((byte)(251)))));
            this.UpdatedListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UpdatedListView.CheckBoxes = true;
            this.UpdatedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.UpdatedListView.FullRowSelect = true;
            this.UpdatedListView.HideSelection = false;
            this.UpdatedListView.Location = new System.Drawing.Point(389, 83);
            this.UpdatedListView.Name = "UpdatedListView";
            this.UpdatedListView.Order = System.Windows.Forms.SortOrder.None;
            this.UpdatedListView.Size = new System.Drawing.Size(320, 271);
            this.UpdatedListView.SortColumn = 0;
            this.UpdatedListView.TabIndex = 6;
            this.UpdatedListView.UseCompatibleStateImageBehavior = false;
            this.UpdatedListView.View = System.Windows.Forms.View.Details;
            this.UpdatedListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.UpdatedListView_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Map";
            this.columnHeader1.Width = 191;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Size";
            this.columnHeader2.Width = 126;
            // 
            // ExecuteButton
            // 
            this.ExecuteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ExecuteButton.Location = new System.Drawing.Point(1040, 399);
            this.ExecuteButton.Name = "ExecuteButton";
            this.ExecuteButton.Size = new System.Drawing.Size(75, 23);
            this.ExecuteButton.TabIndex = 8;
            this.ExecuteButton.Text = "Execute";
            this.ExecuteButton.UseVisualStyleBackColor = true;
            this.ExecuteButton.Click += new System.EventHandler(this.ExecuteButton_Click);
            // 
            // ChooseAllNewButton
            // 
            this.ChooseAllNewButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ChooseAllNewButton.Location = new System.Drawing.Point(12, 360);
            this.ChooseAllNewButton.Name = "ChooseAllNewButton";
            this.ChooseAllNewButton.Size = new System.Drawing.Size(75, 23);
            this.ChooseAllNewButton.TabIndex = 9;
            this.ChooseAllNewButton.Text = "Select All";
            this.ChooseAllNewButton.UseVisualStyleBackColor = true;
            this.ChooseAllNewButton.Click += new System.EventHandler(this.ChooseAllNewButton_Click);
            // 
            // ChooseNoneNewButton
            // 
            this.ChooseNoneNewButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ChooseNoneNewButton.Location = new System.Drawing.Point(93, 360);
            this.ChooseNoneNewButton.Name = "ChooseNoneNewButton";
            this.ChooseNoneNewButton.Size = new System.Drawing.Size(85, 23);
            this.ChooseNoneNewButton.TabIndex = 10;
            this.ChooseNoneNewButton.Text = "Select None";
            this.ChooseNoneNewButton.UseVisualStyleBackColor = true;
            this.ChooseNoneNewButton.Click += new System.EventHandler(this.ChooseNoneNewButton_Click);
            // 
            // ChooseNoneUpdatedButton
            // 
            this.ChooseNoneUpdatedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ChooseNoneUpdatedButton.Location = new System.Drawing.Point(470, 360);
            this.ChooseNoneUpdatedButton.Name = "ChooseNoneUpdatedButton";
            this.ChooseNoneUpdatedButton.Size = new System.Drawing.Size(86, 23);
            this.ChooseNoneUpdatedButton.TabIndex = 12;
            this.ChooseNoneUpdatedButton.Text = "Select None";
            this.ChooseNoneUpdatedButton.UseVisualStyleBackColor = true;
            this.ChooseNoneUpdatedButton.Click += new System.EventHandler(this.ChooseNoneUpdatedButton_Click);
            // 
            // ChooseAllUpdatedButton
            // 
            this.ChooseAllUpdatedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ChooseAllUpdatedButton.Location = new System.Drawing.Point(389, 360);
            this.ChooseAllUpdatedButton.Name = "ChooseAllUpdatedButton";
            this.ChooseAllUpdatedButton.Size = new System.Drawing.Size(75, 23);
            this.ChooseAllUpdatedButton.TabIndex = 11;
            this.ChooseAllUpdatedButton.Text = "Select All";
            this.ChooseAllUpdatedButton.UseVisualStyleBackColor = true;
            this.ChooseAllUpdatedButton.Click += new System.EventHandler(this.ChooseAllUpdatedButton_Click);
            // 
            // RemoveMapListView
            // 
            this.RemoveMapListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(212)))), ((int)(((byte)(251)))));
            this.RemoveMapListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RemoveMapListView.CheckBoxes = true;
            this.RemoveMapListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.RemoveMapListView.FullRowSelect = true;
            this.RemoveMapListView.HideSelection = false;
            this.RemoveMapListView.Location = new System.Drawing.Point(769, 83);
            this.RemoveMapListView.Name = "RemoveMapListView";
            this.RemoveMapListView.Order = System.Windows.Forms.SortOrder.None;
            this.RemoveMapListView.Size = new System.Drawing.Size(344, 271);
            this.RemoveMapListView.SortColumn = 0;
            this.RemoveMapListView.TabIndex = 13;
            this.RemoveMapListView.UseCompatibleStateImageBehavior = false;
            this.RemoveMapListView.View = System.Windows.Forms.View.Details;
            this.RemoveMapListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.RemoveMapListView_ItemChecked);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Map";
            this.columnHeader3.Width = 191;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Size";
            this.columnHeader4.Width = 126;
            // 
            // RemoveMapLabel
            // 
            this.RemoveMapLabel.AutoSize = true;
            this.RemoveMapLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RemoveMapLabel.Location = new System.Drawing.Point(765, 60);
            this.RemoveMapLabel.Name = "RemoveMapLabel";
            this.RemoveMapLabel.Size = new System.Drawing.Size(222, 20);
            this.RemoveMapLabel.TabIndex = 14;
            this.RemoveMapLabel.Text = "Remove Non Oblara Maps";
            // 
            // ChooseNoneRemoveButton
            // 
            this.ChooseNoneRemoveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ChooseNoneRemoveButton.Location = new System.Drawing.Point(850, 360);
            this.ChooseNoneRemoveButton.Name = "ChooseNoneRemoveButton";
            this.ChooseNoneRemoveButton.Size = new System.Drawing.Size(80, 23);
            this.ChooseNoneRemoveButton.TabIndex = 16;
            this.ChooseNoneRemoveButton.Text = "Select None";
            this.ChooseNoneRemoveButton.UseVisualStyleBackColor = true;
            this.ChooseNoneRemoveButton.Click += new System.EventHandler(this.ChooseNoneRemoveButton_Click);
            // 
            // ChooseAllRemoveButton
            // 
            this.ChooseAllRemoveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ChooseAllRemoveButton.Location = new System.Drawing.Point(769, 360);
            this.ChooseAllRemoveButton.Name = "ChooseAllRemoveButton";
            this.ChooseAllRemoveButton.Size = new System.Drawing.Size(75, 23);
            this.ChooseAllRemoveButton.TabIndex = 15;
            this.ChooseAllRemoveButton.Text = "Select All";
            this.ChooseAllRemoveButton.UseVisualStyleBackColor = true;
            this.ChooseAllRemoveButton.Click += new System.EventHandler(this.ChooseAllRemoveButton_Click);
            // 
            // NewMapsSizeLabel
            // 
            this.NewMapsSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.NewMapsSizeLabel.AutoSize = true;
            this.NewMapsSizeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NewMapsSizeLabel.Location = new System.Drawing.Point(233, 60);
            this.NewMapsSizeLabel.Name = "NewMapsSizeLabel";
            this.NewMapsSizeLabel.Size = new System.Drawing.Size(95, 16);
            this.NewMapsSizeLabel.TabIndex = 17;
            this.NewMapsSizeLabel.Text = "0 MB Selected";
            // 
            // UpdatedMapsSizeLabel
            // 
            this.UpdatedMapsSizeLabel.AutoSize = true;
            this.UpdatedMapsSizeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdatedMapsSizeLabel.Location = new System.Drawing.Point(614, 60);
            this.UpdatedMapsSizeLabel.Name = "UpdatedMapsSizeLabel";
            this.UpdatedMapsSizeLabel.Size = new System.Drawing.Size(95, 16);
            this.UpdatedMapsSizeLabel.TabIndex = 18;
            this.UpdatedMapsSizeLabel.Text = "0 MB Selected";
            // 
            // RemoveMapSizeLabel
            // 
            this.RemoveMapSizeLabel.AutoSize = true;
            this.RemoveMapSizeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RemoveMapSizeLabel.Location = new System.Drawing.Point(1018, 60);
            this.RemoveMapSizeLabel.Name = "RemoveMapSizeLabel";
            this.RemoveMapSizeLabel.Size = new System.Drawing.Size(95, 16);
            this.RemoveMapSizeLabel.TabIndex = 19;
            this.RemoveMapSizeLabel.Text = "0 MB Selected";
            // 
            // MapDownloadSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(137)))), ((int)(((byte)(170)))));
            this.ClientSize = new System.Drawing.Size(1127, 432);
            this.ControlBox = false;
            this.Controls.Add(this.RemoveMapSizeLabel);
            this.Controls.Add(this.UpdatedMapsSizeLabel);
            this.Controls.Add(this.NewMapsSizeLabel);
            this.Controls.Add(this.ChooseNoneRemoveButton);
            this.Controls.Add(this.ChooseAllRemoveButton);
            this.Controls.Add(this.RemoveMapLabel);
            this.Controls.Add(this.RemoveMapListView);
            this.Controls.Add(this.ChooseNoneUpdatedButton);
            this.Controls.Add(this.ChooseAllUpdatedButton);
            this.Controls.Add(this.ChooseNoneNewButton);
            this.Controls.Add(this.ChooseAllNewButton);
            this.Controls.Add(this.ExecuteButton);
            this.Controls.Add(this.UpdatedMapsLabel);
            this.Controls.Add(this.UpdatedListView);
            this.Controls.Add(this.NewMapsLabel);
            this.Controls.Add(this.NewListView);
            this.Controls.Add(this.CaptionLabel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MapDownloadSelector";
            this.Resizeable = false;
            this.Text = "Listar Filer";
            this.CloseButtonClicked += new System.EventHandler(this.MapDownloadSelector_CloseButtonClicked);
            this.Load += new System.EventHandler(this.MapDownloadSelector_Load);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.Controls.SetChildIndex(this.NewListView, 0);
            this.Controls.SetChildIndex(this.NewMapsLabel, 0);
            this.Controls.SetChildIndex(this.UpdatedListView, 0);
            this.Controls.SetChildIndex(this.UpdatedMapsLabel, 0);
            this.Controls.SetChildIndex(this.ExecuteButton, 0);
            this.Controls.SetChildIndex(this.ChooseAllNewButton, 0);
            this.Controls.SetChildIndex(this.ChooseNoneNewButton, 0);
            this.Controls.SetChildIndex(this.ChooseAllUpdatedButton, 0);
            this.Controls.SetChildIndex(this.ChooseNoneUpdatedButton, 0);
            this.Controls.SetChildIndex(this.RemoveMapListView, 0);
            this.Controls.SetChildIndex(this.RemoveMapLabel, 0);
            this.Controls.SetChildIndex(this.ChooseAllRemoveButton, 0);
            this.Controls.SetChildIndex(this.ChooseNoneRemoveButton, 0);
            this.Controls.SetChildIndex(this.NewMapsSizeLabel, 0);
            this.Controls.SetChildIndex(this.UpdatedMapsSizeLabel, 0);
            this.Controls.SetChildIndex(this.RemoveMapSizeLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label CaptionLabel;
        private FenbeTro.CLR.SmartListView NewListView;
        private System.Windows.Forms.ColumnHeader MapColumn;
        private System.Windows.Forms.ColumnHeader SizeColumn;
        private System.Windows.Forms.Label NewMapsLabel;
        private System.Windows.Forms.Label UpdatedMapsLabel;
        private FenbeTro.CLR.SmartListView UpdatedListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button ExecuteButton;
        private System.Windows.Forms.Button ChooseAllNewButton;
        private System.Windows.Forms.Button ChooseNoneNewButton;
        private System.Windows.Forms.Button ChooseNoneUpdatedButton;
        private System.Windows.Forms.Button ChooseAllUpdatedButton;
        private FenbeTro.CLR.SmartListView RemoveMapListView;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Label RemoveMapLabel;
        private System.Windows.Forms.Button ChooseNoneRemoveButton;
        private System.Windows.Forms.Button ChooseAllRemoveButton;
        private System.Windows.Forms.Label NewMapsSizeLabel;
        private System.Windows.Forms.Label UpdatedMapsSizeLabel;
        private System.Windows.Forms.Label RemoveMapSizeLabel;
    }
}
