/*
 * Describes this machine as a device under a profile's windows_devices route and reports its
 * presence state to the server. SetAvailable, SetIdle and SetLocked each post a small nested
 * action model. Its route is bound through WindowsDevice.Profile.Id and WindowsDevice.Id, so
 * Profile and Id must be set first. Failures are retried right away by calling the same method
 * again with a smaller retry count, with no delay between attempts.
 */
using RestSharp;
using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using RenveDex.Managers;
using System;

namespace RenveDex.Models
{
    [ResourceInfo("/profiles/{profile_id}/windows_devices",
        RemoteType = "windows_device",
        URLParameterBindings = new[] { "profile_id", "Profile.Id" })]
    public class WindowsDevice : EvmevoModel
    {
        // Starts empty and is replaced in the constructor with the token SystemHelper reports for
        // this machine.
        private string deviceToken = string.Empty;

        public WindowsDevice()
        {
            ISystemHelper helper = SystemHelper.Instance;
            deviceToken = helper.GetDeviceToken();
        }

        [DeserializeFrom("enabled")]
        [SerializeTo("enabled")]
        public bool Enabled { get; set; }

        [SerializeTo("device_token")]
        [DeserializeFrom("device_token")]
        public string DeviceToken 
        {
            get
            {
                return deviceToken;
            }
            
            set
            {
                deviceToken = value;
            }
        }
    
        [DeserializeFrom("connections")]
        public int Connections { get; set; }
    
        // Reads the same enabled key as Enabled, so both receive the same value after
        // deserialization; only Enabled is written back.
        [DeserializeFrom("enabled")]
        public bool IsEnabled { get; set; }
    
        [DeserializeFrom("juggernaut_host")]
        public string JuggernautHost { get; set; }
    
        [DeserializeFrom("juggernaut_port")]
        public int JuggernautPort { get; set; }
    
        [DeserializeFrom("juggernaut_uri")]
        public string JuggernautUri { get; set; }
    
        [DeserializeFrom("juggernaut_session_uuid")]
        public string JuggernautSessionUuid { get; set; }
    
        [DeserializeFrom("juggernaut_secure")]
        public bool IsJuggernautSecure { get; set; }
    
        [DeserializeFrom("last_activity_at")]
        public DateTime LastActivityAt { get; set; }
    
        [DeserializeFrom("last_registered_at")]
        public DateTime LastRegisteredAt { get; set; }
    
        [DeserializeFrom("online_or_offline_at")]
        public DateTime OnlineOrOfflineAt { get; set; }
    
        // Has no serialization attributes; the route binding on the class reads Profile.Id from
        // it.
        public Profile Profile { get; set; }

        // Getter only and computed on each read from SystemHelper, so the serialized capabilities
        // come from the current client rather than a stored value.
        [SerializeTo("capabilities")]
        public int CapValue 
        {
            get
            {
                return SystemHelper.Instance.GetClientCapabilities();
            }
        }

        // Shared base holding the device whose profile and Id fill the action routes.
        internal class WindowsDeviceAction : EvmevoModel
        {
            public WindowsDevice WindowsDevice { get; set; }
        }

        [ResourceInfo("/profiles/{profile_id}/windows_devices/{windows_device_id}/available",
            URLParameterBindings = new[] { "profile_id", "WindowsDevice.Profile.Id", "windows_device_id", "WindowsDevice.Id" })]
        internal class WindowsDeviceActionAvailable : WindowsDeviceAction
        {
        }

        [ResourceInfo("/profiles/{profile_id}/windows_devices/{windows_device_id}/idle",
            URLParameterBindings = new[] { "profile_id", "WindowsDevice.Profile.Id", "windows_device_id", "WindowsDevice.Id" })]
        internal class WindowsDeviceActionIdle : WindowsDeviceAction
        {
            // Sent as seconds in the body of the idle action.
            [SerializeTo("seconds")]
            public int Seconds { get; set; }
        }

        [ResourceInfo("/profiles/{profile_id}/windows_devices/{windows_device_id}/locked",
            URLParameterBindings = new[] { "profile_id", "WindowsDevice.Profile.Id", "windows_device_id", "WindowsDevice.Id" })]
        internal class WindowsDeviceActionLocked : WindowsDeviceAction
        {
        }

        // Posts the available action through EvmevoRepository, so a mock installed there is used.
        // On success the parsed reply is logged and success runs. On failure retryCount drops by
        // one and the call repeats. With the default 3 that means attempts at 3, 2 and 1, and the
        // third failure logs, runs error and calls ShowGeneralError(false). Passing 1 or less
        // gives a single attempt.
        public virtual void SetAvailable (Action success = null, Action error = null, int retryCount = 3)
        {
            EvmevoRepository<WindowsDeviceActionAvailable>.Instance.Create(new WindowsDeviceActionAvailable()
            {
                WindowsDevice = this,
            }, ok =>
            {
                LogManager.Instance.LogInfo("Set device available: " + ok);
                if (success != null)
                {
                    success();
                }
            }, err =>
            {
                // retryCount is the lambda's captured parameter, so the decrement is local to this
                // attempt, and the new value is passed on explicitly.
                retryCount--;
                if (retryCount <= 0)
                {
                    LogManager.Instance.LogError("Error setting device available: " + err);
                    if (error != null)
                    {
                        error();
                    }
                    // With isUserAction false, codes outside the special cases are logged instead
                    // of showing the busy dialog.
                    err.ShowGeneralError(false);
                }
                else
                {
                    this.SetAvailable(success, error, retryCount);
                }
            });
        }

        // Same retry pattern as SetAvailable; seconds is resent unchanged on every attempt and
        // appears in both log lines.
        public virtual void SetIdle(int seconds, Action success = null, Action error = null, int retryCount = 3)
        {
            EvmevoRepository<WindowsDeviceActionIdle>.Instance.Create(new WindowsDeviceActionIdle()
            {
                WindowsDevice = this,
                Seconds = seconds,
            }, ok =>
            {
                LogManager.Instance.LogInfo("Set device idle (" + seconds + "s): " + ok);
                if (success != null)
                {
                    success();
                }
            }, err =>
            {
                retryCount--;
                if (retryCount <= 0)
                {
                    LogManager.Instance.LogError("Error setting device idle (" + seconds + "s): " + err);
                    if (error != null)
                    {
                        error();
                    }
                    err.ShowGeneralError(false);
                }
                else
                {
                    this.SetIdle(seconds, success, error, retryCount);
                }
            });
        }

        // Same retry pattern as SetAvailable, posting the locked action.
        public virtual void SetLocked(Action success = null, Action error = null, int retryCount = 3)
        {
            EvmevoRepository<WindowsDeviceActionLocked>.Instance.Create(new WindowsDeviceActionLocked()
            {
                WindowsDevice = this,
            }, ok =>
            {
                LogManager.Instance.LogInfo("Set device locked: " + ok);
                if (success != null)
                {
                    success();
                }
            }, err =>
            {
                retryCount--;
                if (retryCount <= 0)
                {
                    LogManager.Instance.LogError("Error setting device locked: " + err);
                    if (error != null)
                    {
                        error();
                    }
                    err.ShowGeneralError(false);
                }
                else
                {
                    this.SetLocked(success, error, retryCount);
                }
            });
        }
    }
}
