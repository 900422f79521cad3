/*
 * Event reporting finished reachability checks. It holds a silent flag given at construction, an
 * interruption flag, and a collection of ReachabilityManager results.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace RenveDex.Events
{
    public class ReachabilityCompletedEvent : EvmevoBaseEvent
    {
        private bool _isSilent = false;
        private bool _interupted = false;
        private ObservableCollection<Managers.Reachability.ReachabilityManager.Result> _results;

        /// <summary>
        /// Interupted always starts false, and the results collection stays null until assigned.
        /// </summary>
        public ReachabilityCompletedEvent(bool s)
        {
            _isSilent = s;
            _interupted = false;
        }

        #region Public Properties

        public bool IsSilent { get { return _isSilent; } set { _isSilent = value; } }

        public bool Interupted { get { return _interupted; } set { _interupted = value; } }

        /// <summary>
        /// The setter swaps the whole collection reference rather than changing its items.
        /// </summary>
        public ObservableCollection<Managers.Reachability.ReachabilityManager.Result> results
        {
            get { return _results; }
            set { _results = value; }
        }
        #endregion Public Properties
    }
}
