/*
 * Backs a start-new-meeting dialog. It mirrors the one-time PIN choice into the saved settings,
 * and exposes the instant meeting and its loading and visibility flags to the view. It records in
 * Result which button closed the window. The join command either closes this window and joins the
 * instant meeting by its passcode, or switches the dialog to the new-meeting layout.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using GalaSoft.MvvmLight.Messaging;
using RestSharp;
using System;
using System.Linq.Expressions;
using System.Windows.Input;


namespace RenveDex.ViewModels
{
    public class StartNewMeetingViewModel : BaseViewModel
    {
        /// <summary>
        /// Stored inverted in settings: true here means the personal ID is not the default for
        /// instant meetings.
        /// </summary>
        private bool usingOneTimePIN;

        private string _title;
        private bool _hasInstantMeeting = false;
        private bool _needShowNewMeetingView = false;
        public UpComingMeetings _instantMeeting;

        public Profile CurrentUser
        {
            get
            {
                return UserManager.Instance.GetUser();
            }
        }

        public MeetingType Result { get; private set; }
        public bool UsingOneTimePIN
        {
            get
            {
                return this.usingOneTimePIN;
            }
            set
            {
                // Every assignment, including the one in the constructor, writes the inverse to
                // DefaultUsePersonalIDForInstantMeeting and saves the configuration.
                SetValueAndRaiseEvent(ref this.usingOneTimePIN, value, () => this.UsingOneTimePIN);
                ConfigManager.AppSettings.DefaultUsePersonalIDForInstantMeeting = !value;
                ConfigManager.Save();
            }
        }

        public enum MeetingType
        {
            Cancel,
            FullMeeting
        }

        public StartNewMeetingViewModel()
        {
            // Because this goes through the property setter, loading the saved choice also saves
            // it straight back.
            UsingOneTimePIN = !ConfigManager.AppSettings.DefaultUsePersonalIDForInstantMeeting;
        }
        
        public ICommand CloseCommand
        {
            get
            {
                // The command parameter must be the exact name of a MeetingType member, "Cancel"
                // or "FullMeeting". Any other string makes Enum.Parse throw before Result is set
                // or the window closes.
                return new DelegateCommandWithParam<string>((type) =>
                {
                    this.Result = (MeetingType)Enum.Parse(typeof (MeetingType), type);       
                    WindowManager.Instance.CloseWindow(this.GetType());

                });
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
                SetValueAndRaiseEvent(ref _title, value, () => this.Title);
            }
        }
        public bool HasInstantMeeting
        {
            get
            {
                return _hasInstantMeeting;
            }
            set
            {
                SetValueAndRaiseEvent(ref _hasInstantMeeting, value, () => this.HasInstantMeeting);
            }
        }
        public bool NeedShowNewMeetingView
        {
            get
            {
                return _needShowNewMeetingView;
            }
            set
            {
                SetValueAndRaiseEvent(ref _needShowNewMeetingView, value, () => this.NeedShowNewMeetingView);
            }
        }

        /// <summary>
        /// Must be set to true by the caller for OnJoinMeeting to join the instant meeting; while
        /// it is false, the join command always takes the new-meeting path.
        /// </summary>
        public bool Flag { get; set; }

        /// <summary>
        /// Starts true, so the view shows loading until a caller clears it.
        /// </summary>
        private bool _isLoadingInstantMeeting = true;
        public bool IsLoadingInstantMeeting
        {
            get
            {
                return _isLoadingInstantMeeting;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isLoadingInstantMeeting, value, () => this.IsLoadingInstantMeeting);
            }
        }

        public UpComingMeetings InstantMeeting
        {
            get
            {
                return _instantMeeting;
            }
            set
            {
                SetValueAndRaiseEvent(ref _instantMeeting, value, () => this.InstantMeeting);
            }
        }

        public ICommand JoinCommand
        {
            get
            {
                return new DelegateCommand(new System.Action(OnJoinMeeting));
            }
        }
        private void OnJoinMeeting()
        {
            var winMo = WindowManager.Instance.GetAppWindowViewModel();
            // Joining needs both a loaded instant meeting and Flag. Otherwise the dialog shows the
            // new-meeting view, clears HasInstantMeeting and retitles itself.
            if(this.InstantMeeting != null && this.Flag)
            {
                WindowManager.Instance.CloseWindow(typeof(StartNewMeetingViewModel));
                MeetingPinHelper.JoinMeetingUsingPin(this.InstantMeeting.Attendance.Passcode);
            }
            else
            {
                this.NeedShowNewMeetingView = true;
                this.HasInstantMeeting = false;
                this.Title = "Start Instant Meeting";
            }
        }

    }
}
