/*
 * Drives a message search result view. The first RefreshMessage copies the preloaded results from
 * SearchMessage into Messages, and each later "Searching" command fetches the next page from the
 * repository and appends it. Title, taken from SearchMessage.Name, is both the search text sent
 * with each request and the key used to drop replies for a search that is no longer shown.
 * IsLoadingMessage, a one-second throttle and LocalSearchingPage work together to stop page
 * requests from overlapping, and the page number is rolled back when a reply is empty or fails.
 * Each returned result group is flattened into message items that carry flags for the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Windows.Input;
using RenveDex.Helpers;
using System.Windows;
using RenveDex.Managers;
using System.Windows.Threading;
using RenveDex.Models;
using System.Net.Security;
using System.Collections.ObjectModel;
using RenveDex.Models.Repositories;

namespace RenveDex.ViewModels
{
    public class SearchViewModel : AbstractConversationViewModel , IDisposable
    {
        private bool isLoadingMessage; 
        /// <summary>
        /// Set to false by the first RefreshMessage, so the initial copy from SearchMessage happens
        /// only once.
        /// </summary>
        public bool IsFirst = true;
        public bool isSearching;
        /// <summary>
        /// Last page requested. It starts at 1 and is incremented before each request, so the first
        /// load asks for page 2.
        /// </summary>
        private int localSearchingPage = 1;
        /// <summary>
        /// Time of the last accepted load, initialised at construction, so a load within one second
        /// of creating the view model is refused.
        /// </summary>
        private DateTime dateTime = DateTime.Now;    
        public ICommand LoadMessageHistoryCommand { get; private set; }
        private MessageSearchesCollections _searchMessage;
        private bool _isSelected;
        /// <summary>
        /// Running total exposed as ResultNumber. It grows by the number of result groups in each
        /// page, not by the number of messages.
        /// </summary>
        private int resultNumber = 0;
        public ObservableCollection<AbstractMessage> _messages = new ObservableCollection<AbstractMessage>();
        private bool _shouldScrollToBottom = false;

        public SearchViewModel()
        {
            LoadMessageHistoryCommand = new DelegateCommandWithParam<string>(OnLoadMessageHistory);
        }
        /// <summary>
        /// Public, so callers can set the starting page; OnLoadMessageHistory reads it and adjusts
        /// it around each request.
        /// </summary>
        public int LocalSearchingPage
        {
            get
            {
                return localSearchingPage;
            }
            set
            {
                localSearchingPage = value;
            }
        }
        /// <summary>
        /// Handles the load-more command. Only the exact parameter "Searching" starts a request,
        /// and nothing happens while a load is already running.
        /// </summary>
        private void OnLoadMessageHistory(string str)
        {
            if (IsLoadingMessage || string.IsNullOrEmpty(str) || !str.Equals("Searching"))
            {
                return;
            }
            else
            {
                // Set before the throttle check so that a repeated command is turned away by the
                // guard above; each return and callback below clears it again.
                IsLoadingMessage = true;

                DateTime curTime = DateTime.Now;
                double timeSpan = curTime.Subtract(dateTime).TotalSeconds;
                // Example: with the last accepted load at t=0s, a call at t=0.8s gives 0.8 ≤ 1 and
                // is dropped, while a call at t=1.5s passes and moves dateTime to t=1.5s.
                if (timeSpan <= 1)
                {
                    IsLoadingMessage = false;
                    return;
                }
                dateTime = curTime;
                // The page advances before the request is sent; empty and failed replies undo the
                // increment so that a later command asks for the same page again.
                LocalSearchingPage += 1;

                // The search text is captured here so that the reply can be checked against Title
                // when it arrives.
                var messageHistory = new MessageSearchResults() { SearchingContent = this.Title, SearchingPage = LocalSearchingPage };

                
                EvmevoRepository<MessageSearchResults>.Instance.Load(messageHistory, null, (msg) =>
                {
                        // results for a search that is no longer shown are dropped
                        if (!this.Title.Equals(messageHistory.SearchingContent))
                        {
                            IsLoadingMessage = false;
                            return;
                        }

                        // An empty page adds nothing and rolls the counter back, so the next
                        // command retries the same page number.
                        if (msg.Count == 0)
                        {
                            LocalSearchingPage -= 1;
                            IsLoadingMessage = false;
                            return;
                        }

                        List<AbstractMessage> newMessages = new List<AbstractMessage>();
                        // Collects this page's items under the search name, in the same shape as
                        // SearchMessage.
                        var msc = new MessageSearchesCollections();
                        msc.Name = messageHistory.SearchingContent;

                        foreach (var i in msg)
                        {
                            // The parent type picks the item class: text conversations give
                            // TextMessage items, both chat room types give ChatRoomMessage items,
                            // and any other type adds nothing.
                            if (i.ParentType.Equals("TextConversation"))
                            {
                                TextMessage tempTextMessageFirst = null, tempTextMessageSecond = null, tempTextMesssageThird = null;
                                // With three messages, the middle one is flagged IsResult and the
                                // other two sit on either side of it. The first item of each group
                                // gets IsFirst, which marks where each group starts in the flat
                                // list.
                                if (i.Messages.Count == 3)// add all the three message
                                {
                                    tempTextMessageFirst = i.Messages[0].PraseToTextMessage(i);
                                    tempTextMessageSecond = i.Messages[1].PraseToTextMessage(i);
                                    tempTextMesssageThird = i.Messages[2].PraseToTextMessage(i);
                                    tempTextMessageFirst.IsFirst = true;
                                    tempTextMessageSecond.IsResult = true;
                                    newMessages.Add(tempTextMessageFirst);
                                    newMessages.Add(tempTextMessageSecond);
                                    newMessages.Add(tempTextMesssageThird);
                                }
                                else if (i.Messages.Count == 1) //Only add one message
                                {
                                    // A single message is both the first item of its group and the
                                    // result.
                                    tempTextMessageFirst = i.Messages[0].PraseToTextMessage(i);
                                    tempTextMessageFirst.IsFirst = true;
                                    tempTextMessageFirst.IsResult = true;
                                    newMessages.Add(tempTextMessageFirst);
                                }
                                else
                                {
                                    // Any other count reads the first two messages and flags
                                    // neither of them as IsResult.
                                    tempTextMessageFirst = i.Messages[0].PraseToTextMessage(i);
                                    tempTextMessageSecond = i.Messages[1].PraseToTextMessage(i);
                                    tempTextMessageFirst.IsFirst = true;
                                    newMessages.Add(tempTextMessageFirst);
                                    newMessages.Add(tempTextMessageSecond);
                                }
                            }
                            else if (i.ParentType.Equals("ChatRoom") || i.ParentType.Equals("OrganizationChatRoom"))
                            {
                                // Uses the same layout as the text branch, built with chat room
                                // items instead.
                                ChatRoomMessage tempGroupMessageFirst = null, tempGroupMessageSecond = null, tempGroupMessageThrid = null;
                                if (i.Messages.Count == 3)// add all the three message
                                {
                                    tempGroupMessageFirst = i.Messages[0].PraseToChatRoomMessage(i);
                                    tempGroupMessageSecond = i.Messages[1].PraseToChatRoomMessage(i);
                                    tempGroupMessageThrid = i.Messages[2].PraseToChatRoomMessage(i);
                                    tempGroupMessageFirst.IsFirst = true;
                                    tempGroupMessageSecond.IsResult = true;
                                    newMessages.Add(tempGroupMessageFirst);
                                    newMessages.Add(tempGroupMessageSecond);
                                    newMessages.Add(tempGroupMessageThrid);
                                }
                                else if (i.Messages.Count == 1) //Only add one message
                                {
                                    tempGroupMessageFirst = i.Messages[0].PraseToChatRoomMessage(i);
                                    tempGroupMessageFirst.IsFirst = true;
                                    tempGroupMessageFirst.IsResult = true;

                                    // Only in single-message chat room groups does a non-empty
                                    // DisplayName replace ChatRoomName on the item.
                                    if (!string.IsNullOrEmpty(i.DisplayName))
                                    {
                                        tempGroupMessageFirst.ChatRoomName = i.DisplayName;
                                    }
                                    newMessages.Add(tempGroupMessageFirst);
                                }
                                else
                                {
                                    tempGroupMessageFirst = i.Messages[0].PraseToChatRoomMessage(i);
                                    tempGroupMessageSecond = i.Messages[1].PraseToChatRoomMessage(i);
                                    tempGroupMessageFirst.IsFirst = true;
                                    newMessages.Add(tempGroupMessageFirst);
                                    newMessages.Add(tempGroupMessageSecond);
                                }                                
                            }
                        }
                        msc.Messages = newMessages;
                        if (msc.Messages != null && msc.Messages.Count > 0)
                        {
                            // Only the final item of the whole page is flagged IsLast, not the
                            // last item of each group.
                            msc.Messages[msc.Messages.Count - 1].IsLast = true;
                        }
                        // The appends are queued through UIRunner.BeginInvoke rather than made
                        // directly in the callback. As a result, ResultNumber and IsLoadingMessage
                        // below can change before the items appear.
                        UIRunner.Instance.BeginInvoke(() =>
                        {
                            for (int i = 0; i < msc.Messages.Count; ++i)
                            {
                                Messages.Add(msc.Messages[i]);
                            }
                        });
                        
                        // Counts result groups, not the messages added: a page of two
                        // three-message groups adds 2 here but 6 items to Messages.
                        this.ResultNumber += msg.Count;
                        this.IsLoadingMessage = false;

                }, (err) =>
                {
                    // The page number logged is the one that failed, because the rollback happens
                    // after this line.
                    LogManager.Instance.LogInfo("Error loading page " + LocalSearchingPage + "...");
                    this.IsLoadingMessage = false;
                    // Rolling back lets the next command retry the page that failed.
                    LocalSearchingPage -= 1;
                    err.ShowGeneralError(true);
                }, true);
            }
        }
        /// <summary>
        /// Assigning a different instance stores it and raises a change notification, while
        /// assigning the same instance does nothing.
        /// </summary>
        public MessageSearchesCollections SearchMessage
        {
            get
            {
                return _searchMessage;
            }
            set
            {
                if (_searchMessage != value)
                {
                    if (value.Equals(_searchMessage))
                    {
                        _searchMessage = value;
                    }
                    else
                    {
                        _searchMessage = value;
                    }

                    RaisePropertyChanged(() => SearchMessage);
                }
            }
        }
        /// <summary>
        /// Fills Messages from SearchMessage on the first call only; later calls do nothing until
        /// IsFirst is set back to true. Whenever SearchMessage is set, its Messages list must be
        /// non-null, because Count is read from it.
        /// </summary>
        public void RefreshMessage()
        {
            if (IsFirst)
            {
                IsFirst = false;
                this.Messages.Clear();
                if (SearchMessage != null && SearchMessage.Messages.Count > 0)
                {
                    foreach (var tm in SearchMessage.Messages)
                    {
                        Messages.Add(tm);
                    }
                }
            }
        }
        /// <summary>
        /// Only clears the loading flag, which lets OnLoadMessageHistory accept a new request;
        /// nothing here cancels a load that is already running.
        /// </summary>
        public void Dispose()
        {
            this.IsLoadingMessage = false;
        }
        public ObservableCollection<AbstractMessage> Messages
        {
            get
            {
                return _messages;
            }
        }
        /// <summary>
        /// The setter goes through SetValueAndRaiseEvent, so bindings see each load start and end.
        /// </summary>
        public bool IsLoadingMessage
        {
            get
            {
                return isLoadingMessage;
            }
            set
            {
                SetValueAndRaiseEvent(ref isLoadingMessage, value, () => IsLoadingMessage);
            }
        }
        /// <summary>
        /// Empty when no search is set; otherwise it is the search text sent with every page
        /// request and compared against each reply.
        /// </summary>
        public string Title
        {
            get
            {    if ( SearchMessage == null) {
                   return string.Empty;
                } 
                  return SearchMessage.Name;
            }
        }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isSelected, value, () => IsSelected);
            }
        }
        /// <summary>
        /// Bound count of result groups loaded by paging; nothing in this class resets it.
        /// </summary>
        public int ResultNumber
        {
            get
            {
                return resultNumber;
            }
            set { SetValueAndRaiseEvent(ref resultNumber, value, () => ResultNumber); }
        }
        public bool ShouldScrollToBottom
        {
            get
            {
                return _shouldScrollToBottom;
            }
            set
            {
                SetValueAndRaiseEvent(ref _shouldScrollToBottom, value, () => ShouldScrollToBottom);
            }
        }
    }//end of class
}
