namespace RenveDex.ApplicationServices
{
    /// <summary>
    /// PingInterval is passed unchanged to RegisterApplicationRecoveryCallback together with
    /// RecoveryData.
    /// </summary>
    public class RecoverySettings
    {
        /// <param name="data">the recovery callback</param>
        /// <param name="pingInterval">milliseconds within which the callback must report progress</param>
        public RecoverySettings(RecoveryData data, uint pingInterval)
        {
            RecoveryData = data;
            PingInterval = pingInterval;
        }

        public RecoveryData RecoveryData { get; private set; }

        public uint PingInterval { get; private set; }
    }
}
