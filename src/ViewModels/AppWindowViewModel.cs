using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
    public partial class AppWindowViewModel : BaseViewModel, IDisposable
    {
        #region Fields

        private static readonly string[] RoomParentTypes = { "ChatRoom", "OrganizationChatRoom" };
        /// <summary>
        /// Start value of ConnectingCountDownTime, counted in ticks of the one-second connecting
        /// timer.
        /// </summary>
        private const int ConnectingBannerTimeout = 10;

        private readonly object currentMeetingLock = new object();
        private readonly object joinableMeetingsLock = new object();
        /// <summary>
        /// The banner's flag and its text share this lock in SetValueAndRaiseEvent.
        /// </summary>
        private readonly object connectingStatusLock = new object();
        private readonly object isCurrentUserMutedLock = new object();
        private readonly object isMuteOthersOnAnswerCheckedLock = new object();
        private readonly object isVideoAlwaysInFrontLock = new object();

        private Profile _currentUser;
        private Meeting _currentMeeting;
        private List<Meeting> _joinableMeetings = new List<Meeting>();
        private ConversationViewModel _currentConversationViewModel;
        private ConversationViewModel _currentFavoriteConversationViewModel;
        private RoomViewModel _currentRoomViewModel;
        private SearchViewModel _currentSearchViewModel;
        private ObservableCollection<RoomViewModel> _activeRooms = new ObservableCollection<RoomViewModel>();
        private ObservableCollection<SearchViewModel> _activeSearches = new ObservableCollection<SearchViewModel>();

        private bool _showConnectingStatus;
        private string _connectingStatus = string.Empty;
        private int? _connectingCountDownTime;
        private int? _countDownTime;
        private int? _upgradeProcess;
        private bool _showUpgradeBanner;
        private bool _showUpToDateBanner;
        private bool _needShowHome;
        private bool _needShowCoachMarks;
        private int _selectedTabIndex;
        private string _currentMatchedContent;
        private Contact _selectedContact;
        private bool _isCurrentUserMuted;
        private bool _isMuteOthersOnAnswerChecked;
        private bool _isVideoAlwaysInFront;
        private Profile.ManualAvailabilityEnum _manualAvailability;
        private NEOverlayVewModel _neOverlayVm;

        private string searchText;
        private string savedSearchingText;
        private bool isSearching;
        private bool isJumping;
        private DateTime dateTime = DateTime.Now;
        private AbstractMessage appWindowAbstractMessage;

        private readonly Meeting meetingDataContext = new Meeting();
        private WindowsDevice device;
        private object meetingsCreateActionHandle;

        private System.Threading.Timer checkUpgradeTimer;
        private System.Threading.Timer countDownTimer;
        private System.Timers.Timer connectingCountDownTimer;

        #endregion

        public AppWindowViewModel()
        {
            ActiveConversations = new ObservableCollection<ConversationViewModel>();
            FavoriteActiveConversations = new ObservableCollection<ConversationViewModel>();
            RosterViewModel = new RosterViewModel();

            LogoutCommand = new DelegateCommand(TriggerLogoutAppEvent);
            ShutDownCommand = new DelegateCommand(TriggerShutDownAppEvent);
            LaunchHelpCommand = new DelegateCommand(LaunchHelpWindow);
            LaunchInviteCommand = new DelegateCommand(LaunchInvitetWindow);
            LaunchAboutCommand = new DelegateCommand(LaunchAboutWindow);
            LaunchFeedbackCommand = new DelegateCommand(LaunchFeedbackWindow);
            LaunchNetworkDiagnosticCommand = new DelegateCommand(LaunchNetworkDiagnosticWindow);
            LaunchSettingsCommand = new DelegateCommand(LaunchSettingsWindow);
            LaunchMuteAllOthersCommand = new DelegateCommand(LaunchMuteAllOthers, CanExecuteCall);
            ResetTextSizeCommand = new DelegateCommand(OnResetTextSize);
            IncreaseTextSizeCommand = new DelegateCommand(OnIncreaseTextSize);
            DecreaseTextSizeCommand = new DelegateCommand(OnDecreaseTextSize);

            Init();

            // dueTime 0 and period -1 make DoUpgradeCheck run once, straight away, on a
            // thread-pool thread. The field keeps the timer from being collected.
            checkUpgradeTimer = new System.Threading.Timer(state => DoUpgradeCheck(), null, 0, -1);
        }

        #region Properties

        public RosterViewModel RosterViewModel { get; private set; }

        public Profile CurrentUser
        {
            get { return _currentUser; }
            set
            {
                // assigned every time: a refreshed profile equals the old one by Id
                _currentUser = value;
                RaisePropertyChanged(() => CurrentUser);
            }
        }

        public string CurrentUserFreeBusyDescription
        {
            get
            {
                var user = CurrentUser;
                // FreeAt is shown only while busy and BusyAt only while available, as a local
                // short time. Otherwise the text is empty.
                if (user != null && user.Availability == Profile.AvailabilityEnum.Busy && user.FreeAt.HasValue)
                {
                    return string.Format(Resources.AppWindowViewModel_CurrentUserFreeBusyDescription____Free_at__0_, user.FreeAt.Value.ToLocalTime().ToShortTimeString());
                }
                if (user != null && user.Availability == Profile.AvailabilityEnum.Available && user.BusyAt.HasValue)
                {
                    return string.Format(Resources.AppWindowViewModel_CurrentUserFreeBusyDescription____Busy_at__0_, user.BusyAt.Value.ToLocalTime().ToShortTimeString());
                }
                return string.Empty;
            }
        }

        public bool CurrentUserHasVanityUrl
        {
            get { return CurrentUser != null && CurrentUser.HasVanityUrl; }
        }

        public string CurrentUserDisplayVanityUrl
        {
            get { return CurrentUser != null ? CurrentUser.DisplayVanityUrl : string.Empty; }
        }

        public ObservableCollection<ConversationViewModel> ActiveConversations { get; private set; }

        public ObservableCollection<ConversationViewModel> FavoriteActiveConversations { get; private set; }

        public ConversationViewModel CurrentConversationViewModel
        {
            get { return _currentConversationViewModel; }
            set
            {
                // A null selection leaves the tab as it is.
                if (value != null) SelectedTabIndex = 1;
                AssignCurrentConversation(value, false);
            }
        }

        public ConversationViewModel CurrentFavoriteConversationViewModel
        {
            get { return _currentFavoriteConversationViewModel; }
            set
            {
                if (value != null) SelectedTabIndex = 2;
                AssignCurrentConversation(value, true);
            }
        }

        public RoomViewModel CurrentRoomViewModel
        {
            get { return _currentRoomViewModel; }
            set
            {
                if (value != null) SelectedTabIndex = 3;
                AssignCurrentRoomViewModel(value);
                if (value != null)
                {
                    value.IsSelected = true;
                }
            }
        }

        public Meeting CurrentMeeting
        {
            get { return _currentMeeting; }
            set
            {
                SetValueAndRaiseEvent(ref _currentMeeting, value, () => CurrentMeeting, currentMeetingLock);
                // A meeting replaces whatever was open. Setting null leaves the other selections
                // as they are, which keeps the clearing calls from AssignCurrentConversation from
                // cascading.
                if (value != null)
                {
                    CurrentRoomViewModel = null;
                    CurrentConversationViewModel = null;
                    CurrentFavoriteConversationViewModel = null;
                    CurrentSearchViewModel = null;
                    NeedShowHome = false;
                }
            }
        }

        public List<Meeting> JoinableMeetings
        {
            get { return _joinableMeetings; }
            set { SetValueAndRaiseEvent(ref _joinableMeetings, value, () => JoinableMeetings, joinableMeetingsLock); }
        }

        public bool ShowConnectingStatus
        {
            get { return _showConnectingStatus; }
            set
            {
                SetValueAndRaiseEvent(ref _showConnectingStatus, value, () => ShowConnectingStatus, connectingStatusLock);
                if (value)
                {
                    // the banner closes by itself if it still says "Connecting" when the count down ends
                    ConnectingCountDownTime = ConnectingBannerTimeout;
                    if (connectingCountDownTimer == null)
                    {
                        // With AutoReset false, each Start gives a single Elapsed one second
                        // later. The timer is made once and reused, and showing the banner again
                        // restarts the count at ConnectingBannerTimeout.
                        connectingCountDownTimer = new System.Timers.Timer(1000) { AutoReset = false };
                        connectingCountDownTimer.Elapsed += ConnectingCountDownTimer_Elapsed;
                    }
                    connectingCountDownTimer.Start();
                }
            }
        }

        public string ConnectingStatus
        {
            get { return _connectingStatus; }
            set { SetValueAndRaiseEvent(ref _connectingStatus, value, () => ConnectingStatus, connectingStatusLock); }
        }

        public int? ConnectingCountDownTime
        {
            get { return _connectingCountDownTime; }
            set { SetValueAndRaiseEvent(ref _connectingCountDownTime, value, () => ConnectingCountDownTime); }
        }

        public bool NeedShowCoachMarks
        {
            get { return _needShowCoachMarks; }
            set { SetValueAndRaiseEvent(ref _needShowCoachMarks, value, () => NeedShowCoachMarks); }
        }

        /// <summary>
        /// The main window's tab (Home, Messages, Favorites, Rooms, Search Results): set to the tab of what is opened,
        /// before NeedShowHome is cleared, so that the window shows it.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { SetValueAndRaiseEvent(ref _selectedTabIndex, value, () => SelectedTabIndex); }
        }

        /// <summary>
        /// Each read creates a new command.
        /// </summary>
        public ICommand SearchCommand => new DelegateCommand(() => EventManager.Instance.Send(new MessageSearchEvent { SearchingContent = SearchText }));

        public ICommand DismissCoachMarksCommand => new DelegateCommand(() =>
        {
            UserManager.Instance.SaveShowCoachMarks(false);
            NeedShowCoachMarks = false;
        });

        public NEOverlayVewModel NEOverlayVm
        {
            get { return _neOverlayVm; }
            set { SetValueAndRaiseEvent(ref _neOverlayVm, value, () => NEOverlayVm); }
        }

        public int TotalUnreadCount
        {
            get
            {
                return ActiveConversations.Concat(FavoriteActiveConversations).Sum(x => x.UnreadMessageCount);
            }
        }

        public int TotalRoomMessageCount
        {
            get { return ActiveRooms.Sum(x => x.UnreadMessageCount); }
        }

        public ICommand CloseConversationCommand => new DelegateCommandWithParam<ConversationViewModel>(viewModel => CloseConversation(viewModel, false));

        public ICommand CloseRoomCommand => new DelegateCommandWithParam<RoomViewModel>(OnCloseRoom);

        public ICommand MoveFavoriteCommand => new DelegateCommandWithParam<string>(MoveFavorite);

        #endregion

        #region Conversations

        private void AssignCurrentConversation(ConversationViewModel value, bool isFavorite)
        {
            // Cleared even when the same conversation is chosen again, since this runs before the
            // early return.
            IsJumping = false;

            var oldValue = isFavorite ? _currentFavoriteConversationViewModel : _currentConversationViewModel;
            // Choosing the open conversation again does not reload its messages or mark it read.
            if (oldValue == value)
            {
                return;
            }
            if (oldValue != null)
            {
                oldValue.IsSelected = false;
            }
            if (isFavorite)
            {
                _currentFavoriteConversationViewModel = value;
            }
            else
            {
                _currentConversationViewModel = value;
            }

            if (value != null)
            {
                value.IsSelected = true;
                // True only while the other selections are cleared, and back to false before the
                // messages load.
                value.ShouldScrollToBottom = true;
                // Clearing the other selections re-enters this method or the other setters with
                // null. Those calls only deselect and raise change, and a null CurrentMeeting
                // clears nothing more, so this does not loop.
                if (isFavorite)
                {
                    CurrentConversationViewModel = null;
                }
                else
                {
                    CurrentFavoriteConversationViewModel = null;
                }
                CurrentRoomViewModel = null;
                CurrentMeeting = null;
                CurrentSearchViewModel = null;
                value.ShouldScrollToBottom = false;
                NeedShowHome = false;

                if (!value.IsSearchResult)
                {
                    value.LoadCurrentConversationMessages();
                }
                if (value.UnreadMessageCount != 0)
                {
                    // Taken into a local so the queued read action keeps this conversation. The
                    // action runs later at Loaded priority, but the count is zeroed at once.
                    TextConversation conversation = value.Conversation;
                    UIRunner.Instance.BeginInvoke(DispatcherPriority.Loaded, () => new TextConversationReadAction(conversation).Do());
                    value.UnreadMessageCount = 0;
                    EventManager.Instance.Send(new RefreshEvmevoTitleEvent());
                }
            }

            if (isFavorite)
            {
                RaisePropertyChanged(() => CurrentFavoriteConversationViewModel);
            }
            else
            {
                RaisePropertyChanged(() => CurrentConversationViewModel);
            }
        }

        /// <summary>
        /// Puts the tab of a conversation after the new (unsent) ones, unless it is a favorite.
        /// </summary>
        private void AddActiveConversation(ConversationViewModel viewModel)
        {
            if (FavoriteActiveConversations.Contains(viewModel))
            {
                return;
            }

            // New (unsent) conversations are kept at the front, so the number of them, not
            // counting this one, is where it goes. E.g. [newA, newB, C, D] with D gives
            // insertIndex 2 and index 3, so the result is [newA, newB, D, C].
            var insertIndex = ActiveConversations.Count(x => x != viewModel && x.Conversation.IsNew);
            var index = ActiveConversations.IndexOf(viewModel);
            if (index < 0)
            {
                ActiveConversations.Insert(insertIndex, viewModel);
            }
            else if (index != insertIndex)
            {
                ActiveConversations.Move(index, insertIndex);
            }
        }

        public ConversationViewModel GetViewModelForConversation(TextConversation conversation, bool activateTab)
        {
            ConversationViewModel viewModel = TextConversationManager.Instance.GetViewModelForConversation(conversation);
            // Invoke waits, so the tab exists when the view model is returned. An existing tab is
            // not moved here; RefreshConversationList moves it when moveToTop is set.
            UIRunner.Instance.Invoke(() =>
            {
                if (!ActiveConversations.Contains(viewModel))
                {
                    AddActiveConversation(viewModel);
                }
                if (activateTab)
                {
                    SelectConversation(viewModel);
                }
            });
            return viewModel;
        }

        private void SelectConversation(ConversationViewModel viewModel)
        {
            if (FavoriteActiveConversations.Contains(viewModel))
            {
                CurrentFavoriteConversationViewModel = viewModel;
            }
            else
            {
                CurrentConversationViewModel = viewModel;
            }
        }

        private void RefreshConversationList(TextConversation conversation, bool requiresSelection, bool moveToTop)
        {
            // Queued, not waited on: the lookup and the count updates happen later on the UI
            // thread.
            UIRunner.Instance.BeginInvoke(() =>
            {
                ConversationViewModel viewModel = TextConversationManager.Instance.GetViewModelForConversation(conversation);
                if (moveToTop || !ActiveConversations.Contains(viewModel))
                {
                    AddActiveConversation(viewModel);
                }
                if (requiresSelection)
                {
                    SelectConversation(viewModel);
                }
                RaisePropertyChanged(() => TotalUnreadCount);
                RefreshTotalRoomMessageCount();
            });
        }

        private void ContactSelected(Profile receiver)
        {
            TextConversationManager.Instance.GetViewModelForProfileEx(receiver, viewModel =>
            {
                UIRunner.Instance.BeginInvoke(() =>
                {
                    if (!ActiveConversations.Contains(viewModel))
                    {
                        AddActiveConversation(viewModel);
                    }
                    SelectConversation(viewModel);
                });
            });
        }

        private void CreateGroupMessage()
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                // An empty draft (no receivers, no name) is reused, so repeated requests do not
                // open several blank tabs. A new one goes first, in line with the rule in
                // AddActiveConversation.
                var viewModel = ActiveConversations.FirstOrDefault(x =>
                    x.Conversation.Receivers == null && string.IsNullOrEmpty(x.Conversation.DisplayName));
                if (viewModel == null)
                {
                    // registered with TextConversationManager once it has receivers (ResolveDuplicateTabsEvent)
                    viewModel = new ConversationViewModel(new TextConversation());
                    ActiveConversations.Insert(0, viewModel);
                }
                CurrentConversationViewModel = viewModel;
            });
        }

        private void CloseConversation(ConversationViewModel viewModel, bool isFavorite)
        {
            var conversations = isFavorite ? FavoriteActiveConversations : ActiveConversations;
            var index = conversations.IndexOf(viewModel);
            if (index < 0)
            {
                return;
            }
            // Taken before the removal so the fallback below knows whether the closed tab was the
            // one shown.
            var wasSelected = viewModel.IsSelected;
            conversations.Remove(viewModel);

            // Favorites are neither hidden nor saved here. Their order is sent through
            // UpdateFavoritePositionEvent in MoveFavorite.
            if (!isFavorite)
            {
                TextConversationManager.Instance.HideActiveConversation(viewModel.Conversation);
                SaveActiveConversations();
            }

            if (wasSelected)
            {
                // The tab that slid into the closed one's place is chosen, or else the new last
                // one: closing index 2 of 3 selects index 1.
                if (conversations.Any())
                    SelectConversation(conversations[Math.Min(index, conversations.Count - 1)]);
                else if (ActiveRooms.Any())
                    CurrentRoomViewModel = ActiveRooms.First();
                else if (ActiveConversations.Any())
                    CurrentConversationViewModel = ActiveConversations.First();
                else
                    NeedShowHome = true;
            }
            RaisePropertyChanged(() => TotalUnreadCount);
        }

        /// <summary>
        /// Moves the selected favorite up ("-1") or down ("1") and saves its new position.
        /// </summary>
        private void MoveFavorite(string offset)
        {
            var viewModel = CurrentFavoriteConversationViewModel;
            var index = FavoriteActiveConversations.IndexOf(viewModel);
            // int.Parse throws on a parameter that is not a whole number. With no selected
            // favorite, index is -1 and nothing moves. From index 0, "-1" gives position -1, which
            // is ignored.
            var position = index + int.Parse(offset);
            if (index < 0 || position < 0 || position >= FavoriteActiveConversations.Count)
            {
                return;
            }
            FavoriteActiveConversations.Move(index, position);
            EventManager.Instance.Send(new UpdateFavoritePositionEvent { Conversation = viewModel.Conversation, Position = position });
        }

        private void SaveActiveConversations()
        {
            TextConversationManager.Instance.SaveActiveConversations(
                ActiveConversations.Where(x => !x.Conversation.IsNew).Select(x => x.Conversation.Id.Value).ToList());
        }

        private void FetchFavoriteConversations(Action<IList<FavoriteTextConversation>> callback)
        {
            TextConversationManager.Instance.LoadFavoriteTextConversations(favoriteConversations =>
            {
                // Invoke waits, so the tabs exist before callback runs. On failure the callback
                // still runs, with an empty list.
                UIRunner.Instance.Invoke(() =>
                {
                    foreach (var conversation in favoriteConversations)
                    {
                        var viewModel = TextConversationManager.Instance.GetViewModelForConversation(conversation);
                        viewModel.IsClickMenuToExecuteCommand = true;
                        viewModel.IsFavoriteConversation = true;
                        viewModel.IsClickMenuToExecuteCommand = false;
                        if (!FavoriteActiveConversations.Contains(viewModel))
                        {
                            FavoriteActiveConversations.Add(viewModel);
                        }
                    }
                });
                callback(favoriteConversations);
            }, () => callback(new List<FavoriteTextConversation>()));
        }

        private void FetchOpenConversations(Action<IList<RecentTextConversation>> callback)
        {
            TextConversationManager.Instance.LoadOpenTextConversations(openConversations =>
            {
                var savedConversations = TextConversationManager.Instance.GetActiveConversations();
                UIRunner.Instance.Invoke(() =>
                {
                    foreach (var conversation in openConversations.OrderBy(x => SavedPosition(savedConversations, x.Id)))
                    {
                        var viewModel = TextConversationManager.Instance.GetViewModelForConversation(conversation);
                        // A conversation already shown as a favorite gets no second tab.
                        if (!FavoriteActiveConversations.Contains(viewModel) && !ActiveConversations.Contains(viewModel))
                        {
                            ActiveConversations.Add(viewModel);
                        }
                    }
                    RaisePropertyChanged(() => TotalUnreadCount);
                    RefreshTotalRoomMessageCount();
                });
                callback(openConversations);
            }, () => callback(new List<RecentTextConversation>()));
        }

        private static int SavedPosition(List<long> savedIds, long? id)
        {
            var index = id.HasValue ? savedIds.IndexOf(id.Value) : -1;
            // Ids that were not saved, or are null, sort after all saved ones. OrderBy is stable,
            // so those keep the server's order. E.g. saved [7, 3] with ids 3, 9, 7 gives 7, 3, 9.
            return index < 0 ? int.MaxValue : index;
        }

        #endregion

        #region Rooms

        public RoomViewModel AddViewModelForRoom(ChatRoom room, bool activateTab)
        {
            RoomViewModel viewModel = ChatRoomManager.Instance.GetViewModelForRoom(room);
            UIRunner.Instance.Invoke(() =>
            {
                // A room is subscribed, stored and saved only the first time its tab opens.
                // OnCloseRoom undoes all three.
                if (!ActiveRooms.Contains(viewModel))
                {
                    ActiveRooms.Insert(0, viewModel);
                    viewModel.Subscribe();
                    ChatRoomManager.Instance.AddActiveRoom(room);
                    SaveActiveRooms();
                }
                if (activateTab)
                {
                    CurrentRoomViewModel = viewModel;
                }
            });
            return viewModel;
        }

        private void RoomSelected(ChatRoom room)
        {
            AddViewModelForRoom(room, true);
        }

        private void RoomCreated(ChatRoom room)
        {
            AddViewModelForRoom(room, true);
        }

        private void OnCloseRoom(RoomViewModel viewModel)
        {
            var index = ActiveRooms.IndexOf(viewModel);
            if (index < 0)
            {
                return;
            }
            ActiveRooms.Remove(viewModel);
            viewModel.Unsubscribe();
            ChatRoomManager.Instance.DeleteActiveRoom(viewModel.ChatRoom);
            SaveActiveRooms();

            // The fallback runs only when the closed room was the one shown. Its neighbour is
            // chosen as in CloseConversation. Rooms fall back to ordinary conversations, never to
            // favorites.
            if (_currentRoomViewModel == viewModel)
            {
                if (ActiveRooms.Any())
                    CurrentRoomViewModel = ActiveRooms[Math.Min(index, ActiveRooms.Count - 1)];
                else if (ActiveConversations.Any())
                    CurrentConversationViewModel = ActiveConversations.First();
                else
                    NeedShowHome = true;
            }
            RefreshTotalRoomMessageCount();
        }

        private void SaveActiveRooms()
        {
            // Every room tab needs an Id here. The saved list is the tab order.
            ChatRoomManager.Instance.SaveActiveRooms(ActiveRooms.Select(x => x.ChatRoom.Id.Value).ToList());
        }

        private void FetchOpenRooms(Action<IList<OpenChatRoom>> callback)
        {
            ChatRoomManager.Instance.LoadOpenChatRooms(openChatRooms =>
            {
                var savedRooms = ChatRoomManager.Instance.GetActiveRooms();
                UIRunner.Instance.Invoke(() =>
                {
                    foreach (var room in openChatRooms.OrderBy(x => SavedPosition(savedRooms, x.Id)))
                    {
                        var viewModel = ChatRoomManager.Instance.GetViewModelForRoom(room);
                        if (!ActiveRooms.Contains(viewModel))
                        {
                            // Added without Subscribe. Each is subscribed once its full room
                            // arrives below.
                            ActiveRooms.Add(viewModel);
                        }
                    }
                });
                // Runs before the full rooms arrive.
                callback(openChatRooms);

                // an open chat room only carries its id, name and mentions: take the full rooms for the tabs
                ChatRoomManager.Instance.LoadAllRooms(chatRooms => UIRunner.Instance.BeginInvoke(() =>
                {
                    // Only tabs still holding an OpenChatRoom are swapped. A room missing from the
                    // full list keeps its partial data, and a load error is only logged.
                    foreach (var viewModel in ActiveRooms.Where(x => x.ChatRoom is OpenChatRoom))
                    {
                        var chatRoom = chatRooms.FirstOrDefault(x => x.Id == viewModel.ChatRoom.Id);
                        if (chatRoom != null)
                        {
                            viewModel.ChatRoom = chatRoom;
                            viewModel.Subscribe();
                            // The shown room loads its messages only now, with the full room in
                            // place.
                            if (viewModel == CurrentRoomViewModel)
                            {
                                viewModel.LoadCurrentRoomMessages();
                            }
                        }
                    }
                }), err => LogManager.Instance.LogError("Error loading chat rooms..." + err.Message));
            }, () => callback(new List<OpenChatRoom>()));
        }

        private void SetCurrentRoomMessagesAsRead()
        {
            RoomViewModel viewModel = CurrentRoomViewModel;
            if (viewModel != null && (viewModel.UnreadMessageCount != 0 || viewModel.Mention))
            {
                // Counts are cleared only when the read action reports back, whereas conversations
                // are zeroed at once. A mention alone, with no unread messages, also marks the
                // room read.
                new ChatRoomReadAction(viewModel.ChatRoom).Do(() =>
                {
                    viewModel.UnreadMessageCount = 0;
                    viewModel.Mention = false;
                });
            }
        }

        private void RefreshTotalRoomMessageCount()
        {
            RaisePropertyChanged(() => TotalRoomMessageCount);
            // The sum is taken when the queued call runs on the UI thread, so updates queued
            // before it are counted.
            UIRunner.Instance.BeginInvoke(() =>
                EventManager.Instance.Send(new UnreadCountEvent { TotalUnreadCount = TotalUnreadCount + TotalRoomMessageCount }));
        }

        #endregion

        #region Meetings

        private void PollJoinableMeetings(Action callback)
        {
            meetingDataContext.GetJoinableMeetings(meetings =>
            {
                JoinableMeetings = meetings.Select(e => e as Meeting).ToList();
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }

        private void HandleJoinedCallEvent(JoinedCallEvent arg)
        {
            if (!arg.Clicked)
            {
                // a meeting found ringing at start up: ring it rather than join it
                EventManager.Instance.Send(new IncomingCallEvent { Meeting = arg.Meeting, PlayAudio = true });
                return;
            }
            // Refresh has to run first, because CurrentMeeting is read from the roster afterwards.
            // Setting it clears every other selection.
            RosterViewModel.Refresh(arg.Meeting, arg.UseMyAudio);
            CurrentMeeting = RosterViewModel.CurrentMeeting;
            RosterViewModel.IsRosterVisible = true;
        }

        private void OnAddCaller()
        {
            RosterViewModel.AddCallerCommand.Execute(null);
        }

        private void SetVideoAlwaysInFront(bool value)
        {
            RosterViewModel.IsVideoAlwaysInFront = value;
        }

        #endregion

        #region Windows

        public ICommand LaunchContactsCommand => new DelegateCommand(LaunchContactsWindow);

        public ICommand OpenChatRoomCommand => new DelegateCommand(() =>
            WindowManager.Instance.ShowModalWindow(typeof(RoomsPickerViewModel), true, null, typeof(AppWindowViewModel)));

        public ICommand StartMeetingCommand => new DelegateCommand(OnStartMeeting);

        private void LaunchContactsWindow()
        {
            var contactsViewModel = new ContactsViewModel(Resources.MyContacts, true);
            WindowManager.Instance.ShowModalWindow(typeof(ContactsViewModel), true, contactsViewModel, typeof(AppWindowViewModel));
            // Read after the modal window closes. Closing it without a pick opens nothing.
            if (contactsViewModel.SelectedProfile != null)
            {
                ContactSelected(contactsViewModel.SelectedProfile);
            }
        }

        private void OnStartMeeting()
        {
            var startNewMeetingViewModel = new StartNewMeetingViewModel();
            // Loading starts before the modal window blocks, so the result fills the dialog while
            // it is open. On error it counts as no instant meeting, and the new meeting view
            // shows.
            EvmevoRepository<UpComingMeetings>.Instance.Load(null, null,
                upComingMeetings => OnInstantMeetingLoaded(startNewMeetingViewModel, upComingMeetings.FirstOrDefault(x => x.IsAdhocMeeting)),
                err => OnInstantMeetingLoaded(startNewMeetingViewModel, null), true);

            WindowManager.Instance.ShowModalWindow(typeof(StartNewMeetingViewModel), true, startNewMeetingViewModel, typeof(AppWindowViewModel));
            // Read only after the modal window has closed.
            if (startNewMeetingViewModel.Result == StartNewMeetingViewModel.MeetingType.FullMeeting)
            {
                StartNewMeetingWithAddCaller(startNewMeetingViewModel.UsingOneTimePIN);
            }
        }

        private static void OnInstantMeetingLoaded(StartNewMeetingViewModel viewModel, UpComingMeetings instantMeeting)
        {
            viewModel.InstantMeeting = instantMeeting;
            viewModel.HasInstantMeeting = instantMeeting != null;
            viewModel.NeedShowNewMeetingView = instantMeeting == null;
            viewModel.Title = instantMeeting != null
                ? Resources.AppWindowViewModel_OnStartMeeting_Upcoming_Meeting
                : Resources.AppWindowViewModel_OnStartMeeting_Start_Instant_Meeting;
            viewModel.IsLoadingInstantMeeting = false;
        }

        #endregion

        #region Events

        private void HandleLogoutEvent(LogoutAppEvent arg)
        {
            // The handle is cleared so a later logout does not remove the action a second time.
            if (device != null && meetingsCreateActionHandle != null)
            {
                device.RemoveCreateAction(meetingsCreateActionHandle);
                meetingsCreateActionHandle = null;
            }
        }

        private void HandleProfileUpdateEvent(ProfileUpdateEvent arg)
        {
            OnUpdateVanityUrlDone(arg);
            RaisePropertyChanged(() => CurrentUserFreeBusyDescription);
        }

        private void LaunchSettingsWindow()
        {
            // On a conference room computer, settings are reached only through a password prompt.
            if (ConfigManager.AppSettings.IsConferenceRoomComputer)
            {
                var passwordRequiredViewModel = new PasswordRequiredViewModel(PasswordRequiredTypeEnum.ViewSettings);
                WindowManager.Instance.ShowModalWindow(typeof(PasswordRequiredViewModel), true, passwordRequiredViewModel);
            }
            else
            {
                WindowManager.Instance.ShowModalWindow(typeof(SettingsViewModel), true, null, typeof(AppWindowViewModel));
            }
        }

        #endregion
    }
}
