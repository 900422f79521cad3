/*
 * A WPF control that shows one contact or a group of contacts, with presence and free/busy
 * information. Assigning Profiles fills in the rest: one profile supplies the user id,
 * registration, availability, email, free/busy times and tooltip, while two or more produce a
 * joined name list. Changing UserId pulls live presence from PresenceManager. Changing FreeAt or
 * BusyAt rebuilds the matching description through FreeBusyHelper. While the control is loaded it
 * subscribes to ProfilePresenceEvent and applies updates on the UI thread through UIRunner, and it
 * unsubscribes when unloaded. The RoomHeader and CallHeader display types skip the profile,
 * user-id and presence handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Properties;

namespace RenveDex.Controls
{
    public class UserAvatar : System.Windows.Controls.Control
    {
        /// <summary>
        /// Selects how names and details are derived. RoomHeader and CallHeader turn off the
        /// Profiles, UserId, Loaded and Unloaded handling. None gives the short " &amp; " or "+N"
        /// name form and suppresses Email. Any other value lists every full name and allows Email
        /// to be set.
        /// </summary>
        public enum DisplayTypeEnum
        {
            None,
            LoginUser,
            MessageHeader,
            RoomHeader,
            CallHeader,
            ContactList
        } ;

        #region DependencyProperties

        public static readonly DependencyProperty NeedShowIconProperty = DependencyProperty.Register("NeedShowIcon",
            typeof (bool), typeof (UserAvatar), new PropertyMetadata(true));

        public static readonly DependencyProperty CanAddFavoriteProperty = DependencyProperty.Register(
            "CanAddFavorite", typeof (bool), typeof (UserAvatar), new PropertyMetadata(false));

        public static readonly DependencyProperty IsMeetingChatProperty =
            DependencyProperty.Register("IsMeetingChat", typeof (bool), typeof (UserAvatar), new PropertyMetadata(false));

        /// <summary>
        /// No default is given, so it starts as null. Its change callback refreshes Availability
        /// from PresenceManager.
        /// </summary>
        public static readonly DependencyProperty UserIdProperty = DependencyProperty.Register("UserId",
            typeof (long?), typeof (UserAvatar), new PropertyMetadata(OnUserIdChanged));

        /// <summary>
        /// Written by OnProfilesChanges, and replaced by DisplayName on Loaded when DisplayName is
        /// not empty.
        /// </summary>
        public static readonly DependencyProperty FullNameProperty = DependencyProperty.Register("FullName",
            typeof (string), typeof (UserAvatar), new PropertyMetadata(System.String.Empty));

        public static readonly DependencyProperty EmailProperty = DependencyProperty.Register("Email",
            typeof (string), typeof (UserAvatar), new PropertyMetadata());

        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName",
            typeof (string), typeof (UserAvatar), new PropertyMetadata());

        /// <summary>
        /// With empty metadata, the default is the enum's zero value until presence or a profile
        /// supplies one.
        /// </summary>
        public static readonly DependencyProperty AvailabilityProperty =
            DependencyProperty.Register("Availability", typeof (Profile.AvailabilityEnum), typeof (UserAvatar),
                new PropertyMetadata());

        public static readonly DependencyProperty DisplayTypeProperty = DependencyProperty.Register("DisplayType",
            typeof (DisplayTypeEnum), typeof (UserAvatar), new PropertyMetadata(DisplayTypeEnum.None));

        public static readonly DependencyProperty IsGroupChatProperty = DependencyProperty.Register("IsGroupChat",
            typeof (bool), typeof (UserAvatar), new PropertyMetadata(false));

        public static readonly DependencyProperty IsFavoriteProperty = DependencyProperty.Register("IsFavorite",
            typeof (bool), typeof (UserAvatar), new PropertyMetadata(false));

        public static readonly DependencyProperty FreeBusyWindowProperty = DependencyProperty.Register("FreeBusyWindow",
            typeof (string), typeof (UserAvatar), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Its change callback writes FreeStatusDescription. Callbacks fire only when the value
        /// actually changes, so assigning the same time again does not rebuild the text.
        /// </summary>
        public static readonly DependencyProperty FreeAtProperty = DependencyProperty.Register("FreeAt", typeof (DateTime?), typeof (UserAvatar), new PropertyMetadata(null, OnFreeAtChanged));

        /// <summary>
        /// Its change callback writes BusyStatusDescription. It reads UserId at that moment, so
        /// UserId should be set first.
        /// </summary>
        public static readonly DependencyProperty BusyAtProperty = DependencyProperty.Register("BusyAt",
            typeof (DateTime?), typeof (UserAvatar), new PropertyMetadata(null, OnBusyAtChanged));

        public static readonly DependencyProperty IsRegisteredProperty =
            DependencyProperty.Register("IsRegistered", typeof (bool), typeof (UserAvatar), new PropertyMetadata(true));

        public static readonly DependencyProperty NeedShowStatusProperty = DependencyProperty.Register("NeedShowStatus",
            typeof (bool), typeof (UserAvatar), new PropertyMetadata(false));

        public static readonly DependencyProperty FreeStatusDescriptionProperty =
            DependencyProperty.Register("FreeStatusDescription", typeof (string), typeof (UserAvatar),
                new PropertyMetadata(string.Empty));


        public static readonly DependencyProperty BusyStatusDescriptionProperty =
            DependencyProperty.Register("BusyStatusDescription", typeof (string), typeof (UserAvatar),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Holds a suffix such as " +3". It is written only for DisplayType None with more than two
        /// profiles, and it is never cleared here.
        /// </summary>
        public static readonly DependencyProperty GroupChatParticipationInfoProperty =
            DependencyProperty.Register("GroupChatParticipationInfo", typeof (string), typeof (UserAvatar),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Its change callback derives the name, id and presence fields from the assigned
        /// collection.
        /// </summary>
        public static readonly DependencyProperty ProfilesProperty = DependencyProperty.Register("Profiles",
            typeof (ICollection<Profile>), typeof (UserAvatar), new PropertyMetadata(null, OnProfilesChanges));

        public static readonly DependencyProperty ShowToolTipProperty = DependencyProperty.Register("ShowToolTip",
            typeof (bool), typeof (UserAvatar), new PropertyMetadata(false));

        /// <summary>
        /// Text built by GetPresenceToolTip from the availability label and the combined free/busy
        /// description.
        /// </summary>
        public static readonly DependencyProperty PresenceToolTipProperty = DependencyProperty.Register(
            "PresenceToolTip", typeof (string), typeof (UserAvatar),
            new PropertyMetadata(null));

        /// <summary>
        /// Points the default style key at this type, so the control takes its template from its
        /// own theme style.
        /// </summary>
        static UserAvatar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (UserAvatar),
                new FrameworkPropertyMetadata(typeof (UserAvatar)));
        }

        /// <summary>
        /// Presence subscription is tied to Loaded and Unloaded, so it is active only while the
        /// control is in the tree. Focusable is false, so keyboard focus skips the avatar.
        /// </summary>
        public UserAvatar()
        {
            Loaded += UserAvatar_Loaded;
            Unloaded += UserAvatar_Unloaded;
            Focusable = false;
        }

        public ICollection<Profile> Profiles
        {
            get { return (ICollection<Profile>) GetValue(ProfilesProperty); }
            set { SetValue(ProfilesProperty, value); }
        }

        public string GroupChatParticipationInfo
        {
            get { return (string) GetValue(GroupChatParticipationInfoProperty); }
            set { SetValue(GroupChatParticipationInfoProperty, value); }
        }

        #endregion

        public long? UserId
        {
            get { return (long?) GetValue(UserIdProperty); }
            set { SetValue(UserIdProperty, value); }
        }

        public string FullName
        {
            get { return (string) GetValue(FullNameProperty); }
            set { SetValue(FullNameProperty, value); }
        }

        public string Email
        {
            get { return (string) GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        public string DisplayName
        {
            get { return (string) GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public Profile.AvailabilityEnum Availability
        {
            get { return (Profile.AvailabilityEnum) GetValue(AvailabilityProperty); }
            set { SetValue(AvailabilityProperty, value); }
        }

        public DisplayTypeEnum DisplayType
        {
            get { return (DisplayTypeEnum) GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }

        public bool IsGroupChat
        {
            get { return (bool) GetValue(IsGroupChatProperty); }
            set { SetValue(IsGroupChatProperty, value); }
        }

        public bool IsFavorite
        {
            get { return (bool) GetValue(IsFavoriteProperty); }
            set { SetValue(IsFavoriteProperty, value); }
        }

        public bool NeedShowStatus
        {
            get { return (bool) GetValue(NeedShowStatusProperty); }
            set { SetValue(NeedShowStatusProperty, value); }
        }

        public string FreeBusyWindow
        {
            get { return (string) GetValue(FreeBusyWindowProperty); }
            set { SetValue(FreeBusyWindowProperty, value); }
        }

        public DateTime? FreeAt
        {
            get { return (DateTime?) GetValue(FreeAtProperty); }
            set { SetValue(FreeAtProperty, value); }
        }

        public DateTime? BusyAt
        {
            get { return (DateTime?) GetValue(BusyAtProperty); }
            set { SetValue(BusyAtProperty, value); }
        }

        public bool IsRegistered
        {
            get { return (bool) GetValue(IsRegisteredProperty); }
            set { SetValue(IsRegisteredProperty, value); }
        }

        public string FreeStatusDescription
        {
            get { return (string) GetValue(FreeStatusDescriptionProperty); }
            set { SetValue(FreeStatusDescriptionProperty, value); }
        }

        public string BusyStatusDescription
        {
            get { return (string) GetValue(BusyStatusDescriptionProperty); }
            set { SetValue(BusyStatusDescriptionProperty, value); }
        }

        public string PresenceToolTip
        {
            get { return (string) GetValue(PresenceToolTipProperty); }
            set { SetValue(PresenceToolTipProperty, value); }
        }

        public bool ShowToolTip
        {
            get { return (bool) GetValue(ShowToolTipProperty); }
            set { SetValue(ShowToolTipProperty, value); }
        }

        public bool IsMeetingChat
        {
            get { return (bool) GetValue(IsMeetingChatProperty); }
            set { SetValue(IsMeetingChatProperty, value); }
        }

        public bool CanAddFavorite
        {
            get { return (bool) GetValue(CanAddFavoriteProperty); }
            set { SetValue(CanAddFavoriteProperty, value); }
        }

        public bool NeedShowIcon
        {
            get { return (bool) GetValue(NeedShowIconProperty); }
            set { SetValue(NeedShowIconProperty, value); }
        }

        /// <summary>
        /// Derives display fields from the new collection. A null value changes nothing, and the
        /// earlier values stay. An empty collection sets FullName to empty. For a single profile,
        /// UserId is set before FreeAt and BusyAt because their callbacks read UserId to build
        /// descriptions. The profile's Id must have a value, since .Value is read. Availability
        /// prefers PresenceManager's live value over the profile's stored one.
        /// </summary>
        private static void OnProfilesChanges(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userAvatar = (UserAvatar) d;

            if (userAvatar.DisplayType == DisplayTypeEnum.RoomHeader ||
                userAvatar.DisplayType == DisplayTypeEnum.CallHeader)
                return;

            var contacts = e.NewValue as ICollection<Profile>;
            if (contacts != null)
            {
                var fullnames = string.Empty;

                if (contacts.Count == 1)
                {
                    var contact = contacts.Single();
                    fullnames = contact.FullName;
                    d.SetValue(UserIdProperty, contact.Id);
                    d.SetValue(IsRegisteredProperty, contact.IsRegistered);
                    var availability = PresenceManager.Instance.GetPresence(contact.Id.Value) ??
                                       contact.Availability;
                    d.SetValue(AvailabilityProperty, availability);

                    // Email is set only outside None, and only when the full name is not simply
                    // the email address, compared case-insensitively. Otherwise the earlier Email
                    // stays.
                    if (userAvatar.DisplayType != DisplayTypeEnum.None)
                        if (!contact.FullName.Equals(contact.Email, StringComparison.OrdinalIgnoreCase))
                            d.SetValue(EmailProperty, contact.Email);

                    d.SetValue(FreeAtProperty, contact.FreeAt);
                    d.SetValue(BusyAtProperty, contact.BusyAt);
                    d.SetValue(
                        PresenceToolTipProperty,
                        GetPresenceToolTip(contact.Id.Value, availability, contact.FreeAt, contact.BusyAt)
                    );

                }
                else if (contacts.Count == 2)
                {
                    // Names are ordered by FirstName, or by FullName when FirstName is empty, and
                    // shown by DisplayName or FullName. For example, "Bea" (display "B.") and "Al"
                    // (no display, full name "Al Smith") give "Al Smith & B.".
                    if (userAvatar.DisplayType == DisplayTypeEnum.None)
                    {
                        fullnames = string.Join(" & ", contacts.OrderBy(x =>
                            string.IsNullOrEmpty(x.FirstName) ? x.FullName : x.FirstName)
                            .Select(x =>
                                string.IsNullOrEmpty(x.DisplayName) ? x.FullName : x.DisplayName));
                    }
                    else
                    {
                        fullnames = string.Join(", ", contacts.OrderBy(x =>
                            string.IsNullOrEmpty(x.FirstName) ? x.FullName : x.FirstName)
                            .Select(x => x.FullName));
                    }
                }
                else if (contacts.Count > 2)
                {
                    // Only the first two sorted names are shown, and the rest are counted. Five
                    // profiles give something like "Al Smith, B." plus " +3".
                    if (userAvatar.DisplayType == DisplayTypeEnum.None)
                    {
                        fullnames = string.Join(", ", contacts.OrderBy(x =>
                            string.IsNullOrEmpty(x.FirstName) ? x.FullName : x.FirstName).Take(2)
                            .Select(x =>
                                string.IsNullOrEmpty(x.DisplayName) ? x.FullName : x.DisplayName));

                        d.SetValue(GroupChatParticipationInfoProperty, " +" + (contacts.Count - 2));
                    }
                    else
                    {
                        fullnames = string.Join(", ", contacts.OrderBy(x =>
                            string.IsNullOrEmpty(x.FirstName) ? x.FullName : x.FirstName)
                            .Select(x => x.FullName));
                    }
                }

                d.SetValue(FullNameProperty, fullnames);

                // IsGroupChat is only ever set to true here. A later single-profile collection
                // leaves it unchanged.
                if (contacts.Count >= 2)
                {
                    d.SetValue(IsGroupChatProperty, true);
                }
            }
        }

        /// <summary>
        /// Refreshes Availability for the new id. If PresenceManager has no entry (null), the
        /// current Availability is kept. Clearing UserId to null also leaves Availability as it
        /// was.
        /// </summary>
        private static void OnUserIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userAvatar = (UserAvatar) d;

            if (userAvatar.DisplayType == DisplayTypeEnum.RoomHeader ||
                userAvatar.DisplayType == DisplayTypeEnum.CallHeader)
                return;
            if (userAvatar.UserId != null)
                userAvatar.Availability = PresenceManager.Instance.GetPresence(userAvatar.UserId.Value) ??
                                          userAvatar.Availability;
        }

        /// <summary>
        /// UserId is read through string conversion. A null UserId converts to an empty string,
        /// TryParse fails, and the description is requested with id 0. Only the free time is
        /// passed, with the final flag false; the tooltip path passes true.
        /// </summary>
        private static void OnFreeAtChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTime? freeAt = (DateTime?) e.NewValue;
            long userId;
            long.TryParse(Convert.ToString(d.GetValue(UserIdProperty)), out userId);

            string freeStatusComment = FreeBusyHelper.GetFreeBusyDescription(userId, freeAt, null, false);
            d.SetValue(FreeStatusDescriptionProperty, freeStatusComment);

        }

        /// <summary>
        /// Mirrors OnFreeAtChanged, but passes only the busy time and writes BusyStatusDescription.
        /// </summary>
        private static void OnBusyAtChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTime? busyAt = (DateTime?) e.NewValue;
            long userId;
            long.TryParse(Convert.ToString(d.GetValue(UserIdProperty)), out userId);


            string busyStatusComment = FreeBusyHelper.GetFreeBusyDescription(userId, null, busyAt, false);
            d.SetValue(BusyStatusDescriptionProperty, busyStatusComment);
        }

        #region EventHandlers

        /// <summary>
        /// Subscribes to presence updates and then syncs once, so any change made before the
        /// subscription is still picked up. The handler runs on the UI thread through UIRunner and
        /// ignores other profiles' updates. For the tooltip it takes FreeAt and BusyAt from the
        /// matching entry in Profiles rather than from the control's own properties. If Profiles is
        /// null or has no match, only Availability changes.
        /// </summary>
        private void UserAvatar_Loaded(object sender, RoutedEventArgs e)
        {
            if (DisplayType == DisplayTypeEnum.RoomHeader || DisplayType == DisplayTypeEnum.CallHeader)
                return;

            Managers.EventManager.Instance.Register<ProfilePresenceEvent>(this, arg => UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                if (UserId == arg.ProfilePresenceUpdate.ProfileId && UserId != null)
                {
                    Availability = arg.ProfilePresenceUpdate.PresenceStatus;
                    if (this.Profiles != null)
                    {
                        var prof = this.Profiles.FirstOrDefault(x => x.Id == this.UserId);
                        if (prof != null)
                        {
                            this.PresenceToolTip = GetPresenceToolTip(arg.ProfilePresenceUpdate.ProfileId, arg.ProfilePresenceUpdate.PresenceStatus, prof.FreeAt, prof.BusyAt);
                        }
                    }
                }
            }));

            if (UserId != null)
            {
                Availability = PresenceManager.Instance.GetPresence(UserId.Value) ?? Availability;
                this.PresenceToolTip = GetPresenceToolTip(UserId.Value, Availability, FreeAt, BusyAt);
            }

            // Runs on every load and overwrites any IsRegistered value that OnProfilesChanges set.
            SetValue(IsRegisteredProperty, true);

            // DisplayName wins over FullName, including a FullName that was built from Profiles
            // before the control loaded.
            if (!string.IsNullOrEmpty(DisplayName))
                SetValue(FullNameProperty, DisplayName);
        }

        /// <summary>
        /// Uses the same DisplayType guard as Loaded, so unregistering happens exactly where
        /// registering did.
        /// </summary>
        private void UserAvatar_Unloaded(object sender, RoutedEventArgs e)
        {
            if (DisplayType == DisplayTypeEnum.RoomHeader || DisplayType == DisplayTypeEnum.CallHeader)
                return;

            Managers.EventManager.Instance.Unregister<ProfilePresenceEvent>(this);
        }

        #endregion

        /// <summary>
        /// Starts with the availability label and appends " - " plus the free/busy description only
        /// when that description is not empty. For example, label A and description D give "A - D",
        /// and an empty description gives just "A".
        /// </summary>
        private static string GetPresenceToolTip(long profileId, Profile.AvailabilityEnum availability, DateTime? freeAt, DateTime? busyAt)
        {
            string presenceTooltip = string.Empty;
            presenceTooltip += EnumHelper.AvailabilityToDisplaySting(availability);

            string freeBusyDescription = FreeBusyHelper.GetFreeBusyDescription(profileId, freeAt, busyAt, true);
            if (!string.IsNullOrEmpty(freeBusyDescription))
            {
                presenceTooltip = string.Concat(presenceTooltip, " - ", freeBusyDescription);
            }

            return presenceTooltip;
        }
    }
}
