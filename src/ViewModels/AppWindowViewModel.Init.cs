/*
 * Connects the main window's view model to application events and loads its first data. Init reads
 * the current user and device and starts asynchronous fetches of open rooms, favorite
 * conversations and open conversations. It then registers one handler per event type with
 * EventManager, using this instance as the subscriber. Connection and network handlers only set
 * the status banner text and visibility. The other handlers show the window, switch tabs and move
 * conversation view models between ActiveConversations and FavoriteActiveConversations. Favorite
 * changes call the repository first and update the lists inside UIRunner.BeginInvoke once the call
 * succeeds, with AddConversationToFavorite shared by both add-to-favorite paths.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using static RenveDex.Managers.Juggernaut;
using RenveDex.Managers.Reachability;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using WindowsDevice = RenveDex.Models.WindowsDevice;

#endregion

namespace RenveDex.ViewModels
{
  public partial class AppWindowViewModel : BaseViewModel, IDisposable
  {
    #region Methods

    /// <summary>
    /// Runs once to set up the view model. Every registration passes this as the subscriber, so
    /// every handler below reads and changes the same instance state: CurrentUser, the
    /// Current*ViewModel selections and the three tab collections.
    /// </summary>
    private void Init()
    {
      // GetUser may return null. In that case ManualAvailability keeps whatever value it already
      // had.
      CurrentUser = UserManager.Instance.GetUser();
      if (CurrentUser != null)
      {
        this.ManualAvailability = this.CurrentUser.ManualAvailability;
      }
      // Starts with NeedShowHome raised. The network handler below raises it again when it clears
      // the searches after a long outage.
      this.NeedShowHome = true;
      // The banner text depends on a reachability check made when the event arrives. The "trying
      // to connect" text is chosen only when isSuccess equals true; any other result falls to the
      // no-internet text. Both branches then show the banner.
      EventManager.Instance.Register<JuggernautDisconnectedEvent>(this,
                                                                  (arg =>
                                                                    {
                                                                      LogManager.Instance.LogInfo(
                                                                        "Received Juggernaut DisconnectedEvent.");
                                                                      if (NetworkReachability.Instance.Reachability().isSuccess == true)
                                                                      {
                                                                        ConnectingStatus = Resources.AppWindowViewModel_Init_Trying_to_connect___;
                                                        }
                                                                      else
                                                                      {
                                                                        ConnectingStatus = Resources.AppWindowViewModel_Init_No_Internet_Connection;
                                                        }
                                                                      ShowConnectingStatus = true;
                                                                    }));

      EventManager.Instance.Register<JuggernautReconnectingEvent>(this,
                                                                  (arg =>
                                                                     {
                                                                       LogManager.Instance.LogInfo(
                                                                         "Received Juggernaut ReconnectingEvent.");
                                                                       // Reconnecting always shows the "connecting" text,
                                                                       // whatever the network state is.
                                                                       ConnectingStatus = Resources.AppWindowViewModel_Init_Connecting;
                                                                       ShowConnectingStatus = true;
                                                                     }));

      //  Update Messages on reconnection of Juggernaut
      EventManager.Instance.Register<JuggernautReconnectedEvent>(this,
                                                                 (arg =>
                                                                    {
                                                                      LogManager.Instance.LogInfo(
                                                                        "Received Juggernaut ReconnectedEvent.");
                                                                      // Reconnection clears the banner. Of all the open
                                                                      // tabs, only the current room reloads its messages;
                                                                      // conversations are not refreshed here.
                                                                      ConnectingStatus = Resources.AppWindowViewModel_Init_Connected;
                                                                      ShowConnectingStatus = false;

                                                                      // CurrentRoomViewModel is read once into a local, so
                                                                      // the null check, the log line and the reload all
                                                                      // use the same instance.
                                                                      var roomVM = this.CurrentRoomViewModel;
                                                                      if (roomVM != null)
                                                                      {
                                                                        LogManager.Instance.LogInfo(String.Format(
                                                                          "Current Selected tab is a room:{0}. Updating messages for the room.",
                                                                          roomVM.ChatRoom.Id));
                                                                        roomVM.LoadCurrentRoomMessages();
                                                                      }
                                                    }));

      EventManager.Instance.Register<NetworkAvailabilityChangedEvent>(this,
                                                                      (arg =>
                                                                   {
                                                         LogManager.Instance.LogInfo(
                                                           "Received Network Availability Changed Event: " + arg.IsAvailable);

                                        // Available network plus a connected Juggernaut hides the
                                        // banner and returns early, which skips the
                                        // ShowConnectingStatus = true at the end. The reconnecting
                                        // state gets the "connecting" text. Any other state gets
                                        // the "trying to connect" text and may also reset the
                                        // searches. An unavailable network gets the no-internet
                                        // text. Every path except the connected one ends with the
                                        // banner shown.
                                        if (arg.IsAvailable)
                                        {
                                          if (JuggernautManager.Instance.State ==
                                              JuggernautConnectionState.connected)
                                          {
                                            ConnectingStatus = Resources.AppWindowViewModel_Init_Connected;
                                            ShowConnectingStatus = false;
                                            return;
                                          }
                                          else if (JuggernautManager.Instance.State ==
                                                   JuggernautConnectionState.reconnecting)
                                          {
                                                                 ConnectingStatus = Resources.AppWindowViewModel_Init_Connecting;

                                          }
                                          else
                                          {
                                            ConnectingStatus = Resources.AppWindowViewModel_Init_Trying_to_connect___;
                                                                           
                                                                           // dateTime is read from instance state and is not
                                                                           // set in this method. Elapsed time is measured
                                                                           // against the local clock with DateTime.Now.
                                                                           var timeSpan = DateTime.Now - dateTime;
                                                                           // The check is on whole elapsed seconds. For
                                                                           // example, dateTime 90 seconds ago gives 90 >= 60,
                                                                           // so the searches are cleared; 30 seconds ago leaves
                                                                           // them as they are. This check runs only in the
                                                                           // branch where Juggernaut is neither connected nor
                                                                           // reconnecting.
                                                                           if (timeSpan.TotalSeconds >= 60)
                                                                           {
                                                                             // ActiveSearches and NeedShowHome are changed
                                                                             // through UIRunner.BeginInvoke, the way this file
                                                                             // changes its other collections from callbacks. The
                                                                             // work is queued and may run after the banner flag
                                                                             // below is set.
                                                                             UIRunner.Instance.BeginInvoke(() =>
                                            {
                                              this.ActiveSearches.Clear();
                                              this.NeedShowHome = true;
                                            });
                                          }
                                          }
                                        }
                                        else
                                        {
                                          ConnectingStatus = Resources.AppWindowViewModel_Init_No_Internet_Connection;
                                        }

                                        ShowConnectingStatus = true;
                                      }));

      // Initialize the available rooms.
      FetchOpenRooms((activeRoomList) =>
      {
        MessageDraftManager.LoadMessageDraft<RoomViewModel>(ActiveRooms);
      });

      EventManager.Instance.Register<ShowMentionInAppWindowEvent>(this,
                                                                  (
                                                                    arg =>
                                                                    {
                                                                      // The window is brought up with the same argument
                                                                      // list used by every show-window handler in this
                                                                      // file. The mention's room then becomes the current
                                                                      // room through AddViewModelForRoom, called with
                                                                      // activateTab set to false.
                                                                      WindowManager.Instance.ShowWindow(typeof (AppWindowViewModel), null, null, 0,
                                                                                                   HorizontalPosition.Default
                                                                                                     , 0, true,
                                                                                                   true, true);
                                                                      CurrentRoomViewModel =
                                                                        AddViewModelForRoom(arg.Mention.ChatRoom,
                                                          activateTab: false);

                                                                    }));

      EventManager.Instance.Register<RefreshSearchMessageEvent>(this,
                                                                (
                                                                  arg =>
                                                                  {
                                                                    // The refresh runs only when a search view model
                                                                    // exists and is searching; otherwise the event is
                                                                    // ignored.
                                                                    if (this.CurrentSearchViewModel != null &&
                                                                        this.CurrentSearchViewModel.isSearching)
                                                                    {
                                                                      this.CurrentSearchViewModel.RefreshMessage();
                                                                      // LocalNotToBottom is set on the static rich text
                                                                      // box before ScrollToHomeEvent is sent. Whatever
                                                                      // handles that event therefore already sees the
                                                                      // flag.
                                                                      ConversationRichTextBox.conversationRichTextBox
                                                                                             .LocalNotToBottom = true;
                                                                      EventManager.Instance.Send(new ScrollToHomeEvent());
                                                                    }
                                                                  }));


      // The fetches are chained. Open conversations are requested only after the favorite fetch
      // has called back, and each list gets its drafts after its own fetch finishes. If the
      // favorite callback never runs, ActiveConversations is not loaded from here.
      FetchFavoriteConversations((favoriteConversationList) =>
      {
        MessageDraftManager.LoadMessageDraft<ConversationViewModel>(FavoriteActiveConversations);

        FetchOpenConversations((activeConversationList) =>
        {
          MessageDraftManager.LoadMessageDraft<ConversationViewModel>(ActiveConversations);


        });
      });

      EventManager.Instance.Register<RefreshEvmevoTitleEvent>(this, HandleRefreshEvmevoTitleEvent);

      EventManager.Instance.Register<LogoutAppEvent>(this, (arg =>
                                                               {
                                                                 HandleLogoutEvent(arg);

                                                               }
          ));


      // Closing is queued onto the UI thread. Only RoomViewModel instances are handled; any other
      // tab view model in a CloseTabEvent is ignored.
      EventManager.Instance.Register<CloseTabEvent>(this, (arg =>
      {
        UIRunner.Instance.BeginInvoke(() =>
        {
          if (arg.ViewModel is RoomViewModel)
          {
            OnCloseRoom((RoomViewModel)arg.ViewModel);
          }

        });
      }));

      EventManager.Instance.Register<RenveDex.Events.JoinedCallEvent>(this, arg =>
      {
        this.HandleJoinedCallEvent(arg);
      });

      // Meeting data is requested before the device is read. The device subscription below only
      // replaces JoinableMeetings when a new list arrives.
      GetMeetingData();
      // The device is kept in a field. With a null device, no meeting subscription is made.
      this.device = UserManager.Instance.GetDevice();
      if (device != null)
      {
        // The handle returned by AddCreateAction is kept in meetingsCreateActionHandle.
        // CurrentMeeting is read before JoinableMeetings is replaced, so the old selection can be
        // looked up in the new list.
        meetingsCreateActionHandle = device.AddCreateAction<JoinableMeetings>(meetings =>
          {
            LogManager.Instance.LogInfo("Juggernaut says new joinable meetings");
            Meeting meeting = CurrentMeeting;
            JoinableMeetings = meetings.Meetings;
            if (meeting != null)
            {
              // The lookup relies on Meeting.Equals. If the current meeting is missing from the
              // new list, the selection moves to the first active room or, when there are no
              // rooms, to the first active conversation (null if there is none). For example,
              // current meeting A and a new list [B, C] give null here, so ActiveRooms.First() is
              // selected. With no current meeting, only the list changes.
              meeting = JoinableMeetings.Find(x => meeting.Equals(x));

              if (meeting == null)
              {
                if (ActiveRooms.Any())
                {
                  CurrentRoomViewModel = ActiveRooms.First();
                }
                else
                {
                  CurrentConversationViewModel =
                    ActiveConversations.FirstOrDefault();
                }
              }
            }
          }, null);
      }

      EventManager.Instance.Register<RoomCreatedEvent>(this, (
                                                                arg =>
                                                                  {
                                                                    RoomCreated(arg.Room);
                                                            }));

      EventManager.Instance.Register<RoomSelectedEvent>(this, (
                                                                arg =>
                                                                  {
                                                                    RoomSelected(arg.Room);
                                                                  }));

      EventManager.Instance.Register<ShowMessageInAppWindowEvent>(this, (
                                                                           arg =>
                                                                             {
                                                                               // The message's conversation gets a view model
                                                                               // without activating its tab. It is marked to scroll
                                                                               // to the bottom, and the list is refreshed with
                                                                               // selection requested. RefreshConversationListEvent
                                                                               // below passes the event's own selection flag and
                                                                               // true as the third argument instead of false.
                                                                               WindowManager.Instance.ShowWindow(typeof (AppWindowViewModel), null, null, 0,
                                                                                                   HorizontalPosition.Default
                                                                                                     , 0, true,
                                                                                                   true, true);
                                                                               TextConversation conversation =
                                                                                 arg.TextMessage.TextConversation;
                                                                               ConversationViewModel vm =
                                                                                 GetViewModelForConversation(conversation,
                                                                                                    activateTab: false);
                                                                               vm.ShouldScrollToBottom = true;
                                                                               RefreshConversationList(conversation, true,
                                                                                                  false);
                                                                             }));

      EventManager.Instance.Register<RefreshConversationListEvent>(this,
                                                                   (
                                                                     arg =>
                                                                     {
                                                                       RefreshConversationList(arg.Conversation,
                                                                                               arg.RequiresSelection, true);
                                                            }));

      EventManager.Instance.Register<SaveActiveConversationsEvent>(this,
                                                                   (
                                                                     arg =>
                                                                     {
                                                                       SaveActiveConversations();
                                                                     }));

      EventManager.Instance.Register<UpdateFavoritePositionEvent>(this,
                                                                   (
                                                                     arg =>
                                                                     {

                                                                       // A position record is built from the event and sent
                                                                       // with Put. Success logs the conversation id and
                                                                       // failure logs an error. Neither callback changes
                                                                       // any list or view model state here.
                                                                       FavoriteConversationPosition favoriteConversationPosition = new FavoriteConversationPosition { Conversation = arg.Conversation, Position = arg.Position };
                                                                       EvmevoRepository<FavoriteConversationPosition>.Instance.Put(favoriteConversationPosition, (ok) =>
            {
              LogManager.Instance.LogInfo(String.Format("Update favorite conversation (Id: {0}) position successfully.", arg.Conversation.Id));
            }, (err) =>
            {
              LogManager.Instance.LogError("Failed to update favorite position.");
            }, true);


            }));

      EventManager.Instance.Register<SaveActiveRoomsEvent>(this,
                                                           (
                                                             arg =>
                                                             {
                                                               SaveActiveRooms();
                                                             }));

      EventManager.Instance.Register<ContactSelectedEvent>(this,
                                                           (
                                                             arg =>
                                                             {
                                                               WindowManager.Instance.ShowWindow(typeof (AppWindowViewModel), null, null, 0,
                                                                                                   HorizontalPosition.Default
                                                                                                     , 0, true,
                                                                                                   true, true);
                                                               ContactSelected(arg.Receiver);
                                                             }));

      // A conversation is built from nothing but the event's profiles. It is passed with a second
      // argument of true, where the mention and message handlers pass activateTab: false.
      EventManager.Instance.Register<SendMessageEvent>(this, arg =>
      {
        WindowManager.Instance.ShowWindow(typeof (AppWindowViewModel), null, null, 0, HorizontalPosition.Default, 0, true, true, true);
        GetViewModelForConversation(new TextConversation { Profiles = arg.Profiles }, true);
      });

      EventManager.Instance.Register<CreateGroupMessageEvent>(this,
                                                              (
                                                                arg =>
                                                                {
                                                                  CreateGroupMessage();
                                                                }));

      EventManager.Instance.Register<ProfilePresenceEvent>(this, HandleProfilePresenceEvent);

      EventManager.Instance.Register<CancelCreateGroupMessageEvent>(this,
                                                                    (
                                                                      arg =>
                                                                      {
                                                                        // Picks the first active conversation with no
                                                                        // receivers and an empty or null display name. That
                                                                        // entry is then closed with false as the second
                                                                        // argument; the remove-favorite path below passes
                                                                        // true.
                                                                        var conversation =
                                                                          ActiveConversations.FirstOrDefault(
                                                                            x =>
                                                                            x.Conversation.Receivers == null &&
                                                                            string.IsNullOrEmpty(
                                                                              x.Conversation.DisplayName));
                                                                        CloseConversation(conversation, false);
                                                                      }));

      EventManager.Instance.Register<ResolveDuplicateTabsEvent>(this,
                                                                (
                                                                  arg =>
                                                                  {
                                                                    // Runs only for a non-empty receiver list. Favorites
                                                                    // are searched first, then non-selected active
                                                                    // conversations. Each search matches by Receivers
                                                                    // set equality and then falls back to comparing
                                                                    // sorted profile ids.
                                                                    if (arg.Receivers != null && arg.Receivers.Count > 0)
                                                                    {
                                                                      var conversation =
                                                                          FavoriteActiveConversations.FirstOrDefault(x =>
                                                                            x.Conversation.Receivers != null &&
                                                                            x.Conversation.Receivers.SetEquals(arg.Receivers));

                                                                      if (conversation == null)
                                                                      {
                                                                        // Fallback match on sorted ids. For example,
                                                                        // receivers with ids 7 and 3 give idList [3, 7]; a
                                                                        // conversation with ProfileIds [7, 3] also sorts to
                                                                        // [3, 7], so SequenceEqual matches it.
                                                                        var idList =
                                                                          arg.Receivers.Select(x => x.Id.Value).OrderBy(
                                                                            x => x).ToList();
                                                                        conversation =
                                                        FavoriteActiveConversations.FirstOrDefault(
                                                          x =>
                                                          x.Conversation.ProfileIds != null &&
                                                          x.Conversation.ProfileIds.OrderBy(y => y).SequenceEqual(idList));
                                                                      }

                                                                      if (conversation != null)
                                                                      {
                                                                        // When a favorite matches, the selected active
                                                                        // conversation (if any) is marked Existed and
                                                                        // removed from ActiveConversations before the
                                                                        // favorite becomes current. The return skips the
                                                                        // active-conversation search.
                                                                        var prev =
                                                                            this.ActiveConversations.Where(x => x.IsSelected)
                                                            .FirstOrDefault();
                                                                        if (prev != null)
                                                                        {
                                                                          prev.Existed = true;
                                                                          this.ActiveConversations.Remove(prev);
                                                                        }
                                                                        this.CurrentFavoriteConversationViewModel =
                                                                            conversation;
                                                                        return;
                                                                      }
                                                                      else
                                                                      {
                                                                        // The selected conversation is excluded here, so the
                                                                        // tab that raised the duplicate cannot match itself.
                                                                        var conversation2 =
                                                                            ActiveConversations.Where(x => !x.IsSelected)
                                                                            .FirstOrDefault(x =>
                                                                              x.Conversation.Receivers != null &&
                                                                              x.Conversation.Receivers.SetEquals(arg.Receivers));

                                                                        if (conversation2 == null)
                                                                        {
                                                                          var idList =
                                                                            arg.Receivers.Select(x => x.Id.Value).OrderBy(
                                                                              x => x).ToList();
                                                                          conversation2 =
                                                            ActiveConversations.Where(x => !x.IsSelected).FirstOrDefault(
                                                              x =>
                                                              x.Conversation.ProfileIds != null &&
                                                              x.Conversation.ProfileIds.OrderBy(y => y).SequenceEqual(idList));
                                                                        }

                                                                        // The swap needs both a match and a current
                                                                        // conversation. The current one is marked Existed
                                                                        // and removed, and the match takes its place. With
                                                                        // no current conversation, nothing changes.
                                                                        if (conversation2 != null && CurrentConversationViewModel != null)
                                                                        {
                                                                          CurrentConversationViewModel.Existed = true;
                                                                          this.ActiveConversations.Remove(CurrentConversationViewModel);
                                                                          this.CurrentConversationViewModel =
                                                                              conversation2;
                                                                        }
                                                                      }
                                                                    }
                                                                  }));

      // Polls with a null callback; JoinMeetingByIdEvent below passes a callback to the same
      // method.
      EventManager.Instance.Register<PollJoinableMeetingsEvent>(this,
                                                                (
                                                                  arg => { PollJoinableMeetings(null); }));

      EventManager.Instance.Register<MessageSearchEvent>(this, arg =>
      {
        // SearchText and MatchedItems are set from the event before ExecuteSearch runs, so the
        // search reads the new values.
        SearchText = arg.SearchingContent;
        MatchedItems = arg.TransferMatchedItemList;
        ExecuteSearch(arg);

      });

      EventManager.Instance.Register<JoinMeetingByIdEvent>(this, (
                                                                   arg =>
                                                                   {
                                                                      // The meeting is looked up by Id only inside the
                                                                      // poll callback, after the list has been refreshed.
                                                                      // A match raises an IncomingCallEvent popup with
                                                                      // audio turned off; no match does nothing.
                                                                      PollJoinableMeetings(() =>
                                                                         {
                                                                           var meeting = JoinableMeetings.Find(m => m.Id.Equals(arg.MeetingId));
                                                                           if (meeting != null)
                                                                           {
                                                                             WindowManager.Instance.CreatePopup(new IncomingCallEvent { Meeting = meeting, PlayAudio = false });
                                                                           }
                                                        });
                                                    }));

      EventManager.Instance.Register<ProfileUpdateEvent>(this, HandleProfileUpdateEvent);


      EventManager.Instance.Register<AddContactToFavoriteEvent>(this,
                                                                (
                                                                  arg =>
                                                                  {
                                                                    var viewModel = arg.ConversationVM;
                                                                    // FavoriteAction is set to favorite before any
                                                                    // server call. Each failure path below resets it to
                                                                    // unfavorite.
                                                                    viewModel.Conversation.FavoriteAction = FavoriteAction.favorite;
                                                                    // A new conversation must first be created through
                                                                    // the repository. Its InitialProfiles come from the
                                                                    // view model's receivers, and the created
                                                                    // conversation replaces the view model's
                                                                    // Conversation before the favorite call. A new
                                                                    // conversation with no receivers is reverted at
                                                                    // once, with no server call.
                                                                    if (viewModel.Conversation.IsNew)
                                                                    {
                                                                      if (viewModel.Conversation.Receivers != null)
                                                                      {
                                                                        EvmevoRepository<TextConversation>.Instance.Create(new TextConversation { InitialProfiles = viewModel.Conversation.Receivers.ToList() }, conversation =>
                                                                        {
                                                                          viewModel.Conversation = conversation;
                                                                          LogManager.Instance.LogInfo(String.Format("Conversation {0}: New conversation created", conversation.Id));
                                                                          AddConversationToFavorite(viewModel);
                                                                        }, err =>
                                                                                                                                                                               {
                                                                                                                                                                                 LogManager.Instance.LogError("Failed to create new Conversation");
                                                                                                                                                                                 // If creation fails, the favorite flag is reverted
                                                                                                                                                                                 // and a general error is shown. The conversation
                                                                                                                                                                                 // stays where it was.
                                                                                                                                                                                 viewModel.Conversation.FavoriteAction = FavoriteAction.unfavorite;
                                                                                            err.ShowGeneralError(false);
                                                                          }, true);
                                                                      }
                                                                      else
                                                                      {
                                                                        viewModel.Conversation.FavoriteAction = FavoriteAction.unfavorite;
                                                                      }

                                                                    }
                                                                    else {
                                                                      // An existing conversation goes straight to
                                                                      // AddConversationToFavorite, which does its own
                                                                      // server call and UI update.
                                                                      AddConversationToFavorite(viewModel);

                                                                    }

                                                                  }));

      
      EventManager.Instance.Register<TransferFilePatchEvent>(this, arg =>
         {
           // The attachment path is given to both the current conversation and the current
           // favorite when each is set. When both are null, the path is dropped.
           if (this.CurrentConversationViewModel != null)
           {
             this.CurrentConversationViewModel.AttachFilePath = arg.FilePath;
                                     }
           if (this.CurrentFavoriteConversationViewModel != null)
           {
             this.CurrentFavoriteConversationViewModel.AttachFilePath = arg.FilePath;
                                     }
       });

      EventManager.Instance.Register<RemoveContactFromFavoriteEvent>(this,
                                                                (
                                                                  arg =>
                                                                  {
                                                                    var viewModel = arg.ConversationVM;

                                                                    // Only conversations that already exist are handled.
                                                                    // For a new conversation the event does nothing, not
                                                                    // even a FavoriteAction change.
                                                                    if(!viewModel.Conversation.IsNew)
                                                                    {

                                                                      // FavoriteAction is set to unfavorite before the
                                                                      // server call. The lists are changed only in the
                                                                      // success callback, on the UI thread.
                                                                      viewModel.Conversation.FavoriteAction = FavoriteAction.unfavorite;

                                                                      EvmevoRepository<FavoriteConversationAction>.Instance.Create(new FavoriteConversationAction { Conversation = viewModel.Conversation }, (ok) =>
            {
              UIRunner.Instance.BeginInvoke(() =>
              {
                // IsClickMenuToExecuteCommand is true only while IsFavoriteConversation is being
                // set, then cleared. AddConversationToFavorite uses the same bracket.
                viewModel.IsClickMenuToExecuteCommand = true;
                viewModel.IsFavoriteConversation = false;
                viewModel.IsClickMenuToExecuteCommand = false;
                // Find the same conversation and setting its context menu command text property in Normal tab
                if (ActiveConversations != null)
                {
                  // The matching entry in ActiveConversations is found by Conversation.Id rather
                  // than by reference. The loop stops at the first match, so only one entry is
                  // updated.
                  for (var i = 0; i < ActiveConversations.Count; i++)
                  {
                    if (viewModel.Conversation.Id == ActiveConversations[i].Conversation.Id)
                    {
                      ActiveConversations[i].IsClickMenuToExecuteCommand = true;
                      ActiveConversations[i].IsFavoriteConversation = false;
                      ActiveConversations[i].IsClickMenuToExecuteCommand = false;
                      break;
                    }
                  }
                }

                // If the view model is the current favorite, it goes through CloseConversation
                // with true. Otherwise it is only removed from FavoriteActiveConversations, when
                // present there.
                if (CurrentFavoriteConversationViewModel != null && CurrentFavoriteConversationViewModel.Equals(viewModel))
                {
                  CloseConversation(viewModel, true);
                }

                else if (FavoriteActiveConversations.Contains(viewModel))
                {
                  FavoriteActiveConversations.Remove(viewModel);

                }


                if (!ActiveConversations.Contains(viewModel))
                {
                  // Inserts after the last new conversation, so new conversations stay at the head
                  // of the list. For example, [new1, new2, a, b] has its last new entry at index
                  // 1, so the insert goes to 2. With no new entry, LastOrDefault gives null and
                  // IndexOf gives -1, as long as the list holds no null entry, so the insert goes
                  // to index 0.
                  var insertIndex = ActiveConversations.IndexOf(ActiveConversations.LastOrDefault(x => x.Conversation.IsNew)) + 1;
                  ActiveConversations.Insert(insertIndex, viewModel);
                }

                // When the last favorite has been removed and nothing is selected among rooms and
                // conversations, the first active conversation becomes current.
                if (FavoriteActiveConversations.Count == 0)
                {
                  if (ActiveConversations.Count != 0)
                  {
                    if (CurrentConversationViewModel == null && CurrentRoomViewModel == null)
                    {
                      this.CurrentConversationViewModel =
                          this.ActiveConversations.FirstOrDefault();
                    }
                  }
                }
              });

            }, err =>
            {
              // On failure FavoriteAction is set back to favorite. The lists were not touched,
              // because they change only in the success callback.
              viewModel.Conversation.FavoriteAction = FavoriteAction.favorite;
            }, true);
                                                                   

                                                                    }

                                                                  }));
    }

    /// <summary>
    /// Sends the favorite action to the repository and applies the result on the UI thread. On
    /// success, a view model not already in FavoriteActiveConversations is removed from
    /// ActiveConversations and inserted at index 0, so the newest favorite comes first. The
    /// Contains check keeps duplicates out when the same conversation is favorited twice.
    /// </summary>
    private void AddConversationToFavorite(ConversationViewModel viewModel)
    {
      
      EvmevoRepository<FavoriteConversationAction>.Instance.Create(new FavoriteConversationAction { Conversation = viewModel.Conversation }, (ok) =>
      {
        UIRunner.Instance.BeginInvoke(() =>
        {
          if (!FavoriteActiveConversations.Contains(viewModel))
          {
            viewModel.IsClickMenuToExecuteCommand = true;
            viewModel.IsFavoriteConversation = true;
            viewModel.IsClickMenuToExecuteCommand = false;

            ActiveConversations.Remove(viewModel);
            FavoriteActiveConversations.Insert(0, viewModel);
                                              }
          // The new favorite is selected only when no favorite, conversation or room is current,
          // so an existing selection is never replaced.
          if (this.CurrentFavoriteConversationViewModel == null)
          {
            if (CurrentConversationViewModel == null && CurrentRoomViewModel == null)
            {
              this.CurrentFavoriteConversationViewModel = viewModel;
            }
          }
        });

      }, err =>
      {
        // On failure only FavoriteAction is reverted to unfavorite. Both lists and the
        // IsFavoriteConversation flag stay unchanged.
        viewModel.Conversation.FavoriteAction = FavoriteAction.unfavorite;
      }, true);
                                                                   
          
    }

    #endregion
  }
}
