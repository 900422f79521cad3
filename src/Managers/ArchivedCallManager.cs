/*
 * Keeps acknowledged calls, each a call id with a running-late count, in a process-wide dictionary
 * loaded from and saved to the AcknowledgedMeetings setting. The setting holds entries separated
 * by semicolons, each entry being the id and count separated by a comma; ArchivedCall parses and
 * prints one entry and the manager splits and joins the list. Changes stay in memory until Save
 * writes them back.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenveDex.Managers
{
    public class ArchivedCall
    {
        public ArchivedCall()
        {
        }

        /// <summary>
        /// Example: "42,3" gives CallId 42 and RunningLateCount 3; "42" leaves the count 0; an
        /// empty first field leaves both 0. Non-numeric fields make Parse throw.
        /// </summary>
        public ArchivedCall(string strCall)
        {
            string[] call = strCall.Split(new []{','});
            if(string.IsNullOrEmpty(call[0]) == false)
            {
                CallId = long.Parse(call[0]);
                if(call.Count() > 1)
                {
                    RunningLateCount = int.Parse(call[1]);
                }
            }
        }

        public int RunningLateCount { get; set; }
        public long CallId { get; set; }

        public override string ToString()
        {
            return CallId.ToString() + "," + RunningLateCount.ToString();
        }
    }

    public class ArchivedCallManager : IArchivedCallManager
    {
        private static IArchivedCallManager _instance;
        private static readonly object _lock = new object();
        public static IArchivedCallManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ArchivedCallManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public static void SetMock(IArchivedCallManager manager)
        {
            _instance = manager;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        private Dictionary<long, ArchivedCall> archivedCalls = new Dictionary<long, ArchivedCall>();

        /// <summary>
        /// Runs on the first Instance access, or the first one after ResetMock; an entry repeating
        /// a call id makes Dictionary.Add throw.
        /// </summary>
        private ArchivedCallManager()
        {
            if(string.IsNullOrEmpty(ConfigManager.AppSettings.AcknowledgedMeetings) == false)
            {
                string[] acknowledgedCalls = ConfigManager.AppSettings.AcknowledgedMeetings.Split(new[] { ";" }, 
                                                                                  System.StringSplitOptions.RemoveEmptyEntries);
                if (acknowledgedCalls.Count() > 0)
                {
                    foreach (var strCall in acknowledgedCalls)
                    {
                        ArchivedCall call = new ArchivedCall(strCall);
                        archivedCalls.Add(call.CallId, call);
                    }
                }
            }
        }

        public Dictionary<long, ArchivedCall> ArchivedCalls
        {
            get { return archivedCalls; }
        }

        public void Add(long callId, ArchivedCall am)
        {
            // Throws if the call id is already stored.
            archivedCalls.Add(callId, am);
        }

        public ArchivedCall Get(long callId)
        {
            if(archivedCalls.ContainsKey(callId) == false)
            {
                return null;
            }
            return archivedCalls.First(m => m.Key == callId).Value;
        }

        public void Remove(long callId)
        {
            archivedCalls.Remove(callId);
        }

        public void Save()
        {
            string strACs = string.Empty;
            foreach (ArchivedCall call in this.archivedCalls.Values)
            {
                // Every entry gets a trailing semicolon, so ids 42 and 7 could give "42,3;7,0;";
                // RemoveEmptyEntries in the constructor drops the empty tail when loading.
                strACs = strACs + call.ToString() + ";";
            }

            ConfigManager.AppSettings.AcknowledgedMeetings = strACs;
            ConfigManager.Save();
        }

        /// <summary>
        /// Clear saved archived calls
        /// </summary>
        public void Reset()
        {
            // Only the persisted setting is cleared; the in-memory dictionary keeps its entries,
            // so a later Save writes them back.
            ConfigManager.AppSettings.AcknowledgedMeetings = string.Empty;
            ConfigManager.Save();
        }
    }
}
