/*
 * Four IComparer implementations sort ListView rows by the text of one sub-item column, in
 * ascending or descending order. The string comparer compares texts directly. The int, date and
 * time-span comparers parse both cells and compare the parsed values. They place parseable cells
 * before unparseable ones whatever the sort order. The parameterless constructors sort on column 0
 * in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/ms996467.aspx
    /// </summary>
    class ListViewStringComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Index into SubItems; an index past a row's sub-items makes Compare throw.
        /// </summary>
        private int col;
        private SortOrder sortOrder = SortOrder.Ascending;
        public ListViewStringComparer()
        {
            col = 0;
        }
        public ListViewStringComparer(int column, SortOrder sortOrder)
        {
            this.sortOrder = sortOrder;
            col = column;
        }
        public int Compare(object x, object y)
        {
            int returnVal = -1;
            // String.Compare is culture-sensitive text ordering, so "10" sorts before "9" here.
            returnVal = String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            if (sortOrder == SortOrder.Descending)
            {
                // Negating flips the order for descending, e.g. -1 becomes 1.
                returnVal *= -1;
            }
            return returnVal;
        }
    }

    /// <summary>
    /// http://support.microsoft.com/default.aspx?scid=kb;en-us;319401
    /// </summary>
    internal class ListViewItemIntComparer : System.Collections.IComparer
    {
        private int col;
        private SortOrder sortOrder = SortOrder.Ascending;
        public ListViewItemIntComparer()
        {
            col = 0;
        }
        public ListViewItemIntComparer(int column, SortOrder sortOrder)
        {
            this.sortOrder = sortOrder;
            col = column;
        }
        public int Compare(object x, object y)
        {
            int intX;
            int intY;
            // A cell such as "12" parses, while "" or "n/a" does not and leaves the out value at
            // 0.
            bool result1 = int.TryParse(((ListViewItem) x).SubItems[col].Text, out intX);
            bool result2 = int.TryParse(((ListViewItem) y).SubItems[col].Text, out intY);
            // Both numeric: 9 against 10 gives -1 ascending and 1 descending.
            if (result1 && result2)
            {
                int returnVal = intX.CompareTo(intY);
                if (sortOrder == SortOrder.Descending)
                {
                    return -returnVal;
                }
                return returnVal;
            }
            // Exactly one side parsed: the numeric cell sorts first regardless of sortOrder, so
            // non-numeric cells stay at the bottom in both directions.
            if (result1)
            {
                return -1;
            }
            if (result2)
            {
                return 1;
            }
            // Neither side parsed: the texts are compared with culture-sensitive CompareTo,
            // honouring sortOrder; a null text on either side makes the pair equal.
            if (((ListViewItem) x).SubItems[col].Text != null && ((ListViewItem) y).SubItems[col].Text != null)
            {
                int returnVal = ((ListViewItem) x).SubItems[col].Text.CompareTo(((ListViewItem) y).SubItems[col].Text);
                if (sortOrder == SortOrder.Descending)
                {
                    return -returnVal;
                }
                return returnVal;
            }
            return 0;
        }
    }

    /// <summary>
    /// http://support.microsoft.com/default.aspx?scid=kb;en-us;319401
    /// </summary>
    internal class ListViewItemDateComparer : System.Collections.IComparer
    {
        private int col;
        private SortOrder sortOrder = SortOrder.Ascending;
        public ListViewItemDateComparer()
        {
            col = 0;
        }
        public ListViewItemDateComparer(int column, SortOrder sortOrder)
        {
            this.sortOrder = sortOrder;
            col = column;
        }
        public int Compare(object x, object y)
        {
            DateTime dateX;
            DateTime dateY;
            // Parsing follows the current culture, so a cell counts as a date only if its format
            // matches that culture.
            bool result1 = DateTime.TryParse(((ListViewItem) x).SubItems[col].Text, out dateX);
            bool result2 = DateTime.TryParse(((ListViewItem) y).SubItems[col].Text, out dateY);
            if (result1 && result2)
            {
                int returnVal = dateX.CompareTo(dateY);
                if (sortOrder == SortOrder.Descending)
                {
                    return -returnVal;
                }
                return returnVal;
            }
            // Only one side parsed: the valid date sorts first regardless of sortOrder. If neither
            // parsed, the result is 0 and their relative order is left to the sort.
            if (result1 != result2)
            {
                return result1 ? -1 : 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// http://support.microsoft.com/default.aspx?scid=kb;en-us;319401
    /// </summary>
    internal class ListViewItemTimespanComparer : System.Collections.IComparer
    {
        private int col;
        private SortOrder sortOrder = SortOrder.Ascending;
        public ListViewItemTimespanComparer()
        {
            col = 0;
        }
        public ListViewItemTimespanComparer(int column, SortOrder sortOrder)
        {
            this.sortOrder = sortOrder;
            col = column;
        }
        public int Compare(object x, object y)
        {
            TimeSpan spanX;
            TimeSpan spanY;
            // Accepts forms like "1:30:00"; "0:45" against "1:30" gives -1 ascending.
            bool result1 = TimeSpan.TryParse(((ListViewItem) x).SubItems[col].Text, out spanX);
            bool result2 = TimeSpan.TryParse(((ListViewItem) y).SubItems[col].Text, out spanY);
            if (result1 && result2)
            {
                int returnVal = spanX.CompareTo(spanY);
                if (sortOrder == SortOrder.Descending)
                {
                    return -returnVal;
                }
                return returnVal;
            }
            // As with dates, a parseable span sorts before an unparseable one in either direction.
            if (result1 != result2)
            {
                return result1 ? -1 : 1;
            }
            return 0;
        }
    }
}
