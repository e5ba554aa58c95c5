/*
 * List view reflector whose row building is delegated to a supplied handler instead of a subclass.
 * The handler receives each item and returns the ListViewItem to show, and the base class then
 * sets that item's Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
    public class DelegatedListViewReflector<T> : CommonListViewReflector<T> where T : class
    {
        public delegate ListViewItem ListViewReflectHandler(T item);

        public DelegatedListViewReflector( ListView listView, ICollection<T> items, ListViewReflectHandler reflectHandler )
            : base(listView, items)
        {
            if ( reflectHandler == null ) throw new ArgumentNullException( "reflectHandler" );
            this.reflectHandler = reflectHandler;
        }

        protected override ListViewItem ReflectItem(T item)
        {
            return reflectHandler( item );
        }

        private ListViewReflectHandler reflectHandler;
    }
}
