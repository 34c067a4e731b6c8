/*
 * Observable list that ignores inserts of an item it already contains and clears by removing items
 * one at a time.
 */
namespace Commons
{
    using System;
    using System.Collections.ObjectModel;

    public class FixupCollection<T> : ObservableCollection<T>
    {
        protected override void ClearItems()
        {
            // Base ClearItems raises a Reset with no OldItems, so handlers could not unlink
            // anything; removing from a copy also avoids changing the list being enumerated.
            var snapshot = new System.Collections.Generic.List<T>(this);
            snapshot.ForEach(t => base.Remove(t));
        }
        protected override void InsertItem(int index, T item)
        {
            if(!this.Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }
}
