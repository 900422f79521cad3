/*
 * Handles a request to join a meeting by PIN. A signed-in user without an anonymous session joins
 * directly. Otherwise a configured default display name leads to an anonymous login. Without that
 * name, the login window's view model is switched to its join-by-PIN mode, prefilled with the PIN.
 */
using System;
using System.Media;
using System.Windows;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.ViewModels;

namespace RenveDex.Helpers
{
    public class IPCHelper : IIPCHelper
    {
        
        public void JoinMeetingByPIN(String meeting_pin)
        {

            // A null or empty PIN is ignored and gives the user no feedback.
            if (String.IsNullOrEmpty(meeting_pin))
            {
                return;
            }

            //Is anything user already logged in
            if (UserManager.Instance.GetUser() != null && UserManager.Instance.GetAnonymousSession() == null)
            {
                MeetingPinHelper.JoinMeetingUsingPin(meeting_pin, null);

                return;
            }

            //Else open up the dialog
            var displayName = ConfigManager.AppSettings.DefaultJoinByPinName;

            if (!String.IsNullOrEmpty(displayName))
            {
                joinByPin(meeting_pin, displayName);
            }
            else
            {
                // If no login window view model is available, the request is dropped.
                var vm = WindowManager.Instance.GetLoginWindowViewModel();
                if (vm != null)
                {
                    vm.Title = Resources.IPCHelper_JoinMeetingByPIN_Join_Meeting;
                    vm.IsJoinByPINVisible = true;
                    vm.PIN = meeting_pin;
                    vm.NeedDisplayPIN = false;
                    vm.NeedQuitAppAfterLeaveCall = false;
                }
            }
        }

        private void joinByPin(String meeting_pin, String displayName)
        {
            // On login failure the error handler receives a retry action that calls this method
            // again with the same PIN and name, so each retry starts a fresh anonymous login.
            UserManager.Instance.AnonymousLogin(meeting_pin, displayName, null, delegate (IEvmevoRepositoryError err)
            {
                LoginHelper.HandleAnonymousLoginError(err, meeting_pin, () => joinByPin(meeting_pin, displayName));

            }, false);
        }
    }
}
