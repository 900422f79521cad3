/*
 * Observable collection that raises CollectionChanged on each subscriber's own dispatcher thread,
 * so handlers bound to WPF objects can be notified when the collection changes on another thread.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace RenveDex.Helpers
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        /// <summary>
        /// The event is redeclared with its own backing delegate, which OnCollectionChanged below
        /// invokes directly instead of calling the base method.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                NotifyCollectionChangedEventHandler eventHandler = CollectionChanged;
                if (eventHandler == null) return;

                var delegates = eventHandler.GetInvocationList();
                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    // A handler whose target is a dispatcher object owned by another thread runs
                    // synchronously on that dispatcher at DataBind priority; every other handler
                    // runs on the calling thread.
                    var dispatcherObject = handler.Target as DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    else
                        handler(this, e);
                }
            }
        }
    }
}
