/*
 * Abstracts running actions on the WPF dispatcher, either queued with BeginInvoke or waited on
 * with Invoke, optionally at a chosen priority or with a timeout.
 */
using System;
using System.Windows.Threading;

namespace RenveDex.Helpers
{
    public interface IUIRunner
    {
        void BeginInvoke(DispatcherPriority priority, Action method);

        void Invoke(DispatcherPriority priority, Action method);

        void Invoke(DispatcherPriority priority, TimeSpan timeout, Action method);

        void BeginInvoke(Action method);

        void Invoke(Action method);
    }
}
