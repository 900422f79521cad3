/*
 * Backs a settings dialog whose two commands both close it through WindowManager, keyed by this
 * view model's type. No setting is read or saved here.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class AudioAndVideoSettingsViewModel : BaseViewModel
    {
        public static Profile CurrentUser = null;
        public ICommand CloseWindowCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    WindowManager.Instance.CloseWindow(typeof(AudioAndVideoSettingsViewModel));
                });
            }
        }

        /// <summary>
        /// OK does exactly what CloseWindowCommand does: it closes the dialog and applies nothing.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    WindowManager.Instance.CloseWindow(typeof(AudioAndVideoSettingsViewModel));
                });
            }
        }
    }
}
