/*
 * Writes information, warning and error lines to the TraceSource "EvmevoSource" through a
 * lock-guarded lazy singleton that can be replaced. Each line is prefixed with the managed thread
 * id and a UTC timestamp, and GetListeners exposes the listener collection that receives them.
 */
using System.Diagnostics;
using System.Threading;

namespace RenveDex.Managers {
    public class LogManager : ILogManager {

        private static readonly TraceSource ts = new TraceSource("EvmevoSource");

        /// <summary>
        /// Slot 0 is the thread id, slot 1 the UTC time down to millionths of a second, slot 2 the
        /// message; thread 7 logging "started" gives a line beginning "[7] " and ending ":
        /// started".
        /// </summary>
        private static readonly string LOG_FORMAT = "[{0}] {1:MM/dd/yyyy H:mm:ss.ffffff}: {2}";

        private static ILogManager instance = null;
        public static ILogManager Instance {
            get {
                if(instance == null) {
                    lock(lockObject) {
                        if(instance == null) {
                            instance = new LogManager();
                        }
                    }
                }
                return instance;
            }
        }
        private LogManager() { }
        private static object lockObject = new object();

        public static void SetMock(ILogManager mock) {
            instance = mock;
        }

        public static void ResetMock() {
            instance = null;
        }

        public void LogInfo(string message) {
            ts.TraceEvent(TraceEventType.Information, 0, ConstructMessage(message));
        }
        public void LogWarning(string message) {
            ts.TraceEvent(TraceEventType.Warning, 1, ConstructMessage(message));
        }
        public void LogError(string message) {
            ts.TraceEvent(TraceEventType.Error, 2, ConstructMessage(message));
        }
        public void Assert(bool condition) {
            Debug.Assert(condition);
        }

        public void Flush() {
            ts.Flush();
        }

        public TraceListenerCollection GetListeners() {
            return ts.Listeners;
        }

        private string ConstructMessage(string message) {
            // Trailing whitespace is trimmed, so "done\r\n" is logged as "done"; the message must
            // not be null.
            return string.Format(LOG_FORMAT, Thread.CurrentThread.ManagedThreadId, System.DateTime.UtcNow, message.TrimEnd());
        }
    }
}
