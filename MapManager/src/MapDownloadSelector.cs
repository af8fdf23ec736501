/*
 * Dialog that lets the user tick which new or updated maps to fetch and which old maps to remove,
 * then hands those choices back. The constructor stores the caller's lists, and Load fills three
 * checkbox list views from them, one row per map showing its name and size text. Ticking changes
 * in any view re-sum the sizes of that view's ticked maps into the label above it. Execute maps
 * each ticked row back to its ManagedMap by name, fills SelectedMaps and RemoveMaps, and closes
 * with OK; the close button closes with Abort and leaves both result lists empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenbeTro.CLR;
using Oblara.CLR;

namespace MapManager
{
    public partial class MapDownloadSelector : BorderlessWindow
    {
        List<ManagedMap> m_newMaps;
        List<ManagedMap> m_updatedMaps;
        /// <summary>
        /// Receives the ticked maps from both the new and the updated lists, in that order, so
        /// callers get one combined download list.
        /// </summary>
        List<ManagedMap> m_selected;

        List<ManagedMap> m_oldMaps;
        /// <summary>
        /// Ticked removal entries; like m_selected it is filled only by ExecuteButton_Click.
        /// </summary>
        List<ManagedMap> m_selectedOld;
        bool m_deleteSelected;

        /// <summary>
        /// Empty until Execute is pressed, so read it only after the dialog returned
        /// DialogResult.OK.
        /// </summary>
        public List<ManagedMap> SelectedMaps { get { return m_selected; } }
        public List<ManagedMap> RemoveMaps { get { return m_selectedOld; } }

        /// <summary>
        /// The three input lists are kept by reference, not copied. deleteSelected sets whether
        /// removal entries start checked, and removeOnlyNonOblara only changes the heading text.
        /// </summary>
        public MapDownloadSelector(List<ManagedMap> NewMaps, List<ManagedMap> UpdatedMaps, List<ManagedMap> oldMaps, bool deleteSelected, bool removeOnlyNonOblara)
        {
            InitializeComponent();

            m_newMaps = NewMaps;
            m_updatedMaps = UpdatedMaps;
            m_selected = new List<ManagedMap>();
            m_selectedOld = new List<ManagedMap>();
            m_oldMaps = oldMaps;
            m_deleteSelected = deleteSelected;

            if (removeOnlyNonOblara)
            {
                this.RemoveMapLabel.Text = "Remove Non Oblara Maps";
            }
            else
            {
                this.RemoveMapLabel.Text = "Remove Maps";
            }
        }

        private void MapDownloadSelector_Load(object sender, EventArgs e)
        {
            // Lets the borderless window be dragged by its caption and section headings.
            this.AddControlAsMoveHandle(this.CaptionLabel);
            this.AddControlAsMoveHandle(this.NewMapsLabel);
            this.AddControlAsMoveHandle(this.UpdatedMapsLabel);
            this.AddControlAsMoveHandle(this.RemoveMapLabel);

            // Rows keep only name and size text, not the map object, so every later lookup goes
            // back to the source lists by name.
            this.NewListView.Items.Clear();
            this.NewListView.BeginUpdate();
            foreach (ManagedMap map in m_newMaps)
            {
                ListViewItem item = new ListViewItem(map.Name);
                item.SubItems.Add(map.SizeStr);
                // New and updated maps start ticked, so pressing Execute straight away takes all
                // of them.
                item.Checked = true;

                this.NewListView.Items.Add(item);
            }
            this.NewListView.EndUpdate();
            this.NewListView.Sort();


            this.UpdatedListView.Items.Clear();
            this.UpdatedListView.BeginUpdate();
            foreach (ManagedMap map in m_updatedMaps)
            {
                ListViewItem item = new ListViewItem(map.Name);
                item.SubItems.Add(map.SizeStr);
                item.Checked = true;

                this.UpdatedListView.Items.Add(item);
            }
            this.UpdatedListView.EndUpdate();
            this.UpdatedListView.Sort();

            this.RemoveMapListView.Items.Clear();
            this.RemoveMapListView.BeginUpdate();
            foreach (ManagedMap map in m_oldMaps)
            {
                ListViewItem item = new ListViewItem(map.Name);
                item.SubItems.Add(map.SizeStr);
                // Removal rows follow the constructor flag instead, so removal can default to
                // nothing ticked.
                item.Checked = m_deleteSelected;

                this.RemoveMapListView.Items.Add(item);
            }
            this.RemoveMapListView.EndUpdate();
            this.RemoveMapListView.Sort();
        }

        private void ChooseAllNewButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.NewListView.Items)
            {
                item.Checked = true;
            }
        }

        private void ChooseNoneNewButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.NewListView.Items)
            {
                item.Checked = false;
            }
        }

        private void ChooseAllUpdatedButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.UpdatedListView.Items)
            {
                item.Checked = true;
            }
        }

        private void ChooseNoneUpdatedButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.UpdatedListView.Items)
            {
                item.Checked = false;
            }
        }

        private void ChooseAllRemoveButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.RemoveMapListView.Items)
            {
                item.Checked = true;
            }
        }

        private void ChooseNoneRemoveButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.RemoveMapListView.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary>
        /// Sets Abort rather than OK so the caller can tell a cancel from a confirmed choice.
        /// </summary>
        private void MapDownloadSelector_CloseButtonClicked(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        /// <summary>
        /// Matches by name only: the first map in the source list whose Name equals the row text is
        /// taken. If two maps share a name, both ticked rows resolve to the first of them.
        /// </summary>
        private void ExecuteButton_Click(object sender, EventArgs e)
        {
            // Removals are gathered first, then new maps, then updated maps; the last two both go
            // into m_selected.
            foreach (ListViewItem item in this.RemoveMapListView.Items)
            {
                if (item.Checked)
                {
                    foreach (ManagedMap map in m_oldMaps)
                    {
                        if (item.SubItems[0].Text == map.Name)
                        {
                            m_selectedOld.Add(map);
                            // Stops at the first match so a row adds at most one map.
                            break;
                        }
                    }
                }
            }

            foreach (ListViewItem item in this.NewListView.Items)
            {
                if (item.Checked)
                {
                    foreach (ManagedMap map in m_newMaps)
                    {
                        if (item.SubItems[0].Text == map.Name)
                        {
                            m_selected.Add(map);
                            break;
                        }
                    }
                }
            }

            foreach (ListViewItem item in this.UpdatedListView.Items)
            {
                if (item.Checked)
                {
                    foreach (ManagedMap map in m_updatedMaps)
                    {
                        if (item.SubItems[0].Text == map.Name)
                        {
                            m_selected.Add(map);
                            break;
                        }
                    }
                }
            }

            // Set before Close so the caller's ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Recomputes the whole total from every ticked row instead of adjusting by the one changed
        /// item, so the label stays right after Select All or Select None, which each raise one
        /// event per row.
        /// </summary>
        private void NewListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            ulong size = 0;
            foreach (ListViewItem item in this.NewListView.Items)
            {
                if (item.Checked)
                {
                    foreach (ManagedMap map in m_newMaps)
                    {
                        if (item.SubItems[0].Text == map.Name)
                        {
                            // Size is summed as ulong; with no rows ticked the total stays 0.
                            size += map.Size;
                            break;
                        }
                    }
                }
            }

            NewMapsSizeLabel.Text = StrUtil.sizeToText(size) + " Selected";
            // Right-aligns the label with the list view: Left 12 plus Width 316 gives a right edge
            // of 328, and a 95-pixel label is placed at 233. This is repeated each time because
            // the label auto-sizes to its new text.
            NewMapsSizeLabel.Left = this.NewListView.Left + this.NewListView.Width - NewMapsSizeLabel.Width;
        }

        private void UpdatedListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            ulong size = 0;
            foreach (ListViewItem item in this.UpdatedListView.Items)
            {
                if (item.Checked)
                {
                    foreach (ManagedMap map in m_updatedMaps)
                    {
                        if (item.SubItems[0].Text == map.Name)
                        {
                            size += map.Size;
                            break;
                        }
                    }
                }
            }

            UpdatedMapsSizeLabel.Text = StrUtil.sizeToText(size) + " Selected";
            // Same right-edge alignment as the new-maps label: 389 + 320 − 95 gives 614 at the
            // designer width.
            UpdatedMapsSizeLabel.Left = this.UpdatedListView.Left + this.UpdatedListView.Width - UpdatedMapsSizeLabel.Width;   
        }

        private void RemoveMapListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            ulong size = 0;
            foreach (ListViewItem item in this.RemoveMapListView.Items)
            {
                if (item.Checked)
                {
                    foreach (ManagedMap map in m_oldMaps)
                    {
                        if (item.SubItems[0].Text == map.Name)
                        {
                            size += map.Size;
                            break;
                        }
                    }
                }
            }

            // Totals the ticked removal rows with the same name lookup against m_oldMaps that
            // Execute uses.
            RemoveMapSizeLabel.Text = StrUtil.sizeToText(size) + " Selected";
            RemoveMapSizeLabel.Left = this.RemoveMapListView.Left + this.RemoveMapListView.Width - RemoveMapSizeLabel.Width;
        }
    }
}
