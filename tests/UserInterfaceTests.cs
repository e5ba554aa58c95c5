/*
 * Drives the list view reflector, the grid sorter and CheckProperty through WinForms controls
 * shown on a real form. Small subclasses call the protected OnDoubleClick, OnKeyDown and
 * OnColumnHeaderMouseClick methods to simulate user input. The reflector test fills a list view
 * from two items, refreshes one in place, selects it and checks the events raised by double click,
 * Enter and Delete, then checks multi-selection and the delegate-based variant. The sorter test
 * clicks one header twice and checks ascending then descending order, with the current row kept.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.CommonUnits.PresenterManagement;
using QuaneRen.MP2003.CommonUnits.UserInterface;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class TestListView : ListView
   {
      public void RaiseDoubleClick()
      {
         OnDoubleClick(EventArgs.Empty);
      }

      public void RaiseKeyDown(Keys keys)
      {
         OnKeyDown(new KeyEventArgs(keys));
      }
   }

   public class NameReflector : CommonListViewReflector<Item>
   {
      public NameReflector(ListView listView, ICollection<Item> items) : base(listView, items)
      {
      }

      protected override ListViewItem ReflectItem(Item item)
      {
         return new ListViewItem(item.Name);
      }
   }

   public class GridRow
   {
      public int Number { get; set; }
   }

   public class TestGrid : DataGridView
   {
      public void ClickHeader(int columnIndex)
      {
         // Row index -1 addresses the header cell; the mouse arguments describe one left click at
         // the origin.
         OnColumnHeaderMouseClick(new DataGridViewCellMouseEventArgs(columnIndex, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
      }
   }

   public class UserInterfaceTests
   {
      [Fact]
      public void ReflectorFillsSelectsRefreshesAndRaisesEvents()
      {
         using (Form form = new Form())
         {
            TestListView listView = new TestListView();
            form.Controls.Add(listView);
            // The form is shown so that the controls have live handles during the selection and
            // focus checks.
            form.Show();
            Item a = new Item("a", EntityBase.EntityState.Actual), b = new Item("b", EntityBase.EntityState.Actual);
            NameReflector reflector = new NameReflector(listView, new List<Item> { a, b });
            List<string> events = new List<string>();
            reflector.OnSelectedChanged += (sender, e) => events.Add("changed " + (e.Item == null ? "none" : e.Item.Name));
            reflector.OnItemSelected += (sender, e) => events.Add("selected " + e.Item.Name);
            reflector.OnItemKeyDown += (sender, e) => events.Add("key " + e.Item.Name + " " + e.KeyData);
            reflector.OnItemDeletePromt += (sender, e) => events.Add("delete " + e.Item.Name);

            reflector.Reflect();
            // Each row's Tag holds its source item, in collection order.
            Assert.Equal(new object[] { a, b }, new[] { listView.Items[0].Tag, listView.Items[1].Tag });
            Assert.Equal("b", listView.Items[1].Text);
            Assert.False(reflector.IsSelected);
            Assert.Null(reflector.SelectedItem);

            b.Name = "bee";
            // RefreshItem rebuilds b's row in place: the count stays 2 and the Tag still points at
            // b.
            reflector.RefreshItem(b);
            Assert.Equal(2, listView.Items.Count);
            Assert.Equal("bee", listView.Items[1].Text);
            Assert.Same(b, listView.Items[1].Tag);

            reflector.SelectItem(b);
            Assert.True(reflector.IsSelected);
            Assert.Same(b, reflector.SelectedItem);
            Assert.Same(listView.Items[1], listView.FocusedItem);
            listView.RaiseDoubleClick();
            listView.RaiseKeyDown(Keys.Return);
            listView.RaiseKeyDown(Keys.Delete);
            // The six entries cover one selection change followed by the double click, Enter and
            // Delete. Key events carry the KeyData, and Delete also raises the delete prompt after
            // its key event.
            Assert.Equal(new[] { "changed bee", "selected bee", "selected bee", "key bee " + Keys.Return, "key bee Delete", "delete bee" }, events);

            listView.Items[0].Selected = true;
            List<Item> selected = new List<Item> { b };
            // The list ends as a, b in row order, so the b it already held is not kept as a
            // duplicate.
            reflector.GetSelectedItems(selected);
            Assert.Equal(new[] { a, b }, selected);
            // Items outside the reflector's collection are rejected by both refresh and select.
            Assert.Throws<ArgumentException>(() => reflector.RefreshItem(new Item("c", EntityBase.EntityState.Actual)));
            Assert.Throws<ArgumentException>(() => reflector.SelectItem(new Item("c", EntityBase.EntityState.Actual)));

            // The delegated variant takes the row builder as a lambda. Reflecting into the same
            // list view leaves row 0 showing "A" for a, so the earlier rows are replaced.
            DelegatedListViewReflector<Item> delegated = new DelegatedListViewReflector<Item>(listView, new[] { a }, item => new ListViewItem(item.Name.ToUpper()));
            delegated.Reflect();
            Assert.Equal("A", listView.Items[0].Text);
            Assert.Same(a, listView.Items[0].Tag);
         }
      }

      [Fact]
      public void HeaderClicksSortAscendingThenDescendingAndKeepTheCurrentItem()
      {
         using (Form form = new Form())
         {
            List<GridRow> rows = new List<GridRow> { new GridRow { Number = 2 }, new GridRow { Number = 3 }, new GridRow { Number = 1 } };
            BindingSource bindingSource = new BindingSource();
            bindingSource.DataSource = rows;
            TestGrid grid = new TestGrid();
            grid.DataSource = bindingSource;
            form.Controls.Add(grid);
            form.Show();
            // Programmatic sort mode leaves ordering and the header glyph to code rather than to
            // the grid's own sorting.
            grid.Columns[0].SortMode = DataGridViewColumnSortMode.Programmatic;
            GridRow three = rows[1];
            // Position 1 is the row with Number 3, which the sorter must keep current after each
            // reorder.
            bindingSource.Position = 1;
            // The comparer adds 10 times the column index, which is zero for column 0, so here it
            // orders by Number alone.
            new GridViewSorter<GridRow>(grid, (x, y, column) => x.Number.CompareTo(y.Number) + 10 * column, bindingSource);

            grid.ClickHeader(0);
            // Sorting reorders the underlying list itself: 2, 3, 1 becomes 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 3 }, rows.ConvertAll(row => row.Number));
            Assert.Equal(SortOrder.Ascending, grid.Columns[0].HeaderCell.SortGlyphDirection);
            Assert.Same(three, bindingSource.Current);

            grid.ClickHeader(0);
            Assert.Equal(new[] { 3, 2, 1 }, rows.ConvertAll(row => row.Number));
            Assert.Equal(SortOrder.Descending, grid.Columns[0].HeaderCell.SortGlyphDirection);
            Assert.Same(three, bindingSource.Current);
            // After the descending sort to 3, 2, 1 the row with Number 3 is first, so keeping it
            // current moves Position to 0.
            Assert.Equal(0, bindingSource.Position);
         }
      }

      [Fact]
      public void CheckPropertyListsNoThenYes()
      {
         // GetList returns two entries in key order 0 then 1, each with its display text.
         CheckProperty[] list = CheckProperty.GetList();
         Assert.Equal(new[] { 0, 1 }, Array.ConvertAll(list, item => item.PropertyKey));
         Assert.Equal(new[] { "Нет", "Да" }, Array.ConvertAll(list, item => item.PropertyValue));
      }
   }
}
