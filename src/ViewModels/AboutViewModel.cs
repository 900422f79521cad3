/*
 * Supplies the About window with the assembly version, a device identifier fetched from the server
 * and a flag for the device login restriction feature. The constructor sets Version directly, then
 * issues a callback-based profile-settings request whose success handler fills DeviceID, which
 * raises change notification through the setter. A " [Stage]" suffix is added when the running
 * assembly sits in a folder named "Bibastage". Commands open the license page and close the
 * window.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    class AboutViewModel : BaseViewModel
    {
        private object deviceIDLock = new object();

        public AboutViewModel()
            : base()
        {
            Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The request is only sent when a user with an Id is present; otherwise DeviceID keeps
            // its empty initial value.
            GetDeviceIDFromServer();
            var user = UserManager.Instance.GetUser();
            // With no user the feature is treated as off.
            IsDeviceLoginRestictionFeatureOn = user == null ? false : user.HasFeature("device_login_restriction_feature");

            // Only the immediate parent folder name counts, e.g. an assembly at
            // ...\Bibastage\App.exe gives "Bibastage".
            if (Directory.GetParent(Assembly.GetExecutingAssembly().Location).Name == "Bibastage")
            {
                Version += " [Stage]";
            }

            ClickCommand = new DelegateCommand(LaunchLicenses);
        }

        private void GetDeviceIDFromServer()
        {
            var user = UserManager.Instance.GetUser();

            if (user != null && user.Id.HasValue)
            {
                EvmevoRepository<ProfileSettings>.Instance.Get(new ProfileSettings
                {
                    Profile = user,
                    ClientStaticID = SystemHelper.Instance.GetDeviceToken()
                }, null, profileSettings =>
                {
                    // DeviceID is set inside the callback, so the view learns of it only through
                    // the property-changed event raised by the setter.
                    DeviceID = profileSettings.ClientWhitelistToken;
                }, err =>
                {
                    LogManager.Instance.LogError("Error getting profile_settings..." + err.Message);
                    err.ShowGeneralError(false);
                });
            }
        }

        public void LaunchLicenses()
        {
            ProcessStartHelper.StartProcess("License.html", "Error load browser...");
        }

        public ICommand ClickCommand { get; set; }
        public string Version { get; private set; }

        private string deviceID = "";
        public string DeviceID
        {
            get { return deviceID; }
            set
            {
                // Passing deviceIDLock makes every set of DeviceID, including the one from the
                // server callback, go through the same lock object.
                SetValueAndRaiseEvent(ref this.deviceID, value, () => DeviceID, deviceIDLock);
            }
        }

        public bool IsDeviceLoginRestictionFeatureOn { get; private set; }

        public ICommand CloseWindowCommand
        {
            get
            {
                // A new command object is built on each read of this property.
                return new DelegateCommand(() => { WindowManager.Instance.CloseWindow(typeof(AboutViewModel)); });
            }
        }
    }
}
