/*
 * Backs the dialog for scheduling a meeting. It loads the available dial-in numbers, restores the
 * user's saved dial-in choices, and builds the meeting text shown to the user. Dial-in selection,
 * the one-time PIN, the meeting type and the calendar choice all feed into RefreshMeetingInfo,
 * which rebuilds that text. The meeting is then handed to Google Calendar in the browser, or to
 * Outlook through COM. Dial-in choices, the PIN preference and the calendar choice are saved to
 * config as they change, so the next dialog starts from them.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.Views;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using Window = System.Windows.Window;

#endregion

namespace RenveDex.ViewModels
{
    public class ScheduleDialogViewModel : BaseViewModel
    {
        private bool _isWebinarFeatureOn;
        private List<DialIn> _dialInNumbers = new List<DialIn>();
        private bool _isNotBusy = true;
        private string _meetingInformation = string.Empty;
        /// <summary>
        /// Passcode from the last successful bridge generation. It stays stale if a later
        /// generation fails.
        /// </summary>
        private string _generatedOneTimePIN;
        /// <summary>
        /// Join URL returned together with _generatedOneTimePIN. It is passed to the meeting text
        /// and the Outlook options.
        /// </summary>
        private string meetingUrl;
        private string _selectedDialInTips;
        /// <summary>
        /// Kept up to date by adding or subtracting one in SelectDialIn, not by recounting. It is
        /// recounted only when the dial-in list loads.
        /// </summary>
        private int _selectedDialInCount;
        private bool _isShowDialInNumbersHyperlink;
        private bool _isProvidedDialinChecked;
        private bool isLoadingOneTimePin;
        private bool isLoadingDialin;
        private bool _scheduleStandardMeeting = true;
        private bool _usingOneTimePIN;
        private string _selectedCalendarType;

        public ScheduleDialogViewModel()
        {
            // Setting this first also shows the dial-in hyperlink. IsNotBusy below then becomes
            // false until the dial-in load reports back.
            IsProvidedDialinChecked = true;
            // The saved setting stores the opposite flag. Setting this to true starts a PIN
            // generation right away and also writes the setting back.
            UsingOneTimePIN = !ConfigManager.AppSettings.DefaultUsePersonalIDForScheduleMeeting;

            var user = UserManager.Instance.GetUser();
            IsWebinarFeatureOn = user != null && user.HasFeature("webinar_feature");

            IsNotBusy = !IsProvidedDialinChecked;
            isLoadingDialin = true;
            // Success callback. It rebuilds the list, restores the saved checks, sets the default
            // checks, then recounts and refreshes, in that order, because each step reads the
            // result of the one before.
            EvmevoRepository<DialIn>.Instance.Load(null, null, (IList<DialIn> dialinNumbers) =>
            {
                IsNotBusy = true;
                IsLoadingDialin = false;
                //update dialin numbers
                var dialinNumbersList = new List<DialIn>();
                foreach (var dialin in dialinNumbers)
                {
                    dialinNumbersList.Add(dialin);
                    // Splits an entry that has both number kinds into two rows. The copy is taken
                    // before the toll-free number is cleared. The original keeps only its toll
                    // number and the copy keeps only its toll-free number. Two rows with the same
                    // country name can result.
                    if (!string.IsNullOrEmpty(dialin.TollFreeNumber))
                    {
                        var tollNumber = CopyHelper.Copy(dialin);
                        tollNumber.TollNumber = string.Empty;
                        dialin.TollFreeNumber = string.Empty;
                        dialinNumbersList.Add(tollNumber);
                    }
                }
                // False sorts before true, so "us" rows come first, then the rest by display name.
                DialInNumbers = dialinNumbersList.OrderBy(i => i.CountryCode != "us").ThenBy(i => i.DisplayCountryName).ToList();

                //update local config
                GetLocalDialIn();

                // Only when nothing was restored from config are all US rows checked as a default.
                var hadDialInChecked = DialInNumbers != null && DialInNumbers.Any(x => x.IsDialInChecked);
                if (DialInNumbers != null && !hadDialInChecked)
                {
                    DialInNumbers.FindAll(x => x.CountryCode.Equals("us")).ForEach(x => x.IsDialInChecked = true);
                }

                //update selected dialin count
                SelectedDialInCount = DialInNumbers.Count(x => x.IsDialInChecked);

                // IsScheduleEnabled depends on SelectedDialInCount and raises no event of its own.
                RaisePropertyChanged(() => IsScheduleEnabled);

                //refresh meeting info
                RefreshMeetingInfo();

            }, (IEvmevoRepositoryError err) =>
            {
                // On failure the list stays as it was, empty for a new dialog. The busy state is
                // released so the dialog can still be used.
                IsNotBusy = true;
                IsLoadingDialin = false;
                err.ShowGeneralError(false);
                LogManager.Instance.LogError("Error loading dialins......" + err.Message);
            }, true);

            //refresh meeting info
            RefreshMeetingInfo();

            var defaultCalendarApplication = UserManager.Instance.GetDefaultCalendarApplication();

            // An empty stored choice falls back to Outlook when it is installed, else to "Other".
            // Going through the setter saves the result back as the default.
            SelectedCalendarType = string.IsNullOrEmpty(defaultCalendarApplication)
                ? IsOutlookInstalled
                    ? Resources.ScheduleDialogViewModel_ScheduleDialogViewModel_Outlook_Calendar
                    : Resources.ScheduleDialogViewModel_ScheduleDialogViewModel_Other
                : defaultCalendarApplication;
        }

        public bool IsWebinarFeatureOn
        {
            get { return _isWebinarFeatureOn; }
            set
            {
                SetValueAndRaiseEvent(ref _isWebinarFeatureOn, value, () => IsWebinarFeatureOn);
            }
        }

        /// <summary>
        /// Applies the saved checked states to the freshly loaded list. Matching is by
        /// DisplayCountryName, and Find takes the first row with that name.
        /// </summary>
        public void GetLocalDialIn()
        {
            // Get my dialin from config
            var myDialIns = ConfigManager.AppSettings.CustomDialIn;
            var dialInList = JsonConvert.DeserializeObject<List<DialIn>>(myDialIns);
            // A null or empty saved list leaves the checks as loaded.
            if (dialInList != null && dialInList.Count > 0)
            {
                foreach (var dialin in dialInList)
                {
                    var dialIn = DialInNumbers.Find(x => x.DisplayCountryName.Equals(dialin.DisplayCountryName));
                    if (dialIn != null)
                    {
                        dialIn.IsDialInChecked = dialin.IsDialInChecked;
                    }
                    // if we can not find U.S number then default set any dialin match
                    else if (dialInList.Count == 1 && dialIn == null)
                    {
                        DialInNumbers.FindAll(x => x.CountryCode.Equals("us")).ForEach(x => x.IsDialInChecked = true);
                    }
                }
            }
        }

        public List<DialIn> DialInNumbers
        {
            get { return _dialInNumbers; }
            set
            {
                SetValueAndRaiseEvent(ref _dialInNumbers, value, () => DialInNumbers);
            }
        }

        public bool IsNotBusy
        {
            get { return _isNotBusy; }
            set
            {
                SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy);
            }
        }

        public string GeneratedOneTimePIN
        {
            get { return _generatedOneTimePIN; }
            set
            {
                SetValueAndRaiseEvent(ref _generatedOneTimePIN, value, () => GeneratedOneTimePIN);
                // The PIN attendee address is built from this value, so the view is told to read
                // it again.
                RaisePropertyChanged(() => EmailForOneTimePIN);
            }
        }

        /// <summary>
        /// Read fresh from UserManager on every access. It can be null when no user is signed in.
        /// </summary>
        public Profile CurrentUser
        {
            get { return UserManager.Instance.GetUser(); }
        }

        public string MeetingInformation
        {
            get { return _meetingInformation; }
            set
            {
                SetValueAndRaiseEvent(ref _meetingInformation, value, () => MeetingInformation);
            }
        }

        public string SelectedDialInTips
        {
            get { return _selectedDialInTips; }
            set
            {
                SetValueAndRaiseEvent(ref _selectedDialInTips, value, () => SelectedDialInTips);
            }
        }

        public int SelectedDialInCount
        {
            get { return _selectedDialInCount; }
            set
            {
                SetValueAndRaiseEvent(ref _selectedDialInCount, value, () => SelectedDialInCount);
            }
        }

        public bool IsShowDialInNumbersHyperlink
        {
            get { return _isShowDialInNumbersHyperlink; }
            set
            {
                SetValueAndRaiseEvent(ref _isShowDialInNumbersHyperlink, value, () => IsShowDialInNumbersHyperlink);
            }
        }

        public bool IsProvidedDialinChecked
        {
            get { return _isProvidedDialinChecked; }
            set
            {
                // Show Dial in numbers hyper link when dial in provided checked
                IsShowDialInNumbersHyperlink = value;
                SetValueAndRaiseEvent(ref _isProvidedDialinChecked, value, () => IsProvidedDialinChecked);
                // Turning dial-in off enables scheduling regardless of how many numbers are
                // selected.
                RaisePropertyChanged(()=>IsScheduleEnabled);
            }
        }

        public bool IsLoadingOneTimePin
        {
            get { return isLoadingOneTimePin; }
            set
            {
                SetValueAndRaiseEvent(ref isLoadingOneTimePin, value, () => IsLoadingOneTimePin);
            }
        }

        public bool IsLoadingDialin
        {
            get { return isLoadingDialin; }
            set
            {
                SetValueAndRaiseEvent(ref isLoadingDialin, value, () => IsLoadingDialin);
            }
        }

        public bool UsingOneTimePIN
        {
            get { return _usingOneTimePIN; }
            set
            {
                SetValueAndRaiseEvent(ref _usingOneTimePIN, value, () => UsingOneTimePIN);
                // Every assignment of true requests a new bridge, even if the value was already
                // true. Standard meetings and webinars use different generators.
                if (value)
                {
                    IsNotBusy = false;
                    IsLoadingOneTimePin = true;
                    if (ScheduleStandardMeeting)
                        ConferenceBridge.GenerateNew(ok =>
                        {
                            UpdateWithNewPIN(ok.Passcode, ok.MeetingJoinUrl);
                        }, err =>
                        {
                            // The error path sets UsingOneTimePIN back to false. That re-enters
                            // this setter, skips generation and saves the personal-ID default.
                            HandleError();
                        });
                    else
                        WebinarConferenceBridge.GenerateNew(ok =>
                        {
                            UpdateWithNewPIN(ok.Passcode, ok.MeetingJoinUrl);
                        }, err =>
                        {
                            HandleError();
                        });
                }
                // Runs for both values, including the reset from HandleError, so a failed PIN
                // request is saved as "use personal ID".
                ConfigManager.AppSettings.DefaultUsePersonalIDForScheduleMeeting = !value;
                ConfigManager.Save();
            }
        }

        /// <summary>
        /// Releases the busy state and turns the one-time PIN off after a failed bridge generation.
        /// </summary>
        private void HandleError()
        {
            IsNotBusy = true;
            IsLoadingOneTimePin = false;
            UsingOneTimePIN = false;
        }

        /// <summary>
        /// Success path of the bridge generators. It stores the new passcode and join URL and then
        /// rebuilds the meeting text with them.
        /// </summary>
        private void UpdateWithNewPIN(string passcode, string meetingJoinUrl)
        {
            IsNotBusy = true;
            IsLoadingOneTimePin = false;
            GeneratedOneTimePIN = passcode;
            meetingUrl = meetingJoinUrl;
            RefreshMeetingInfo();
        }

        public bool ScheduleStandardMeeting
        {
            get { return _scheduleStandardMeeting; }
            set
            {
                SetValueAndRaiseEvent(ref _scheduleStandardMeeting, value, () => ScheduleStandardMeeting);
                // The attendee address depends on the meeting type.
                RaisePropertyChanged(() => EmailAddress);
                if (value == false)
                {
                    // A webinar always uses a one-time PIN, and this request goes to the webinar
                    // generator.
                    UsingOneTimePIN = true;
                }
                else
                {
                    // Reassigning the current value runs the setter body again. If a PIN is in
                    // use, a new one is requested from the bridge that matches the new meeting
                    // type.
                    UsingOneTimePIN = UsingOneTimePIN;
                }
            }
        }

        public bool IsOutlookInstalled
        {
            get
            {
                return SystemHelper.Instance.IsOutlookInstalled();
            }
        }

        public string SelectedCalendarType
        {
            get { return _selectedCalendarType; }
            set
            {
                SetValueAndRaiseEvent(ref _selectedCalendarType, value, () => SelectedCalendarType);
                SelectedCalendarTypeChanged();
            }
        }

        public bool IsScheduleEnabled
        {
            // Example: with dial-in checked, a user with HasPremiumPotsEnabled, and zero numbers
            // selected, all three terms are false and scheduling is disabled. Selecting one number
            // enables it.
            get { return !IsProvidedDialinChecked || !CurrentUser.HasPremiumPotsEnabled || SelectedDialInCount > 0; }
        }

        private void SelectedCalendarTypeChanged()
        {
            UserManager.Instance.SaveDefaultCalendarApplication(SelectedCalendarType);
        }

        public ICommand RefreshMeetingInfoCommand
        {
            get
            {
                return new DelegateCommand(RefreshMeetingInfo);
            }
        }

        private void RefreshMeetingInfo()
        {
            // With no user or no passcode the text is cleared, and no dial-in or PIN data is used.
            if (CurrentUser == null || CurrentUser.Passcode == null)
            {
                MeetingInformation = string.Empty;
                return;
            }

            // Only checked rows go into the text. The null-conditional operators pass null on when
            // the list is null.
            var selectedDialinNumbers = DialInNumbers?.Where(x => x.IsDialInChecked);
            MeetingInformation = MeetingPinHelper.GetMeetingInformation(IsProvidedDialinChecked,
                CurrentUser,
                selectedDialinNumbers?.ToList(),
                UsingOneTimePIN,
                GeneratedOneTimePIN, meetingUrl);
        }

        public ICommand SelectDialInCommand
        {
            get
            {
                return new DelegateCommandWithParam<DialIn>(SelectDialIn);
            }
        }
        /// <summary>
        /// The parameter carries the checkbox's new state. It is copied onto the first row with the
        /// same country name, and the count moves by one in that direction.
        /// </summary>
        public void SelectDialIn(DialIn dialIn)
        {
            if (dialIn != null)
            {
                var dialInItem = DialInNumbers.Where(x => x.DisplayCountryName.Equals(dialIn.DisplayCountryName)).FirstOrDefault();
                if (dialInItem != null)
                {
                    dialInItem.IsDialInChecked = dialIn.IsDialInChecked;
                }
                if (!dialIn.IsDialInChecked)
                {
                    // Example: two rows are selected and one is unchecked, so the count becomes 1
                    // and the tip asks for international dial-ins. Unchecking the last one gives 0
                    // and the "select at least 1" tip.
                    SelectedDialInCount -= 1;
                }
                else
                {
                    SelectedDialInCount += 1;
                }

                SelectedDialInTips = SelectedDialInCount > 0
                    ? Resources.ScheduleDialogViewModel_SelectDialIn_Select_International_Dial_ins
                    : Resources.ScheduleDialogViewModel_SelectDialIn_Select_at_least_1_dial_in;

                //refresh meeting info
                RefreshMeetingInfo();

                // Save dialin setting
                SaveScheduleDialin();

                RaisePropertyChanged(() => IsScheduleEnabled);
            }
        }

        public ICommand ShowDialInNumbersListCommand
        {
            get
            {
                return new DelegateCommand(ShowDialInNumbersList);
            }
        }

        /// <summary>
        /// Swaps the hyperlink for the number list and sets the tip to match the current count.
        /// </summary>
        private void ShowDialInNumbersList()
        {
            // Hide dialin Hyper link 
            IsShowDialInNumbersHyperlink = false;

            SelectedDialInTips = SelectedDialInCount > 0
                ? Resources.ScheduleDialogViewModel_SelectDialIn_Select_International_Dial_ins
                : Resources.ScheduleDialogViewModel_SelectDialIn_Select_at_least_1_dial_in;
        }

        public ICommand CopyMeetingInfoCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    SystemHelper.CopyToClipboard(MeetingInformation);
                });
            }
        }

        public ICommand CopyAttendeesCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // With a PIN, both addresses are copied separated by "; ", for pasting into an
                    // attendee field.
                    SystemHelper.CopyToClipboard(UsingOneTimePIN ? string.Format("{0}; {1}", EmailAddress, EmailForOneTimePIN) : EmailAddress);
                });
            }
        }

        public string EmailForOneTimePIN
        {
            get
            {
                var environment = GetCurrentEnvironment();
                // Environment prefix, "pin+", the PIN, then a fixed domain. For example, staging
                // with PIN 4321 gives an address starting "stage.pin+4321@".
                return environment + "pin+" + GeneratedOneTimePIN + "@evmevo.com";
            }
        }

        public string EmailAddress
        {
            get
            {
                var environment = GetCurrentEnvironment();
                // The address differs by meeting type and carries the same environment prefix.
                return environment + (ScheduleStandardMeeting ? "meet@evmevo.com" : "webinar@evmevo.com");
            }
        }

        public ICommand ScheduleInGoogleCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    string googleUrl = string.Format("https://www.google.com/calendar/render?action=TEMPLATE&add={0}&details={1}",
                            UsingOneTimePIN ? EmailAddress + "&add=" + Uri.EscapeDataString(EmailForOneTimePIN) : EmailAddress, Uri.EscapeDataString(MeetingInformation));

                    ProcessStartHelper.StartProcess(googleUrl, "Error load browser...");
                    // Closing also saves the dial-in choices.
                    CloseWindow();
                }
                );
            }
        }

        /// <summary>
        /// Runs on a background thread started by ScheduleInOutlookCommand after the window has
        /// closed. It reads the view model's state at that later time.
        /// </summary>
        private void CreateOutlookMeetingRequest()
        {
            ApplicationClass outlookApp = null;
            NameSpace outlookNamespace = null;
            MAPIFolder calendarFolder = null;
            AppointmentItem newAppointment = null;

            try
            {
                outlookApp = new Microsoft.Office.Interop.Outlook.ApplicationClass();
                // If the add-in with this ProgId is found but not connected, an error is shown and
                // the method returns. The finally block still releases the application object. If
                // the add-in is absent from the list, creation goes on.
                foreach (Microsoft.Office.Core.COMAddIn addIn in outlookApp.COMAddIns)
                {
                    if (addIn.ProgId.Equals("EvmevoOutlookPlugin"))
                    {
                        if (addIn.Connect) break;
                        DialogHelper.Instance.ShowDialogEx(null, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Outlook_plugin, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_The_Evmevo_Outlook_Plugin_cannot_be_loaded_and_has_been_disabled_by_Outlook_, null, new[] { Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_OK }, System.Drawing.SystemIcons.Error);
                        return;
                    }
                }
                outlookNamespace = outlookApp.GetNamespace("MAPI");
                calendarFolder = outlookNamespace.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
                newAppointment = outlookApp.CreateItem(OlItemType.olAppointmentItem) as AppointmentItem;
                // Marking the item as a meeting makes Outlook open it as a meeting request rather
                // than a plain appointment.
                newAppointment.MeetingStatus = OlMeetingStatus.olMeeting;

                // Captures the dialog's choices as JSON. The PIN is included only when a one-time
                // PIN is in use, and only checked dial-in rows are listed.
                var evmevoOptions = JsonConvert.SerializeObject(new
                {
                    evmevo_meeting = true,
                    evmevo_use_dialin = IsProvidedDialinChecked,
                    evmevo_use_pin = UsingOneTimePIN ? GeneratedOneTimePIN : null,
                    evmevo_dial_in_numbers = DialInNumbers.Where(x => x.IsDialInChecked).ToList(),
                    evmevo_meeting_url = meetingUrl,
                    evmevo_webinar = !ScheduleStandardMeeting,
                });

                // The JSON travels on the appointment in its Mileage field.
                newAppointment.Mileage = evmevoOptions;

                // Display(false) opens the item non-modally, so this thread does not wait for the
                // user.
                newAppointment.Display(false);
            }
            catch (InvalidCastException ex)
            {
                HandleOutlookStartException(ex);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                HandleOutlookStartException(ex);
            }
            finally
            {
                // Each COM object acquired above is released in reverse order. This runs on
                // success, on early return and on the two caught exception types.
                if (newAppointment != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(newAppointment);
                    newAppointment = null;
                }
                if (calendarFolder != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(calendarFolder);
                    calendarFolder = null;
                }
                if (outlookNamespace != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(outlookNamespace);
                    outlookNamespace = null;
                }
                if (outlookApp != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(outlookApp);
                    outlookApp = null;
                }
            }
        }

        /// <summary>
        /// Logs the error, then picks one of three messages. A message containing
        /// TYPE_E_LIBNOTREGISTERED means Outlook is in a bad state. Otherwise, if Outlook runs as
        /// another user, that is reported. Any other case gets a generic connection failure.
        /// </summary>
        private void HandleOutlookStartException(Exception ex)
        {
            LogManager.Instance.LogError("Error while trying to access outlook plugin: " + ex.Message);
            if (ex.Message != null && ex.Message.ToUpperInvariant().Contains("TYPE_E_LIBNOTREGISTERED"))
            {
                LogManager.Instance.LogError("Unable to reach Outlook. Outlook seems in bad state");
                DialogHelper.Instance.ShowDialogEx(null, Resources.ScheduleDialogViewModel_Unable_To_Reach_Outlook, Resources.ScheduleDialogViewModel_Outlook_In_Bad_State, null, new[] { Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_OK }, System.Drawing.SystemIcons.Error);
            }
            else if (!ProcessStartHelper.CheckIfSameUser("outlook"))
            {
                LogManager.Instance.LogError("Outlook and Evmevo running as different users");
                DialogHelper.Instance.ShowDialogEx(null, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Outlook_plugin, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Outlook_Evmevo_Diff_Users, null, new[] { Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_OK }, System.Drawing.SystemIcons.Error);
            }
            else
                DialogHelper.Instance.ShowDialogEx(null, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Outlook_plugin, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Failed_to_connect_to_Outlook_to_schedule_meeting, null, new[] { Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_OK }, System.Drawing.SystemIcons.Error);
        }

        public ICommand ScheduleInOutlookCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    try
                    {
                        // Check if outlook plugin is installed
                        if (!SystemHelper.Instance.IsPluginInstalled())
                        {
                            SystemHelper.Instance.InstallOutlookPlugin(false);
                            return;
                        }
                        // Outlook COM work moves off the UI thread. As a background thread it does
                        // not keep the process alive after exit.
                        new Thread(() => CreateOutlookMeetingRequest()) { IsBackground = true }.Start();
                        // Closes right away without waiting for Outlook. The thread still holds
                        // this instance.
                        CloseWindow();
                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        LogManager.Instance.LogError("Error while trying to access outlook plugin: " + ex.Message);
                        DialogHelper.Instance.ShowDialogEx(null, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Outlook_plugin, Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_Failed_to_connect_to_Outlook_to_schedule_meeting, null, new[] { Resources.ScheduleDialogViewModel_CreateOutlookMeetingRequest_OK }, System.Drawing.SystemIcons.Error);
                    }
                });
            }
        }

        /// <summary>
        /// Saves the dial-in choices first, then closes the window registered for this view model
        /// type.
        /// </summary>
        public void CloseWindow()
        {
            SaveScheduleDialin();
            WindowManager.Instance.CloseWindow(typeof(ScheduleDialogViewModel));
        }

        public void SaveScheduleDialin()
        {
            ConfigManager.AppSettings.CustomDialIn = string.Empty;
            // Only checked rows are saved. On the next load GetLocalDialIn can therefore only turn
            // checks on. An empty saved list leads to the US default in the constructor.
            ConfigManager.AppSettings.CustomDialIn = JsonConvert.SerializeObject(DialInNumbers.Where(x => x.IsDialInChecked));
            ConfigManager.Save();
        }

        public ICommand CloseCommand
        {
            get
            {
                return new DelegateCommand(CloseWindow);
            }
        }

        public ICommand ShowEnableMeetAtEvmevoCommand
        {
            get
            {
                return new DelegateCommand(() =>
                        WindowManager.Instance.ShowModalWindow(typeof(EnableMeetAtEvmevoComViewModel), true, new EnableMeetAtEvmevoComViewModel(true)));
            }
        }

        /// <summary>
        /// Returns the host prefix for staging or integration and an empty string for every other
        /// environment. It is shared by both attendee addresses.
        /// </summary>
        private string GetCurrentEnvironment()
        {
            switch (ConfigManager.GetEnvironment())
            {
                case ConfigManager.Environment.Staging:
                    return "stage.";
                case ConfigManager.Environment.Integration:
                    return "integration.";
                default:
                    return string.Empty;
            }
        }
    }
}
