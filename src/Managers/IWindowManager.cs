/*
 * Keeps view types registered against view model types and opens, hides, minimizes and closes
 * windows by view model type. ShowWindow and ShowModalWindow return a BaseViewModel. They take
 * placement by top, horizontal position and right offset, plus flags for capture visibility, share
 * eligibility and whether an owner window is needed. Notification windows, popups, banners and the
 * taskbar icon have their own calls. RegisteredWindows and ActiveWindows expose the type and
 * window maps.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RenveDex.Events;
using RenveDex.ViewModels;
using RenveDex.Models;
using System.Drawing;
using RenveDex.Controls;

namespace RenveDex.Managers
{
    public interface IWindowManager
    {
        // VM methods
        void Register(Type viewType, Type vmType);
        void CreateWindow(Type vmType, BaseViewModel viewModel = null);
        /// <summary>
        /// isModal is absent here but is ShowModalWindow's second parameter, so positional calls to
        /// the two methods differ from the second argument on.
        /// </summary>
        BaseViewModel ShowWindow(Type vmType, BaseViewModel viewModel = null,
            Type ownerType = null, double top = 0, HorizontalPosition pos = HorizontalPosition.Default, double right = 0,
            bool flagShowWindowInCaptures = true, bool flagIsValidShareWindow = true, bool needOwnerWindow = true);
        BaseViewModel ShowModalWindow(Type vmType, bool isModal = true, BaseViewModel viewModel = null,
            Type ownerType = null, double top = 0, HorizontalPosition pos = HorizontalPosition.Default, double right = 0,
            bool flagShowWindowInCaptures = true, bool flagIsValidShareWindow = true, bool needOwnerWindow = true);
        void HideWindow(Type vmType);
        void MinimizeWindow(Type vmType);
        void CloseWindow(Type vmType);
        void CloseAllWindows();

        /// <summary>
        /// timeout defaults to -1 and modal to false; action receives a Window and err a string.
        /// </summary>
        void ShowNotificationWindow(Type windowType, Action<Window> action, Action<string> err, 
            int timeout = -1, bool modal = false, Type vmType = null);
        void CloseNotificationWindow(Window window, Action<bool> success = null);
        Window FindNotificationWindow(Predicate<Window> pred);
        void CloseNotification(Popup popup);
        
        void LaunchNewMutedBanner(string title, string message, bool showUnMute = true);
        void LaunchNotification(UserControl control, int? timeout, bool needFlashWindow = true);
        void LaunchMeetingChatMessageNotification(ChatRoomMessage message);
        void CloseMutedBanner();

        void LaunchNewRosterNotification(Meeting meeting, string message);

        bool GetIsWindowActiveForViewModel(Type viewModelType);
        void ExecuteIfWindowIsActiveForViewModel(Type viewModelType, Action onSuccess);
        
        void CreatePopup(IncomingCallEvent ice);

        /// <summary>
        /// needOwnerWindow matches the parameter of the same name on ShowWindow and
        /// ShowModalWindow, all defaulting to true.
        /// </summary>
        Window GetProperOwnerWindow(Type ownerType, bool needOwnerWindow = true);

        IDictionary<Type, Type> RegisteredWindows { get; }
        IDictionary<Type, Window> ActiveWindows { get; }

        AppWindowViewModel GetAppWindowViewModel();
        RosterViewModel GetRosterViewModel();
        JoinByPinViewModel GetJoinByPinViewModel();
        LoginWindowViewModel GetLoginWindowViewModel();

        bool IsAppShuttingDown{ get; }

        void CreateTaskBarIcon(bool isAnonymous = true);
        void CloseTaskbarIcon();

        /// <summary>
        /// Takes the same arguments, in the same order, as IDialogHelper.PopulateDialog, minus the
        /// dialog itself.
        /// </summary>
        void ShowNotificationDialog(BaseViewModel ownerVm, string title, string header, string maintext, string[] buttons, System.Drawing.Icon icon, Action<int> callback, Action<EvmevoCustomDialog> dialogCallback = null, int? defaultButtonIndex = null, double buttonWidth = double.NaN, bool topmost = false);

    }
}
