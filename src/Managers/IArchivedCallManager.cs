/*
 * Keeps archived calls in a dictionary keyed by call id, with add, remove, lookup and reset
 * operations plus a separate Save call.
 */
using System.Collections.Generic;

namespace RenveDex.Managers
{
    public interface IArchivedCallManager
    {
        Dictionary<long, ArchivedCall> ArchivedCalls { get; }
        void Add(long callId, ArchivedCall am);
        void Remove(long callId);
        void Save();

        ArchivedCall Get(long callId);
        void Reset();
    }
}
