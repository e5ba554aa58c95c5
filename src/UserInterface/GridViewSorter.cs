/*
 * Sorts a grid's bound list when a column header is clicked. The click picks the column and
 * direction, then sorts the binding source's List<T> in place with a caller-supplied comparison
 * that receives the column index. It then refreshes the binding and restores the previously
 * current object. Header glyphs record the direction, so repeated clicks on the same column
 * alternate between ascending and descending.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.PresenterManagement;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
    public class GridViewSorter<T> where T : class
    {
        public GridViewSorter(DataGridView grid, GridComparison<T> comparison, BindingSource bindingSource)
        {
            if (grid == null) throw new ArgumentNullException("grid");
            if (comparison == null) throw new ArgumentNullException("comparison");
            if (bindingSource == null) throw new ArgumentNullException("bindingSource");

            this.grid = grid;
            this.comparison = comparison;
            this.bindingSource = bindingSource;

            this.grid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(grid_ColumnHeaderMouseClick);
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn column = grid.Columns[e.ColumnIndex];
            columnIndex = e.ColumnIndex;

            // The direction comes from the glyph: a column showing Ascending sorts descending
            // next, and one showing None or Descending sorts ascending.
            if (column.HeaderCell.SortGlyphDirection == SortOrder.Ascending)
            {
                ascending = false;
            }
            else
            {
                ascending = true;
            }

            // The binding source's list must be a List<T>; after sorting, the current object is
            // found again by IndexOf, which uses Equals.
            T value = bindingSource.Current as T;
            (bindingSource.List as List<T>).Sort(Comparison);
            bindingSource.ResetBindings(false);

            if (value != null)
            {
                int index = (bindingSource.List as List<T>).IndexOf(value);
                bindingSource.Position = index;
            }

            // Only the sorted column shows a glyph, so another column starts ascending again.
            foreach (DataGridViewColumn otherColumn in grid.Columns)
            {
                otherColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            }

            if (ascending)
            {
                column.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            else
            {
                column.HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
        }


        public int Comparison(T x, T y)
        {
            if (ascending)
            {
                return comparison(x, y, columnIndex);
            }

            // Negating reverses the order, so a comparison result of 1 becomes -1 when sorting
            // descending.
            return comparison(x, y, columnIndex) * -1;
        }

        private DataGridView grid;
        private GridComparison<T> comparison;
        private BindingSource bindingSource;
        private int columnIndex;
        private bool ascending;
    }
}
