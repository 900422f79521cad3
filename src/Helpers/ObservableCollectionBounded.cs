/*
 * Observable collection capped at a capacity: each insert that pushes Count past it removes the
 * last item, e.g. with capacity 3, inserting x at index 0 into [a,b,c] gives [x,a,b].
 */
using System.Collections.ObjectModel;

namespace RenveDex.Helpers
{
    public class ObservableCollectionBounded<T> : ObservableCollection<T>
    {
        private readonly int _capacity;

        public ObservableCollectionBounded(int capacity)
        {
            _capacity = capacity;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (Count > _capacity)
            {
                // An append past capacity removes the item that was just added.
                RemoveAt(Count - 1);
            }
        }
    }

}
