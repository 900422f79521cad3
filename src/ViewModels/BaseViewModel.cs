/*
 * Base class for view models. It provides a set-if-changed helper that raises PropertyChanged, and
 * a way to drop all of the instance's EventManager registrations.
 */
using System;
using System.Collections.Generic;
using RenveDex.Helpers;
using RenveDex.Managers;
using System.Linq.Expressions;

namespace RenveDex.ViewModels
{
    public class BaseViewModel : NotificationObject
    {
        /// <summary>
        /// Assigns and notifies only when the default equality comparer sees a difference; setting
        /// an equal value raises nothing. With a lockObject, the compare and assign happen under
        /// the lock, but the notification is raised after the lock is released.
        /// </summary>
        protected void SetValueAndRaiseEvent<T>(ref T field, T value, Expression<Func<T>> action, object lockObject = null)
        {
            bool changed = false;
            if (lockObject == null)
            {
                if (!EqualityComparer<T>.Default.Equals(field, value))
                {
                    field = value;
                    changed = true;
                }
            }
            else
            {
                lock (lockObject)
                {
                    if (!EqualityComparer<T>.Default.Equals(field, value))
                    {
                        field = value;
                        changed = true;
                    }
                }
            }
            if (changed)
                this.RaisePropertyChanged(action);
        }

        public void UnregisterEvents()
        {
            // Removes every registration EventManager.Instance holds for this view model.
            EventManager.Instance.UnregisterAll(this);
        }
    }
}
