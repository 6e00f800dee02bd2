using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Orders ListViewItems by the text of one subitem, compared case-insensitively. With Order left at
/// None every pair compares equal, so sorting keeps no particular order.
/// </summary>
public class ListViewColumnSorter : IComparer, IComparer<ListViewItem>
{
    /// <summary>
    /// Specifies the column to be sorted
    /// </summary>
    private int ColumnToSort;
    /// <summary>
    /// Specifies the order in which to sort (ie 'Ascending').
    /// </summary>
    private SortOrder OrderOfSort;
    /// <summary>
    /// Case insensitive comparer object
    /// </summary>
    private CaseInsensitiveComparer ObjectCompare;

    /// <summary>
    /// Class constructor.  Initializes various elements
    /// </summary>
    public ListViewColumnSorter()
    {
        // Initialize the column to '0'
        ColumnToSort = 0;

        // Initialize the sort order to 'none'
        OrderOfSort = SortOrder.None;

        // Initialize the CaseInsensitiveComparer object
        ObjectCompare = new CaseInsensitiveComparer();
    }

    /// <summary>
    /// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
    /// </summary>
    /// <param name="x">First object to be compared</param>
    /// <param name="y">Second object to be compared</param>
    /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
    public int Compare(object x, object y)
    {
        // Items that are not ListViewItem throw InvalidCastException here.
        return Compare((ListViewItem)x, (ListViewItem)y);
    }

    /// <summary>
    /// SubItems[0] is the item's own text. Every row needs at least SortColumn + 1 subitems, or the
    /// indexer throws.
    /// </summary>
    public int Compare(ListViewItem x, ListViewItem y)
    {
        int compareResult;
        ListViewItem listviewX, listviewY;

        // The two items to be compared
        listviewX = x;
        listviewY = y;

        // Compare the two items
        compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text,
                                                listviewY.SubItems[ColumnToSort].Text);

        // Calculate correct return value based on object comparison
        if (OrderOfSort == SortOrder.Ascending)
        {
            // Ascending sort is selected, return normal result of compare operation
            return compareResult;
        }
        else if (OrderOfSort == SortOrder.Descending)
        {
            // Descending sort is selected, return negative result of compare operation
            return (-compareResult);
        }
        else
        {
            // Return '0' to indicate they are equal
            return 0;
        }
    }

    /// <summary>
    /// Gets or sets the column to be sorted.
    /// </summary>
    public int SortColumn
    {
        // Changing the column does not re-sort the list; the ListView must sort again.
        set
        {
            ColumnToSort = value;
        }
        get
        {
            return ColumnToSort;
        }
    }

    /// <summary>
    /// Gets or sets the order in which to sort (ie 'Ascending').
    /// </summary>
    public SortOrder Order
    {
        // Set this together with SortColumn before the ListView sorts again.
        set
        {
            OrderOfSort = value;
        }
        get
        {
            return OrderOfSort;
        }
    }
}
