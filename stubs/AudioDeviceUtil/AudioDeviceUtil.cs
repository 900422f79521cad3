// Stand-in for AudioDeviceUtil, a Windows audio device library that no registry here serves.
// A device library can't be rebuilt here: this plain stand-in keeps the notification switch
// and the event that SettingsViewModel subscribes to, and never reports a device change.
using System;

namespace AudioDeviceUtil
{
    public class AudioDeviceNotificationEventArgs : EventArgs
    {
    }

    public class AudioDeviceManager
    {
        public bool RegisterForNotification { get; set; }

#pragma warning disable 67
        public event EventHandler<AudioDeviceNotificationEventArgs> AudioDeviceEvent;
#pragma warning restore 67
    }
}
