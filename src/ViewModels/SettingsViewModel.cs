/*
 * Backs a settings window by loading the user's email addresses, profile settings and dial-in
 * numbers through asynchronous repository calls and by listing the audio and video devices, all
 * exposed as bindable properties and commands. Local app options go into ConfigManager.AppSettings
 * and are saved on each setter call. The four profile settings (preferred dial-in, startup tips,
 * guest invites, personalized PIN) are sent to the server together on any change, and are rolled
 * back to snapshots taken at load time if that update fails. The audio lists are rebuilt whenever
 * the device listener fires, each headed by a "Same as system" placeholder with id "1". Device
 * choices are applied only when DoneCommand runs SaveDevices before closing the window, and
 * Dispose detaches the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using System.Collections.ObjectModel;
using RenveDex.Video;
using RenveDex.Audio;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System.Windows.Input;
using RenveDex.Helpers;
using System.Windows;
using RenveDex.Events;
using RenveDex.Properties;
using System.Reflection;
using AudioDeviceUtil;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {

        #region private
        /// <summary>
        /// Snapshots of the server-side profile values, taken in LoadSettings;
        /// UpdateProfileSettings restores the live fields from them when a save fails, and only
        /// originalDialin is advanced after a successful save.
        /// </summary>
        private DialIn originalDialin = null;
        private bool originalUsePersonalizedPIN;
        private bool originalIsAutomaticallyInviteGuests;
        private bool originalShowTips;

        private AudioDeviceManager audioManager;

        /// <summary>
        /// Placeholder entries put first in each audio list; the id "1" is read throughout the
        /// class as "follow the system default", both when restoring a selection from config and
        /// when SaveDevices resolves real ids for the audio client.
        /// </summary>
        private RenveDex.Audio.AudioDevice inputSameAsSystem = new RenveDex.Audio.AudioDevice(
            RenveDex.Helpers.Constants.SAMEASSYSTEM,
            "1", 
            RenveDex.Audio.AudioDevice.deviceType.AUDIO_INPUT);
        private RenveDex.Audio.AudioDevice outputSameAsSystem = new RenveDex.Audio.AudioDevice(
            RenveDex.Helpers.Constants.SAMEASSYSTEM, 
            "1", 
            RenveDex.Audio.AudioDevice.deviceType.AUDIO_OUTPUT);

        /// <summary>
        /// Becomes the only entry and the selection when the video client reports no capture
        /// devices; its id is empty.
        /// </summary>
        private RenveDex.Video.VideoCaptureDevice noWebcamDetected = new RenveDex.Video.VideoCaptureDevice(
            RenveDex.Helpers.Constants.NOWEBCAMDETECTED, 
            string.Empty, 
            RenveDex.Video.video_client_capture_device_flag_t.VIDEO_CLIENT_CAPTURE_DEVICE_FRONT_FACING);

        private ObservableCollection<RenveDex.Audio.AudioDevice> inputDevices = new ObservableCollection<RenveDex.Audio.AudioDevice>();
        private ObservableCollection<RenveDex.Audio.AudioDevice> outputDevices = new ObservableCollection<RenveDex.Audio.AudioDevice>();
        private RenveDex.Audio.AudioDevice selectedInputDevice;
        private RenveDex.Audio.AudioDevice selectedOutputDevice;

        /// <summary>
        /// Backing fields for options stored in ConfigManager.AppSettings; the matching setters
        /// save the config on every assignment.
        /// </summary>
        private bool isAlwaysUseMicAndSpeakersChecked;
        private bool needBlinkApplicationIcon;
        private bool isConferenceRoomComputer;
        private bool isSuppressNotifications;
        private bool shouldPopOutVideo;
        /// <summary>
        /// Config property picked in the settings editor; PropertyText shows its value and
        /// SaveConfigValue writes to it.
        /// </summary>
        private PropertyInfo selectedProperty;
        /// <summary>
        /// Drives a warning shown when the chosen dial-in's toll number is not the baseline one;
        /// LoadSettings, SelectSelfItemCommand and the rollback in UpdateProfileSettings each
        /// recompute it.
        /// </summary>
        private bool needShowWarning = false;


        /// <summary>
        /// A plain List, so Clear and Add raise nothing; code that changes it raises
        /// VideoCaptureDevices by hand.
        /// </summary>
        private List<VideoCaptureDevice> videoCaptureDevices = new List<VideoCaptureDevice>();

        
        /// <summary>
        /// Filled by LoadSettings, with each toll-free number split into an entry of its own.
        /// </summary>
        private List<DialIn> dialInNumbers = new List<DialIn>();
        private DialIn preferredDialIn;
        /// <summary>
        /// Starts false; write operations clear it first, and every repository callback, success or
        /// error, sets it back to true.
        /// </summary>
        private bool _isNotBusy;
        private string _title = string.Empty;
        #endregion

        /// <summary>
        /// Three options are set through their setters, which also write them back to AppSettings
        /// and save the config; the other two are set on the fields with no notification.
        /// LoadEmails and LoadSettings only start repository calls that finish in callbacks, while
        /// the audio and video devices are read at once. The device listener is attached after the
        /// first audio load.
        /// </summary>
        public SettingsViewModel()
        {
            IsAlwaysUseMicAndSpeakersChecked = ConfigManager.AppSettings.AlwaysUseMicAndSpeakers;
            NeedBlinkApplicationIcon = ConfigManager.AppSettings.NeedBlinkApplicationIcon;
            isConferenceRoomComputer = ConfigManager.AppSettings.IsConferenceRoomComputer;
            shouldPopOutVideo = ConfigManager.AppSettings.ShouldPopOutVideo;
            IsSuppressNotifications = ConfigManager.AppSettings.IsSuppressNotifications;
            LoadEmails();
            LoadSettings();
            LoadAudioDevices();
            LoadVideoDevices();
            SetupDeviceListener();
        }

        /// <summary>
        /// Asks the device manager for change notifications and routes each one to
        /// LoadAudioDevices. If setup throws, the error is only logged and audioManager may stay
        /// null, which Dispose allows for.
        /// </summary>
        void SetupDeviceListener()
        {
            try
            {

                audioManager = new AudioDeviceManager();
                audioManager.RegisterForNotification = true;
                audioManager.AudioDeviceEvent += audioManager_AudioDeviceEvent;
            }
            catch (Exception ex)
            {
                RenveDex.Managers.LogManager.Instance.LogError("Error Setting up Device Listener. " + ex.Message);
            }
        }

        /// <summary>
        /// Any notification, whatever its kind, rebuilds both audio lists; existing selections are
        /// kept because LoadAudioDevices picks a device only while the selection is null.
        /// </summary>
        void audioManager_AudioDeviceEvent(object sender, AudioDeviceNotificationEventArgs e)
        {
            LoadAudioDevices();
        }


        /// <summary>
        /// Runs only for a signed-in user who has an id. It fetches the profile settings, converts
        /// the string flags ("1" means on), takes the snapshots, and then loads the dial-ins inside
        /// that success callback so that the preferred entry can be matched against the fetched
        /// settings. Fields are assigned directly because the setters would each send a profile
        /// update, and the properties are raised by hand instead.
        /// </summary>
        private void LoadSettings()
        {
            Profile user = UserManager.Instance.GetUser();

            if (user != null && user.Id != null)
            {
                ProfileSettings setting = new ProfileSettings();
                setting.Profile = user;
                EvmevoRepository<ProfileSettings>.Instance.Get(setting, null, new Action<ProfileSettings>(delegate(ProfileSettings profileSettings)
                {
                    LogManager.Instance.LogInfo(String.Format("SettingsViewModel:Successfully loaded profile_settings"));

                    // Copies the two string settings onto the cached profile returned by
                    // UserManager.
                    user.ProfileSettings.InviteUnregisteredAttendeesSetting = profileSettings.InviteUnregisteredAttendeesSetting;
                    user.ProfileSettings.UsePersonalizedPINSetting = profileSettings.UsePersonalizedPINSetting;

                    usePersonalizedPIN = profileSettings.UsePersonalizedPINSetting.Equals("1");
                    originalUsePersonalizedPIN = usePersonalizedPIN;
                    isAutomaticallyInviteGuests = profileSettings.InviteUnregisteredAttendeesSetting.Equals("1");
                    originalIsAutomaticallyInviteGuests = isAutomaticallyInviteGuests;
                    // The server stores this flag inverted: DoNotShowStartupTips true means
                    // showTips false.
                    showTips = !profileSettings.DoNotShowStartupTips;
                    originalShowTips = showTips;
                    RaisePropertyChanged(() => UsePersonalizedPIN);
                    RaisePropertyChanged(() => IsAutomaticallyInviteGuests);
                    RaisePropertyChanged(() => ShowTips);
                  

                    EvmevoRepository<DialIn>.Instance.Load(null, null, delegate(IList<DialIn> dns)
                    {
                        // Each dial-in with a toll-free number becomes two entries: the original
                        // with TollFreeNumber cleared, and a copy taken beforehand with TollNumber
                        // cleared. For example, an entry with toll number T and toll-free number F
                        // yields a toll-only entry (T) followed by a toll-free-only entry (F).
                        var tmpDns = new List<DialIn>();
                        foreach (var dn in dns)
                        {
                            tmpDns.Add(dn);
                            if (!string.IsNullOrEmpty(dn.TollFreeNumber))
                            {
                                var fnDn = dn.Copy<DialIn>();
                                fnDn.TollNumber = string.Empty;
                                dn.TollFreeNumber = string.Empty;
                                tmpDns.Add(fnDn);
                            }
                        }

                        // order by the US dialIn preferred
                        DialInNumbers = tmpDns.OrderBy(i => i.CountryCode != "us").ThenBy(i => i.DisplayCountryName).ToList();
                        // The sort above puts "us" entries first, because false orders before
                        // true, and then orders by display country name within each group. From a
                        // non-empty list, the preferred entry is the one whose country matches
                        // PreferredDialinIso and whose toll-free presence equals
                        // PreferredDialinTollFree. For example, iso "de" with toll-free true picks
                        // the toll-free-only copy for that country.
                        if (DialInNumbers.Count != 0)
                        {
                            // A match is assigned to the field, so it triggers no save; only the
                            // fallback to the first entry goes through the property setter, which
                            // sends all profile settings to the server.
                            preferredDialIn = DialInNumbers.FirstOrDefault(x => x.CountryCode.Equals(profileSettings.PreferredDialinIso) && (string.IsNullOrEmpty(x.TollFreeNumber) != profileSettings.PreferredDialinTollFree));
                            if (preferredDialIn == null)
                            {
                                PreferredDialIn = DialInNumbers[0];
                            }
                            originalDialin = PreferredDialIn;
                            // Here the baseline is the first entry of the sorted list; entries
                            // whose toll number differs from it show the warning.
                            NeedShowWarning = !PreferredDialIn.TollNumber.Equals(DialInNumbers[0].TollNumber);
                            RaisePropertyChanged(() => PreferredDialIn);
                        }

                        IsNotBusy = true;
                    }, delegate(IEvmevoRepositoryError err)
                    {
                        IsNotBusy = true;
                        err.ShowGeneralError();
                        LogManager.Instance.LogError("Error loading dialins......" + err.Message);
                    }, true);
                }), (err) =>
                {
                    LogManager.Instance.LogError("Error loading profile_settings..." + err.Message);
                    IsNotBusy = true;
                    err.ShowGeneralError();
                }, true);
            }
        }

        /// <summary>
        /// Reloads the address list from the repository. It runs at construction and again after
        /// each add, remove or make-primary, and the list is rebuilt inside the queued UI action.
        /// </summary>
        private void LoadEmails()
        {
            EvmevoRepository<Email>.Instance.Load(null, null, (returnedEmails) =>
            {
                LogManager.Instance.LogInfo(String.Format("SettingsViewModel: Successfully loaded {0} emails", returnedEmails.Count));
                //Invokes this event on the UI thread
                RenveDex.Helpers.UIRunner.Instance.BeginInvoke(new Action(delegate()
                {
                    Emails.Clear();
                    foreach (Email email in returnedEmails)
                    {
                        // Keeps every non-pending address and the pending ones still awaiting
                        // verification; a pending address that is already verified is left out.
                        if (!email.Pending || (email.Pending && !email.IsVerified))
                        {
                            emails.Add(email);
                        }
                    }
                }));
                IsNotBusy = true;
            }, err =>
            {
                LogManager.Instance.LogError("Error loading emails..." + err.Message);
                IsNotBusy = true;
                err.ShowGeneralError();
            }, true);
        }

        /// <summary>
        /// Rebuilds both audio lists inside a UI-thread Invoke and picks a selection only when none
        /// exists yet. For a fresh pick, a saved id of "1" selects the placeholder, an empty saved
        /// id selects the device flagged as system default, and any other id selects the device
        /// with that id. When nothing matches, the placeholder is used. The selections are written
        /// to the fields, so both properties are raised at the end.
        /// </summary>
        private void LoadAudioDevices()
        {
            string defaultInputDevice = ConfigManager.AppSettings.DefaultInputAudioDevice;
            string defaultOutputDevice = ConfigManager.AppSettings.DefaultOutputAudioDevice;
            RenveDex.Audio.AudioDevice[] devices = new RenveDex.Audio.AudioDevice[1];
            RenveDex.Helpers.UIRunner.Instance.Invoke(new Action(delegate
            {
                devices = RenveDex.Audio.AudioClient.StaticAudioClient.GetAudioDevices();
            }));

            RenveDex.Helpers.UIRunner.Instance.Invoke(new Action(delegate
            {
                //default assign is the same as system
                //Input Device
                InputDevices.Clear();
                InputDevices.Add(inputSameAsSystem);


                foreach (RenveDex.Audio.AudioDevice inputDevice in devices.Where(x => x.IsInputDevice))
                {
                    InputDevices.Add(inputDevice);
                    // Example: config holds "abc" and the devices are [mic1, abc], so mic1 is only
                    // listed and abc is selected. With config "1" this branch never runs and the
                    // placeholder is chosen after the loop.
                    if (SelectedInputDevice == null && ((defaultInputDevice != "1")))
                    {
                        if ((string.IsNullOrEmpty(defaultInputDevice) && inputDevice.IsSystemDefaultDevice) || (defaultInputDevice == inputDevice.Id))
                        {
                            selectedInputDevice = inputDevice;
                        }
                    }
                }
                if (selectedInputDevice == null)
                {
                    selectedInputDevice = inputSameAsSystem;
                }

                //Output Device
                OutputDevices.Clear();
                OutputDevices.Add(outputSameAsSystem);

                foreach (RenveDex.Audio.AudioDevice outputDevice in devices.Where(x => x.IsOutputDevice))
                {
                    OutputDevices.Add(outputDevice);
                    if (SelectedOutputDevice == null && ((defaultOutputDevice != "1")))
                    {
                        if ((string.IsNullOrEmpty(defaultOutputDevice) && outputDevice.IsSystemDefaultDevice) || (defaultOutputDevice == outputDevice.Id))
                        {
                            selectedOutputDevice = outputDevice;
                        }
                    }
                }
                if (selectedOutputDevice == null)
                {
                    selectedOutputDevice = outputSameAsSystem;
                }
            }));

            RaisePropertyChanged(() => SelectedInputDevice);
            RaisePropertyChanged(() => SelectedOutputDevice);
        }

        /// <summary>
        /// Refills the list from the video client. A fresh selection is the device whose id matches
        /// the saved DefaultVideoCaptureDevice, or otherwise the first device, and an existing
        /// selection is kept. When nothing was found, the no-webcam placeholder becomes both the
        /// only entry and the selection. The list is a plain List and the selection an
        /// auto-property, so both are raised by hand.
        /// </summary>
        private void LoadVideoDevices()
        {
            VideoCaptureDevices.Clear();

            foreach (var device in RenveDex.Video.VideoClient.GetVideoCaptureDevices())
            {
                VideoCaptureDevices.Add(device);
            }
            if (SelectedVideoCaptureDevice == null && VideoCaptureDevices.Any())
            {
                SelectedVideoCaptureDevice = VideoCaptureDevices.FirstOrDefault(x => x.Id == ConfigManager.AppSettings.DefaultVideoCaptureDevice);
                if (SelectedVideoCaptureDevice == null)
                {
                    SelectedVideoCaptureDevice = videoCaptureDevices[0];
                }
            }
            if (VideoCaptureDevices.Count == 0)
            {
                VideoCaptureDevices.Add(noWebcamDetected);
                SelectedVideoCaptureDevice = noWebcamDetected;
            }
            RaisePropertyChanged(() => VideoCaptureDevices);
            RaisePropertyChanged(() => SelectedVideoCaptureDevice);
        }

        #region Public Properties
        public ObservableCollection<RenveDex.Audio.AudioDevice> InputDevices
        {
            get
            {
                return inputDevices;
            }
        }

        public ObservableCollection<RenveDex.Audio.AudioDevice> OutputDevices
        {
            get
            {
                return outputDevices;
            }
        }

        /// <summary>
        /// Changing either selection only updates the view model; the choice reaches the config and
        /// the audio client when SaveDevices runs.
        /// </summary>
        public RenveDex.Audio.AudioDevice SelectedInputDevice
        {
            get
            {
                return selectedInputDevice;
            }
            set
            {
                selectedInputDevice = value;
                RaisePropertyChanged(() => SelectedInputDevice);
            }
        }

        public RenveDex.Audio.AudioDevice SelectedOutputDevice
        {
            get
            {
                return selectedOutputDevice;
            }
            set
            {
                selectedOutputDevice = value;
                RaisePropertyChanged(() => SelectedOutputDevice);
            }
        }

        public List<VideoCaptureDevice> VideoCaptureDevices
        {
            get
            {
                return videoCaptureDevices;
            }
            set
            {
                videoCaptureDevices = value;
                RaisePropertyChanged(() => VideoCaptureDevices);
            }
        }

        /// <summary>
        /// Refills the video list like LoadVideoDevices, but a fresh selection comes from the video
        /// client's current device instead of the config. It adds no placeholder when the list is
        /// empty and raises no change notifications.
        /// </summary>
        public void InitVideoDevices()
        {
            VideoCaptureDevices.Clear();
            foreach (var device in RenveDex.Video.VideoClient.GetVideoCaptureDevices())
            {
                VideoCaptureDevices.Add(device);
            }
            if (SelectedVideoCaptureDevice == null && VideoCaptureDevices.Any())
            {
                SelectedVideoCaptureDevice = RenveDex.Video.VideoClient.GetCurrentVideoCaptureDevice();                
            }
        }

        /// <summary>
        /// Auto-property with no change notification; LoadVideoDevices raises it by hand after
        /// setting it.
        /// </summary>
        public VideoCaptureDevice SelectedVideoCaptureDevice { get; set; }

        /// <summary>
        /// This setter and the option setters below store the value, write it to AppSettings and
        /// save the config at once, so every toggle is persisted immediately.
        /// </summary>
        public bool IsAlwaysUseMicAndSpeakersChecked
        {
            get
            {
                return isAlwaysUseMicAndSpeakersChecked;
            }
            set
            {
                SetValueAndRaiseEvent(ref isAlwaysUseMicAndSpeakersChecked, value, () => IsAlwaysUseMicAndSpeakersChecked);
                ConfigManager.AppSettings.AlwaysUseMicAndSpeakers = value;
                ConfigManager.Save();
            }
        }

        public bool NeedBlinkApplicationIcon
        {
            get
            {
                return needBlinkApplicationIcon;
            }
            set
            {
                SetValueAndRaiseEvent(ref needBlinkApplicationIcon, value, () => NeedBlinkApplicationIcon);
                ConfigManager.AppSettings.NeedBlinkApplicationIcon = value;
                ConfigManager.Save();
            }
        }

        /// <summary>
        /// Switching the mode on from off shows a confirmation dialog. Switching it off also
        /// switches ShouldPopOutVideo off, which saves that option too. Setting true while already
        /// true skips both and simply stores the value again.
        /// </summary>
        public bool IsConferenceRoomComputer
        {
            get
            {
                return isConferenceRoomComputer;
            }
            set
            {
                if (value && !isConferenceRoomComputer)
                {
                    DialogHelper.Instance.ShowDialogEx(null,
                        Resources.SettingsViewModel_IsConferenceRoomComputer_Run_Evmevo_in_Conference_Room_Mode,
                        string.Empty,
                        Resources.SettingsViewModel_IsConferenceRoomComputer_,
                        new string[] { Resources.SettingsViewModel_IsConferenceRoomComputer_Enable_Conference_Room_Mode, Resources.SettingsViewModel_IsConferenceRoomComputer_Cancel },
                        Resources.EvmevoIcon,
                        (ret) =>
                        {
                            // The callback assigns the setter's own value parameter, which the
                            // lines below store. A result other than 0, the first button, makes
                            // that value false, and this takes effect when the callback has run
                            // before those lines.
                            if (ret != 0)
                            { value = false; }
                        },
                        null, 0, double.NaN, false);

                }
                else if (!value)
                {
                    ShouldPopOutVideo = false;
                }

                SetValueAndRaiseEvent(ref isConferenceRoomComputer, value, () => IsConferenceRoomComputer);
                ConfigManager.AppSettings.IsConferenceRoomComputer = value;
                ConfigManager.Save();
            }
        }

        public bool IsSuppressNotifications
        {
            get
            {
                return isSuppressNotifications;
            }
            set
            {
                SetValueAndRaiseEvent(ref isSuppressNotifications, value, () => IsSuppressNotifications);
                ConfigManager.AppSettings.IsSuppressNotifications = value;
                ConfigManager.Save();
            }
        }

        public bool ShouldPopOutVideo
        {
            get
            {
                return shouldPopOutVideo;
            }
            set
            {
                SetValueAndRaiseEvent(ref shouldPopOutVideo, value, () => ShouldPopOutVideo);
                ConfigManager.AppSettings.ShouldPopOutVideo = value;
                ConfigManager.Save();
            }
        }


        /// <summary>
        /// Lists by reflection the public AppSettings properties typed bool, int or string, the
        /// only types SaveConfigValue converts to; a new list is built on each read.
        /// </summary>
        public List<PropertyInfo> SettingsKeys
        {
            get
            {
                List<PropertyInfo> r = new List<PropertyInfo>();
                foreach (PropertyInfo x in ConfigManager.AppSettings.GetType().GetProperties())
                {
                    if (x.PropertyType == typeof(bool) || x.PropertyType == typeof(int) || x.PropertyType == typeof(string))
                    {
                        r.Add(x);
                    }
                }

                return r;
            }
        }

        /// <summary>
        /// Setting it raises PropertyText, so the editor shows the chosen property's current value.
        /// </summary>
        public PropertyInfo SelectedProperty
        {
            get
            {
                return selectedProperty;
            }
            set
            {
                selectedProperty = value;
                RaisePropertyChanged(() => PropertyText);
            }
        }

        public bool NeedShowWarning
        {
            get
            {
                return needShowWarning;
            }
            set
            {
                needShowWarning = value;
                RaisePropertyChanged(() => NeedShowWarning);
            }
        }

		public List<DialIn> DialInNumbers
		{
			get
			{
				return dialInNumbers;
			}
			set
			{
				dialInNumbers = value;
				RaisePropertyChanged(() => DialInNumbers);
			}
		}

        /// <summary>
        /// Any assignment here, including the same value again, sends all four profile settings to
        /// the server.
        /// </summary>
        public DialIn PreferredDialIn
		{
			get
			{
				return preferredDialIn;
			}
			set
			{
                SetPreferredDialIn(value);
			}
		}

        public void SetPreferredDialIn( DialIn dialin )
        {
            preferredDialIn = dialin;
            SetAndUpdateAllProfileSettings();
        }

        /// <summary>
        /// Reads the value through the AppSettings indexer by property name; it is empty when
        /// nothing is selected or the stored value is null.
        /// </summary>
        public string PropertyText
        {
            get
            {
                var s = string.Empty;
                if(SelectedProperty != null && ConfigManager.AppSettings[SelectedProperty.Name] != null)
                {
                    s = ConfigManager.AppSettings[SelectedProperty.Name].ToString();
                }

                return s;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetValueAndRaiseEvent(ref _title, value, () => Title);
            }
        }

        /// <summary>
        /// Bound list that LoadEmails clears and refills in place; it is never reassigned.
        /// </summary>
        ObservableCollection<Email> emails = new ObservableCollection<Email>();
        public ObservableCollection<Email> Emails
        {
            get {
                return emails;
            }
        }

        /// <summary>
        /// Starts as a new Email rather than null; the command checks test its Address.
        /// </summary>
        Email selectedEmail = new Email();
        public Email SelectedEmail
        {
            get {
                return selectedEmail;
            }
            set {
                SetValueAndRaiseEvent(ref selectedEmail, value, () => SelectedEmail);
            }
        }

        String addedEmail = string.Empty;
        public string AddedEmail
        {
            get
            {
                return addedEmail;
            }
            set
            {
                SetValueAndRaiseEvent(ref addedEmail, value, () => AddedEmail);
            }
        }

        /// <summary>
        /// Bound by the view to gate input while a repository call is outstanding.
        /// </summary>
        public bool IsNotBusy
        {
            get
            {
                return _isNotBusy;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy);
            }
        }

        /// <summary>
        /// Evaluated on each read: true only when Outlook is present and the plugin is not
        /// installed.
        /// </summary>
        public bool ShowPluginTab
        {
            get
            {
                return SystemHelper.Instance.IsOutlookInstalled() && !SystemHelper.Instance.IsPluginInstalled();
            }
        }

        /// <summary>
        /// False when no user is signed in.
        /// </summary>
        public bool IsMeetAtEvmevoEnabled
        {
            get
            {
                Profile user = UserManager.Instance.GetUser();
                return user != null ? user.IsMeetAtEvmevoEnabled : false;
            }
        }

        ObservableCollection<string> calendarAppliactionList = new ObservableCollection<string>();
        public ObservableCollection<string> CalendarAppliactionList
        {
            get
            {
                return calendarAppliactionList;
            }
        }

        /// <summary>
        /// True when UserManager reports a non-empty default calendar application.
        /// </summary>
        public bool HasDefaultCalendarAppliaction
        {
            get
            {
                return !string.IsNullOrEmpty(UserManager.Instance.GetDefaultCalendarApplication());
            }
        }

	    /// <summary>
	    /// Reads and writes go straight to StartAtLoginHelper; nothing is cached or raised here.
	    /// </summary>
	    public bool StartAtLogin
	    {
		    get
		    {
			    return StartAtLoginHelper.GetStartAtLogin();
		    }
		    set
		    {
			    StartAtLoginHelper.UpdateStartAtLogin(value);
		    }
	    }

        /// <summary>
        /// True when the current user's feature list contains "alpha".
        /// </summary>
        public bool ShowDevTab
	    {
	        get
	        {
                return UserManager.Instance.GetFeaturesForCurrentUser().Contains("alpha");
	        }
	    }

        /// <summary>
        /// This field, usePersonalizedPIN and showTips are set directly by LoadSettings and by the
        /// rollback in UpdateProfileSettings; only the property setters send an update to the
        /// server.
        /// </summary>
        private bool isAutomaticallyInviteGuests;
        public bool IsAutomaticallyInviteGuests
        {
            get
            {
                return isAutomaticallyInviteGuests;
            }
            set
            {
                SetAutomaticallyInviteGuests(value);
            }
        }

        private void SetAutomaticallyInviteGuests(bool value)
        {
            isAutomaticallyInviteGuests = value;
            SetAndUpdateAllProfileSettings();
        }

        private bool usePersonalizedPIN;
        public bool UsePersonalizedPIN
        {
            get
            {
                return usePersonalizedPIN;
            }
            set
            {
                SetUsePersonalizedPIN(value);
            }
        }

        private void SetUsePersonalizedPIN(bool value)
        {
            usePersonalizedPIN = value;
            SetAndUpdateAllProfileSettings();
        }

        private bool showTips;
        public bool ShowTips
        {
            get
            {
                return showTips;
            }
            set
            {
                SetShowTips(value);
            }
        }

        private void SetShowTips(bool value)
        {
            showTips = value;
            SetAndUpdateAllProfileSettings();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Recomputes the warning for a dial-in picked in the view by comparing its toll number
        /// with that of the first "us" entry that has one. The baseline here is that "us" entry,
        /// whereas LoadSettings compares against the first list entry.
        /// </summary>
        public ICommand SelectSelfItemCommand
        {
            get
            {
                return new DelegateCommandWithParam<DialIn>((diaIn) =>
                {
                    var defaultTollNumber = DialInNumbers.Find(x => x.CountryCode.Equals("us") && !string.IsNullOrEmpty(x.TollNumber));
                    NeedShowWarning = !diaIn.TollNumber.Equals(defaultTollNumber.TollNumber);
                });
            }
        }

        /// <summary>
        /// Each command getter builds a new command on every read, and the can-execute lambdas read
        /// the current selection and input whenever they are evaluated.
        /// </summary>
        public ICommand AddMemberCommand
        {
            get
            {
                return new DelegateCommand(() => OnAddMember(), () => CanAddExecute());
            }
        }

        public ICommand RemoveMemberCommand
        {
            get
            {
                return new DelegateCommand(() => OnRemoveMember(), () => CanRemoveMemberExecute());
            }
        }

        public ICommand MakePrimaryCommand
        {
            get
            {
                return new DelegateCommand(() => OnMakePrimary(), () => CanMakePrimaryExecute());
            }
        }

        public ICommand DoneCommand
        {
            get
            {
                return new DelegateCommandWithParam<Window>((win) =>
                    {
                        SaveAndClose(win);
                    });
            }
        }
            /// <summary>
            /// SaveDevices catches its own exceptions, so the window closes even when saving fails.
            /// </summary>
            void SaveAndClose(Window win)
            {
                // ok close and save
                SaveDevices();
                win.Close();
            }

            /// <summary>
            /// Writes the selected ids to the config first, placeholder "1" included, so that the
            /// next LoadAudioDevices restores "Same as system". The audio client needs real ids, so
            /// "1" is resolved to the current system default device. Example: input on the
            /// placeholder and output "abc" store "1" and "abc" in the config, then call SetDevices
            /// with the system default input's id and "abc". The video choice is then announced and
            /// saved.
            /// </summary>
            void SaveDevices()
            {
                try
                {

                    {
                        RenveDex.Audio.AudioDevice tmpDev;
                        string inputDeviceId = null;
                        string outputDeviceId = null;

                        SaveSelectedInputDevice(selectedInputDevice);
                        SaveSelectedOutputDevice(selectedOutputDevice);

                        //lets ensure the ids are real, we can't save "Same as system"
                        if (selectedInputDevice.Id == "1")
                        {
                            tmpDev = GetSystemDefaultInputDevice();
                            if (tmpDev != null)
                            {
                                inputDeviceId = tmpDev.Id;
                            }
                        }
                        else
                        {
                            inputDeviceId = selectedInputDevice.Id;
                        }
                        if (selectedOutputDevice.Id == "1")
                        {
                            tmpDev = GetSystemDefaultOutputDevice();
                            if (tmpDev != null)
                            {
                                outputDeviceId = tmpDev.Id;
                            }
                        }
                        else
                        {
                            outputDeviceId = selectedOutputDevice.Id;
                        }

                        // When either system default cannot be found, neither device is passed to
                        // the audio client, though both ids were already saved to the config
                        // above.
                        if (!string.IsNullOrEmpty(inputDeviceId) && !string.IsNullOrEmpty(outputDeviceId))
                        {
                            RenveDex.Helpers.UIRunner.Instance.Invoke(new Action(() => RenveDex.Audio.AudioClient.StaticAudioClient.SetDevices(inputDeviceId, outputDeviceId))); 
                        }
                    }

                    // The video device is broadcast through EventManager before its id is saved as
                    // the new default.
                    if (SelectedVideoCaptureDevice != null)
                    {
                        var deviceId = SelectedVideoCaptureDevice.Id;
                        EventManager.Instance.Send(new VideoDeviceSetEvent { VideoDevice = SelectedVideoCaptureDevice });
                        ConfigManager.AppSettings.DefaultVideoCaptureDevice = deviceId;
                        ConfigManager.Save();
                    }
                }
                catch (Exception ex)
                {
                    RenveDex.Managers.LogManager.Instance.LogError("Error Saving devices. " + ex.Message);
                }
            }

            void GetDevices()
            { 

            }

        public ICommand SaveCommand
        {
            get
            {
                return new DelegateCommandWithParam<string>((text) =>
                    {
                        SaveConfigValue(text);
                    });
            }
        }

        /// <summary>
        /// Converts the editor text to the selected property's type and stores it through the
        /// AppSettings indexer, and does nothing when no property is selected. Boolean.Parse
        /// accepts "true" or "false" in any letter case, and Int32.Parse accepts a decimal integer
        /// within range. On any other text they throw, and Save is not reached.
        /// </summary>
        private void SaveConfigValue(string text)
        {
            if (selectedProperty != null)
            {
                if (selectedProperty.PropertyType == typeof(string))
                {
                    ConfigManager.AppSettings[selectedProperty.Name] = text;
                }
                else if (selectedProperty.PropertyType == typeof(bool))
                {
                    ConfigManager.AppSettings[selectedProperty.Name] = Boolean.Parse(text);
                }
                else if (selectedProperty.PropertyType == typeof(int))
                {
                    ConfigManager.AppSettings[selectedProperty.Name] = Int32.Parse(text);
                }
                ConfigManager.Save();
            }
        }

        /// <summary>
        /// Sends an onboarding event flagged with IsDevEvent.
        /// </summary>
        public ICommand CheckOnBoardTaskCommand
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        new OnboardingTaskEvent();
                        EventManager.Instance.Send(new OnboardingTaskEvent { IsDevEvent = true });
                    });
            }
        }

        /// <summary>
        /// Checks the paywall setting before the role permission, and a failed check shows its
        /// dialog and leaves the window open. With no signed-in user neither check runs and the
        /// plugin is installed. The window closes after the install call returns.
        /// </summary>
        public ICommand InstallPluginCommand
        {
            get
            {
                return new DelegateCommandWithParam<Window>((win) =>
                {
                    var user = UserManager.Instance.GetUser();
                    if (user != null)
                    {
                        if (user.IsPaywallSettingDisabled(PaywallSettingEnum.InstallPlugin))
                        {
                            PaywallSettingHelper.ShowPaywallSettingDisabledDialog(Resources.SettingsViewModel_InstallPluginCommand_Evmevo_Pro_is_required_to_use_this_feature__Contact_sales_to_upgrade_or_start_a_free_trial_);
                            return;
                        }
                        else if (!user.IsPermissionEnabled(PermissionEnum.StartMeeting))
                        {
                            RolePermissionHelper.ShowRolePermissionDisabledDialog(
                                Resources.SettingsViewModel_InstallPluginCommand_Your_administrator_has_disabled_scheduling_a_meeting_);
                            return;
                        }
                    }

                    //Install the plugin
                    SystemHelper.Instance.InstallOutlookPlugin(true);
                    win.Close();
                });
            }
        }

        #endregion

        #region AddMember
        /// <summary>
        /// Creates the trimmed address on the server; CanAddExecute has already rejected blank or
        /// already-listed addresses. A pending result that is already verified gets the
        /// already-registered dialog, and a pending unverified one gets the verify-your-email
        /// dialog. In either case the list is then reloaded and the input cleared. A 422 error is
        /// shown as an invalid address, and any other error gets the general dialog.
        /// </summary>
        void OnAddMember()
        {
            IsNotBusy = false;
            var address = AddedEmail.Trim();
            EvmevoRepository<Email>.Instance.Create(new Email(address),
            (email) =>
            {
                IsNotBusy = true;
                if (email.Pending)
                {
                    if (email.IsVerified == true)
                    {
                        DialogHelper.Instance.ShowDialogEx(this, Resources.SettingsViewModel_OnAddMember_Email_Already_Registered,
                            string.Format(Resources.SettingsViewModel_OnAddMember_, email.Address), null,
                            new string[] { Resources.SettingsViewModel_OnAddMember_OK }, System.Drawing.SystemIcons.Information,
                            null, null, null, double.NaN, false);
                    }
                    else
                    {
                        DialogHelper.Instance.ShowDialogEx(this, Resources.SettingsViewModel_OnAddMember_Verify_Your_Email_Address,
                            String.Format(Resources.SettingsViewModel_OnAddMember_An_email_has_been_sent_to__0__to_verify_you_own_the_email_address_, email.Address), null,
                            new string[] { Resources.SettingsViewModel_OnAddMember_OK }, System.Drawing.SystemIcons.Information,
                            null, null, null, double.NaN, false);
                    }
                }
                LoadEmails();
                AddedEmail = string.Empty;
            },
                (err) =>
                {
                    LogManager.Instance.LogError("Error adding email..." + err.Message);
                    IsNotBusy = true;

                    //if invalid email address, show error
                    if (err.Code == 422)
                    {
                        DialogHelper.Instance.ShowDialogEx(this, Resources.SettingsViewModel_OnAddMember_Invalid_Email_Address,
                            Resources.SettingsViewModel_OnAddMember_Enter_a_valid_email_address_, null,
                            new string[] { Resources.SettingsViewModel_OnAddMember_OK }, System.Drawing.SystemIcons.Error,
                            null, null, null, double.NaN, false);
                    }
                    else
                    {
                        err.ShowGeneralError(true);
                    }
                }, true);
        }
        #endregion

        #region MakePrimary
        /// <summary>
        /// Takes the selection at call time; on success the list is reloaded so the Primary flags
        /// come from the server.
        /// </summary>
        void OnMakePrimary()
        {
            var email = SelectedEmail;
            IsNotBusy = false;
            email.MakePrimary((ok) =>
                {
                    IsNotBusy = true;
                    LoadEmails();
                },
                err =>
                {
                    LogManager.Instance.LogError("Error making primary email..." + err.Message);
                    IsNotBusy = true;
                    err.ShowGeneralError(true);
                });
        }
        #endregion

        #region RemoveMember
        /// <summary>
        /// Deletes the selected address, which CanRemoveMemberExecute limits to non-primary ones,
        /// and then reloads the list.
        /// </summary>
        void OnRemoveMember()
        {
            var email = SelectedEmail;
            IsNotBusy = false;
            EvmevoRepository<Email>.Instance.Delete(email,
            () =>
            {
                IsNotBusy = true;
                LoadEmails();
            },
             err =>
             {
                 LogManager.Instance.LogError("Error deleting email..." + err.Message);
                 IsNotBusy = true;
                 err.ShowGeneralError(true);
             }, true);
        }
        #endregion

        #region Save Settings
        /// <summary>
        /// Sends the settings with Put. On success only originalDialin advances; the other three
        /// snapshots keep their values from LoadSettings. On failure it shows the save-failed
        /// dialog, then on the UI thread restores all four fields from the snapshots without
        /// calling the setters, which would send another update, and raises each property so the
        /// view reverts.
        /// </summary>
        private void UpdateProfileSettings(ProfileSettings profileSettings)
        {
            IsNotBusy = false;
            EvmevoRepository<ProfileSettings>.Instance.Put(profileSettings,
            (ok) =>
            {
                originalDialin = PreferredDialIn;
                IsNotBusy = true;
                LogManager.Instance.LogInfo("SettingsViewModel: Successfully updated profile settings");
            },
            (err) =>
            {
                IsNotBusy = true;
                ShowUpdateProfileSettingsErrorDialog();
                RenveDex.Helpers.UIRunner.Instance.BeginInvoke(new Action(delegate {
                    if (originalDialin != null && DialInNumbers.Count != 0)
                    {
                        preferredDialIn = originalDialin;
                        // Recomputes the warning against the first "us" entry that has a toll
                        // number, as SelectSelfItemCommand does.
                        var defaultTollNumber = DialInNumbers.Find(x => x.CountryCode.Equals("us") && !string.IsNullOrEmpty(x.TollNumber));
                        NeedShowWarning = !originalDialin.TollNumber.Equals(defaultTollNumber.TollNumber);
                        RaisePropertyChanged(() => PreferredDialIn);
                    }
                    showTips = originalShowTips;
                    RaisePropertyChanged(() => ShowTips);
                    isAutomaticallyInviteGuests = originalIsAutomaticallyInviteGuests;
                    RaisePropertyChanged(() => IsAutomaticallyInviteGuests);
                    usePersonalizedPIN = originalUsePersonalizedPIN;
                    RaisePropertyChanged(() => UsePersonalizedPIN);
                }));
                LogManager.Instance.LogError("Error updating profile settings..." + err.Message);
                err.ShowGeneralError(true);
            }, true);
        }
        #endregion

        #region ResendEmail
        public ICommand ResendEmailCommand
        {
            get
            {
                return new DelegateCommandWithParam<Email>((email) => OnResendEmail(email));
            }
        }

        /// <summary>
        /// Requests a new verification mail for an address that has a server id and ignores
        /// addresses without one; success shows a confirmation naming the address.
        /// </summary>
        void OnResendEmail(Email email)
        {
            if (email.Id != null)
            {
                var privateEmail = new EmailPrivateVerfication() { EmailId = (long)email.Id };
                EvmevoRepository<EmailPrivateVerfication>.Instance.Create( privateEmail
                    , (ok) =>
                    {
                        LogManager.Instance.LogInfo("Successfully resend email...");
                        DialogHelper.Instance.ShowDialogEx(null, Resources.SettingsViewModel_OnResendEmail_Resend_Email_Successful,
                            string.Format(Resources.SettingsViewModel_OnResendEmail_We_have_resent_your_verification_email_to__0_, email.Address), null,
                            new string[] { Resources.SettingsViewModel_OnAddMember_OK }, System.Drawing.SystemIcons.Information,
                            null, null, null, double.NaN, false);
                    },
                    (err) =>
                    {
                        LogManager.Instance.LogError("Error resending email...");
                        err.ShowGeneralError(true);
                    }, true);
            }
        }
        
        #endregion

        #region Enabled
        /// <summary>
        /// Shared check for the selection-based commands: an email is selected and it has an
        /// address.
        /// </summary>
        private bool CanExecute()
        {
                return SelectedEmail != null && SelectedEmail.Address != null;
        }

        /// <summary>
        /// Enabled for a non-blank trimmed address not already listed; the comparison is an exact,
        /// case-sensitive match, so the same address in different letter case passes.
        /// </summary>
        private bool CanAddExecute()
        {
            string addr = AddedEmail.Trim();
            if (string.IsNullOrEmpty(addr))
                return false;
            return !Emails.Any(x => x.Address.Equals( addr ) );
        }

        /// <summary>
        /// Only a verified, non-pending, non-primary address can become primary.
        /// </summary>
        private bool CanMakePrimaryExecute()
        {
            return CanExecute() && !SelectedEmail.Primary && SelectedEmail.IsVerified && !SelectedEmail.Pending;
        }

        /// <summary>
        /// The primary address can never be removed.
        /// </summary>
        private bool CanRemoveMemberExecute()
        {
            return CanExecute() && !SelectedEmail.Primary;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds a complete ProfileSettings from the four current fields, so changing any one of
        /// them resends them all. Booleans become "1" or "0", and DoNotShowStartupTips is the
        /// inverse of showTips. The PIN flag is also written to the cached user profile before the
        /// server answers. Without a preferred dial-in the dial-in fields are not set here, and
        /// with no signed-in user nothing is sent.
        /// </summary>
        void SetAndUpdateAllProfileSettings()
        {
            Profile user = UserManager.Instance.GetUser();
            if (user != null)
            {
                var profileSettings = new ProfileSettings();
                profileSettings.DoNotShowStartupTips = !showTips;
                profileSettings.InviteUnregisteredAttendeesSetting = isAutomaticallyInviteGuests ? "1" : "0";
                profileSettings.UsePersonalizedPINSetting = usePersonalizedPIN ? "1" : "0";
                user.ProfileSettings.UsePersonalizedPINSetting = usePersonalizedPIN ? "1" : "0";
                if (preferredDialIn != null)
                {
                    profileSettings.PreferredDialinIso = preferredDialIn.CountryCode;
                    profileSettings.PreferredDialinCityCode = preferredDialIn.CityCode;
                    // Toll-free is inferred from the entry itself: after the split in
                    // LoadSettings, only the toll-free copies keep a TollFreeNumber.
                    profileSettings.PreferredDialinTollFree = !string.IsNullOrEmpty(preferredDialIn.TollFreeNumber);
                }
                profileSettings.Profile = user;
                UpdateProfileSettings(profileSettings);
            }
        }

        void ShowUpdateProfileSettingsErrorDialog()
        {
            DialogHelper.Instance.ShowDialogEx(null, Resources.SettingsViewModel_ShowUpdateProfileSettingsErrorDialog_Error,
                string.Format(Resources.SettingsViewModel_ShowUpdateProfileSettingsErrorDialog_Save_profile_settings_failed_), null,
                new string[] { Resources.SettingsViewModel_OnAddMember_OK }, System.Drawing.SystemIcons.Error,
                null, null, null, double.NaN, false);
        }
        #endregion

        #region SaveDevices
        /// <summary>
        /// Stores the id as given, placeholder "1" included, and skips a null device.
        /// </summary>
        void SaveSelectedInputDevice(RenveDex.Audio.AudioDevice device)
        {
            //don'save null id, no-op
            if (device == null)
                return;

            RenveDex.Managers.LogManager.Instance.LogInfo("Saving DefaultInputAudioDevice to " + device.Id);
            ConfigManager.AppSettings.DefaultInputAudioDevice = device.Id;
            ConfigManager.Save();
        }

        void SaveSelectedOutputDevice(RenveDex.Audio.AudioDevice device)
        {
            //don'save null id, no-op
            if (device == null)
                return;

            RenveDex.Managers.LogManager.Instance.LogInfo("Saving DefaultOutputAudioDevice to " + device.Id);
            ConfigManager.AppSettings.DefaultOutputAudioDevice = device.Id;
            ConfigManager.Save();
        }

        /// <summary>
        /// Returns the first device flagged as both system default and input, or null when the
        /// client reports no devices or none matches.
        /// </summary>
        RenveDex.Audio.AudioDevice GetSystemDefaultInputDevice()
        {
            RenveDex.Audio.AudioDevice[] devices = AudioClient.StaticAudioClient.GetAudioDevices();
            if (devices == null || devices.Count() < 1)
                return null;

            return devices.Where(x => x.IsSystemDefaultDevice && x.IsInputDevice).FirstOrDefault();
        }

        /// <summary>
        /// Same search for an output device flagged as system default.
        /// </summary>
        RenveDex.Audio.AudioDevice GetSystemDefaultOutputDevice()
        {
            RenveDex.Audio.AudioDevice[] devices = AudioClient.StaticAudioClient.GetAudioDevices();
            return devices.Where(x => x.IsSystemDefaultDevice && x.IsOutputDevice).FirstOrDefault();
        }

        #endregion



        /// <summary>
        /// Detaches the device handler, so later notifications no longer rebuild this view model's
        /// audio lists.
        /// </summary>
        public void Dispose()
        {
            if (audioManager != null)
            {
                audioManager.AudioDeviceEvent -= audioManager_AudioDeviceEvent;
            }
        }
     }
 }
