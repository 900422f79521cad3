using System;
using System.Threading;
using System.Windows.Threading;

namespace RenveDex.Helpers
{
    /// <summary>
    /// A background thread that runs its own dispatcher, so that work can be queued to it with Dispatcher.BeginInvoke.
    /// </summary>
    public class EvmevoDispatcherThread : IDisposable
    {
        private readonly ManualResetEvent started = new ManualResetEvent(false);
        private Dispatcher dispatcher;

        public EvmevoDispatcherThread(string name, ThreadPriority priority)
        {
            // The dispatcher must be fetched on the new thread itself, because
            // Dispatcher.CurrentDispatcher binds to the calling thread.
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                started.Set();
                // Dispatcher.Run() as .NET writes it; Mono's Run shares one frame among all threads, so that only one runs.
                Dispatcher.PushFrame(new DispatcherFrame());
            });
            thread.Name = name;
            thread.Priority = priority;
            // A background thread, so the endless frame never keeps the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        public Dispatcher Dispatcher
        {
            get
            {
                // Blocks until the thread has stored its dispatcher; without this, a caller right
                // after construction could read null.
                started.WaitOne();
                return dispatcher;
            }
        }

        public void Dispose()
        {
            // Shutdown is only queued, so Dispose returns before the frame has ended.
            Dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
        }
    }
}
