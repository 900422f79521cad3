/*
 * Registers onboarding tasks with Add, with separate Init and Reset calls.
 */
using RenveDex.OnboardingTasks;

namespace RenveDex.Managers
{
    public interface IOnboardingTasksManager
    {
        void Init();
        void Add(IOnboardingTask task);
        void Reset();
    }
}
