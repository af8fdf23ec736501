/*
 * Lets the user register or unregister a mail address. The constructor's flag picks the header
 * text and which database call the Ok button makes on the mapmanagermail table. Ok checks the
 * address, runs the call and closes with OK, while the close button closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Oblara.CLR;
using FenbeTro.CLR;

namespace MapManager
{
    public partial class Mail : BorderlessWindow
    {
        /// <summary>
        /// Set once in the constructor; chooses between the insert-or-update path and the delete
        /// path in OkButton_Click.
        /// </summary>
        bool m_register;

        public Mail(bool register)
        {
            InitializeComponent();

            m_register = register;
            if (m_register)
            {
                HeaderLabel.Text = "Register Mail";
            }
            else
            {
                HeaderLabel.Text = "Unregister Mail";
            }

            // Centers the header after its text changes, since the label auto-sizes; with Width
            // 424 and a 174-wide label, Left = 212 - 87 = 125.
            HeaderLabel.Left = Width / 2 - HeaderLabel.Width / 2;

            AddControlAsMoveHandle(HeaderLabel);
            AddControlAsMoveHandle(NameLabel);
            AddControlAsMoveHandle(MailLabel);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Fugly verification
            if (MailText.Text.Contains("@") == false || MailText.Text.Contains(".") == false)
            {
                // Only presence is checked, not position: "name@host" is rejected for lacking a
                // dot, while "a.b@c" passes.
                MessageBox.Show("Mail not valid", "Input error", MessageBoxButtons.OK);
                return;
            }

            try
            {
                if (m_register)
                {
                    SQLVar Match = new SQLVar("MailAddress", MailText.Text);

                    List<SQLVar> ToSet = new List<SQLVar>();
                    ToSet.Add(new SQLVar("Name", NameText.Text));

                    SQLManager.Instance.execInsertOrUpdateCommand("mapmanagermail", Match, ToSet);
                }
                else
                {
                    // Unregistering matches on the address alone; the Name field is ignored.
                    SQLVar Match = new SQLVar("MailAddress", MailText.Text);

                    SQLManager.Instance.execDeleteCommand("mapmanagermail", Match);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception in Mail::OkButton_Click\n\nException: " + ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The dialog stays open, as for an invalid address.
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void Mail_CloseButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
