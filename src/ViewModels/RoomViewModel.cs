/*
 * Backs the view of one chat room. It holds the room model, rebuilds the member, contact and
 * mention lists from it, keeps the visible message list, and sends, pages and merges messages
 * through the repository singletons. Server pushes reach it through handlers that Subscribe
 * attaches to the room and Unsubscribe detaches; these add or replace messages, swap in newer room
 * copies, update unread counts, and remove the room when the user loses membership or the room is
 * destroyed. Repository and push callbacks change Messages and the contact collections through
 * UIRunner. Nothing is received from the room until Subscribe is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using RenveDex.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
    /// <summary>
    /// Implements IDisposable so that Dispose can detach the room push handlers and every
    /// EventManager registration held for this instance, including the one made in the constructor.
    /// </summary>
    public class RoomViewModel : AbstractConversationViewModel, IDisposable
	{
		/// <summary>
		/// Serializes the compare-and-replace in the ChatRoom setter. That setter is reached from
		/// the constructor, from the push handlers and from repository callbacks.
		/// </summary>
		private readonly object chatRoomLock = new object();
		private ChatRoom _chatRoom;
        public static ChatRoomMessage StaticChatRoomMessage;

		public ChatRoom ChatRoom
		{
			get { return _chatRoom; }
			// A new value replaces the current room only if it is a different room or a newer copy
			// of the same one, so an equal but older push cannot overwrite fresher data. Change
			// notifications then cover the room and the properties derived from it: Mention and
			// Title always, and the owner, admin and add-member checks for rooms that are not an
			// OpenChatRoom.
			set
			{
				lock (chatRoomLock) {
					if (!value.Equals(_chatRoom) || value.IsNewerThan(_chatRoom))
					{
						_chatRoom = value;

						RaisePropertyChanged(() => ChatRoom);
						RaisePropertyChanged(() => Mention);
						RaisePropertyChanged(() => Title);

					    if (!(ChatRoom is OpenChatRoom))
					    {
					        RaisePropertyChanged(() => IsCurrentUserRoomOwner);
					        RaisePropertyChanged(() => IsCurrentUserRoomAdmin);
					        RaisePropertyChanged(() => CanCurrentUserAddMembers);
					    }
					    else
					    {
					        // For an OpenChatRoom the unread badge is taken directly from the
					        // room's SelfMentionCount, cast to int.
					        UnreadMessageCount = (int)ChatRoom.SelfMentionCount;
					    }
					}
				}

                // The member lists are rebuilt on the UI thread on every assignment, including one
                // that the check above rejected. The queued work reads ChatRoom when it runs, so
                // it reflects whichever room is current at that moment rather than the value
                // passed in.
                UIRunner.Instance.BeginInvoke(() =>
                {
                    // All three lists are cleared first so that members who left the room
                    // disappear. Subscribers and NonSubscribers carry an admin flag, while
                    // Contacts holds the same profiles without one.
                    Subscribers.Clear();
                    NonSubscribers.Clear();
                    Contacts.Clear();

                    if (ChatRoom.Subscribers != null)
                    {
                        foreach (var profile in ChatRoom.Subscribers)
                        {
                            // Flag is true only when the profile has a membership entry with the
                            // Admin role, and a profile with no membership entry gets false. For
                            // example, memberships [{MemberId 7, Admin}] flag profile 7 and leave
                            // profile 9 unflagged.
                            var membership = ChatRoom.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == profile.Id);
                            Subscribers.Add(new Contact
                            {
                                Profile = profile,
                                Flag = membership != null && membership.Role == MembershipRole.Admin
                            });
                            Contacts.Add(new Contact
                            {
                                Profile = profile
                            });
                        }
                    }

                    // Non-subscribers are handled the same way as subscribers, so Contacts ends up
                    // holding subscribers first and then non-subscribers.
                    if (ChatRoom.NonSubscribers != null)
                    {
                        foreach (var profile in ChatRoom.NonSubscribers)
                        {
                            var membership = ChatRoom.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == profile.Id);
                            NonSubscribers.Add(new Contact
                            {
                                Profile = profile,
                                Flag = membership != null && membership.Role == MembershipRole.Admin
                            });
                            Contacts.Add(new Contact
                            {
                                Profile = profile
                            });
                        }
                    }
                    MentionContactsList.Clear();
                    // Assigning a new collection goes through the MentionContactsList setter,
                    // which raises its change notification so bound views pick up the rebuilt
                    // list.
                    MentionContactsList = CopyHelper.Copy(Contacts);
                    // The two profiles returned by GetSpecialProfiles, first with true and then
                    // with false, are appended after the room members, so they appear at the end
                    // of the mention popup.
                    MentionContactsList.Add(new Contact
                    {
                        Profile = Profile.GetSpecialProfiles(true)
                    });
                    MentionContactsList.Add(new Contact
                    {
                        Profile = Profile.GetSpecialProfiles(false)
                    });
                    return;
                });
			}
		}

        public bool IsSearchResult { get; set; }

        /// <summary>
        /// Source for the mention popup: the room contacts plus the two special profiles, narrowed
        /// by FilterText.
        /// </summary>
        private ObservableCollection<Contact> _mentionContactsList = new ObservableCollection<Contact>();

        public ObservableCollection<Contact> MentionContactsList
        {
            get { return _mentionContactsList; }
            set { SetValueAndRaiseEvent(ref _mentionContactsList, value, () => MentionContactsList); }
        }

        private readonly object subscriberLock = new object();
		private ObservableCollection<Contact> _subscribers = new ObservableCollection<Contact>();
		public ObservableCollection<Contact> Subscribers
		{
			get { return _subscribers; }
		}

		private readonly object nonSubscriberLock = new object();
		private ObservableCollection<Contact> _nonSubscribers = new ObservableCollection<Contact>();
		public ObservableCollection<Contact> NonSubscribers
		{
			get { return _nonSubscribers; }
		}

	    /// <summary>
	    /// Messages are kept oldest first. History pages are inserted before the current items,
	    /// while sends and pushes are appended at the end. The first and last items are the anchors
	    /// for the before and after queries in OnLoadRoomMessageHistory.
	    /// </summary>
	    public ObservableCollectionEx<ChatRoomMessage> _messages = new ObservableCollectionEx<ChatRoomMessage>();


	    public ObservableCollectionEx<ChatRoomMessage> Messages
	    {
	        get { return _messages; }
	    }

        /// <summary>
        /// Holds text while no input box is attached; the ChatInputBox setter moves it into the box
        /// once and then clears it.
        /// </summary>
        public string ContentDraft { get; set; }

        private CustomRichTextBox _chatInputBox;
        public CustomRichTextBox ChatInputBox
        {
            get { return _chatInputBox; }
            // A pending draft is applied to the newly attached box and then dropped, so a box
            // attached later starts without it. A null or empty draft leaves the content of the
            // box as it is.
            set
            {
                _chatInputBox = value;
                if (!String.IsNullOrEmpty(ContentDraft))
                {
                    _chatInputBox.Content = ContentDraft;
                    ContentDraft = null;
                }
            }
        }

        public string Title
		{
		    // Falls back to an empty string when no room is set, so bindings never receive null
		    // from this property.
		    get { return ChatRoom == null ? String.Empty : ChatRoom.Name; }
		}

		/// <summary>
		/// The user counts as owner when the signed-in user equals the room's Profile; the result
		/// is false when no user is signed in.
		/// </summary>
		public bool IsCurrentUserRoomOwner 
		{ 
			get 
			{ 
				var user = UserManager.Instance.GetUser();
				return user != null && user.Equals(ChatRoom.Profile);
			}
		}

		/// <summary>
		/// The user counts as admin when their membership entry in the room has the Admin role. The
		/// result is false when there is no user, no membership list, or no entry for the user.
		/// </summary>
		public bool IsCurrentUserRoomAdmin
		{
			get
			{
				var user = UserManager.Instance.GetUser();
				if (user != null && ChatRoom.ChatRoomMemberships != null)
				{
					var membership = ChatRoom.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == user.Id);
					return membership != null && membership.Role == MembershipRole.Admin;
				}
				return false;
			}
		}

		/// <summary>
		/// Adding members is allowed in an open room or for an admin. A signed-in user and a
		/// non-null membership list are required first; without them the result is false, even for
		/// open rooms.
		/// </summary>
		public bool CanCurrentUserAddMembers
		{
			get
			{
				var user = UserManager.Instance.GetUser();
				if (user != null && ChatRoom.ChatRoomMemberships != null)
				{
					var membership = ChatRoom.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == user.Id);
					return ChatRoom.IsOpen || IsCurrentUserRoomAdmin;
				}
				return false;
			}
		}

        private bool _showMentionPopup;
        public bool ShowMentionPopup
        {
            get { return _showMentionPopup; }
            set { SetValueAndRaiseEvent(ref _showMentionPopup, value, () => ShowMentionPopup); }
        }

        private readonly object _filterTextLock = new object();
        private string _filterText = string.Empty;
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // The new text is stored under _filterTextLock, and then MentionContactsList is
                // filtered by it on every assignment.
                SetValueAndRaiseEvent(ref _filterText, value, () => FilterText, _filterTextLock);
                Contact.FilterByName(MentionContactsList, value);
            }
        }

        /// <summary>
        /// Path of the file queued for the next send. A non-empty value alone is enough for Return
        /// to send with no text, and a successful hand-off to DoSend clears it.
        /// </summary>
        private string _attachFilePath;
        public string AttachFilePath
        {
            get { return _attachFilePath; }
            set
            {
                _attachFilePath = value;
                RaisePropertyChanged(() => AttachFilePath);
            }
        }

        private readonly ObservableCollection<Contact> _contacts = new ObservableCollection<Contact>();
		public ObservableCollection<Contact> Contacts
		{
            get { return _contacts; }
		}

		private bool _shouldScrollToBottom;
        /// <summary>
        /// DoSend sets this to true before it appends the local copy of a message, so the view
        /// follows the user's own sends.
        /// </summary>
        public bool ShouldScrollToBottom
        {
			get { return _shouldScrollToBottom; }
			set { SetValueAndRaiseEvent(ref _shouldScrollToBottom, value, () => ShouldScrollToBottom); }
		}

		private readonly object _canExecuteLoadRoomMessageHistoryLock = new object();
		private bool _canExecuteLoadRoomMessageHistory = true;

		/// <summary>
		/// Gate for paging with an empty argument in OnLoadRoomMessageHistory. It is closed while a
		/// page request is in flight, reopened when the request finishes or fails, and reset to
		/// true by LoadCurrentRoomMessages.
		/// </summary>
		public bool CanExecuteLoadRoomMessageHistory
		{
			get { return _canExecuteLoadRoomMessageHistory; }
			set { SetValueAndRaiseEvent(ref _canExecuteLoadRoomMessageHistory, value, () => CanExecuteLoadRoomMessageHistory, _canExecuteLoadRoomMessageHistoryLock); }
		}

		public ICommand AddPersonCommand
		{
			get; 
			private set;
		}

	    public ICommand OpenConversationCommand 
		{ 
			get; 
			private set; 
		}

		/// <summary>
		/// Created in the constructor, and created again by LoadCurrentRoomMessages whenever one
		/// already exists.
		/// </summary>
		public ICommand LoadRoomMessageHistoryCommand
		{
			get; 
			private set; 
		}

        public ICommand SendCommand
        {
            get; set;
        }

        public ICommand EditMembersCommand
        {
            get; 
            private set;
        }

        public ICommand EditRoomCommand
        {
            get;
            private set;
        }

        public ICommand KeyDownCommand
        {
            get; set;
        }

        private Paragraph _contentBlock;
        /// <summary>
        /// Paragraph bound to the rich input box. A send sets it to null, and a failed send in a
        /// normal room can put the sent paragraph back so the text is not lost.
        /// </summary>
        public Paragraph ContentBlock
        {
            get { return _contentBlock; }
            set { SetValueAndRaiseEvent(ref _contentBlock, value, () => ContentBlock); }
        }

        /// <summary>
        /// Read by the error path in DoSend to decide whether failed text can be restored into a
        /// normal room's input without overwriting something typed since the send.
        /// </summary>
        public bool IsChatInputBoxEmpty { get; set; }

        private string _chatInput;
        /// <summary>
        /// Plain-text input used by OnKeyDown and by meeting chats. OnSend clears it once a send
        /// has been handed to DoSend.
        /// </summary>
        public string ChatInput
        {
            get { return _chatInput; }
            set
            {
                _chatInput = value;
                RaisePropertyChanged(() => ChatInput);
            }
        }

        private bool _mention;
        public bool Mention
        {
            // Reading Mention recomputes it from the room. For an OpenChatRoom it is any positive
            // SelfMentionCount; for other rooms it is the room's mention flag for the signed-in
            // user.
            get
            {
                _mention = ChatRoom is OpenChatRoom
                    ? ChatRoom.SelfMentionCount > 0
                    : ChatRoom.GetMentionForProfile(UserManager.Instance.GetUser());
                // When mentioned and the unread count is still 0, the count is seeded from the
                // room's unread mention count. Reading the property can therefore raise
                // UnreadMessageCount notifications and a title refresh.
                if (_mention && UnreadMessageCount == 0)
                {
                    UnreadMessageCount = (int)ChatRoom.GetUnreadMentionCountForProfile(UserManager.Instance.GetUser());
                }
                return _mention;
            }
            set
            {
                // Clearing the flag also zeroes the counter held by the room: SelfMentionCount for
                // an OpenChatRoom, or the current user's unread count for other rooms when a user
                // is signed in. Setting the flag to true changes only the local field.
                if (!value)
                {
                    if (ChatRoom is OpenChatRoom)
                    {
                        ChatRoom.SelfMentionCount = 0;
                    }
                    else
                    {
                        var user = UserManager.Instance.GetUser();
                        if (user != null)
                        {
                            ChatRoom.SetUnreadCountForProfile(user, 0);
                        }
                    }
                }
                SetValueAndRaiseEvent(ref _mention, value, () => Mention);
            }
        }

        private bool _isSelected;
        /// <summary>
        /// Selection decides whether pushed messages are marked read and whether the removal
        /// dialogs in the room update handler appear.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetValueAndRaiseEvent(ref _isSelected, value, () => IsSelected); }
        }

        /// <summary>
        /// True while the user's own leave request is in flight, so the room update handler does
        /// not treat the resulting missing membership as a removal by someone else. It is reset
        /// only on failure.
        /// </summary>
        private bool isLeavingRoom;

        /// <summary>
        /// Tokens returned by the room's Add...Action calls. They are needed to remove the same
        /// handlers later, and while they are non-null they mark this instance as subscribed.
        /// </summary>
        private object handleMsgCreateAction;
        private object handleRoomUpdateAction;
        private object handleRoomDestroyAction;
        private object handleMsgUpdateAction;

        /// <summary>
        /// ChatRoom is assigned before any command exists, and that assignment already queues the
        /// member list rebuild on the UI thread. The RefreshCallButtonStatusEvent registration
        /// stays in place until Dispose calls UnregisterAll.
        /// </summary>
        public RoomViewModel(ChatRoom room)
		{
		    ChatRoom = room;
			AddPersonCommand = new DelegateCommand(OnAddPerson);
            OpenConversationCommand = new DelegateCommandWithParam<Contact>(OnOpenConversation);
            SendCommand = new DelegateCommandWithParam<SendChatRoomMessageEvent>(OnSend);
            EditMembersCommand = new DelegateCommand(OnEditMembers);
            EditRoomCommand = new DelegateCommand(OnEditRoom);
            LoadRoomMessageHistoryCommand = new DelegateCommandWithParam<string>(OnLoadRoomMessageHistory);
		    KeyDownCommand = new DelegateCommandWithParam<KeyEventArgs>(OnKeyDown);
		    EventManager.Instance.Register<RefreshCallButtonStatusEvent>(this, status =>{
		        IsCallButtonEnabled = status.IsEnabled;
		    });
		}

        private void OnKeyDown(KeyEventArgs args)
	    {
            // Return sends unless the modifier state is exactly Shift. Shift+Return is left
            // unhandled for the input box, while Ctrl+Return or Ctrl+Shift+Return still send.
            if (args.Key == Key.Return &&
                Keyboard.Modifiers != ModifierKeys.Shift)
            {
                if (CanExecuteSend())
                {
                    // Keyboard sends carry an empty mention list, which OnSend stores on the
                    // message as null.
                    OnSend(new SendChatRoomMessageEvent { Content = ChatInput, ChatRoomMentions = new List<ChatRoomMention>() });
                }
                // Return is marked handled even when there is nothing to send, so a plain Return
                // never reaches the input box.
                args.Handled = true;
            }
	    }

	    private bool CanExecuteSend()
	    {
            // Whitespace-only text counts as empty unless a file is attached. For example, "   "
            // with no attachment does not send, and the same text with an attachment does.
            return !String.IsNullOrWhiteSpace(ChatInput) || !String.IsNullOrEmpty(AttachFilePath);
	    }

	    private void OnOpenConversation(Contact profileInfo)
	    {
	        var profile = profileInfo.Profile;
	        // Clicking a member opens a direct conversation through ContactSelectedEvent; clicking
	        // the current user's own entry does nothing.
	        if (!profile.IsCurrentUser)
	        {
	            EventManager.Instance.Send(new ContactSelectedEvent {Receiver = profile});
	        }
	    }

	    private bool isLoadingAfterMessage;

        /// <summary>
        /// Set while an "after" query runs. Together with IsLoadingMessage, it blocks every further
        /// history request in OnLoadRoomMessageHistory.
        /// </summary>
        public bool IsLoadingAfterMessage
        {
            get { return isLoadingAfterMessage; }
            set { SetValueAndRaiseEvent(ref isLoadingAfterMessage, value, () => IsLoadingAfterMessage); }
        }

        private bool isLoadingMessage;

        public bool IsLoadingMessage
        {
            get { return isLoadingMessage; }
            set { SetValueAndRaiseEvent(ref isLoadingMessage, value, () => IsLoadingMessage); }
        }

        /// <summary>
        /// Held around the whole error handling in DoSend's failure callback.
        /// </summary>
        private object lockObject = new object();
	    /// <summary>
	    /// Number of the last history page merged into Messages. It is 1 after
	    /// LoadCurrentRoomMessages loads the initial page and is incremented before each older page
	    /// is requested.
	    /// </summary>
	    private int page = 1;

	    private int _unreadMessageCount;

        public int UnreadMessageCount
        {
            get { return _unreadMessageCount; }
            set { 
                SetValueAndRaiseEvent(ref _unreadMessageCount, value, () => UnreadMessageCount);
                // Each assignment also sends RefreshEvmevoTitleEvent, so every increment made by a
                // push triggers its own title refresh.
                EventManager.Instance.Send(new RefreshEvmevoTitleEvent());
            }
        }

        /// <summary>
        /// Time of the last accepted "after" query, used to drop repeat queries within one second.
        /// It starts at construction time, so an "after" query within a second of construction is
        /// dropped as well.
        /// </summary>
        private DateTime dateTime = DateTime.Now;

        /// <summary>
        /// The argument picks the mode. The "before" resource string fetches messages older than
        /// the first item, the "after" string fetches messages newer than the last item, and a null
        /// or empty string requests the next numbered page.
        /// </summary>
        private void OnLoadRoomMessageHistory(string str)
        {
            // Nothing happens while either loading flag is set, so repeated triggers from
            // scrolling cannot start overlapping requests.
            if (IsLoadingMessage || IsLoadingAfterMessage) return;
            if (!String.IsNullOrEmpty(str))
            {
                if (str.Equals(Resources.RoomViewModel_OnLoadRoomMessageHistory_before))
                {
                    // With no messages there is no anchor id to query from, so the request is
                    // skipped.
                    if (Messages.Count <= 0)
                    {
                        return;
                    }
                    var lastMessage = Messages[0];
                    IsLoadingMessage = true;

                    // The query asks for messages older than the current first item, using its Id
                    // and the room Id, and the results are prepended to the list.
                    EvmevoRepository<MessageSearchRoomBefore>.Instance.Load(new MessageSearchRoomBefore { ParentId = ChatRoom.Id, Id = lastMessage.Id}, null, msg =>
                    {
                        if (msg.Count > 0)
                        {
                            // The current list is copied on the callback thread. The UI thread
                            // then rebuilds Messages as the fetched messages followed by that
                            // copy.
                            var tempMessages = new ObservableCollection<ChatRoomMessage>(Messages);
                            var _lastMessage = tempMessages.Count > 0 ? tempMessages[0] : null;
                            UIRunner.Instance.BeginInvoke(() =>
                            {
                                Messages.Clear();
                                for (int i = 0; i < msg.Count; i++)
                                {
                                    Messages.Add(msg[i]);
                                }
                                for (int i = 0; i < tempMessages.Count; i++)
                                {
                                    Messages.Add(tempMessages[i]);
                                }

                                // Scrolls back to the item that was first before the insert,
                                // identified by its ClientUuid when set and by UUID otherwise, so
                                // the view stays on what the user was reading.
                                if (_lastMessage != null)
                                {
                                    EventManager.Instance.Send(new ScrollToOffset
                                    {
                                        UniqueId = _lastMessage.ClientUuid != null ? _lastMessage.ClientUuid : _lastMessage.UUID
                                    });
                                }
                            });
                        }
                        // The flag is cleared as soon as the callback runs, before the queued
                        // rebuild executes. The error callback clears it too, so a failed query
                        // does not block later ones.
                        IsLoadingMessage = false;
                    }, err =>
                    {
                        IsLoadingMessage = false;
                    }, true);
                }
                else if (str.Equals(Resources.RoomViewModel_OnLoadRoomMessageHistory_after))
                {
                    if (Messages.Count <= 0)
                    {
                        return;
                    }
                    var lastMessage = Messages[Messages.Count - 1];
                    // The anchor needs a server Id. A message appended by DoSend is created
                    // without one until the server's copy replaces it, so no query runs while the
                    // last item is still pending.
                    if (!lastMessage.Id.HasValue)
                    {
                        return;
                    }
                    IsLoadingAfterMessage = true;
                    var now = DateTime.Now;
                    var diff = now.Subtract(dateTime).TotalSeconds;
                    // Throttle: a second "after" request within one second of the last accepted
                    // one is dropped. For example, if a request was accepted at 12.0 s, a call at
                    // 12.8 s gives a diff of 0.8 and returns, while a call at 13.5 s gives 1.5,
                    // proceeds, and becomes the new reference.
                    if (diff <= 1)
                    {
                        IsLoadingAfterMessage = false;
                        return;
                    }
                    dateTime = now;

                    EvmevoRepository<MessageSearchRoomAfter>.Instance.Load(new MessageSearchRoomAfter(){ParentId = ChatRoom.Id, Id = lastMessage.Id}, null, msg =>
                    {
                        if (msg.Count > 0)
                        {
                            // The copy of the existing items comes first and the new messages
                            // follow, keeping the list oldest first. Unlike the before mode, no
                            // scroll event is sent here.
                            ObservableCollection<ChatRoomMessage> savedMessages = new ObservableCollection<ChatRoomMessage>(Messages);
                            UIRunner.Instance.BeginInvoke(() =>
                            {
                                Messages.Clear();
                                for (int i = 0; i < savedMessages.Count; i++)
                                {
                                    Messages.Add(savedMessages[i]);
                                }
                                for (int i = 0; i < msg.Count; i++)
                                {
                                    Messages.Add(msg[i]);
                                }
                            });
                        }
                        IsLoadingAfterMessage = false;
                    }, err =>
                    {
                        IsLoadingAfterMessage = false;
                    }, true);
                }
            }
            else
            {
                // Paging runs only once the command exists and no page request is pending. The
                // gate is closed before the request goes out.
                if (LoadRoomMessageHistoryCommand != null && CanExecuteLoadRoomMessageHistory)
                {
                    // Load new history
                    IsLoadingMessage = true;
                    CanExecuteLoadRoomMessageHistory = false;
                    var repo = EvmevoRepository<ChatRoomMessage>.Instance;
                    // ++page sends the next page number under the page resource key. After
                    // LoadCurrentRoomMessages has set page to 1, the first call asks for page 2.
                    repo.Load(new ChatRoomMessage
                    {
                        ChatRoom = ChatRoom
                    }, new Dictionary<string, object> { { Resources.RoomViewModel_OnLoadRoomMessageHistory_page, ++page } },
                        messages =>
                        {
                            IsLoadingMessage = false;
                            if (!messages.Any())
                            {
                                // An empty page means there is no older history. The counter goes
                                // back so the next attempt asks for the same page again, and
                                // paging is re-enabled. For example, if page 3 returns nothing,
                                // page is left at 2.
                                --page;
                                CanExecuteLoadRoomMessageHistory = true;
                                return;
                            }

                            UIRunner.Instance.BeginInvoke(DispatcherPriority.Normal, () =>
                            {
                                // The older page comes first and then the existing items, each
                                // skipping anything already added. Overlap between the page and
                                // the current list therefore produces no duplicates; matching
                                // relies on ChatRoomMessage equality.
                                var savedMessages = new ObservableCollection<ChatRoomMessage>(Messages);
                                Messages.Clear();
                                foreach (var message in messages)
                                {
                                    if (Messages.Contains(message))
                                        continue;
                                    // Fetched messages are linked to this view model's room
                                    // instance before they are shown.
                                    message.ChatRoom = this.ChatRoom;
                                    Messages.Add(message);
                                }
                                foreach (var message in savedMessages)
                                {
                                    if (Messages.Contains(message))
                                    {
                                        continue;
                                    }
                                    Messages.Add(message);
                                }
                                savedMessages = null;

                                // Scrolls to the newest message of the fetched page, which sits
                                // just above the previously first item. messages was checked as
                                // non-empty above, so LastOrDefault returns an item here.
                                var lastMessage = messages.LastOrDefault();
                                EventManager.Instance.Send(new ScrollToMessageEvent
                                {
                                    UniqueId = lastMessage.UUID
                                });
                            });
                            // The gate reopens once the rebuild is queued, not once it has run.
                            CanExecuteLoadRoomMessageHistory = true;

                            LogManager.Instance.LogInfo(string.Format(@"Loaded page {0} of ChatRoom {1}: {2} messages successfully.", page, ChatRoom.Id, messages.Count));
                        }, err =>
                        {
                            LogManager.Instance.LogError(string.Format(@"Error loading page {0} of ChatRoom {1}...", page, ChatRoom.Id));
                            IsLoadingMessage = false;
                            CanExecuteLoadRoomMessageHistory = true;
                            // The page counter is rolled back on failure as well. Any earlier
                            // error dialog is closed before the new one opens, so repeated
                            // failures do not stack dialogs.
                            page--;
                            ClearUnableRetrieveMessagesDialog();
                            string[] buttonTitles = { Resources.RoomViewModel_OnLoadRoomMessageHistory_Retry, Resources.RoomViewModel_OnLoadRoomMessageHistory_Cancel };
                            DialogHelper.Instance.ShowDialogEx(this, Resources.RoomViewModel_OnLoadRoomMessageHistory_Unable_to_Retrieve_Messages, 
                                Resources.RoomViewModel_OnLoadRoomMessageHistory_Communication_with_the_Evmevo_server_took_too_long_, "", 
                                buttonTitles, SystemIcons.Error, (ret) =>
                            {
                                if (ret == 0)
                                {
                                    // Button 0 is Retry. It repeats the paged load with the same
                                    // page number, because the counter was rolled back above.
                                    OnLoadRoomMessageHistory(string.Empty);
                                }
                            },
                            dialog=>
                            {
                                // The dialog reference is stored so that the next failure can
                                // close it.
                                _unableRetrieveMessagesDialog = dialog;
                            });
                        }, true
                        );
                }
            }
        }

        /// <summary>
        /// The failure dialog currently open for message retrieval, or null.
        /// </summary>
        private EvmevoCustomDialog _unableRetrieveMessagesDialog;

        private void ClearUnableRetrieveMessagesDialog()
        {
            // The field is copied to a local and set to null before closing, so a second call
            // finds nothing to close. The close itself runs synchronously on the UI thread through
            // Invoke.
            var dialog = _unableRetrieveMessagesDialog;
            if (dialog != null)
            {
                _unableRetrieveMessagesDialog = null;
                UIRunner.Instance.Invoke(() =>
                {
                    try
                    {
                        dialog.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        // thrown when closing a dialog that is itself already closing;
                        // it is closed either way, so no further action is needed
                        LogManager.Instance.LogError("closed UnableRetrieveMessagesDialog while closing");
                    }
                });
            }
        }

        /// <summary>
        /// Checks the messaging permission, builds a message in the Sending state, validates any
        /// attachment, clears the inputs, and hands the message to DoSend. When no user is signed
        /// in, the permission checks are skipped.
        /// </summary>
        public void OnSend(SendChatRoomMessageEvent evt)
	    {
            var user = UserManager.Instance.GetUser();

            if (user != null && !user.IsPermissionEnabled(PermissionEnum.Messaging))
	        {
	            RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RoomViewModel_OnSend_Your_administrator_has_disabled_sending_and_receiving_messages_);
                return;
	        }

		    ChatRoomMessage sendingMessage = new ChatRoomMessage
		                                         {
                                                     Content = evt.Content,
                                                     Profile = UserManager.Instance.GetUser(),
                                                     ChatRoom = this.ChatRoom,
                                                     ChatRoomMentions = evt.ChatRoomMentions.Any() ? evt.ChatRoomMentions : null,
                                                     State = MessageState.Sending,
                                                     CreatedAt = DateTime.Now
                                                 };
            if (!String.IsNullOrEmpty(AttachFilePath))
            {
                // This check applies only when the user has a permission set, messaging is enabled
                // and attachments are not. The attachment path is kept, so the user can remove it
                // and send again.
                if (user != null && user.ProfilePermissions != null && user.IsPermissionEnabled(PermissionEnum.Messaging) && !user.IsPermissionEnabled(PermissionEnum.Attachments))
                {
                    RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RoomViewModel_OnSend_You_administrator_has_disabled_sending_messages_that_include_attachments_);
                    return;
                }
                // CheckFileInfo reports the outcome for a rejected file through retVal. The code
                // acts on 0 and 1 and simply returns for any other value.
                int retVal = Int32.MinValue;
                var hasContent = !string.IsNullOrEmpty(sendingMessage.Content);
		   if (CheckFileInfo(AttachFilePath, hasContent, out retVal))
		   {
		       sendingMessage.Attachment = new Attachment(AttachFilePath);
                       // A message with an accepted file and no text is flagged as
                       // attachment-only.
                       sendingMessage.IsAttachmentOnly = !hasContent;
		   }
                else
		   {
                    // A rejected file is dropped from the input in every case. For retVal 0 the
                    // text is still sent, without the file.
                    AttachFilePath = null;
		       if (retVal == 0)
		       {
		           ContentBlock = null;
                       DoSend(evt, sendingMessage);
                       return;
		       }
		        // For retVal 1 the file picker opens and the chosen path is stored for the next
		        // send, which the user then has to trigger.
		        if (retVal == 1) AttachFilePath = DialogHelper.Instance.ShowFileDialog();
                    return;
		   }
            }
            // The inputs are cleared before DoSend so that a new message can be typed while this
            // one is in flight.
            ContentBlock = null;
            AttachFilePath = null;
            ChatInput = null;
            DoSend(evt, sendingMessage);
    	}

		/// <summary>
		/// Optimistic send. The message gets a fresh ClientUuid on every attempt, retries included,
		/// and is shown at once; the server copy replaces it on success, and it is removed on
		/// failure.
		/// </summary>
		private void DoSend(SendChatRoomMessageEvent evt, ChatRoomMessage sendingMessage)
		{
            sendingMessage.ClientUuid = Guid.NewGuid().ToString();
            ShouldScrollToBottom = true;
		    Messages.Add(sendingMessage);
			EvmevoRepository<ChatRoomMessage>.Instance.Create(sendingMessage, msg =>
            {
                UIRunner.Instance.BeginInvoke(() =>
                {
                    msg.ChatRoom = this.ChatRoom;
                    if (Messages.Contains(sendingMessage))
                    {
                        // The server copy takes the local item's slot, so its position in the list
                        // is kept. If the local item is no longer in the list, the copy is
                        // appended instead.
                        Messages[Messages.IndexOf(sendingMessage)] = msg;
                    }
                    else
                    {
                        Messages.Add(msg);
                    }
                });

                LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0}: {1} is sent", ChatRoom.Id, msg.Id));
            }, err =>
            {
                // Set by the failure dialog's callback and read after ShowDialogEx returns, so a
                // resend happens only if Retry was chosen before that call returned.
                var retry = false;
                lock (lockObject)
                {
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        // The local copy is removed on every failure, including failures that end
                        // with a permission dialog.
                        Messages.Remove(sendingMessage);
                    });

                    LogManager.Instance.LogError(@"Error sending message...." + err.Message);

                    // Permission errors, and the 403 and 404 codes handled by ErrorHandled, end
                    // here with their own dialogs and no retry offer.
                    if (err.IsRolePermissionDisabled())
                    {
                        RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RoomViewModel_OnSend_Your_administrator_has_disabled_sending_and_receiving_messages_);
                        return;
                    }

                    if (err.IsAttachmentPermissionDisabled())
                    {
                        RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RoomViewModel_OnSend_You_administrator_has_disabled_sending_messages_that_include_attachments_);
                        return;
                    }

                    if (err.IsRecipientRolePermissionDisabled())
                    {
                        RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RoomViewModel_DoSend_Your_message_cannot_be_sent__Messaging_has_been_disabled_for_one_or_more_of_the_selected_recipients_);
                        return;
                    }

                    if (ErrorHandled(err))
                    {
                        return;
                    }

                    var shouldCleanOnRetry = false;
                    // If the input has stayed empty since the send, the failed content is put
                    // back: the paragraph for normal rooms, or the plain text for meeting chats,
                    // plus the attachment file name. shouldCleanOnRetry records this so that a
                    // retry can clear the input again, because the resend uses the original
                    // message object.
                    if (!ChatRoom.IsMeetingChat && IsChatInputBoxEmpty && AttachFilePath == null)
                    {
                        ContentBlock = evt.Paragraph;
                        AttachFilePath = sendingMessage.Attachment == null ? null : sendingMessage.Attachment.FileName;
                        shouldCleanOnRetry = true;
                    }
                    else if (ChatRoom.IsMeetingChat && String.IsNullOrEmpty(ChatInput) && AttachFilePath == null)
                    {
                        ChatInput = sendingMessage.Content;
                        AttachFilePath = sendingMessage.Attachment == null ? null : sendingMessage.Attachment.FileName;
                        shouldCleanOnRetry = true;
                    }

                    // Mention-size errors show a limit dialog with 50 formatted into its text and
                    // offer no retry. Any restored input stays in place so the message can be
                    // edited.
                    if (err.IsRoomTooBigForAllMention())
                    {
                        DialogHelper.Instance.ShowDialogEx(this, Resources.RoomViewModel_DoSend__All_Limitation,
                            null, string.Format(Resources.RoomViewModel_DoSend__All_cannot_be_used_in_chat_rooms_containing_more_than__0__members_, 50),
                            new[] { Resources.RoomViewModel_DoSend_OK }, SystemIcons.Error);
                        return;
                    }

                    if (err.IsRoomTooBigForPresentMention())
                    {
                        DialogHelper.Instance.ShowDialogEx(this, Resources.RoomViewModel_DoSend__Present_Limitation,
                            null, string.Format(Resources.RoomViewModel_DoSend__Present_cannot_be_used_in_chat_rooms_containing_more_than__0__members_, 50),
                            new[] { Resources.RoomViewModel_DoSend_OK }, SystemIcons.Error);
                        return;
                    }

                    // The failure dialog is owned by the roster window when that window is active,
                    // and by the app window otherwise.
                    BaseViewModel viewModel = WindowManager.Instance.GetAppWindowViewModel();
                    if (WindowManager.Instance.GetIsWindowActiveForViewModel(typeof(RosterViewModel)))
                    {
                        viewModel = WindowManager.Instance.GetRosterViewModel();
                    }
                    // Text longer than 50 characters is cut to its first 50 plus "....". For
                    // example, a 120-character message shows 50 characters and the dots, and a
                    // message with no text shows the attachment label instead.
                    DialogHelper.Instance.ShowDialogEx(
                        viewModel,
                        Resources.RoomViewModel_DoSend_Unable_to_Send_Message,
                        Resources.RoomViewModel_DoSend_Message_could_not_be_sent + (string.IsNullOrEmpty(sendingMessage.Content) ? Resources.RoomViewModel_DoSend___Attachment_ : string.Format(" \"{0}\"", sendingMessage.Content.Length > 50 ? sendingMessage.Content.Substring(0, 50) + "...." : sendingMessage.Content)),
                        "",
                            new[] { Resources.RoomViewModel_DoSend_Retry_Send, Resources.RoomViewModel_OnLoadRoomMessageHistory_Cancel },
                            SystemIcons.Warning,
                            ret =>
                            {
                                // Button 0 is Retry Send. If the input had been restored, it is
                                // cleared again so the resent text does not also remain in the
                                // box.
                                if (ret == 0)
                                {
                                    retry = true;
                                    if (shouldCleanOnRetry)
                                    {
                                        if (ChatRoom.IsMeetingChat)
                                        {
                                            ChatInput = string.Empty;
                                            AttachFilePath = null;
                                        }
                                        else
                                        {
                                            ContentBlock = new Paragraph();
                                            AttachFilePath = null;
                                        }
                                    }
                                }
                            }, null, 0);
                }

                if (retry)
                {
                    // The resend is queued on the UI thread, after the lock is released, with the
                    // same event and message object. It runs the whole DoSend path again with a
                    // new ClientUuid.
                    UIRunner.Instance.BeginInvoke(() => DoSend(evt, sendingMessage));
                }
            });
		}


        // Returns true if err is 403 or 404:  do no retry
		private bool ErrorHandled(IEvmevoRepositoryError err)
		{
            // Both codes show an error on the app window, with 403 worded as removal from the room
            // and 404 as the room being closed, and then remove this room through ChatRoomManager.
            // Any other code returns false so the caller keeps handling it.
            if (err.Code == 403 || err.Code == 404)
            {
                DialogHelper.Instance.ShowDialogEx(
                    WindowManager.Instance.GetAppWindowViewModel(), Resources.RoomViewModel_ErrorHandled_Error,
                    err.Code == 403 ? Resources.RoomViewModel_ErrorHandled_You_have_been_removed_from_this_room_ : Resources.RoomViewModel_ErrorHandled_This_room_has_been_closed_, null,
                    new[] { Resources.RoomViewModel_DoSend_OK }, SystemIcons.Error);

                ChatRoomManager.Instance.DeleteRoom(this);
                return true;
            }

            return false;
		}

		private void OnAddPerson()
		{
			// The picker receives the current contacts. Because the window is modal,
			// SelectedProfiles is read after it closes, and a null selection skips adding.
			ContactSelectViewModel contactSelectViewModel = new ContactSelectViewModel(DialogType.Room, ChatRoom.Name, Contacts.Select(x => x.Profile).ToList());
			WindowManager.Instance.ShowModalWindow(typeof(ContactSelectViewModel), true, contactSelectViewModel, typeof(AppWindowViewModel));
			if (contactSelectViewModel.SelectedProfiles != null)
			{
                // Each selected profile must have an Id, since Value is read directly.
                AddMembersToRoom(contactSelectViewModel.SelectedProfiles.Select(x => x.Id.Value).ToList());
			}
		}

		private void OnEditMembers()
		{
			// Opens the member editor as a modal over the app window for the current room
			// instance.
			EditMembersViewModel editMembersViewModel = new EditMembersViewModel(ChatRoom);
			WindowManager.Instance.ShowModalWindow(typeof(EditMembersViewModel), true, editMembersViewModel, typeof(AppWindowViewModel));
		}

		private void OnEditRoom()
		{
			// Opens the room editor as a modal over the app window for the current room instance.
			EditRoomViewModel editRoomViewModel = new EditRoomViewModel(ChatRoom);
			WindowManager.Instance.ShowModalWindow(typeof(EditRoomViewModel), true, editRoomViewModel, typeof(AppWindowViewModel));
		}

		/// <summary>
		/// Each read builds a new command instance, as do the other computed command properties
		/// below.
		/// </summary>
		public ICommand StartGroupCallCommand
		{
			get
			{
				return new DelegateCommand(StartGroupCall);
			}
		}

		private void StartGroupCall()
		{
			var user = UserManager.Instance.GetUser();
			if (user != null && !user.IsPermissionEnabled(PermissionEnum.StartMeeting))
			{
				RolePermissionHelper.ShowRolePermissionDisabledDialog( Resources.RoomViewModel_StartGroupCall_Your_administrator_has_disabled_starting_a_meeting_);
			    return;
			}
            // Offers every contact except the signed-in user, and starts an ad hoc meeting with
            // the chosen profiles once the modal closes with a selection.
            var contactSelectViewModel = new ContactsSelectorViewModel(Resources.RoomViewModel_StartGroupCall_Group_Call, Contacts.Where(x => !x.Profile.Equals(UserManager.Instance.GetUser())).Select(x => x.Profile).ToList(), Resources.RoomViewModel_StartGroupCall_Call, Resources.RoomViewModel_StartGroupCall_Whom_do_you_want_to_call_);
            WindowManager.Instance.ShowModalWindow(typeof(ContactsSelectorViewModel), true, contactSelectViewModel, typeof(AppWindowViewModel));
            if (contactSelectViewModel.SelectedProfiles != null)
            {
                LogManager.Instance.LogInfo(@"Starting group call...");
                StartAdHocMeeting(contactSelectViewModel.SelectedProfiles);
            }
            
		}

		public ICommand LeaveRoomCommand
		{
			get
			{
				return new DelegateCommand(OnLeaveRoom);
			}
		}
        public void OnLeaveRoom()
        {
            // Rooms that are not Leavable show a notice naming the AutoDomain and stop.
            if (!_chatRoom.Leavable)
            {
                DialogHelper.Instance.ShowDialogEx(WindowManager.Instance.GetAppWindowViewModel(), 
                    Resources.RoomViewModel_OnLeaveRoom_Cannot_Leave_Room, 
                    string.Format(Resources.RoomViewModel_OnLeaveRoom_This_room_includes_everyone_in_the__0__domain__You_cannot_leave_the_room_, _chatRoom.AutoDomain),
                    null, 
                    new[] { Resources.RoomViewModel_DoSend_OK }, 
                    SystemIcons.Exclamation);
                return;
            }
            DialogHelper.Instance.ShowDialogEx(WindowManager.Instance.GetAppWindowViewModel(),
                   string.Format(Resources.RoomViewModel_OnLeaveRoom_Leave_Chat_Room____0_, ChatRoom.Name),
                   string.Format(Resources.RoomViewModel_OnLeaveRoom_Are_you_sure_you_want_to_permanently_leave_the_chat_room___0____, ChatRoom.Name),
                   Resources.RoomViewModel_OnLeaveRoom_By_leaving_this_chat_room__you_will_no_longer_have_access_to_it_,
                   new[] { Resources.RoomViewModel_OnLeaveRoom_Leave, Resources.RoomViewModel_OnLoadRoomMessageHistory_Cancel },
                   SystemIcons.Question, (value) =>
                   {
                       // Button 0 is Leave, which deletes the user's membership. Success removes
                       // the room through ChatRoomManager, and a 403 is reported as the room
                       // needing at least one administrator.
                       if (value == 0)
                       {
                           // Set before the request, so the room update caused by the leave itself
                           // is not handled as a removal by someone else.
                           this.isLeavingRoom = true;
                           MembershipAction action = new MembershipAction { ChatRoom = ChatRoom, Profile = UserManager.Instance.GetUser() };
                           action.Delete(ok =>
                           {
                               ChatRoomManager.Instance.DeleteRoom(this);
                           }, err =>
                           {
                               if (err.Code == 403)
                               {
                                   DialogHelper.Instance.ShowDialogEx(WindowManager.Instance.GetAppWindowViewModel(), Resources.RoomViewModel_ErrorHandled_Error, Resources.RoomViewModel_OnLeaveRoom_Rooms_must_have_at_least_one_administrator_, null, new[] { Resources.RoomViewModel_DoSend_OK }, SystemIcons.Error);
                               }
                               else
                               {
                                   err.ShowGeneralError();
                               }
                               this.isLeavingRoom = false;
                           });
                       }
                   }, null, 1);
        }

		public ICommand DeleteRoomCommand
		{
			get
			{
				// Asks for confirmation and then deletes the room through the repository. On
				// success this command only writes a log entry.
				return new DelegateCommand(() =>
				{
				    DialogHelper.Instance.ShowDialogEx(WindowManager.Instance.GetAppWindowViewModel(), 
                        string.Format(Resources.RoomViewModel_DeleteRoomCommand_Delete_Chat_Room____0_, ChatRoom.Name), 
                        string.Format(Resources.RoomViewModel_DeleteRoomCommand_Are_you_sure_you_want_to_permanently_delete_the_chat_room___0___, ChatRoom.Name), 
                        null,
                        new[] { Resources.RoomViewModel_DeleteRoomCommand_Delete, Resources.RoomViewModel_OnLoadRoomMessageHistory_Cancel }, 
                        SystemIcons.Warning, (ret) =>
				        {
				            if (ret == 0)
				            {
                                EvmevoRepository<ChatRoom>.Instance.Delete(ChatRoom, () =>
                                {
                                    LogManager.Instance.LogInfo("MemberShipAction: Successfully deleted room");
                                }, err =>
                                {
                                    LogManager.Instance.LogError(@"Error deleting room..." + err.Message);
                                    err.ShowGeneralError();
                                });
				            }
				        }, null, 1);
				});
			}
		}

        /// <summary>
        /// Loads the first page without a page parameter and replaces Messages with it. The page
        /// counter and paging gate are reset, so later history requests continue from page 2.
        /// </summary>
        public void LoadCurrentRoomMessages()
        {
            page = 1;
            if (LoadRoomMessageHistoryCommand != null)
            {
                // The paging command is recreated only if one already exists.
                LoadRoomMessageHistoryCommand = new DelegateCommandWithParam<string>(OnLoadRoomMessageHistory);
            }
            CanExecuteLoadRoomMessageHistory = true;
            IsLoadingMessage = true;
            var repo = EvmevoRepository<ChatRoomMessage>.Instance;
            repo.Load(new ChatRoomMessage
                          {
                              ChatRoom = ChatRoom
                          }, null,
                messages =>
                {
                    IsLoadingMessage = false;
                    // A non-empty meeting chat expands the attendees sidebar when this room is the
                    // roster's current meeting chat and the sidebar is collapsed.
                    if (messages.Any() && ChatRoom.IsMeetingChat)
                    {
                        var rosterWindow = WindowManager.Instance.GetRosterViewModel();
                        if (rosterWindow != null && rosterWindow.CurrentMeetingChat != null &&  rosterWindow.CurrentMeetingChat.Equals(this) &&
                            !rosterWindow.IsAttendeesSidebarExpanded)
                        {
                            rosterWindow.IsAttendeesSidebarExpanded = true;
                        }
                    }
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        // The list is replaced rather than merged, and duplicates within the
                        // result are skipped.
                        Messages.Clear();
                        foreach (var message in messages)
                        {
                            if (Messages.Contains(message))
                                continue;
                            message.ChatRoom = this.ChatRoom;
                            Messages.Add(message);
                        }
                    });
                    LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0}: {1} messages were loaded successfully.", ChatRoom.Id, messages.Count));
                }, err =>
                {
                    LogManager.Instance.LogError(@"Error loading chat room messages...." + err.Message);
                    IsLoadingMessage = false;
                    // Load errors go through ErrorHandled, so a 403 or 404 also removes the room.
                    ErrorHandled(err);
                }, true
                );
        }

		/// <summary>
		/// Sends one membership request per id, each with the Participant role, and the requests
		/// run independently. Failures are reported per member, so adding three profiles can show
		/// up to three dialogs.
		/// </summary>
		public void AddMembersToRoom(List<long> ProfileIds)
		{
            for (int i = 0; i < ProfileIds.Count; i++)
		    {
		        var profileId = ProfileIds[i];
                EvmevoRepository<Membership>.Instance.Create(new Membership
				{
					ChatRoom = ChatRoom,
					ProfileId = profileId,
					Role = MembershipRole.Participant
				}, ok =>
				{
					// Each success replaces ChatRoom with the room in the response, which rebuilds
					// the member lists through the setter.
					ChatRoom = ok.ChatRoom;
				    LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0}: Add {1} to room successfully.", ChatRoom.Name, profileId));
				}, err =>
				{
                    LogManager.Instance.LogError(string.Format(@"Error Adding Members To Room {0}...{1}", ChatRoom.Name, err.Message));
					
					if (err.IsRolePermissionDisabled())
					{
					    RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RoomViewModel_AddMembersToRoom_Some_users_could_not_be_added_to_this_room_because_they_have_messaging_disabled_);
					}
				    else
				    {
				        err.ShowGeneralError();    
				    }
					
				});
			}
		}

        public ICommand JoinMeetingCommand
        {
            get
            {
                return new DelegateCommand(OnJoinMeeting);
            }
        }

	    private void OnJoinMeeting()
	    {
	       // Joining is delegated through JoinMeetingByIdEvent, using the meeting id attached to
	       // the room.
	       EventManager.Instance.Send(new JoinMeetingByIdEvent{ MeetingId = ChatRoom.MeetingId });
	    }

	    public ICommand ReturnToMeetingCommand
		{
			// The command can run only when the roster's current meeting has this room's
			// MeetingId. Running it calls the app window's own ReturnToMeetingCommand.
			get { return new DelegateCommand(OnReturnToMeeting, CanExecuteReturnToMeeting); }
		}

		private void OnReturnToMeeting()
		{
		   var appWindow = WindowManager.Instance.GetAppWindowViewModel();
		    if (appWindow != null)
		    {
                appWindow.ReturnToMeetingCommand.Execute(null);
		    }
		}

		private bool CanExecuteReturnToMeeting()
        {
		    var appWindow = WindowManager.Instance.GetAppWindowViewModel();
		    return appWindow != null && appWindow.RosterViewModel != null
		           && appWindow.RosterViewModel.CurrentMeeting != null && appWindow.RosterViewModel.CurrentMeeting.Id == ChatRoom.MeetingId;
		}

        public bool IsMeetingWindowActive
		{
		    get
		    {
				// In an anonymous session the JoinByPin window is checked instead of the roster
				// window.
				if (UserManager.Instance.GetAnonymousSession() != null)
				{
					return WindowManager.Instance.GetIsWindowActiveForViewModel(typeof(JoinByPinViewModel));
				}
		        return WindowManager.Instance.GetIsWindowActiveForViewModel(typeof(RosterViewModel));
		    }
		}

        public void Subscribe()
        {
			LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0} in {1}: Adding create action of chat room message", ChatRoom.Id, GetHashCode()));
			// Returns early if any of the message-create, message-update or room-update tokens is
			// still set, and logs the current stack trace so the duplicate attempt can be traced.
			if (handleMsgCreateAction != null ||
                handleRoomUpdateAction != null ||
                handleMsgUpdateAction != null)
            {
			    LogManager.Instance.LogError(string.Format("ChatRoom {0} is trying to register duplicate subscriber.", ChatRoom.Id));
			    LogManager.Instance.LogInfo(new StackTrace().ToString());
                return;
            }
            // Each new message is linked to this room and appended on the UI thread.
            handleMsgCreateAction = ChatRoom.AddCreateAction<ChatRoomMessage>(msg =>
            {
                LogManager.Instance.LogInfo(@"Juggernaut: received new room message " + msg.Id);
                msg.ChatRoom = this.ChatRoom;
                UIRunner.Instance.BeginInvoke(() => Messages.Add(msg));
                // When the message mentions the current user directly, through an all mention or
                // through a present mention, the room copy attached to the first such mention
                // replaces ChatRoom. The kinds are checked in that order, and the setter then
                // refreshes Mention and the counts.
                if (msg.ChatRoomMentions.Any(x => x.IsOwnMention) || 
                    (msg.AllChatRoomMentions.Any(x => x.IsOwnMention) || msg.PresentChatRoomMentions.Any(x => x.IsOwnMention)))
                {
                    if (msg.ChatRoomMentions.Any(x => x.IsOwnMention))
                    {
                        ChatRoom = msg.ChatRoomMentions.FirstOrDefault(x => x.IsOwnMention).ChatRoom;
                    }
                    else if (msg.AllChatRoomMentions.Any(x => x.IsOwnMention))
                    {
                        ChatRoom = msg.AllChatRoomMentions.FirstOrDefault(x => x.IsOwnMention).ChatRoom;
                    }
                    else if (msg.PresentChatRoomMentions.Any(x => x.IsOwnMention))
                    {
                        ChatRoom = msg.PresentChatRoomMentions.FirstOrDefault(x => x.IsOwnMention).ChatRoom;
                    }
                }
                // Only messages from other users raise the unread count.
                if (!msg.Profile.Equals(UserManager.Instance.GetUser()))
                {
                    UnreadMessageCount += 1;
                }
                // When the user is looking at this non-meeting room, the room is marked read, and
                // the count and mention flag are cleared once the read action completes.
                if (!ChatRoom.IsMeetingChat && IsWindowActive && IsSelected)
                {
                    new ChatRoomReadAction(ChatRoom).Do(
                        () =>
                        {
                            UnreadMessageCount = 0;
                            Mention = false;
                        });
                }

                // In a meeting chat that is current in the active meeting window with the sidebar
                // expanded, the message counts as seen straight away.
                if (ChatRoom.IsMeetingChat && IsMeetingWindowActive)
                {
                    var rosterWindow = WindowManager.Instance.GetRosterViewModel();
                    if (rosterWindow != null && rosterWindow.CurrentMeetingChat != null && rosterWindow.CurrentMeetingChat.Equals(this) && rosterWindow.IsAttendeesSidebarExpanded)
                    {
                        UnreadMessageCount = 0;
                    }
                }

                // Notifications fire only while a meeting chat is current in the roster, and only
                // when either the meeting window is inactive or this chat is current with the
                // attendees sidebar collapsed. An expanded sidebar has already zeroed the count
                // above.
                if (UnreadMessageCount != 0 && ChatRoom.IsMeetingChat)
                {
                    var rosterWindow = WindowManager.Instance.GetRosterViewModel();
                    if (rosterWindow != null && rosterWindow.CurrentMeetingChat != null)
                    {
                        if (!IsMeetingWindowActive)
                        {
                            WindowManager.Instance.LaunchMeetingChatMessageNotification(msg);
                        }
                        else if (rosterWindow.CurrentMeetingChat.Equals(this) && !rosterWindow.IsAttendeesSidebarExpanded)
                        {
                            WindowManager.Instance.LaunchMeetingChatMessageNotification(msg);
                        }
                    }
                }
            });
            // Edited messages replace the matching item, found by equality. Updates for messages
            // that are not in the list are ignored.
            handleMsgUpdateAction = ChatRoom.AddUpdateAction<ChatRoomMessage>(msg =>
                {
                    LogManager.Instance.LogInfo(@"Juggernaut: updated room message " + msg.Id);
                    msg.ChatRoom = this.ChatRoom;
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        var idx = Messages.IndexOf(msg);
                        if (idx != -1)
                        {
                            Messages[idx] = msg;
                        }
                    });
                },
                null);

		   handleRoomUpdateAction = ChatRoom.AddUpdateAction<ChatRoom>( room =>
			{
				LogManager.Instance.LogInfo(@"Juggernaut: updated room status");
				// Each room push replaces ChatRoom first. The membership check below applies only
				// to a signed-in, non-anonymous user who is not leaving.
				ChatRoom = room;
				if (UserManager.Instance.GetAnonymousSession() == null && !isLeavingRoom)
				{
					var profile = UserManager.Instance.GetUser();
					if (profile != null)
					{
						long? userId = profile.Id;
						if (ChatRoom != null)
						{
							var chatRoomMemberships = ChatRoom.ChatRoomMemberships;
							if (chatRoomMemberships != null)
							{
								var membership = chatRoomMemberships.FirstOrDefault(x => x.MemberId == userId);
								// A missing membership means the user was removed, so the room is
								// dropped. If it was selected, open member and room dialogs are
								// closed before an information dialog is shown.
								if (membership == null)
								{
									ChatRoomManager.Instance.DeleteRoom(this);
									if (IsSelected)
									{
										CloseRoomDialogs();
										DialogHelper.Instance.ShowDialogEx(WindowManager.Instance.GetAppWindowViewModel(), Resources.RoomViewModel_Subscribe_Information, Resources.RoomViewModel_ErrorHandled_You_have_been_removed_from_this_room_, null, new[] { Resources.RoomViewModel_DoSend_OK }, SystemIcons.Information);
									}
								}
								else if (IsSelected && membership.Role != MembershipRole.Admin)
								{
									CloseRoomDialogs();
								}
							}
						}
					}
				}
			});
			handleRoomDestroyAction = ChatRoom.AddDestroyAction<ChatRoom>( room =>
				{
					LogManager.Instance.LogInfo(@"Juggernaut: room deleted");
					// Edit and selector dialogs are closed before the room is removed, since the
					// room they refer to no longer exists.
					CloseRoomDialogs();
					var isRoomActive = false;
					var appWindowViewModel = WindowManager.Instance.GetAppWindowViewModel();
					// Whether the room is in ActiveRooms is checked before DeleteRoom runs, and
					// the deleted notice is shown only in that case.
					if (appWindowViewModel != null && appWindowViewModel.ActiveRooms.Contains(this))
					{
						isRoomActive = true;
					}
					ChatRoomManager.Instance.DeleteRoom(this);
					if (isRoomActive)
					{
						DialogHelper.Instance.ShowDialogEx(appWindowViewModel, Resources.RoomViewModel_Subscribe_Chat_Room_Deleted, string.Format(Resources.RoomViewModel_Subscribe_The_chat_room___0___has_been_deleted_, ChatRoom.Name), null, new[] { Resources.RoomViewModel_DoSend_OK }, SystemIcons.Information);
					}
				});

        }

		/// <summary>
		/// Closes the contact selector, member editor and room editor windows by view model type,
		/// whichever room opened them.
		/// </summary>
		private static void CloseRoomDialogs()
		{
			WindowManager.Instance.CloseWindow(typeof(ContactsSelectorViewModel));
			WindowManager.Instance.CloseWindow(typeof(EditMembersViewModel));
			WindowManager.Instance.CloseWindow(typeof(EditRoomViewModel));
		}

		public void Unsubscribe()
        {
            // Each attached handler is removed and its token set to null, so Subscribe can attach
            // handlers again afterwards. On a second call, only the presence unregister below has
            // work to do.
            if (handleMsgCreateAction != null)
            {
		        LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0} in {1}: Remove create action of chat room message", ChatRoom.Id, GetHashCode()));
                ChatRoom.RemoveCreateAction(handleMsgCreateAction);
                handleMsgCreateAction = null;
            }
            if (handleMsgUpdateAction != null)
            {
		        LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0} in {1}: Remove update action of chat room message", ChatRoom.Id, GetHashCode()));
                ChatRoom.RemoveUpdateAction(handleMsgUpdateAction);
                handleMsgUpdateAction = null;
            }
            if (handleRoomUpdateAction != null)
            {
		        LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0}: Remove update action of chat room", ChatRoom.Id));
                ChatRoom.RemoveUpdateAction(handleRoomUpdateAction);
                handleRoomUpdateAction = null;
            }
			if (handleRoomDestroyAction != null)
			{
				LogManager.Instance.LogInfo(string.Format(@"ChatRoom {0}: Remove destory action of chat room", ChatRoom.Id));
				ChatRoom.RemoveDestroyAction(handleRoomDestroyAction);
				handleRoomDestroyAction = null;
			}
			// The ProfilePresenceEvent registration is dropped here on its own; Dispose
			// additionally removes every registration held for this instance.
			EventManager.Instance.Unregister<ProfilePresenceEvent>(this);
        }

        public void Dispose()
        {
            // Clears the loading flag, detaches the push handlers, and removes every EventManager
            // registration for this instance, including the call-button handler from the
            // constructor.
            this.IsLoadingMessage = false;
            Unsubscribe();
            EventManager.Instance.UnregisterAll(this);
        }
    }
}
