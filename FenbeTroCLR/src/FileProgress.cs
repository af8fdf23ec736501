using System;
using System.Windows.Forms;

namespace FenbeTro.CLR {
    /// <summary>
    /// Simple user control displaying download progress labels
    /// and a progress bar.
    /// </summary>
    public class FileProgress : UserControl {

        /// <summary>
        /// Labels
        /// </summary>
        Label progressLabel;

        /// <summary>
        /// The progress bar.
        /// </summary>
        ProgressBar progressBar;

        /// <summary>
        /// Constructor
        /// </summary>
        public FileProgress() {

            // On a failure during setup the control is disposed and the exception rethrown.
            try {

                // label
                progressBar = new System.Windows.Forms.ProgressBar();
                progressLabel = new System.Windows.Forms.Label();

                //
                // ProgressLabel
                //
                progressLabel.AutoSize = true;
                progressLabel.Location = new System.Drawing.Point(15, 15);
                progressLabel.Name = "ProgressLabel";
                progressLabel.Size = new System.Drawing.Size(127, 13);
                progressLabel.TabIndex = 1;
                // Placeholder until update is first called.
                progressLabel.Text = "Downloading: 1 / 1 ( 0% )";

                //
                // progressBar1
                //
                progressBar.Location = new System.Drawing.Point(18, 31);
                progressBar.Name = "ProgressBar";
                progressBar.Size = new System.Drawing.Size(460, 23);
                progressBar.TabIndex = 0;
                // The bar range matches the percentage passed to update.
                progressBar.Maximum = 100;
                progressBar.Value = 0;

                // Add
                this.Controls.Add(progressBar);
                this.Controls.Add(progressLabel);
            }
            catch {
                this.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Updates this control.
        /// </summary>
        /// <param name="file">The file name as a string</param>
        /// <param name="progress">Progress as an integer [0, 100]</param>
        public void update( string file, int progress) {

            // Update bar
            progressBar.Value = progress;

            // Update label
            progressLabel.Text = "Downloading: " + file + " [ " + progress + "% ]";

        }
    }
}
