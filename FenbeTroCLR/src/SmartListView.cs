using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using FenbeTro.CLR;
using System.Reflection.Emit;

namespace FenbeTro.CLR {
   public  class SmartListView : ListView {
      private const int SB_HORZ = 0;
      private const int SB_VERT = 1;
      private const int SB_BOTH = 3;
      private const int FALSE = 0;
      private const int TRUE = 1;
      private const int WM_ERASEBKGND = 0x0014;

      private ListViewColumnSorter m_sorter;
      private ScrollBars m_bars;

      /// <summary>
      /// The sorter is created before anything else so that the sort properties and the column
      /// click handler never see a null sorter, and installed so that Sort() uses it.
      /// </summary>
      public SmartListView() {
         try {
            m_sorter = new ListViewColumnSorter();
            InitializeComponent();
            base.ListViewItemSorter = m_sorter;
            m_bars = ScrollBars.Both;
            this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.SmartListView_ColumnClick);
            // Double buffering with all painting done in WM_PAINT is what reduces redraw flicker.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.EnableNotifyMessage, true);
         }
         catch(Exception)
         {
            // If construction fails partway, the control is disposed before the exception is
            // rethrown, so a half-built window handle is not left behind.
            base.Dispose(true);
            throw;
         }
      }
      /// <summary>
      /// The sorter is removed during a batch update so items added in between are not sorted one
      /// insert at a time.
      /// </summary>
      public new virtual void BeginUpdate() {
         base.ListViewItemSorter = null;
         base.BeginUpdate();
      }

      /// <summary>
      /// Assigning the sorter back makes the list sort once over everything added since
      /// BeginUpdate.
      /// </summary>
      public new virtual void EndUpdate() {
         base.ListViewItemSorter = m_sorter;
         base.EndUpdate();
      }

      public int SortColumn {
         get {
            return m_sorter.SortColumn;
         }
         set {
            m_sorter.SortColumn = value;
         }
      }

      /// <summary>
      /// Reading Handle creates the window if it does not exist yet, so setting this property
      /// forces handle creation.
      /// </summary>
      public ScrollBars ScrollBars {
         get {
            return m_bars;
         }
         set {
            m_bars = value;
            switch (value) {
               case ScrollBars.None: {
                  NativeMethods.ShowScrollBar(this.Handle, SB_BOTH, FALSE);
                  break;
               }
               // Both bars are hidden first, then only the wanted one is shown again, so a bar
               // left over from an earlier setting disappears.
               case ScrollBars.Horizontal: {
                  NativeMethods.ShowScrollBar(this.Handle, SB_BOTH, FALSE);
                  NativeMethods.ShowScrollBar(this.Handle, SB_HORZ, TRUE); 
                  break;
               }
               case ScrollBars.Vertical: {
                  NativeMethods.ShowScrollBar(this.Handle, SB_BOTH, FALSE);
                  NativeMethods.ShowScrollBar(this.Handle, SB_VERT, TRUE); 
                  break;
               }
               case ScrollBars.Both: {
                  NativeMethods.ShowScrollBar(this.Handle, SB_BOTH, TRUE);
                  break;
               }
            }
         }
      }

      public SortOrder Order {
         get {
            return m_sorter.Order;
         }
         set {
            m_sorter.Order = value;
         }
      }

      /// <summary>
      /// Clicking the current column flips the direction; any other order, including None, becomes
      /// Ascending. From the start state (column 0, None), clicking column 0 gives Ascending, and
      /// clicking it again gives Descending.
      /// </summary>
      public void SmartListView_ColumnClick(object sender, ColumnClickEventArgs e) {
         if (e.Column == m_sorter.SortColumn) {
            // Reverse the current sort direction for this column.
            if (m_sorter.Order == SortOrder.Ascending) {
               m_sorter.Order = SortOrder.Descending;
            } else {
               m_sorter.Order = SortOrder.Ascending;
            }
         } else {
            // Set the column number that is to be sorted; default to ascending.
            m_sorter.SortColumn = e.Column;
            m_sorter.Order = SortOrder.Ascending;
         }

         // Perform the sort with these new sort options.
         this.Sort();
      }

      /// <summary>
      /// This hides the base property with a getter only. Code holding a plain ListView reference
      /// can still set the base sorter.
      /// </summary>
      public System.Collections.IComparer ListViewItemSorter {
         get {
            return base.ListViewItemSorter;
         }
      }

      /// <summary>
      /// Method : To suppress selected listview notification messages.
      /// </summary>
      /// <param name="m">The window message</param>
      protected override void OnNotifyMessage(Message m) {
         // Filter out the WM_ERASEBKGND message
         if (m.Msg != WM_ERASEBKGND) {
            // Only WM_ERASEBKGND is held back from base handling; every other notification passes
            // through unchanged.
            base.OnNotifyMessage(m);
         }
      }

      /// <summary>
      /// Initializes the slayout.
      /// </summary>
      private void InitializeComponent() {
         this.SuspendLayout();
         // 
         // SmartListView
         //      
         this.Name = "SmartListView";
         this.ResumeLayout(false);
      }

      #region Dispose
      private void ReleaseManagedResources() {
      }

      /// <summary>
         /// Overridden protected Dispose method.
         /// </summary>
         /// <param name="disposing">
         /// </param>
      [HandleProcessCorruptedStateExceptions]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
         // On the disposing path the base dispose runs in finally, so it still happens if
         // releasing managed resources throws.
         if (disposing) {
            try {
               ReleaseManagedResources();
            } finally {
               base.Dispose(true);
            }
         }
         else
            base.Dispose(false);
      }
      #endregion

   }
}
