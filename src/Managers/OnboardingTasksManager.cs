/*
 * Holds the registered onboarding tasks and shows the eligible ones whenever an
 * OnboardingTaskEvent arrives. Outside of developer events, showing is limited to once per 24
 * hours through the LastOnboardTaskCheck setting and is skipped while coach marks are on. Init
 * must run before any event is handled.
 */
using System;
using System.Collections.Generic;
using RenveDex.OnboardingTasks;
using RenveDex.Events;
using Microsoft.Win32;
using RenveDex.Helpers;

namespace RenveDex.Managers
{
    public class OnboardingTasksManager : IOnboardingTasksManager
    {
        private static IOnboardingTasksManager _instance;
        private static readonly object _lock = new object();
        public static IOnboardingTasksManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new OnboardingTasksManager();
                        }
                    }
                }

                return _instance;
            }
        }

        public static void SetMock(IOnboardingTasksManager manager)
        {
            _instance = manager;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        private List<IOnboardingTask> taskList = new List<IOnboardingTask>();

        private OnboardingTasksManager() { }

        public void Add(IOnboardingTask task)
        {
            taskList.Add(task);
        }

        public void Init()
        {
            EventManager.Instance.Register<OnboardingTaskEvent>(this, taskEvent =>
                {
                    LogManager.Instance.LogInfo("Received Onboarding task event");
                    // Example: last check yesterday at 09:00 and an event today at 10:00 gives 25
                    // hours, so tasks are checked if coach marks are off. At 08:00 it gives 23
                    // hours and nothing happens. Developer events bypass both conditions.
                    if (taskEvent.IsDevEvent || ((DateTime.Now - ConfigManager.AppSettings.LastOnboardTaskCheck).TotalHours > 24 && !ConfigManager.AppSettings.ShowCoachMarks))
                    {
                        // Only regular events move the timestamp, so developer events never delay
                        // the next regular check.
                        if (!taskEvent.IsDevEvent)
                        {
                            ConfigManager.AppSettings.LastOnboardTaskCheck = DateTime.Now;
                            ConfigManager.Save();
                        }
                        foreach (IOnboardingTask task in taskList)
                        {
                            // A task is shown only if it is available and not already showing,
                            // finished or timed out.
                            if (!task.IsBeingShown && !task.IsComplete && !task.IsTimedOut && task.IsAvailable)
                            {
                                LogManager.Instance.LogInfo("Showing task: " + task.ToString());
                                task.Show();
                            }
                        }
                    }
                });
        }

        public void Reset()
        {
            // MinValue makes the next event's elapsed time far exceed 24 hours, so that event
            // passes the 24-hour limit.
            ConfigManager.AppSettings.LastOnboardTaskCheck = DateTime.MinValue;
            foreach (IOnboardingTask task in taskList)
            {
                task.Reset();
            }
            ConfigManager.Save();
        }
    }
}
