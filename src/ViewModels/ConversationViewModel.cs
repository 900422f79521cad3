/*
 * Backs a single text conversation screen: it holds the message list, the chat input and
 * attachment, the typing indicators and the free/busy text, and talks to the repositories to load,
 * page and send messages. Assigning Conversation drives most state: it drops the old
 * conversation's subscriptions through CleanUp, subscribes to typing and presence for the new one,
 * and rebuilds the display name. Repository callbacks may not run on the UI thread, so every
 * change to Messages or TypingIndicators is queued with UIRunner.BeginInvoke. A draft conversation
 * (IsNew) has no server identity until the first send creates it, and several events resolve such
 * a draft to an existing conversation held in tempConversation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    public class ConversationViewModel : AbstractConversationViewModel, IDisposable
    {
        /// <summary>
        /// Fallback participant limit, used when the user's ParticipantLimit setting is zero or
        /// negative.
        /// </summary>
        private const short MAX_GROUP_MESSAGE_RECIPIENTS = 20;

        private RenveDex.Models.TextConversation _conversation;

        private bool _missedCall;
        private string _chatInput;
        private string _attachFilePath;

        /// <summary>
        /// Guard flag for the "after" history load; OnLoadMessageHistory ignores new requests while
        /// it or isLoadingMessage is set.
        /// </summary>
        private bool isLoadingAfterMessage;
        /// <summary>
        /// Set while an initial load or a "before" or paging load is running; result callbacks in
        /// LoadMessageForConversation drop their data if it has been cleared in the meantime.
        /// </summary>
        private bool isLoadingMessage;
        /// <summary>
        /// When set, the IsFavoriteConversation setter only stores the value and sends no
        /// add/remove favorite event; the context menu commands set it before sending the event
        /// themselves.
        /// </summary>
        private bool isClickMenuToExecuteCommand;

        public bool _isFavoriteConversation;
        private bool _shouldScrollToBottom;

        /// <summary>
        /// Recipients picked while composing a draft; these are used when Conversation.Receivers is
        /// null.
        /// </summary>
        private ObservableCollection<Contact> _receivers = new ObservableCollection<Contact>();
        private ObservableCollectionEx<TextMessage> _messages = new ObservableCollectionEx<TextMessage>();
        /// <summary>
        /// Lock passed to SetValueAndRaiseEvent so that the paging flag can be flipped from
        /// repository callbacks and the UI thread together.
        /// </summary>
        private object _canExecuteLoadMessageHistoryLock = new object();
        private bool _canExecuteLoadMessageHistory = true;

        /// <summary>
        /// Existing conversation that matches the draft's recipients, found locally or on the
        /// server by LoadCurrentConversationMessages; ResolveDuplicateTabsEvent switches to it.
        /// </summary>
        private TextConversation tempConversation;
        /// <summary>
        /// Snapshot of Receivers taken on the last RefreshGroupMessageEvent, so the handler reloads
        /// messages only when the recipient count has changed.
        /// </summary>
        private ObservableCollection<Contact> tempReceivers = new ObservableCollection<Contact>();
        /// <summary>
        /// Time of the last accepted "after" history request; it starts at construction and
        /// throttles those requests to one per second.
        /// </summary>
        private DateTime dateTime = DateTime.Now;

        /// <summary>
        /// Retry dialog shown when paging fails; it is kept so that a later failure can close the
        /// earlier dialog before showing a new one.
        /// </summary>
        RenveDex.Controls.EvmevoCustomDialog _unableRetrieveMessagesDialog;
        private string _freeBusyDescription = String.Empty;
        /// <summary>
        /// Server page of the oldest loaded history; LoadCurrentConversationMessages resets it to 1
        /// and each paging request increments it before it is sent.
        /// </summary>
        private int page = 1;
        private string _conversationName = Resources.ConversationViewModel__conversationName_New_Message;
        private string _groupChatParticipationInfo = String.Empty;
        public bool IsMissedCallMessage { get; set; }

        /// <summary>
        /// Typing indicator timeouts are read once from configuration and shared by all instances.
        /// </summary>
        readonly private static int recipientSideInterval = ConfigManager.AppSettings.RecipientSideTimerInterval;
        readonly private static int senderSideInterval = ConfigManager.AppSettings.SenderSideTimerInterval;
        public static TextMessage StaticTextMessage = null;

        public TextConversation Conversation
        {
            get { return _conversation; }
            // Setter is a no-op when the same reference is assigned again; otherwise it refreshes
            // subscriptions and name and raises change notifications for the properties derived
            // from the conversation.
            set
            {
                if (_conversation != value)
                {
                    // An equal but distinct instance only replaces the reference, so subscriptions
                    // already made on the old instance stay in place and are not rebuilt.
                    if (value.Equals(_conversation))
                    {
                        //To solve collectionchanged binding problem
                        _conversation = value;
                    }
                    else
                    {
                        // CleanUp must run before _conversation is replaced, because it removes
                        // the publish and create actions from the old conversation through that
                        // field.
                        CleanUp();
                        _conversation = value;
                        ListenToTypingIndicatorInfo();
                        // Presence is tracked only for one-to-one conversations; group chats get
                        // typing indicators but no presence handler.
                        if (!_conversation.IsGroupChat)
                        {
                            SetupPresenceUpdateHandle();
                        }
                    }

                    // Drafts whose Receivers is null keep their current name;
                    // RefreshGroupMessageEvent names them from the picked Receivers instead.
                    if (Conversation.Receivers != null)
                    {
                        var convName = string.Empty;
                        var convPartInfo = string.Empty;
                        // The helper fills both strings through ref parameters; they start empty,
                        // so a helper that sets neither leaves both the name and the participation
                        // info blank.
                        GroupMessageNameHelper.GetGroupMessageName(Conversation.Receivers.ToList(), ref convName,
                            ref convPartInfo);
                        ConversationName = convName;
                        GroupChatParticipationInfo = convPartInfo;
                    }

                    RaisePropertyChanged(() => Conversation);
                    RaisePropertyChanged(() => MissedCall);
                    RaisePropertyChanged(() => CallToolTip);
                    RaisePropertyChanged(() => UnreadMessageCount);
                }
            }
        }

        /// <summary>
        /// Subscribes to presence updates on the conversation's presence channel and forwards each
        /// one to PresenceManager; the returned handle is stored so that CleanUp can remove it.
        /// </summary>
        private void SetupPresenceUpdateHandle()
        {
            presenceUpdateAction = Conversation.AddCreateAction<ProfilePresenceUpdate>((update) =>
            {
                LogManager.Instance.LogInfo("Juggernaut says ProfilePresenceUpdate for user: " + update.ProfileId);
                PresenceManager.Instance.UpdateProfilePresence(update, false);
            }, Conversation.PresenceChannel);
        }

        public bool MissedCall
        {
            // The getter reads the badge from the conversation, not the _missedCall field, so the
            // field only serves the change notification.
            get { return Conversation.ShowMissedCallBadge; }
            set
            {
                // Clearing the badge resets the current user's unread missed-call count on the
                // conversation to zero; setting it to true changes nothing on the conversation.
                if (!value)
                {
                    Conversation.SetUnreadMissedCallCountForProfile(UserManager.Instance.GetUser(), 0);
                }
                SetValueAndRaiseEvent(ref _missedCall, value, () => MissedCall);
            }
        }

        public bool IsSearchResult { get; set; }

        public string CallToolTip
        {
            get
            {
                // No tooltip (null) when the call button is disabled or the conversation has no
                // receivers.
                if (Conversation.Receivers != null &&
                    IsCallButtonEnabled)
                {
                    // A group with 3 receivers formats as the count followed by the "people"
                    // resource; a one-to-one chat uses the first receiver's display name.
                    return string.Format(
                        Resources.ConversationViewModel_CallToolTip_Call__0_,
                        Conversation.IsGroupChat
                            ? Conversation.Receivers.Count +
                              Resources.
                                  ConversationViewModel_CallToolTip__people
                            : Conversation.Receivers.FirstOrDefault().DisplayName);
                }

                return null;
            }
        }

        public string ChatInput
        {
            get { return _chatInput; }
            set
            {
                _chatInput = value;
                RaisePropertyChanged(() => ChatInput);
                // Each edit feeds the typing indicator: a non-empty value may publish
                // TypingIndicatorOn, and an empty value publishes TypingIndicatorOff through
                // StopTyping.
                OnTyping();
            }
        }

        public string AttachFilePath
        {
            get { return _attachFilePath; }
            set
            {
                _attachFilePath = value;
                // Focus is returned to the chat input after every change, including when the path
                // is cleared.
                SetChatInputFocus();
                RaisePropertyChanged(() => AttachFilePath);
            }
        }

        public ObservableCollection<Contact> Receivers
        {
            get { return _receivers; }
        }

        public ObservableCollectionEx<TextMessage> Messages
        {
            get { return _messages; }
        }

        public bool CanExecuteLoadMessageHistory
        {
            get { return _canExecuteLoadMessageHistory; }
            set
            {
                // Flipped off while a page request runs and back on when it finishes or fails, so
                // that only one paging request is in flight.
                SetValueAndRaiseEvent(ref _canExecuteLoadMessageHistory, value, () => CanExecuteLoadMessageHistory,
                    _canExecuteLoadMessageHistoryLock);
            }
        }
        public bool IsLoadingAfterMessage
        {
            get { return isLoadingAfterMessage; }
            set
            {
                SetValueAndRaiseEvent(ref isLoadingAfterMessage, value, () => IsLoadingAfterMessage);
            }
        }

        public bool IsLoadingMessage
        {
            get { return isLoadingMessage; }
            set
            {
                SetValueAndRaiseEvent(ref isLoadingMessage, value, () => IsLoadingMessage);
            }
        }


        public bool IsClickMenuToExecuteCommand
        {
            get { return isClickMenuToExecuteCommand; }
            set
            {
                isClickMenuToExecuteCommand = value;
            }
        }
        public bool IsFavoriteConversation
        {
            get { return _isFavoriteConversation; }
            set
            {
                //ignore when isClickMenuToExecuteCommand is set
                if (!IsClickMenuToExecuteCommand)
                {
                    if (value)
                    {
                        EventManager.Instance.Send(new AddContactToFavoriteEvent
                        {
                            ConversationVM = this
                        });
                    }
                    else
                    {
                        EventManager.Instance.Send(new RemoveContactFromFavoriteEvent
                        {
                            ConversationVM = this
                        });
                    }
                }

                SetValueAndRaiseEvent(ref _isFavoriteConversation, value, () => IsFavoriteConversation);
            }
        }

        public bool ShouldScrollToBottom
        {
            get { return _shouldScrollToBottom; }
            set
            {
                _shouldScrollToBottom = value;
                RaisePropertyChanged(() => ShouldScrollToBottom);
            }
        }

        public string FreeBusyDescription
        {
            get { return _freeBusyDescription; }
            set { SetValueAndRaiseEvent(ref _freeBusyDescription, value, () => FreeBusyDescription); }
        }

        public bool IsSelected { get; set; }

        public int UnreadMessageCount
        {
            // Count is kept per profile on the conversation and is read for the currently
            // signed-in user.
            get { return Conversation.GetUnreadCountForProfile(UserManager.Instance.GetUser()); }
            set
            {
                Profile user = UserManager.Instance.GetUser();
                // The unread count is only written when a user is signed in, but the change
                // notification is raised in every case.
                if (user != null)
                    Conversation.SetUnreadCountForProfile(user, value);

                RaisePropertyChanged(() => UnreadMessageCount);
            }
        }

        public string ConversationName
        {
            get { return _conversationName; }
            set
            {
                SetValueAndRaiseEvent(ref _conversationName, value, () => ConversationName);
                // ConversationDescription is the concatenation of name and participation info, so
                // both setters raise it.
                RaisePropertyChanged(() => ConversationDescription);
            }
        }

        public string ConversationDescription
        {
            get { return ConversationName + GroupChatParticipationInfo; }
        }

        public string GroupChatParticipationInfo
        {
            get { return _groupChatParticipationInfo; }
            set
            {
                SetValueAndRaiseEvent(ref _groupChatParticipationInfo, value, () => GroupChatParticipationInfo);
                RaisePropertyChanged(() => ConversationDescription);
            }
        }

        public bool Existed { get; set; }

        /// <summary>
        /// Commands are created before Conversation is assigned, and the sender-side timer is
        /// created after it, so the setter's CleanUp and StopTyping calls see a null timer here and
        /// must check for it.
        /// </summary>
        public ConversationViewModel(TextConversation c)
        {
            SendCommand = new DelegateCommand(OnSend, CanExecuteSend);
            KeyDownCommand = new DelegateCommandWithParam<KeyEventArgs>(OnKeyDown);
            LoadMessageHistoryCommand = new DelegateCommandWithParam<string>(OnLoadMessageHistory);

            Conversation = c;

            //sender side timer
            senderSideTimer = new System.Timers.Timer()
            {
                Interval = senderSideInterval,
                AutoReset = false,
                Enabled = false
            };
            // Elapsing only logs; the disabled timer is what re-arms typing notifications.
            senderSideTimer.Elapsed += (sender, e) =>
            {
                LogManager.Instance.LogInfo(string.Format("Conversation {0}: Sender side timer elapsed", Conversation.Id));
            };

            EventManager.Instance.Register<RefreshCallButtonStatusEvent>(this, (status) => IsCallButtonEnabled = status.IsEnabled);
            // Presence pushes are applied only in a one-to-one chat whose receiver has an Id equal
            // to the update's profile id; the description is rebuilt and the new free/busy times
            // and availability are copied onto the receiver.
            EventManager.Instance.Register<ProfilePresenceEvent>(this, (presenceUpdate) =>
            {
                if (Conversation.Receivers != null && !Conversation.IsGroupChat && Conversation.Receiver != null && presenceUpdate.ProfilePresenceUpdate != null)
                {
                    if (Conversation.Receiver.Id == presenceUpdate.ProfilePresenceUpdate.ProfileId && Conversation.Receiver.Id != null)
                    {
                        var freeAt = presenceUpdate.ProfilePresenceUpdate.FreeAt;
                        var busyAt = presenceUpdate.ProfilePresenceUpdate.BusyAt;

                        UpdateFreeBusyDescription(presenceUpdate.ProfilePresenceUpdate.ProfileId, freeAt, busyAt);

                        Conversation.Receiver.FreeAt = freeAt;
                        Conversation.Receiver.BusyAt = busyAt;

                        Conversation.Receiver.Availability = presenceUpdate.ProfilePresenceUpdate.PresenceStatus;
                    }
                }
            });

            // Handles recipient edits on a draft: the name is rebuilt from the picked contacts,
            // and when the count changed the previous load is abandoned by clearing
            // IsLoadingMessage before a new lookup, or the list is emptied if no recipients
            // remain.
            EventManager.Instance.Register<RefreshGroupMessageEvent>(this, (arg) =>
            {
                if (Conversation.Receivers == null)
                {
                    string convName = string.Empty;
                    string convPartInfo = string.Empty;
                    GroupMessageNameHelper.GetGroupMessageName(Receivers.Select(x => x.Profile).ToList(),
                        ref convName, ref convPartInfo);
                    ConversationName = convName;
                    GroupChatParticipationInfo = convPartInfo;
                    if (Receivers.Count != tempReceivers.Count)
                    {
                        IsLoadingMessage = false;
                        if (Receivers.Count != 0)
                        {
                            LoadCurrentConversationMessages();
                        }
                        else
                        {
                            UIRunner.Instance.BeginInvoke(() => Messages.Clear());
                            tempConversation = null;
                        }
                    }

                    // The snapshot is refreshed after each event so that the next event compares
                    // against the current picks.
                    tempReceivers = CopyHelper.Copy(Receivers);
                }
            });

            // Turns a draft into its final form: if the picked recipients matched an existing
            // conversation, this view switches to it and marks it read; otherwise a new local
            // conversation of recipients plus the current user is built and registered.
            EventManager.Instance.Register<ResolveDuplicateTabsEvent>(this,
                (arg) =>
                {
                    //get existing conversation and reassign
                    if (tempConversation != null)
                    {
                        Conversation = tempConversation;
                        // Existed marks views that are already registered with the manager; only
                        // new ones are added, and the manager's other copies are dropped.
                        if (!Existed)
                        {
                            TextConversationManager.Instance.AddAndRemoveOthers(this);
                        }
                        UpdateFreeBusyDescription();

                        if (UnreadMessageCount != 0)
                        {
                            // The conversation is captured in a local so that the queued read
                            // action marks the conversation current at this point even if the
                            // property changes before the action runs.
                            TextConversation conv = Conversation;
                            RenveDex.Helpers.UIRunner.Instance.BeginInvoke(DispatcherPriority.Loaded, () => new TextConversationReadAction(conv).Do());
                            UnreadMessageCount = 0;

                            // need to refresh ZF count after user read message bc another logged in instance could have the same conversation open
                            EventManager.Instance.Send(new RefreshEvmevoTitleEvent());
                        }
                    }
                    else
                    {
                        if (Receivers.Count != 0)
                        {
                            var receivers = Receivers.Select(x => x.Profile).ToList();
                            Profile user = UserManager.Instance.GetUser();
                            if (user != null)
                            {
                                receivers.Add(user);
                            }

                            Conversation = new TextConversation
                            {
                                Profiles = receivers
                            };

                            TextConversationManager.Instance.AddAndRemoveOthers(this);
                        }
                    }
                });
        }

        /// <summary>
        /// Loads the first message page of a resolved conversation; a null or still-new
        /// conversation just empties the list, for example when the server lookup found no single
        /// match.
        /// </summary>
        private void LoadMessageForConversation(TextConversation conversation)
        {
            if (conversation != null && !conversation.IsNew)
            {
                IsLoadingMessage = true;
                // Load Messages
                EvmevoRepository<TextMessage>.Instance.Load(
                    new TextMessage
                    {
                        TextConversation = conversation
                    },
                    null,
                    (messages) =>
                    {
                        // If a recipient change or Dispose cleared IsLoadingMessage while the
                        // request was running, the stale result is discarded.
                        if (IsLoadingMessage)
                        {
                            IsLoadingMessage = false;
                            UIRunner.Instance.BeginInvoke(() =>
                            {
                                Messages.Clear();
                                foreach (var m in messages)
                                {
                                    // Each message is pointed at the conversation passed in, which
                                    // may be tempConversation rather than the draft assigned to
                                    // Conversation.
                                    m.TextConversation = conversation;
                                    Messages.Add(m);
                                }
                            });
                            LogManager.Instance.LogInfo(string.Format("Conversation {0}: {1} messages were loaded successfully.", Conversation.Id, messages.Count));
                        }
                    },
                    (err) =>
                    {
                        LogManager.Instance.LogError("Error loading conversations...." + err.Message);
                        IsLoadingMessage = false;
                        err.ShowGeneralError();

                    });
            }
            else
            {
                UIRunner.Instance.BeginInvoke(() => Messages.Clear());
            }
        }

        public void UpdateFreeBusyDescription()
        {
            // Applies only when at most one recipient is picked and the conversation's receiver
            // has an Id; in other cases the previous description is kept.
            if (Receivers != null && Receivers.Count <= 1 && Conversation != null && Conversation.Receiver != null && Conversation.Receiver.Id != null)
            {
                var profile = Conversation.Receiver;
                UpdateFreeBusyDescription(profile.Id.Value, profile.FreeAt, profile.BusyAt);
            }
        }

        private void UpdateFreeBusyDescription(long profileId, DateTime? freeAtTime, DateTime? busyAtTime)
        {
            FreeBusyDescription = FreeBusyHelper.GetFreeBusyDescription(profileId, freeAtTime, busyAtTime);
        }

        /// <summary>
        /// Reloads the first page for this view. A pending missed-call flag skips exactly one
        /// reload and is then cleared. Drafts instead look up an existing conversation for their
        /// recipients, first through the local manager and then on the server by profile ids.
        /// </summary>
        public void LoadCurrentConversationMessages()
        {
            if (IsMissedCallMessage)
            {
                IsMissedCallMessage = false;
                return;
            }

            page = 1;
            // Starting over at page 1 re-enables paging, which may have been left disabled by an
            // earlier history request.
            CanExecuteLoadMessageHistory = true;

            if (!Conversation.IsNew)
            {
                IsLoadingMessage = true;
                // Load Messages
                EvmevoRepository<TextMessage>.Instance.Load(
                    new TextMessage
                    {
                        TextConversation = Conversation
                    },
                    null,
                    (messages) =>
                    {
                        IsLoadingMessage = false;
                        UIRunner.Instance.BeginInvoke(() =>
                        {
                            Messages.Clear();
                            foreach (var m in messages)
                            {
                                m.TextConversation = Conversation;
                                Messages.Add(m);
                            }
                        });
                        LogManager.Instance.LogInfo(string.Format("Conversation {0}: {1} messages were loaded successfully.", Conversation.Id, messages.Count));
                    },
                    (err) =>
                    {
                        LogManager.Instance.LogError("Error loading conversations...." + err.Message);
                        IsLoadingMessage = false;
                        err.ShowGeneralError();
                    });
            }
            else
            {
                // Drafts that do have Conversation.Receivers use them; otherwise the picked
                // contacts' profiles are used.
                var receivers = Conversation.Receivers == null ? new HashSet<Profile>(Receivers.Select(x => x.Profile)) : Conversation.Receivers;

                if (receivers.Count > 0)
                {
                    tempConversation =
                        TextConversationManager.Instance.GetTextConversationForProfiles(new HashSet<Profile>(receivers));

                    if (tempConversation == null)
                    {
                            // Load Conversations
                            EvmevoRepository<TextConversation>.Instance.Load(
                                null,
                                new Dictionary<string, object>
                                {
                                    {"profile_ids", receivers.Select(x => x.Id).ToList()}
                                },
                                (ok) =>
                                {
                                    // A server answer with zero or several conversations is not
                                    // adopted, so tempConversation keeps its value (null after the
                                    // failed local lookup) and the list is cleared.
                                    if (ok.Count == 1)
                                    {
                                        tempConversation = ok.FirstOrDefault();
                                    }

                                    LoadMessageForConversation(tempConversation);
                                },
                                (err) =>
                                {
                                    UIRunner.Instance.BeginInvoke(() => Messages.Clear());

                                    err.ShowGeneralError();
                                });
                    }
                    else
                    {
                        LoadMessageForConversation(tempConversation);
                    }
                }
            }
        }

        public ICommand SendCommand { get; private set; }
        public ICommand MessageLoadedCommand { get; private set; }
        public ICommand KeyDownCommand { get; set; }
        public ICommand LoadMessageHistoryCommand { get; private set; }

        /// <summary>
        /// Sends one message optimistically: it is shown at once with a fresh client UUID, and the
        /// server copy later replaces it in UpdateMessage by matching that UUID. A draft is created
        /// on the server together with this first message; an existing conversation gets the
        /// message posted to it.
        /// </summary>
        private void DoSend(TextMessage sendingMessage)
        {
            //client-generated UUID
            sendingMessage.ClientUuid = Guid.NewGuid().ToString();

            ShouldScrollToBottom = true;
            Messages.Add(sendingMessage);

            // Error handling block
            Action<IEvmevoRepositoryError> errorHandler = (err) =>
            {
                // Serializes concurrent send failures so that their dialogs and input restores do
                // not interleave.
                lock (lockObject)
                {
                    // The optimistic copy is removed before any dialog is shown, so a failed
                    // message never stays in the list.
                    UIRunner.Instance.BeginInvoke(() => { Messages.Remove(sendingMessage); });

                    LogManager.Instance.LogError("Error sending message...." + err.Message);

                    if (err.IsRolePermissionDisabled())
                    {
                        RolePermissionHelper.ShowRolePermissionDisabledDialog(
                            Resources.ConversationViewModel_DoSend_Your_administrator_has_disabled_sending_and_receiving_messages_);
                    }
                    else if (err.IsAttachmentPermissionDisabled())
                    {
                        RolePermissionHelper.ShowRolePermissionDisabledDialog(
                            Resources.ConversationViewModel_DoSend_You_administrator_has_disabled_sending_messages_that_include_attachments_);
                    }
                    else if (err.IsRecipientRolePermissionDisabled())
                    {
                        RolePermissionHelper.ShowRolePermissionDisabledDialog(
                            Resources.ConversationViewModel_DoSend_Your_message_cannot_be_sent__Messaging_has_been_disabled_for_one_or_more_of_the_selected_recipients_);
                    }
                    else
                    {
                        bool retry = false;
                        bool shouldCleanOnRetry = false;
                        // The failed text and attachment go back into the input only if the user
                        // has not typed something new; shouldCleanOnRetry records that, so Retry
                        // empties the input again before resending.
                        if (String.IsNullOrEmpty(ChatInput) && AttachFilePath == null)
                        {
                            ChatInput = sendingMessage.Content;
                            AttachFilePath = (sendingMessage.Attachment == null) ? null : sendingMessage.Attachment.FileName;
                            shouldCleanOnRetry = true;
                        }

                        string contentReport = String.Empty;
                        // Summary for the dialog: an attachment-only message uses the attachment
                        // resource, and a 60-character message shows its first 50 characters plus
                        // the suffix resource.
                        if (String.IsNullOrEmpty(sendingMessage.Content))
                        {
                            contentReport = Resources.ConversationViewModel_DoSend___Attachment_;
                        }
                        else if (sendingMessage.Content.Length > 50)
                        {
                            contentReport = String.Format("{0}{1}", sendingMessage.Content.Substring(0, 50), Resources.ConversationViewModel_DoSend_____);
                        }
                        else
                        {
                            contentReport = sendingMessage.Content;
                        }

                        DialogHelper.Instance.ShowDialogEx(
                            this,
                            Resources.ConversationViewModel_DoSend_Unable_to_Send_Message,
                            String.Format("{0} \"{1}\"", Resources.ConversationViewModel_DoSend_Message_could_not_be_sent, contentReport),
                            "",
                            new string[] { Resources.ConversationViewModel_DoSend_Retry_Send, Resources.ConversationViewModel_DoSend_Cancel },
                            System.Drawing.SystemIcons.Warning,
                            (ret) =>
                            {
                                // Button 0 is Retry Send; any other result leaves retry false.
                                if (ret == 0)
                                {
                                    retry = true;
                                    if (shouldCleanOnRetry)
                                    {
                                        ChatInput = String.Empty;
                                        AttachFilePath = null;
                                    }
                                }
                            },
                            null,
                            0
                        );

                        // retry is only acted on if the dialog callback has set it by the time
                        // ShowDialogEx returns; the resend is queued on the UI thread and
                        // re-enters DoSend with the same message.
                        if (retry)
                        {
                            UIRunner.Instance.BeginInvoke(() => DoSend(sendingMessage));
                        }
                    }
                }
            };

            if (Conversation.IsNew)
            {
                // A draft without profiles takes the picked contacts plus the current user, and
                // "Receivers" is raised so that Conversation.Receivers is read again before
                // InitialProfiles is built from it.
                if (Conversation.Profiles == null)
                {
                    Conversation.Profiles = Receivers.Select(x => x.Profile).ToList();
                    Profile user = UserManager.Instance.GetUser();
                    if (user != null)
                    {
                        Conversation.Profiles.Add(user);
                    }
                    Conversation.RaisePropertyChanged("Receivers");
                }

                // Create Conversation
                EvmevoRepository<TextConversation>.Instance.Create(
                    new TextConversation
                    {
                        InitialProfiles = Conversation.Receivers.ToList(),
                        InitialTextMessages = new List<TextMessage> { sendingMessage }
                    },
                    (conversation) =>
                    {
                        // Assigning the created conversation runs the setter, which moves the
                        // typing and presence subscriptions to it before the list is refilled from
                        // the server's initial messages.
                        Conversation = conversation;
                        EventManager.Instance.Send(new RefreshConversationListEvent
                        {
                            Conversation = Conversation
                        });

                        UIRunner.Instance.BeginInvoke(() =>
                        {
                            Messages.Clear();
                            foreach (var m in conversation.InitialTextMessages)
                            {
                                m.TextConversation = conversation;
                                Messages.Add(m);
                            }
                        });

                        TextConversationManager.Instance.AddAndRemoveOthers(this);

                        EventManager.Instance.Send(new SaveActiveConversationsEvent());
                        LogManager.Instance.LogInfo(string.Format("Conversation {0}: New conversation created, {1} is sent", Conversation.Id, conversation.LastMessage.Id));
                    },
                    errorHandler);
            }
            else
            {
                // A message without a saved conversation is pointed at the current one so that the
                // create call has a parent id.
                if (sendingMessage.TextConversation == null ||
                    !sendingMessage.TextConversation.Id.HasValue)
                {
                    sendingMessage.TextConversation = Conversation;
                }

                EvmevoRepository<TextMessage>.Instance.Create(
                    sendingMessage,
                    (msg) =>
                    {
                        EventManager.Instance.Send(new RefreshConversationListEvent
                        {
                            Conversation = Conversation
                        });

                        // Replaces the optimistic copy via its client UUID, or adds the message if
                        // the list has changed since.
                        UpdateMessage(msg);
                        LogManager.Instance.LogInfo(string.Format("Conversation {0}: {1} is sent", Conversation.Id, msg.Id));
                    },
                    errorHandler);
            }
        }

        /// <summary>
        /// Validates the user, permissions and group size, builds the message from the current
        /// input, checks any attachment, then clears the input and hands the message to DoSend.
        /// Every failed check returns without sending, except the attachment choice that sends the
        /// text alone.
        /// </summary>
        private void OnSend()
        {
            Profile user = UserManager.Instance.GetUser();
            if (user == null)
            {
                LogManager.Instance.LogError("Trying to send a group message but the current user is NULL!!. Abort sending message");
                return;
            }
            else if (!user.IsPermissionEnabled(PermissionEnum.Messaging))
            {
                RolePermissionHelper.ShowRolePermissionDisabledDialog(
                    Resources.ConversationViewModel_DoSend_Your_administrator_has_disabled_sending_and_receiving_messages_);
                return;
            }
            else
            {
                // A limit of 0 falls back to 20; a draft with 19 or more picked recipients is then
                // refused, because together with the sender it would reach the limit.
                var group_size = user.TextConversationSettings.ParticipantLimit <= 0 ? MAX_GROUP_MESSAGE_RECIPIENTS : user.TextConversationSettings.ParticipantLimit;

                if (Conversation.IsNew && Receivers.Count >= (group_size - 1))
                {
                    string[] buttons = { Resources.ConversationViewModel_OnSend_OK };
                    DialogHelper.Instance.ShowDialogEx(this, Resources.ConversationViewModel_OnSend_Could_Not_Send_Message,
                        string.Format(Resources.ConversationViewModel_OnSend_Group_Messages_must_have_less_than__0__recipients_, group_size), "",
                            buttons, System.Drawing.SystemIcons.Warning,
                            (ret) =>
                            {
                                //no-op
                            });

                    return;
                }
            }

            // Prepare sending message
            var sendingMessage = new TextMessage
            {
                Profile = user,
                TextConversation = Conversation,
                Content = ChatInput,
                CreatedAt = DateTime.Now
            };

            // The Messaging check repeats what the branch above already enforced, so this branch
            // is reached only when Attachments is the permission that is disabled.
            if (!String.IsNullOrEmpty(AttachFilePath))
            {
                if (user != null &&
                    user.IsPermissionEnabled(PermissionEnum.Messaging) &&
                    !user.IsPermissionEnabled(PermissionEnum.Attachments))
                {
                    RolePermissionHelper.ShowRolePermissionDisabledDialog(
                        Resources.ConversationViewModel_DoSend_You_administrator_has_disabled_sending_messages_that_include_attachments_);
                    return;
                }

                int chosen;
                // The flag tells CheckFileInfo whether there is text to fall back to; chosen
                // receives the button picked when the check fails.
                bool checkResult = CheckFileInfo(AttachFilePath, !String.IsNullOrEmpty(sendingMessage.Content), out chosen);
                if (checkResult)
                {
                    sendingMessage.Attachment = new Attachment(AttachFilePath);
                    sendingMessage.IsAttachmentOnly = String.IsNullOrEmpty(sendingMessage.Content);
                }
                else
                {
                    //added back at change file
                    AttachFilePath = null;

                    //remove file 0, change file 1

                    if (chosen == 0) //at file to large, ok to remove
                    {
                        if (senderSideTimer != null)
                        {
                            senderSideTimer.Stop();
                        }

                        ChatInput = String.Empty;
                        DoSend(sendingMessage);
                    }
                    else if (chosen == 1)
                    {
                        AttachFilePath = DialogHelper.Instance.ShowFileDialog();
                    }
                    return;
                }
            }

            // Stopping the timer here without publishing TypingIndicatorOff lets the next
            // keystroke publish TypingIndicatorOn again at once.
            if (senderSideTimer != null)
            {
                senderSideTimer.Stop();
            }

            // Clearing ChatInput runs OnTyping with an empty value, which calls StopTyping; the
            // timer is already stopped, so nothing more is published.
            ChatInput = String.Empty;
            AttachFilePath = null;

            DoSend(sendingMessage);
        }

        /// <summary>
        /// Runs one of three history loads chosen by str: "before" fetches messages older than the
        /// first shown one, "after" fetches newer ones than the last, and an empty string fetches
        /// the next server page. Nothing runs for drafts or while another load is in flight, and
        /// any other non-empty string does nothing.
        /// </summary>
        private void OnLoadMessageHistory(string str)
        {
            TextMessage message;
            if (Conversation.IsNew || IsLoadingMessage || IsLoadingAfterMessage)
            {
                return;
            }
            else
            {
                if (!string.IsNullOrEmpty(str))
                {
                    if (str.Equals("before"))
                    {
                        if (Messages.Count <= 0)
                        {
                            return;
                        }
                        else
                        {
                            // Messages are kept oldest first, so index 0 is the anchor for loading
                            // older history.
                            message = Messages[0];
                        }

                        IsLoadingMessage = true;
                        EvmevoRepository<MessageSearchConversationBefore>.Instance.Load(
                        new MessageSearchConversationBefore
                        {
                            ParentId = Conversation.Id,
                            Id = message.Id
                        },
                        null,
                        (msg) =>
                        {
                            if (msg.Count > 0)
                            {

                                //save the current messages
                                var tempMessages = new ObservableCollection<TextMessage>(Messages);
                                // The previous top message is remembered so the view can scroll
                                // back to it after older messages are placed above it.
                                var lastMessage = tempMessages.Count > 0 ? tempMessages[0] : null;

                                UIRunner.Instance.BeginInvoke(() =>
                                {
                                    //display the searched messages first
                                    Messages.Clear();
                                    // The list is rebuilt with the fetched older messages first
                                    // and the saved ones after them, in a single queued UI action.
                                    for (int i = 0; i < msg.Count; i++)
                                    {
                                        Messages.Add((TextMessage)msg[i]);
                                    }

                                    //redispay saved messages between searched messages
                                    for (int i = 0; i < tempMessages.Count; i++)
                                    {
                                        Messages.Add(tempMessages[i]);
                                    }

                                    if (lastMessage != null)
                                    {
                                        // The scroll target is identified by ClientUuid when
                                        // present (locally sent messages), otherwise by the server
                                        // UUID.
                                        EventManager.Instance.Send(new ScrollToOffset()
                                        {
                                            UniqueId = lastMessage.ClientUuid != null ? lastMessage.ClientUuid : lastMessage.UUID
                                        });
                                    }
                                });
                            }
                            IsLoadingMessage = false;
                        },
                        (err) =>
                        {
                            IsLoadingMessage = false;
                        });
                    }
                    else if (str.Equals("after"))
                    {

                        if (Messages.Count <= 0)
                        {
                            return;
                        }
                        else
                        {
                            message = Messages[Messages.Count - 1];
                            // The last message must have a server id to anchor the query, so an
                            // optimistic message still being sent blocks "after" loads.
                            if (!message.Id.HasValue)
                                return;
                        }

                        IsLoadingAfterMessage = true;
                        var time = DateTime.Now;
                        var delay = time.Subtract(dateTime).TotalSeconds;

                        // Calls within one second of the last accepted call are dropped; two calls
                        // 0.5 s apart send only the first request. A rejected call does not move
                        // dateTime forward.
                        if (delay <= 1)
                        {
                            IsLoadingAfterMessage = false;
                            return;
                        }

                        dateTime = time;
                        EvmevoRepository<MessageSearchConversationAfter>.Instance.Load(
                            new MessageSearchConversationAfter
                            {
                                ParentId = Conversation.Id,
                                Id = message.Id
                            },
                            null,
                            (msg) =>
                            {
                                if (msg.Count > 0)
                                {
                                    //save the current messages
                                    var savedMessages = new ObservableCollection<TextMessage>(Messages);
                                    UIRunner.Instance.BeginInvoke(() =>
                                    {
                                        Messages.Clear();

                                        for (int i = 0; i < savedMessages.Count; i++)
                                        {
                                            Messages.Add(savedMessages[i]);
                                        }

                                        //display the searched messages after the saved ones
                                        for (int i = 0; i < msg.Count; i++)
                                        {
                                            Messages.Add((TextMessage)msg[i]);
                                        }
                                    });
                                }
                                IsLoadingAfterMessage = false;
                            },
                            (err) =>
                            {
                                IsLoadingAfterMessage = false;
                            });
                    }
                }
                else
                {
                    if (LoadMessageHistoryCommand != null && CanExecuteLoadMessageHistory)
                    {
                        IsLoadingMessage = true;
                        // Paging is disabled before the request and page is pre-incremented, so
                        // with page at 1 this request asks for page 2.
                        CanExecuteLoadMessageHistory = false;
                            // Load Messages
                            EvmevoRepository<TextMessage>.Instance.Load(
                                new TextMessage
                                {
                                    TextConversation = Conversation
                                },
                                new Dictionary<string, object>
                                {
                                    {"page", ++page}
                                },
                                (messages) =>
                                {
                                    IsLoadingMessage = false;
                                    // Check for empty response
                                    if (!messages.Any())
                                    {
                                        // An empty page means no more history; page goes back (2
                                        // becomes 1) so that a later attempt asks for the same
                                        // page again.
                                        page--;
                                        CanExecuteLoadMessageHistory = true;
                                        return;
                                    }

                                    UIRunner.Instance.BeginInvoke(() =>
                                    {
                                        var savedMessages = new ObservableCollection<TextMessage>(Messages);

                                        Messages.Clear();
                                        //set textcoversation and add messages to conversation
                                        foreach (var m in messages)
                                        {
                                            // Contains skips duplicates within the fetched page
                                            // and then between the page and the already shown
                                            // messages, so overlap between pages is not shown
                                            // twice.
                                            if (!Messages.Contains(m))
                                            {
                                                m.TextConversation = Conversation;
                                                Messages.Add(m);
                                            }
                                        }

                                        foreach (var m in savedMessages)
                                        {
                                            if (!Messages.Contains(m))
                                            {
                                                Messages.Add(m);
                                            }
                                        }

                                        savedMessages = null;
                                        // The page is known to be non-empty here; the view scrolls
                                        // to its last message, which sits just above the
                                        // previously shown ones.
                                        var lastMessage = messages.LastOrDefault();

                                        EventManager.Instance.Send(new ScrollToMessageEvent()
                                        {
                                            UniqueId = lastMessage.ClientUuid != null ? lastMessage.ClientUuid : lastMessage.UUID
                                        });
                                    });

                                    CanExecuteLoadMessageHistory = true;
                                    // Log
                                    LogManager.Instance.LogInfo(string.Format("Loaded page {0}: {1} messages successfully", page, messages.Count));
                                },
                                (err) =>
                                {
                                    LogManager.Instance.LogInfo("Error loading page " + page + "...");
                                    IsLoadingMessage = false;
                                    CanExecuteLoadMessageHistory = true;
                                    // Rolling page back makes the Retry button request the same
                                    // page again.
                                    page--;

                                    // If failed, display retry dialog.
                                    ClearUnableRetrieveMessagesDialog();
                                    string[] buttons = { Resources.ConversationViewModel_OnLoadMessageHistory_Retry, Resources.ConversationViewModel_DoSend_Cancel };
                                    DialogHelper.Instance.ShowDialogEx(this,
                                        Resources.ConversationViewModel_OnLoadMessageHistory_Unable_to_Retrieve_Messages,
                                        Resources.ConversationViewModel_OnLoadMessageHistory_Communication_with_the_Evmevo_server_took_too_long_,
                                        "",
                                        buttons,
                                        System.Drawing.SystemIcons.Error,
                                        (ret) =>
                                        {
                                            if (ret == 0)
                                            {
                                                // Retry
                                                OnLoadMessageHistory(string.Empty);
                                            }
                                        },
                                        (dialog) =>
                                        {
                                            // Receives the dialog instance so that the next
                                            // failure or a later clear can close it.
                                            _unableRetrieveMessagesDialog = dialog;
                                        }
                                    );
                                }
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Closes the stored retry dialog on the UI thread. The field is cleared before closing so
        /// that a second call finds nothing, and an InvalidOperationException from closing a dialog
        /// that is already closing is logged.
        /// </summary>
        private void ClearUnableRetrieveMessagesDialog()
        {
            var dialog = _unableRetrieveMessagesDialog;
            if (dialog != null)
            {
                _unableRetrieveMessagesDialog = null;
                UIRunner.Instance.Invoke(() =>
                {
                    try { dialog.Close(); }
                    catch (InvalidOperationException) { LogManager.Instance.LogError("closed UnableRetrieveMessagesDialog while closing"); }
                });
            }
        }

        public ICommand AddToFavoriteCommand
        {
            get
            {
                // A new command object is returned on each read; it acts on the view model passed
                // as parameter, not on this instance.
                return new DelegateCommandWithParam<ConversationViewModel>(viewModel =>
                {
                    // The flag is set before the event is sent, so a later set of
                    // IsFavoriteConversation on that view model sends no second event.
                    viewModel.IsClickMenuToExecuteCommand = true;
                    EventManager.Instance.Send(new AddContactToFavoriteEvent
                    {
                        ConversationVM = viewModel
                    });
                });
            }
        }

        public ICommand RemoveFromFavoriteCommand
        {
            get
            {
                return new DelegateCommandWithParam<ConversationViewModel>(viewModel =>
                {
                    viewModel.IsClickMenuToExecuteCommand = true;
                    EventManager.Instance.Send(new RemoveContactFromFavoriteEvent
                    {
                        ConversationVM = viewModel
                    });
                });
            }
        }

        public ICommand StartCallCommand
        {
            get
            {
                return new DelegateCommand(StartCall);
            }
        }

        private void StartCall()
        {
            Profile user = UserManager.Instance.GetUser();
            // Only a signed-in user whose StartMeeting permission is off is stopped; with no user
            // the call still starts.
            if (user != null &&
                !user.IsPermissionEnabled(PermissionEnum.StartMeeting))
            {
                RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.ConversationViewModel_StartCall_Your_administrator_has_disabled_starting_a_meeting_);
                return;
            }

            LogManager.Instance.LogInfo("Starting call...");

            // The meeting is started with all profiles of the conversation as stored on it.
            StartAdHocMeeting(Conversation.Profiles);
        }

        /// <summary>
        /// Sending needs non-blank text or an attachment path, plus at least one recipient either
        /// on the conversation or among the picked contacts.
        /// </summary>
        private bool CanExecuteSend()
        {
            return (!String.IsNullOrWhiteSpace(ChatInput) || !String.IsNullOrEmpty(AttachFilePath))
              && ((Conversation.Receivers != null && Conversation.Receivers.Any()) || Receivers.Any());
        }

        /// <summary>
        /// Merges a message from the server into the list: a message already present (same
        /// identity, or same client UUID ignoring case) is replaced only if the incoming copy is
        /// newer, and an unknown message is appended. A null message is ignored.
        /// </summary>
        public void UpdateMessage(TextMessage message)
        {
            if (message == null)
            {
                return;
            }

            UIRunner.Instance.BeginInvoke(() => // Ensure that all issues of collection modification is handled on UI thread.
            {
                // The search runs from the newest end, where echoes of recently sent messages are
                // found first.
                for (int i = Messages.Count - 1; i >= 0; i--)
                {
                    var existingMessage = Messages[i];
                    if (existingMessage.Equals(message) ||
                        (existingMessage.ClientUuid != null && existingMessage.ClientUuid.Equals(message.ClientUuid,
                            StringComparison.OrdinalIgnoreCase)))
                    {
                        if (message.IsNewerThan(existingMessage))
                        {
                            Messages[i] = message; // override older message with same id
                        }

                        return;
                    }
                }

                // A new message from someone else also clears that sender's typing indicator.
                if (message.Profile != null && !message.Profile.IsCurrentUser)
                {
                    var typingindicator = TypingIndicators.FirstOrDefault(x => x.Profile.Equals(message.Profile));
                    if (typingindicator != null)
                        typingindicator.Flag = false;
                }
                Messages.Add(message); // add unexisting message
            });
        }

        /// <summary>
        /// Shared by send error handlers across all sends from this view.
        /// </summary>
        private object lockObject = new Object();

        private void OnKeyDown(KeyEventArgs args)
        {
            // Enter without Shift alone sends; Shift+Enter falls through so that the input can
            // insert a line break.
            if (args.Key == Key.Return && Keyboard.Modifiers != ModifierKeys.Shift)
            {
                if (CanExecuteSend())
                {
                    OnSend();
                }
                // Enter is marked handled even when sending isn't possible, so no line break is
                // inserted.
                args.Handled = true;
            }
        }

        #region TypingIndicator

        /// <summary>
        /// One entry per receiver of the current conversation; Flag is true while that receiver is
        /// shown as typing.
        /// </summary>
        private readonly ObservableCollection<Contact> _typingIndicators =
                    new ObservableCollection<Contact>();

        public ObservableCollection<Contact>
            TypingIndicators
        {
            get { return _typingIndicators; }
        }

        /// <summary>
        /// Per-receiver timeout that clears a typing flag if no TypingIndicatorOff arrives; keyed
        /// by the same profiles as TypingIndicators.
        /// </summary>
        private Dictionary<Profile, System.Timers.Timer> recipientSideTimers = new Dictionary<Profile, System.Timers.Timer>();
        private object typingIndicatorOnAction;
        private object typingIndicatorOffAction;

        /// <summary>
        /// Rebuilds recipient-side typing state for the current conversation: clears old
        /// subscriptions, adds a flag and timeout timer per receiver on the UI thread, and
        /// subscribes to TypingIndicatorOn/Off. Drafts get nothing, and a conversation without
        /// receivers stops after the cleanup.
        /// </summary>
        public void ListenToTypingIndicatorInfo()
        {
            if (!Conversation.IsNew)
            {
                CleanUp();
                if (Conversation.Receivers == null)
                {
                    return;
                }

                UIRunner.Instance.BeginInvoke(() =>
                {
                    foreach (var receiver in Conversation.Receivers)
                    {
                        TypingIndicators.Add(new Contact()
                        {
                            Profile = receiver,
                            Flag = false
                        });

                        //create a timer for each receiver here
                        var timer = new System.Timers.Timer()
                        {
                            Interval = recipientSideInterval,
                            AutoReset = false,
                            Enabled = false
                        };

                        // The handler captures this loop's receiver, so each timer clears only its
                        // own contact's flag.
                        timer.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) =>
                        {
                            LogManager.Instance.LogInfo(string.Format("Conversation {0}: Typing indicator timer elapsed", Conversation.Id));
                            UIRunner.Instance.BeginInvoke(() =>
                            {
                                var foundContact = TypingIndicators.FirstOrDefault(x => x.Profile.Equals(receiver));
                                if (foundContact != null)
                                {
                                    foundContact.Flag = false;
                                }
                            });
                        });

                        // A receiver listed twice keeps its first timer; the second timer is added
                        // to nothing and never started.
                        if (!recipientSideTimers.ContainsKey(receiver))
                        {
                            recipientSideTimers.Add(receiver, timer);
                        }
                    }
                });
                // The publish actions are subscribed right away, while the timers are added later
                // on the UI thread; the handlers also run through BeginInvoke, which queues them
                // after the setup.
                typingIndicatorOnAction = Conversation.AddPublishAction<TypingIndicatorOn>((action) =>
                {
                    LogManager.Instance.LogInfo(string.Format("Conversation {0}: Juggernaut says recipient is typing", this.Conversation.Id));
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        var foundContact = TypingIndicators.FirstOrDefault(x => x.Profile.Equals(action.From));
                        // Only a change from not typing to typing is acted on; repeated "on"
                        // pushes while the flag is set neither restart nor extend the timeout.
                        if (foundContact != null && !foundContact.Flag)
                        {
                            foundContact.Flag = true;

                            if (recipientSideTimers[action.From].Enabled)
                            {
                                // Setting Interval on an enabled System.Timers.Timer restarts its
                                // countdown.
                                recipientSideTimers[action.From].Interval = recipientSideInterval;
                            }
                            else
                            {
                                recipientSideTimers[action.From].Start();
                            }
                        }
                    });
                });
                typingIndicatorOffAction = Conversation.AddPublishAction<TypingIndicatorOff>((action) =>
                {
                    LogManager.Instance.LogInfo(string.Format("Conversation {0}: Juggernaut says recipient has stopped typing", this.Conversation.Id));
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        var foundContact = TypingIndicators.FirstOrDefault(x => x.Profile.Equals(action.From));
                        if (foundContact != null)
                        {
                            foundContact.Flag = false;
                        }
                        recipientSideTimers[action.From].Stop();
                    });
                });
            }
        }

        /// <summary>
        /// Publishes TypingIndicatorOff only while the sender-side timer is still running, that is,
        /// only if an "on" was published within the last interval.
        /// </summary>
        public void StopTyping()
        {
            if (senderSideTimer != null && senderSideTimer.Enabled && !Conversation.IsNew)
            {
                Conversation.PublishMessage<TypingIndicatorOff>(null);
                senderSideTimer.Stop();
            }
        }

        /// <summary>
        /// Publishes TypingIndicatorOn at most once per sender-side interval: the first keystroke
        /// publishes and starts the one-shot timer, and later keystrokes are ignored until it
        /// elapses. Empty input ends typing instead.
        /// </summary>
        public void OnTyping()
        {
            if (String.IsNullOrEmpty(ChatInput))
            {
                StopTyping();
                return;
            }

            if (senderSideTimer != null && !senderSideTimer.Enabled && !Conversation.IsNew)
            {
                LogManager.Instance.LogInfo(string.Format("Conversation {0}: Publishing message TypingIndicatorOn", this.Conversation.Id));
                Conversation.PublishMessage<TypingIndicatorOn>(null);
                senderSideTimer.Start();
            }
        }

        /// <summary>
        /// Created in the constructor; it stays null until then and is set back to null in Dispose.
        /// </summary>
        System.Timers.Timer senderSideTimer;

        #endregion

        private object presenceUpdateAction;

        /// <summary>
        /// Removes the current conversation's presence and typing subscriptions, sends a pending
        /// TypingIndicatorOff, disposes the per-receiver timers on the UI thread and halts the
        /// sender-side timer without disposing it, so the view can be reused with another
        /// conversation.
        /// </summary>
        public void CleanUp()
        {
            if (presenceUpdateAction != null)
            {
                Conversation.RemoveCreateAction(presenceUpdateAction);
                presenceUpdateAction = null;
            }
            if (typingIndicatorOnAction != null)
            {
                _conversation.RemovePublishAction(typingIndicatorOnAction);
                typingIndicatorOnAction = null;
            }
            if (typingIndicatorOffAction != null)
            {
                // The "off" is published while its subscription and the conversation are still in
                // place.
                StopTyping();
                _conversation.RemovePublishAction(typingIndicatorOffAction);
                typingIndicatorOffAction = null;
            }
            // The clearing is queued, so a rebuild queued afterwards by
            // ListenToTypingIndicatorInfo runs after it and is not wiped.
            UIRunner.Instance.BeginInvoke(() =>
            {
                TypingIndicators.Clear();
                foreach (var timer in recipientSideTimers.Values)
                {
                    timer.Dispose();
                }
                recipientSideTimers.Clear();
            });
            if (senderSideTimer != null)
            {
                senderSideTimer.Enabled = false;
            }
        }

        public void Dispose()
        {
            // Clearing this first makes any in-flight load callback in LoadMessageForConversation
            // discard its result.
            IsLoadingMessage = false;

            CleanUp();
            
            if (senderSideTimer != null)
            {
                senderSideTimer.Dispose();
                senderSideTimer = null;
            }

            // Removes every event handler registered for this instance in the constructor, so no
            // events reach it after disposal.
            EventManager.Instance.UnregisterAll(this);
        }
    }
}
