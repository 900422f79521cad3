/*
 * Subclasses implement Show and call ShowNotification. Each call raises a per-task ShowCount in
 * the current user's registry, and the learn-more command sets Complete to 1 before running its
 * callback. IsAvailable needs a signed-in user with no anonymous session. IsComplete and
 * IsTimedOut read the stored values back.
 */
using System;
using System.Windows.Threading;
using Microsoft.Win32;
using RenveDex.Controls;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.ViewModels;

namespace RenveDex.OnboardingTasks
{
    /// <summary>
    /// Shows the task as a tray notification whose "learn more" completes it. Whether it is complete and how
    /// often it was shown is kept in the registry until Reset.
    /// </summary>
    public abstract class BaseOnboardingTask : IOnboardingTask
    {
        /// <summary>
        /// The concrete type's Name is appended, so each subclass keeps its own values, and
        /// renaming a subclass starts it again from zero.
        /// </summary>
        private const string TasksKey = @"Software\Evmevo\OnboardingTasks\";
        /// <summary>
        /// IsTimedOut becomes true once ShowCount reaches 3, that is, after the third
        /// ShowNotification.
        /// </summary>
        private const int MAX_SHOW_COUNT = 3;

        public virtual bool IsAvailable
        {
            get { return UserManager.Instance.GetUser() != null && UserManager.Instance.GetAnonymousSession() == null; }
        }

        public bool IsBeingShown { get; private set; }

        public bool IsComplete
        {
            get { return ReadValue("Complete") != 0; }
        }

        public bool IsTimedOut
        {
            get { return ReadValue("ShowCount") >= MAX_SHOW_COUNT; }
        }

        public abstract void Show();

        public void Reset()
        {
            // Passing false suppresses the error when the key is missing. Afterwards, both values
            // read back as 0.
            Registry.CurrentUser.DeleteSubKeyTree(TasksKey + GetType().Name, false);
        }

        protected void ShowNotification(string title, string message, Action learnMore)
        {
            // Counted before display, so a notification that never appears still counts toward the
            // limit.
            WriteValue("ShowCount", ReadValue("ShowCount") + 1);

            var vm = new BaseTaskNotificationViewModel(title, message);
            vm.LearnMoreCommand = new DelegateCommand(() =>
            {
                vm.CloseNotification();
                WriteValue("Complete", 1);
                learnMore();
            });

            BaseTaskNotification control = null;
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                control = new BaseTaskNotification();
                control.DataContext = vm;
            });

            WindowManager.Instance.LaunchNotification(control, null);
            // IsBeingShown stays false without an associated popup and is cleared when that popup
            // closes.
            IsBeingShown = vm.AssociatedPopup != null;
            if (IsBeingShown)
            {
                vm.AssociatedPopup.Closed += (sender, args) => IsBeingShown = false;
            }
        }

        private int ReadValue(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(TasksKey + GetType().Name, false))
            {
                // A missing key or value reads as 0. The cast expects the DWord that WriteValue
                // stores.
                return key == null ? 0 : (int)key.GetValue(name, 0);
            }
        }

        private void WriteValue(string name, int value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(TasksKey + GetType().Name))
            {
                key.SetValue(name, value, RegistryValueKind.DWord);
            }
        }
    }
}
