namespace RenveDex.OnboardingTasks
{
    /// <summary>
    /// A tip shown to a new user (by OnboardingTasksManager) until it is done or has been shown often enough.
    /// </summary>
    public interface IOnboardingTask
    {
        bool IsAvailable { get; }
        bool IsBeingShown { get; }
        bool IsComplete { get; }
        bool IsTimedOut { get; }

        void Show();
        /// <summary>
        /// Clears completion and show count so the task can appear again.
        /// </summary>
        void Reset();
    }
}
