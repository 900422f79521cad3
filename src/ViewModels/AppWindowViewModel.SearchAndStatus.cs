/*
 * Handles what the main window shows on its right side: selecting a room or a search result,
 * jumping from a search hit to that message in its conversation or room, running message searches,
 * and the user's status and presence commands. Selecting a room or a search clears the other
 * current selections. A jump finds or loads the conversation or room that holds the message, then
 * LoadJumpMessages clears it, selects it and fills it with the page of messages around the hit.
 * ExecuteSearch chooses between a search filtered by contact or room tokens and NormalSearch. Both
 * send their results to HandleSearchResult, which builds one SearchViewModel and makes it the
 * current search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;
using System.Windows.Controls;
using RenveDex.Properties;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public partial class AppWindowViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Makes a room the current pane. When the room changes, the old room is deselected and the
        /// conversation, favorite, meeting and search selections are cleared. Those selections are
        /// cleared only when the new room is not null, so clearing the room from the search side
        /// does not clear the search in turn.
        /// </summary>
        private void AssignCurrentRoomViewModel(RoomViewModel value)
        {
            // Runs on every call, even when the same room is assigned again, so any assignment
            // ends the jumping state.
            IsJumping = false;

            if (_currentRoomViewModel != value)
            {
                if (_currentRoomViewModel != null)
                {
                    _currentRoomViewModel.IsSelected = false;
                }
                _currentRoomViewModel = value;
                if (_currentRoomViewModel != null)
                {
                    // ShouldScrollToBottom is true only while the other selections are cleared,
                    // and is reset to false right after.
                    _currentRoomViewModel.ShouldScrollToBottom = true;
                    CurrentConversationViewModel = null;
                    CurrentFavoriteConversationViewModel = null;
                    CurrentMeeting = null;
                    CurrentSearchViewModel = null;
                    _currentRoomViewModel.ShouldScrollToBottom = false;
                    NeedShowHome = false;
                }

                // Open chat rooms and rooms flagged as search results skip loading their latest
                // messages. LoadJumpMessages sets that flag before it selects the room, so a
                // jump's own page of messages is not replaced by the latest page.
                if (value != null && !(value.ChatRoom is OpenChatRoom) && !value.IsSearchResult)
                {
                    value.LoadCurrentRoomMessages();

                }
                // Also runs when the value is null, so deselecting a room still marks messages
                // read and raises the change.
                SetCurrentRoomMessagesAsRead();
                RaisePropertyChanged(() => CurrentRoomViewModel);
            }
        }

        /// <summary>
        /// Bound list of search result view models. HandleSearchResult adds each new result here on
        /// the UI thread.
        /// </summary>
        public ObservableCollection<SearchViewModel> ActiveSearches
        {
            get { return _activeSearches; }
            set
            {
                if (_activeSearches != value)
                {
                    _activeSearches = value;
                    RaisePropertyChanged(() => ActiveSearches);
                }
            }

        }

        public SearchViewModel CurrentSearchViewModel
        {
            get { return _currentSearchViewModel; }
            set
            {
                // The old search is deselected and its searching state cleared before the
                // assignment, which repeats the same clearing.
                SearchViewModel oldValue = _currentSearchViewModel;
                if (oldValue != value)
                {
                    if (oldValue != null)
                    {
                        oldValue.IsSelected = false;
                        oldValue.isSearching = false;
                    }
                    AssignCurrentSearchViewModel(value);
                }
            }
        }

        /// <summary>
        /// Makes a search the current pane. It moves to tab index 4, clears the conversation,
        /// favorite, meeting and room selections, and flags the new search as searching and
        /// selected.
        /// </summary>
        private void AssignCurrentSearchViewModel(SearchViewModel value)
        {
            if (_currentSearchViewModel != value)
            {
                if (_currentSearchViewModel != null)
                {
                    _currentSearchViewModel.IsSelected = false;
                    _currentSearchViewModel.isSearching = false;
                }


                _currentSearchViewModel = value;

                if (_currentSearchViewModel != null)
                {
                    SelectedTabIndex = 4;
                    // ShouldScrollToBottom stays true only while the other selections are cleared.
                    _currentSearchViewModel.ShouldScrollToBottom = true;

                    CurrentConversationViewModel = null;
                    CurrentFavoriteConversationViewModel = null;
                    CurrentMeeting = null;
                    CurrentRoomViewModel = null;

                    _currentSearchViewModel.ShouldScrollToBottom = false;
                    _currentSearchViewModel.isSearching = true;
                    _currentSearchViewModel.IsSelected = true;
                    NeedShowHome = false;
                }

                // The change is raised before IsSearchingEvent is sent, so handlers of that event
                // already read the new search. The event is not sent when the search is cleared to
                // null.
                RaisePropertyChanged(() => CurrentSearchViewModel);

                if (value != null)
                {
                    EventManager.Instance.Send<IsSearchingEvent>(new IsSearchingEvent());
                }
            }
        }

        /// <summary>
        /// Raises the change on every set, even for the same text. ExecuteSearch and NormalSearch
        /// read and trim this value when a search starts.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        /// <summary>
        /// Set to true when a jump's page of messages comes back, and reset whenever a room is
        /// assigned.
        /// </summary>
        public bool IsJumping
        {
            get { return isJumping; }
            set { isJumping = value; RaisePropertyChanged(() => IsJumping); }
        }

        /// <summary>
        /// True while a search request is in flight. It is cleared when results or an error arrive,
        /// or when a contact or room is picked directly.
        /// </summary>
        public bool IsSearching
        {
            get { return isSearching; }
            set
            {
                isSearching = value;
                RaisePropertyChanged(() => IsSearching);
            }
        }


        /// <summary>
        /// A new command is built on each get. Its parameter is the jump button, whose Tag holds
        /// the message to jump to.
        /// </summary>
        public ICommand JumpCommand
        {
            get
            {
                return new DelegateCommandWithParam<Button>(ExecuteJump,null);
            }
        }

        void ExecuteJump(Button obj)
        {
            
            // The button stays hidden until LoadJumpMessages queues it to be shown again.
            obj.Visibility = Visibility.Hidden;
            
            // For a text message, favorite conversations are searched first, then active
            // conversations, then the repository. A conversation in both lists therefore opens as
            // a favorite.
            if (obj.Tag is TextMessage)
            {
                TextMessage currentTextMessage = (TextMessage)obj.Tag;

                // Query object for the jump load, built from the target and parent ids and types
                // of the clicked message.
                MessageTextConversationResults messageResults = new MessageTextConversationResults
                {
                    TargetId = currentTextMessage.TargetId,
                    ParentId = currentTextMessage.ParentId,
                    TargetType = currentTextMessage.TargetType,
                    ParentType = currentTextMessage.ParentType,
                };

                appWindowAbstractMessage = currentTextMessage;

                for (int i = 0; i < FavoriteActiveConversations.Count; i++)
                {
                    if (FavoriteActiveConversations[i].Conversation.Id == currentTextMessage.ParentId)
                    {
                        ConversationViewModel viewModel = TextConversationManager.Instance.GetViewModelForConversation(FavoriteActiveConversations[i].Conversation);
                        LoadJumpMessages(obj, messageResults, viewModel, true);
                        return;
                    }
                }

                // Conversation view models found here are passed with isFavorite left false, so
                // they become the current regular conversation.
                for (int i = 0; i < ActiveConversations.Count; i++)
                {
                    if (ActiveConversations[i].Conversation.Id == currentTextMessage.ParentId)
                    {
                        ConversationViewModel viewModel = TextConversationManager.Instance.GetViewModelForConversation(ActiveConversations[i].Conversation);
                        LoadJumpMessages(obj, messageResults, viewModel);
                        return;
                    }
                }

                // The conversation is open in neither list, so it is loaded by ParentId alone. The
                // error callback takes no action.
                EvmevoRepository<TextConversation>.Instance.LoadById(new TextConversation { Id = currentTextMessage.ParentId },
                    conversation =>
                    {
                        TextConversationManager.Instance.GetViewModelForConversation(conversation).IsSearchResult = true; // opened for the jump: no load of the latest page
                        ConversationViewModel viewModel = GetViewModelForConversation(conversation, true);
                        LoadJumpMessages(obj, messageResults, viewModel);
                    },
                    err =>
                    {
                        return;
                    },true);
            }

                
            else if (obj.Tag is ChatRoomMessage)
            {
                // Chat room messages check only ActiveRooms, not any favorite list.
                ChatRoomMessage currentChatRoomMessage = (ChatRoomMessage)obj.Tag;
                appWindowAbstractMessage = currentChatRoomMessage;

                MessageChatRoomResults messageResults = new MessageChatRoomResults
                {
                    TargetId = currentChatRoomMessage.TargetId,
                    ParentId = currentChatRoomMessage.ParentId,
                    TargetType = currentChatRoomMessage.TargetType,
                    ParentType = currentChatRoomMessage.ParentType,
                };

                for (int i = 0; i < ActiveRooms.Count; i++)
                {
                    if (ActiveRooms[i].ChatRoom.Id == currentChatRoomMessage.ParentId)
                    {
                        RoomViewModel viewModel = ChatRoomManager.Instance.GetViewModelForRoom(ActiveRooms[i].ChatRoom);
                        LoadJumpMessages(obj, messageResults, viewModel);
                        return;
                    }
                }

                // Room object holding only the id, sent with the open-tab action. The callback
                // replaces it with the room returned by the server.
                ChatRoom localChatRoom = new ChatRoom();
                localChatRoom.Id = currentChatRoomMessage.ParentId;

                EvmevoRepository<ChatRoomOpenTabAction>.Instance.Create(new ChatRoomOpenTabAction(localChatRoom), chatRoomOpenTabAction =>
                {
                    //we should replace RoomId with full ChatRoom when available
                    localChatRoom = chatRoomOpenTabAction.ChatRoom;

                    // No room came back, so the jump stops here.
                    if (localChatRoom == null)
                    {
                        return;
                    }

                    RoomViewModel viewModel = ChatRoomManager.Instance.GetViewModelForRoom(localChatRoom);

                    viewModel.IsLoadingMessage = true;


                    // Keeps whichever room snapshot is newer, so a stale server copy does not
                    // replace fresher local data.
                    if (localChatRoom.IsNewerThan(viewModel.ChatRoom))
                    {
                        viewModel.ChatRoom = localChatRoom;
                    }
                    
                    // A room that is not yet in ActiveRooms is inserted at the top, subscribed and
                    // emptied. BeginInvoke only queues this work on the UI thread, so the lines
                    // after it can run before it.
                    if (!ActiveRooms.Contains(viewModel))
                    {
                        UIRunner.Instance.BeginInvoke(
                            () =>
                            {
                                ActiveRooms.Insert(0, viewModel);
                                
                                //Make sure the room gets subscribed to...
                                viewModel.Subscribe();
                            
                                //clean current message
                                viewModel.Messages.Clear();
                            });
                        
                        //close here
                        CurrentSearchViewModel.isSearching = false;
                    }
                    // Called for both newly opened and existing rooms once the room view model is
                    // ready.
                    LoadJumpMessages(obj, messageResults, viewModel);

                }, err =>
                {
                    LogManager.Instance.LogError("Error sending Open Tab info..." + err.Message);
                }, true);
            }
                
        }

        
        /// <summary>
        /// Fills a conversation or room with the page of messages around a search hit. Only the
        /// pairs MessageChatRoomResults with RoomViewModel and MessageTextConversationResults with
        /// ConversationViewModel are handled; any other pairing does nothing. Both branches use the
        /// same order: flag the view model as a search result that is loading, clear its messages,
        /// queue the button to be shown, enable history loading, select the view model, then load.
        /// </summary>
        void LoadJumpMessages(Button obj, AbstractMessage currentMessage, AbstractConversationViewModel conversationVM, bool isFavorite = false)
        {

            if (currentMessage is MessageChatRoomResults && conversationVM is RoomViewModel)
            {
                MessageChatRoomResults result = currentMessage as MessageChatRoomResults;
                RoomViewModel viewModel = conversationVM as RoomViewModel;
                // IsSearchResult is set before the room is selected so the normal load of its
                // latest messages is skipped.
                viewModel.IsSearchResult = true;

                viewModel.IsLoadingMessage = true;

                // Invoke is synchronous, so the list is already empty before the room is selected
                // and the load starts.
                UIRunner.Instance.Invoke(() =>
                {
                    viewModel.Messages.Clear();
                });

                UIRunner.Instance.BeginInvoke(() =>
                {
                    obj.Visibility = Visibility.Visible;
                });

                viewModel.CanExecuteLoadRoomMessageHistory = true;
                CurrentRoomViewModel = viewModel;

                // On success IsJumping becomes true even if nothing came back. Messages are
                // appended only when the list is not empty and the parent type is a room type.
                EvmevoRepository<MessageChatRoomResults>.Instance.Load(result, null, msg =>
                {
                    
                    IsJumping = true;

                    if (msg.Count > 0 && RoomParentTypes.Contains(result.ParentType))
                    {
                        UIRunner.Instance.BeginInvoke(() =>
                        {

                            ChatRoomMessage abstractMessage = null;

                            // Messages are added in the order returned. For three messages, index
                            // 2 is marked IsLast and MessageJumpEvent is sent with its id before
                            // it is added, then ScrollToOffset is sent after all three are in.
                            for (int i = 0; i < msg.Count; i++)
                            {
                                abstractMessage = (ChatRoomMessage)msg[i];

                                if (i == msg.Count - 1)
                                {
                                    abstractMessage.IsLast = true;
                                    
                                    EventManager.Instance.Send(new MessageJumpEvent { MessageId = abstractMessage.Id });
                                }

                                viewModel.Messages.Add(abstractMessage);
                            }

                            EventManager.Instance.Send(new ScrollToOffset());
                        });
                    }

                    // These flags are reset in the callback before the queued UI work has added
                    // the messages, so loading can show as finished slightly before the list is
                    // filled.
                    viewModel.IsLoadingMessage = false;
                    viewModel.IsSearchResult = false;
                },
                err =>
                {
                    // On error the flags are reset the same way, and the list stays empty because
                    // it was cleared before the load.
                    LogManager.Instance.LogError("Error loading chat room message results..." + err.Message);
                    viewModel.IsLoadingMessage = false;
                    viewModel.IsSearchResult = false;
                }, true);
            }
            else if (currentMessage is MessageTextConversationResults && conversationVM is ConversationViewModel)
            {
                MessageTextConversationResults messageTextConversation = currentMessage as MessageTextConversationResults;
                ConversationViewModel viewModel = conversationVM as ConversationViewModel;
                viewModel.IsSearchResult = true;

                viewModel.IsLoadingMessage = true;

                UIRunner.Instance.Invoke(() =>
                {
                    viewModel.Messages.Clear();
                });

                UIRunner.Instance.BeginInvoke(() =>
                {
                    obj.Visibility = Visibility.Visible;
                });

                viewModel.CanExecuteLoadMessageHistory = true;

                // The caller says which selection to use: favorites go to
                // CurrentFavoriteConversationViewModel, all others to
                // CurrentConversationViewModel.
                if (isFavorite)
                {
                    CurrentFavoriteConversationViewModel = viewModel;
                }
                else
                {
                    CurrentConversationViewModel = viewModel;
                }

                EvmevoRepository<MessageTextConversationResults>.Instance.Load(messageTextConversation, null, msg =>
                {
                    IsJumping = true;

                    // Text results are appended only when the parent type is the literal
                    // "TextConversation"; for any other type the cleared list stays empty.
                    if (msg.Count>0 && messageTextConversation.ParentType.Equals("TextConversation"))
                    {
                        
                        UIRunner.Instance.BeginInvoke(() =>
                        {
                            TextMessage abstractMessage = null;

                            for (int i = 0; i < msg.Count; i++)
                            {
                                // Same order as the room branch: the last message gets IsLast and
                                // the jump event before it is added.
                                abstractMessage = (TextMessage)msg[i];

                                if (i == msg.Count - 1)
                                {
                                    abstractMessage.IsLast = true;
                                    
                                    EventManager.Instance.Send(new MessageJumpEvent { MessageId = abstractMessage.Id });
                                }

                                viewModel.Messages.Add(abstractMessage);
                            }

                            EventManager.Instance.Send(new ScrollToOffset());
                        });
                    }
                    
                    
                
                    viewModel.IsLoadingMessage = false;
                    viewModel.IsSearchResult = false;;
                },
                err =>
                {
                    LogManager.Instance.LogError("Error loading conversation message results..." + err.Message);
                    viewModel.IsLoadingMessage = false;
                    viewModel.IsSearchResult = false;
                }
                , true);
                
            }
        }

        /// <summary>
        /// Turns server hits into one flat list for a SearchViewModel. Each hit carries 1, 3 or
        /// some other number of messages. Its first message gets IsFirst, and the hit itself gets
        /// IsResult: the second message when there are three, the only message when there is one.
        /// For any other count, the first two messages are used and neither gets IsResult. Hits
        /// whose parent type is neither a text conversation nor a room type are skipped.
        /// </summary>
        void HandleSearchResult(IList<MessageSearchResults> msg, MessageSearchResults messageSearchResults)
        {
            IsSearching = false;

            // An empty result shows the no-result dialog and creates no search view model.
            if (msg.Count == 0)
            {
                ShowNoResultDialog();
                return;
            }

            List<AbstractMessage> results = new List<AbstractMessage>();

            MessageSearchesCollections currentMessageSearchesCollection = new MessageSearchesCollections();
            // savedSearchingText was set by ExecuteSearch or NormalSearch before the request, so
            // the collection is named after what was searched.
            currentMessageSearchesCollection.Name = savedSearchingText;


            foreach (var item in msg)
            {
                if (item.ParentType.Equals("TextConversation"))
                {
                    TextMessage middleItem = null;
                    TextMessage nextItem = null;
                    TextMessage lastItem = null;

                    if (item.Messages.Count == 3)
                    {
                        middleItem = item.Messages[0].PraseToTextMessage(item);
                        nextItem = item.Messages[1].PraseToTextMessage(item);
                        lastItem = item.Messages[2].PraseToTextMessage(item);

                        middleItem.IsFirst = true;
                        nextItem.IsResult = true;

                        results.Add(middleItem);
                        results.Add(nextItem);
                        results.Add(lastItem);
                    }
                    else if (item.Messages.Count == 1)
                    {
                        middleItem = item.Messages[0].PraseToTextMessage(item);
                        middleItem.IsFirst = true;
                        middleItem.IsResult = true;
                        results.Add(middleItem);
                    }
                    else
                    {
                        middleItem = item.Messages[0].PraseToTextMessage(item);
                        nextItem = item.Messages[1].PraseToTextMessage(item);

                        middleItem.IsFirst = true;

                        results.Add(middleItem);
                        results.Add(nextItem);
                    }

                   
                }
                else if (RoomParentTypes.Contains(item.ParentType))
                {
                    ChatRoomMessage middleItem = null;
                    ChatRoomMessage nextItem = null;
                    ChatRoomMessage lastItem = null;

                    if (item.Messages.Count == 3)
                    {
                        middleItem = item.Messages[0].PraseToChatRoomMessage(item);
                        nextItem = item.Messages[1].PraseToChatRoomMessage(item);
                        lastItem = item.Messages[2].PraseToChatRoomMessage(item);

                        middleItem.IsFirst = true;
                        nextItem.IsResult = true;

                        results.Add(middleItem);
                        results.Add(nextItem);
                        results.Add(lastItem);
                    }
                    else if (item.Messages.Count == 1)
                    {
                        middleItem = item.Messages[0].PraseToChatRoomMessage(item);
                        middleItem.IsFirst = true;
                        middleItem.IsResult = true;

                        // Only the single-message room case copies the hit's display name onto the
                        // message as the room name.
                        if (!string.IsNullOrEmpty(item.DisplayName))
                        {
                            middleItem.ChatRoomName = item.DisplayName;
                        }

                        results.Add(middleItem);
                    }
                    else
                    {
                        middleItem = item.Messages[0].PraseToChatRoomMessage(item);
                        nextItem = item.Messages[1].PraseToChatRoomMessage(item);

                        middleItem.IsFirst = true;

                        results.Add(middleItem);
                        results.Add(nextItem);
                    }

                }
            }
            currentMessageSearchesCollection.Messages = results;
            

            // Example: a three-message text hit A followed by a one-message room hit B gives [A0
            // first, A1 result, A2, B0 first+result], and B0 is then marked IsLast.
            if (currentMessageSearchesCollection.Messages != null && currentMessageSearchesCollection.Messages.Count > 0)
            {
                currentMessageSearchesCollection.Messages[currentMessageSearchesCollection.Messages.Count - 1].IsLast = true;
            }


            // Reads SearchText now, when results arrive, not the text at the time of the request.
            currentMessageSearchesCollection.SearchingContent = SearchText;

            SearchViewModel viewModel = new SearchViewModel();
            viewModel.SearchMessage = currentMessageSearchesCollection;
            viewModel.IsFirst = true;

            // Counts hits, not messages: the example above gives 2, not 4.
            viewModel.ResultNumber = msg.Count;

            viewModel.IsLoadingMessage = false;

            UIRunner.Instance.BeginInvoke(() =>
            {
                for (int i = 0; i < ActiveSearches.Count; i++)
                {
                    ActiveSearches.RemoveAt(i);
                }

                // The new search is added and selected on the UI thread. Selecting it through the
                // setter also switches the tab and sends IsSearchingEvent.
                ActiveSearches.Add(viewModel);

                CurrentSearchViewModel = viewModel;
            });

            // Records when these results were handled.
            dateTime = DateTime.Now;
        }

        /// <summary>
        /// Contact and room tokens chosen in the search box. ExecuteSearch turns them into ids and
        /// into the saved search text.
        /// </summary>
        public List<MatchedItem> MatchedItems { get; set; }

        /// <summary>
        /// The parameter is a MessageSearchEvent only when an item was picked from suggestions. The
        /// types are compared exactly with GetType, so subclasses of Contact, ChatRoom or
        /// RecentSearches do not match these branches.
        /// </summary>
        private void ExecuteSearch(object obj)
        {

            long? localSpecificContactId = null;
            long? localSpecificRoomId = null;

            MessageSearchEvent messageSearch = obj as MessageSearchEvent;

            //the messageSearch is not null only when its searching a contact/chatroom
            if (messageSearch != null && messageSearch.SearchItem != null)
            {
                //if it's a person
                if (messageSearch.SearchItem.GetType() == typeof(Contact))
                {
                    // Picking a contact opens that contact instead of searching. The right-side
                    // selections are cleared, the search state is reset, and the method returns.
                    Contact contact = messageSearch.SearchItem as Contact;
                    //at lease need to change the right side
                    CurrentRoomViewModel = null;
                    CurrentSearchViewModel = null;
                    CurrentMeeting = null;

                    EventManager.Instance.Send(new ContactSelectedEvent { Receiver = contact.Profile });

                    IsSearching = false;
                    SearchText = string.Empty;
                    return;
                }
                //if it's a room
                else if (messageSearch.SearchItem.GetType() == typeof(ChatRoom))
                {
                    // Picking a room opens that room the same way and returns without searching.
                    ChatRoom room = messageSearch.SearchItem as ChatRoom;
                    //at lease need to change the right side
                    CurrentRoomViewModel = null;
                    CurrentSearchViewModel = null;
                    CurrentMeeting = null;

                   EventManager.Instance.Send(new RoomSelectedEvent { Room = room });

                    IsSearching = false;
                    SearchText = string.Empty;
                    return;
                }

                else if (messageSearch.SearchItem.GetType() == typeof(RecentSearches))
                {
                    // A recent search puts its content back into SearchText, and the method goes
                    // on to run it as a new search.
                    RecentSearches localRecentSearches = messageSearch.SearchItem as RecentSearches;

                    //Replacing old search text area with recent search content
                    SearchText = localRecentSearches.SearchingContent;

                }

            }

            //bad things happen when mixing everything, especially for searching with empty string

            //need check this because i want to keep requesting results for the page that contact is searching for
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                //if we still have tokens and not text fine! else abort!
                if (MatchedItems == null ||  MatchedItems.Count == 0)
                {
                    // Blank text with no tokens stops here. Blank text with tokens still searches,
                    // filtered only by contact or room.
                    return;
                }
            }


            IsSearching = true;
            // Rebuilt for each search: each token name followed by a space, then the trimmed text.
            // Example: contact "Ann Lee" and text " budget " give "Ann Lee budget". When several
            // contacts or rooms are tokens, every name is added to the text, but only the id of
            // the last one is kept.
            savedSearchingText = String.Empty;

            if (MatchedItems != null && MatchedItems.Count > 0)
            {
                foreach (var item in MatchedItems)
                {
                    if (item.Contact != null)
                    {
                        localSpecificContactId = item.Contact.Id;
                        savedSearchingText += item.Contact.FullName + " ";
                    }

                    if (item.Room != null)
                    {
                        localSpecificRoomId = item.Room.Id;
                        savedSearchingText += item.Room.Name + " ";
                    }
                }

            }

            // Any token id turns this into a filtered search. The ids are sent as strings, a
            // missing id is sent as null, and no page number is set.
            if (localSpecificContactId != null || localSpecificRoomId != null)
            {
                MessageSearchResults currentMessageSearchResult = new MessageSearchResults()
                {
                    SearchingFromContactId = localSpecificContactId == null ? null : localSpecificContactId.ToString(),
                    SearchingInRoomId = localSpecificRoomId == null ? null : localSpecificRoomId.ToString(),
                    SearchingContent = SearchText.Trim()
                };

                savedSearchingText += SearchText.Trim();

                // Results are copied into a new list before HandleSearchResult sees them.
                EvmevoRepository<MessageSearchResults>.Instance.Load(currentMessageSearchResult, null,
                    msg => { HandleSearchResult(new List<MessageSearchResults>(msg),currentMessageSearchResult); },
                    err =>
                    {
                        IsSearching = false;
                        // The no-result dialog is suppressed while the connecting status is shown,
                        // so a lost connection does not report an empty search.
                        if (!ShowConnectingStatus)
                            ShowNoResultDialog();
                    }, true);

                //reset the variable
                localSpecificContactId = null;
                localSpecificRoomId = null;
            }
            //happens when the user type words but no "contact/room"
            else
            {
                // Plain text with no contact or room token.
                NormalSearch();
            }
        }

        /// <summary>
        /// Unfiltered search for the trimmed text, starting at page 0. The saved text is stored
        /// untrimmed here, while the filtered path saves it trimmed.
        /// </summary>
        private void NormalSearch()
        {
            MessageSearchResults ms = new MessageSearchResults() { SearchingContent = SearchText.Trim(), SearchingPage = 0 };
            savedSearchingText = SearchText;
            EvmevoRepository<MessageSearchResults>.Instance.Load(ms, null,
                msg => { HandleSearchResult(msg,ms); },
                err =>
                {
                    IsSearching = false;
                    if (!ShowConnectingStatus)
                        ShowNoResultDialog();
                }, true);
        }
    

        /// <summary>
        /// Shows an information dialog with a single OK button. The saved search text and a closing
        /// quote and period are appended to the message.
        /// </summary>
        private void ShowNoResultDialog()
        {
            string[] buttonTitles = { Resources.AppWindowViewModel_ShowNoResultDialog_OK };;
            DialogHelper.Instance.ShowDialogEx(this, Resources.AppWindowViewModel_ShowNoResultDialog_No_Messages_Found, Resources.AppWindowViewModel_ShowNoResultDialog_No_Messages_Found, Resources.AppWindowViewModel_ShowNoResultDialog_No_messages_were_found_matching__ + savedSearchingText + "\"." , buttonTitles, SystemIcons.Information);
        }

        /// <summary>
        /// Replacing the collection also raises TotalUnreadCount and recounts room messages,
        /// because both depend on which rooms are active.
        /// </summary>
        public ObservableCollection<RoomViewModel> ActiveRooms
        {
            get { return _activeRooms; }
            set
            {
                if (_activeRooms != value)
                {
                    _activeRooms = value;
                    RaisePropertyChanged(() => ActiveRooms);
                    RaisePropertyChanged(() => TotalUnreadCount);
                    RefreshTotalRoomMessageCount();
                }
            }
        }


        #region Status

        /// <summary>
        /// Assigned through SetValueAndRaiseEvent with its own lock object.
        /// </summary>
        public bool IsCurrentUserMuted
        {
            get
            {
                return _isCurrentUserMuted;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isCurrentUserMuted, value, () => IsCurrentUserMuted, isCurrentUserMutedLock);
            }
        }

        /// <summary>
        /// The getter reads the setting from UserManager, not the backing field. The setter updates
        /// the field, raises the change, and then stores the new value through
        /// SetVideoAlwaysInFront.
        /// </summary>
        public bool IsVideoAlwaysInFront
        {
            get
            {
                return UserManager.Instance.GetVideoAlwaysInFront();
            }
            set
            {
                SetValueAndRaiseEvent(ref _isVideoAlwaysInFront, value, () => IsVideoAlwaysInFront, isVideoAlwaysInFrontLock);
                SetVideoAlwaysInFront(value);
            }
        }

        public bool IsMuteOthersOnAnswerChecked
        {
            get
            {
                return _isMuteOthersOnAnswerChecked;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isMuteOthersOnAnswerChecked, value, () => IsMuteOthersOnAnswerChecked, isMuteOthersOnAnswerCheckedLock);
            }
        }

        /// <summary>
        /// Set without a lock object, unlike the mute and video settings above.
        /// </summary>
        public Profile.ManualAvailabilityEnum ManualAvailability
        {
            get
            {
                return _manualAvailability;
            }
            set
            {
                SetValueAndRaiseEvent(ref _manualAvailability, value, () => ManualAvailability);
            }
        }

        /// <summary>
        /// A new command is built on each get. Its string parameter must be a name of
        /// ManualAvailabilityEnum.
        /// </summary>
        public ICommand ManualPresenceCommand
        {
            get
            {
                return new DelegateCommandWithParam<string>(SetManualPresence, null);
            }
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException when the string matches no name. Available and Busy
        /// update the current user's availability at once and raise the changes. Automatic leaves
        /// the availability as it is. In every case ProfileAvailabilitiy then applies the manual
        /// setting.
        /// </summary>
        private void SetManualPresence(string type)
        {
            ManualAvailability = (Profile.ManualAvailabilityEnum)Enum.Parse(typeof(Profile.ManualAvailabilityEnum), type);

            switch (ManualAvailability)
            {
                case Profile.ManualAvailabilityEnum.Available:
                    {
                        CurrentUser.Availability = Profile.AvailabilityEnum.Available;
                        RaisePropertyChanged(() => CurrentUser);
                        RaisePropertyChanged(() => CurrentUserFreeBusyDescription);
                        break;
                    }
                case Profile.ManualAvailabilityEnum.Busy:
                    {
                        CurrentUser.Availability = Profile.AvailabilityEnum.Busy;
                        RaisePropertyChanged(() => CurrentUser);
                        RaisePropertyChanged(() => CurrentUserFreeBusyDescription);
                        break;
                    }
                case Profile.ManualAvailabilityEnum.Automatic:
                    {
                        // Let the call to SetProfileAvaliability determine
                        // what our actual availability should be...

                        break;
                    }
            }
            new ProfileAvailabilitiy(ManualAvailability).SetProfileAvaliability();
        }


        /// <summary>
        /// Has a private setter, so only this class assigns the command.
        /// </summary>
        public ICommand LogoutCommand { get; private set; }

        /// <summary>
        /// On a conference room computer, signing out first opens a modal password window of type
        /// SignOut. Otherwise LogoutHelper.TryLogout gets a callback that sends LogoutAppEvent.
        /// </summary>
        void TriggerLogoutAppEvent()
        {
            var isCRC = ConfigManager.AppSettings.IsConferenceRoomComputer;

            if (isCRC)
            {
                var passwordRequiredViewModel = new PasswordRequiredViewModel(PasswordRequiredTypeEnum.SignOut);
                WindowManager.Instance.ShowModalWindow(typeof(PasswordRequiredViewModel), true, passwordRequiredViewModel);
            }
            else
            {
                LogoutHelper.TryLogout(() => EventManager.Instance.Send(new LogoutAppEvent()));
            }
        }

        public ICommand ShutDownCommand { get; private set; }

        /// <summary>
        /// Logs first, then sends ShutdownAppEvent to whichever handlers are registered with
        /// EventManager.
        /// </summary>
        void TriggerShutDownAppEvent()
        {
            LogManager.Instance.LogInfo("Firing ShutDownEvent");
            EventManager.Instance.Send(new ShutdownAppEvent());
        }
        #endregion // status

        public ICommand LaunchHelpCommand { get; private set; }

        /// <summary>
        /// Opens the configured help URL through ProcessStartHelper, passing the text to log if the
        /// process fails to start.
        /// </summary>
        void LaunchHelpWindow()
        {
            ProcessStartHelper.StartProcess(ConfigManager.AppSettings.HelpUrl, "Failed to launch evmevo help url...");
        }

        public ICommand LaunchInviteCommand { get; private set; }
    }
}
