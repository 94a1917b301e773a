/*
 * The base for looping selector sources: subclasses supply GetNext and GetPrevious, and this class
 * holds the selected item. It raises SelectionChanged only when the selection really changes.
 */
using Microsoft.Phone.Controls.Primitives;
using System;
using System.Windows.Controls;

namespace PRIVATO.Connoisseur.Data
{
    public abstract class LoopingDataSourceBase : ILoopingSelectorDataSource
    {
        public abstract object GetNext(object relativeTo);
        public abstract object GetPrevious(object relativeTo);

        private object selectedItem;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // object.Equals compares boxed values by value, so setting the same int again
                // raises nothing.
                if (!object.Equals(selectedItem, value))
                {
                    object oldValue = selectedItem;
                    selectedItem = value;
                    OnSelectionChanged(oldValue, selectedItem);
                }
            }
        }

        protected virtual void OnSelectionChanged(object oldSelectedItem, object newSelectedItem)
        {
            if (SelectionChanged != null)
            {
                // Each SelectionChanged reports exactly one removed item (the old value, possibly
                // null) and one added item.
                SelectionChanged(this, new SelectionChangedEventArgs(
                    new object[] { oldSelectedItem }, new object[] { newSelectedItem }));
            }
        }
    }
}
