/*
 * Backs a window that, when closed through CloseWindowCommand, asks the current user's profile to
 * run EnableMeetAtEvmevo and then closes. The window is closed in both the success and the error
 * callback. On error, a dialog with a single OK button and an error icon is shown after the window
 * closes.
 */
using System.Windows.Input;

using RenveDex.Helpers;
using System.Drawing;
using RenveDex.Models;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using System.Net.NetworkInformation;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
    public class EnableMeetAtEvmevoComViewModel : BaseViewModel
    {
        #region Public Methods
        /// <summary>
        /// Holds the flag passed to the constructor; it can't be changed after construction.
        /// </summary>
        public bool FromScheduleDialog { get; private set; }

        /// <summary>
        /// Chains to the other constructor with false.
        /// </summary>
        public EnableMeetAtEvmevoComViewModel():this(false)
        {
        }

        public EnableMeetAtEvmevoComViewModel(bool fromScheduleDialog)
        {
            FromScheduleDialog = fromScheduleDialog;
        }
        #endregion

        #region Protected Methods
        #endregion
        
        #region Commands / Actions

        public ICommand CloseWindowCommand
        {
            get
            {
                // Every read of the property builds a new DelegateCommand. When GetUser returns
                // null, no request is made and the window stays open.
                return new DelegateCommand(() =>
                {
                    Profile me = UserManager.Instance.GetUser();
                    if (me != null)
                    {
                        me.EnableMeetAtEvmevo(
                            (ea) =>
                            {
                                WindowManager.Instance.CloseWindow(typeof (EnableMeetAtEvmevoComViewModel));
                            },
                            (err) =>
                            {
                                // The window closes before the failure dialog appears, so a failed
                                // request leaves no window behind.
                                WindowManager.Instance.CloseWindow(typeof (EnableMeetAtEvmevoComViewModel));
                                DialogHelper.Instance.ShowDialogEx(null, Resources.EnableMeetAtEvmevoComViewModel_CloseWindowCommand_Couldn_t_enable_meet_evmevo,  Resources.EnableMeetAtEvmevoComViewModel_CloseWindowCommand_Couldn_t_enable_meet_evmevo__Please_try_again_later_, null, new string[] { Resources.EnableMeetAtEvmevoComViewModel_CloseWindowCommand_OK}, SystemIcons.Error);
                            }
                            );
                    }
                });
            }
        }
        
        #endregion
    }
}
