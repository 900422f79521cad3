/*
 * Logs at three levels, asserts a condition, flushes, and exposes a System.Diagnostics
 * TraceListenerCollection.
 */
using System.Diagnostics;

namespace RenveDex.Managers
{
    public interface ILogManager
    {
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
        void Assert(bool message);
        void Flush();
        TraceListenerCollection GetListeners();
    }
}
