/*
 * Shows a collection of objects in a ListView and reports list view events in terms of those
 * objects. Reflect rebuilds the rows from Items, letting the subclass's ReflectItem build each row
 * and storing the source object in that row's Tag. Selection, lookup and refresh all work from
 * that Tag by reference. The reflector subscribes to the view's selection, double-click and key
 * events and re-raises them as typed events carrying the selected object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
    public abstract class CommonListViewReflector<T> where T : class
    {
        public ListView ListView
        {
            set
            {
                if (value == null) throw new ArgumentNullException();
                // Switching views moves the event subscriptions but does not fill the new view;
                // call Reflect to do that.
                SetListView(value);
            }
            get { return listView; }
        }

        public ICollection<T> Items
        {
            set
            {
                if (value == null) throw new ArgumentNullException();
                // Replacing the collection does not change the view until Reflect is called.
                items = value;
            }
            get { return items; }
        }

        public bool IsSelected
        {
            get { return listView.SelectedItems.Count > 0; }
        }

        public T SelectedItem
        {
            get
            {
                if (listView.SelectedItems.Count == 0)
                {
                    return null;
                }

                // Only the first selected row counts, and a Tag that is not a T gives null.
                return listView.SelectedItems[0].Tag as T;
            }
        }

        public CommonListViewReflector(ListView listView, ICollection<T> items)
        {
            if (listView == null) throw new ArgumentNullException("listView");
            if (items == null) throw new ArgumentNullException("items");
            SetListView(listView);
            this.items = items;
        }

        public void Reflect()
        {
            // Rows are cleared and rebuilt, so any selection is lost; an empty collection leaves
            // an empty view.
            listView.Items.Clear();

            foreach (T item in items)
            {
                ListViewItem listViewItem = ReflectItem(item);
                listViewItem.Tag = item;
                listView.Items.Add(listViewItem);
            }
        }

        public void RefreshItem(T item)
        {
            ListViewItem oldListViewItem = FindListViewItem(item);
            ListViewItem newListViewitem = ReflectItem(item);
            newListViewitem.Tag = item;
            // The new row is inserted at the old row's index before the old row is removed, so it
            // keeps its position; an item not in the view throws ArgumentException.
            listView.Items.Insert(oldListViewItem.Index, newListViewitem);
            oldListViewItem.Remove();
        }

        public void GetSelectedItems(ICollection<T> selectedItems)
        {
            if (selectedItems == null) throw new ArgumentNullException("selectedItems");

            // The target collection is cleared first, so it ends up holding only the current
            // selection.
            selectedItems.Clear();
            foreach (ListViewItem item in listView.SelectedItems)
            {
                selectedItems.Add(item.Tag as T);
            }
        }

        public void SelectItem(T item)
        {
            ListViewItem listViewItem = FindListViewItem(item);
            // Clearing first makes the given item the only selected one, and setting Focused and
            // FocusedItem moves the focus cursor to it.
            listView.SelectedItems.Clear();

            listViewItem.Selected = true;
            listViewItem.Focused = true;
            listView.FocusedItem = listViewItem;
        }

        public event EventHandler<ListViewReflectorEventArgs<T>> OnSelectedChanged;
        public event EventHandler<ListViewReflectorEventArgs<T>> OnItemSelected;
        public event EventHandler<ListViewReflectorEventArgs<T>> OnItemDeletePromt;
        public event EventHandler<ListViewReflectorKeyEventArgs<T>> OnItemKeyDown;

        protected abstract ListViewItem ReflectItem( T item );

        private void SetListView(ListView listView)
        {
            if (listView == null) throw new ArgumentNullException("listView");
            // The old view's events must no longer reach this reflector.
            if (this.listView != null)
            {
                this.listView.SelectedIndexChanged -= new EventHandler(listView_SelectedIndexChanged);
                this.listView.DoubleClick -= new EventHandler(listView_DoubleClick);
                this.listView.KeyDown -= new KeyEventHandler(listView_KeyDown);
            }
            this.listView = listView;
            this.listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
            this.listView.DoubleClick += new EventHandler(listView_DoubleClick);
            this.listView.KeyDown += new KeyEventHandler(listView_KeyDown);
        }

        private ListViewItem FindListViewItem(T item)
        {
            foreach (ListViewItem listViewItem in listView.Items)
            {
                // Matches by reference, so an equal but distinct object is not found.
                if (listViewItem.Tag == item)
                {
                    return listViewItem;
                }
            }
            throw new ArgumentException("Item does not exist in item collection!");
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnSelectedChanged != null)
            {
                // Also raised on deselection, in which case Item is null.
                ListViewReflectorEventArgs<T> eventArgs = new ListViewReflectorEventArgs<T>(SelectedItem);
                OnSelectedChanged(this, eventArgs);
            }
        }


        private void listView_DoubleClick(object sender, EventArgs e)
        {
            TrySelectItem();
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter raises OnItemSelected like a double-click and then still goes on to the key
            // events below.
            if (e.KeyCode == Keys.Return)
            {
                TrySelectItem();
            }

            T item = SelectedItem;
            if (item != null)
            {
                // KeyData includes the modifier keys; Handled set on these arguments is not copied
                // back to the original event.
                ListViewReflectorKeyEventArgs<T> eventArgs = new ListViewReflectorKeyEventArgs<T>(item, e.KeyData);

                if (OnItemKeyDown != null)
                {
                    OnItemKeyDown(this, eventArgs);
                }

                // Delete raises both OnItemKeyDown and OnItemDeletePromt, in that order.
                if (e.KeyCode == Keys.Delete && OnItemDeletePromt != null)
                {
                    OnItemDeletePromt(this, new ListViewReflectorEventArgs<T>(item));
                }
            }
        }

        private void TrySelectItem()
        {
            T item = SelectedItem;
            // Nothing is raised when no row is selected.
            if (item != null && OnItemSelected != null)
            {
                ListViewReflectorEventArgs<T> eventArgs = new ListViewReflectorEventArgs<T>(item);
                OnItemSelected(this, eventArgs);
            }
        }

        private ListView listView;
        private ICollection<T> items;
    }

    public class ListViewReflectorEventArgs<T> : EventArgs where T : class
    {
        public T Item
        {
            get { return item; }
        }

        public ListViewReflectorEventArgs(T item)
        {
            this.item = item;
        }

        private T item;
    }

    /// <summary>
    /// Key event arguments that also carry the selected object.
    /// </summary>
    public class ListViewReflectorKeyEventArgs<T> : KeyEventArgs where T : class
    {
        public T Item
        {
            get { return item; }
        }

        public ListViewReflectorKeyEventArgs(T item, Keys keyData)
            : base(keyData)
        {
            this.item = item;
        }

        private T item;
    }
}
