using System.Collections.Generic;
using System.Windows.Forms;

namespace FenbeTro.CLR {
   public partial class ListViewColumnSorter : System.Collections.IComparer {
      /// <summary>
      /// Specifies the column to be sorted
      /// </summary>
      private int m_columnToSort;
      /// <summary>
      /// Specifies the order in which to sort (i.e. 'Ascending').
      /// </summary>
      private System.Windows.Forms.SortOrder m_order;

      /// <summary>
      /// Class constructor.  Initializes various elements
      /// </summary>
      public ListViewColumnSorter ( ) {
         // Initialize the column to '0'
         m_columnToSort = 0;

         // Initialize the sort order to 'none'
         m_order = SortOrder.None;
      }

      /// <summary>
      /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
      /// </summary>
      public int SortColumn {
         // No range check is made here, so any int is stored, including negatives and indexes past
         // the last column.
         set {
            this.m_columnToSort = value;
         }
         // Defaults to column 0, so a first click on column 0 counts as a click on the current
         // sort column.
         get {
            return m_columnToSort;
         }
      }

      /// <summary>
      /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
      /// </summary>
      public SortOrder Order {
         // The order starts as None and stays that way until a caller or a column click sets it.
         set {
            this.m_order = value;
         }
         get {
            return m_order;
         }
      }

      /// <summary>
      /// Compares two ListViewItems by the text of column SortColumn; None leaves them equal.
      /// </summary>
      public int Compare(object x, object y) {
         int result = string.Compare(((ListViewItem)x).SubItems[m_columnToSort].Text, ((ListViewItem)y).SubItems[m_columnToSort].Text);
         if (m_order == SortOrder.Ascending) {
            return result;
         }
         if (m_order == SortOrder.Descending) {
            return -result;
         }
         return 0;
      }
   }
}
