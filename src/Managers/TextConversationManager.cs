/*
 * Keeps an in-memory cache of text conversations and of one view model per conversation, reached
 * through a lazily created singleton that tests can swap out. Conversations come in from
 * repository loads and from pushed messages. A push replaces a cached conversation only when it is
 * newer, then finds or creates the matching view model and passes the message on. Most access
 * locks on the list object itself: conversations on _conversations and view models on
 * _conversationViewModels. Active conversation ids are stored as one semicolon-joined string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;
using RenveDex.Events;
using RenveDex.Helpers;
namespace RenveDex.Managers
{
	public class TextConversationManager : ITextConversationManager
	{
		/// <summary>
		/// Holds the real manager or a mock set by SetMock, and is shared by all callers of
		/// Instance.
		/// </summary>
		private static ITextConversationManager _instance;
		private static object _lock = new object();

		private List<ConversationViewModel> _conversationViewModels = new List<ConversationViewModel> ();
		private List<TextConversation> _conversations = new List<TextConversation> ();

		public static ITextConversationManager Instance
		{
			get
			{
				// Double-checked locking: the outer check skips the lock once an instance exists,
				// and the inner check stops two racing threads from each creating one.
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
						{
							_instance = new TextConversationManager();
						}
					}
				}

				return _instance;
			}
		}

		public static void SetMock(ITextConversationManager mock)
		{
			_instance = mock;
		}

		/// <summary>
		/// After this, the next read of Instance builds a fresh manager with empty caches.
		/// </summary>
		public static void ResetMock()
		{
			_instance = null;
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers that iterate it do so without the
		/// lock.
		/// </summary>
		public List<ConversationViewModel> GetConversationViewModels()
		{
			return this._conversationViewModels;
		}

		public List<TextConversation> GetConversations()
		{
			return this._conversations;
		}
		/// <summary>
		/// Loads conversations filtered by group_messaging and merges them into the cache, skipping
		/// any the cache already Contains. The ok callback gets the whole cache, not only the
		/// loaded items. Errors go straight to the caller's error callback.
		/// </summary>
		public void LoadAllConversations (Action<IList<TextConversation>> ok, Action<IEvmevoRepositoryError> error)
		{
			// load all text conversations

			EvmevoRepository<TextConversation>.Instance.Load (null, new Dictionary<string, object> { 
				{ "group_messaging", true }
			}, (conversations) => {
				LogManager.Instance.LogInfo("TextConversationManager: Number of conversations loaded: " + conversations.Count);
				lock(this._conversations)
				{
					foreach (TextConversation tc in conversations) {
						if (!this._conversations.Contains (tc)) {
							this._conversations.Add (tc);
						}
					}
				}
				ok (this._conversations);
			}, error, true);
		}

		public void HideActiveConversation(TextConversation conv)
		{
			// Unsaved (IsNew) conversations are skipped, and no hide action is sent for them.
			if ( !conv.IsNew )
				new TextConversationHideAction (conv).Do (null);
		}

		public void HandlePush (TextMessage message)
		{
			var convIndex = -1;

			lock (this._conversations) {
			    // Finds the last cached entry that equals the pushed conversation, or an unsaved
			    // entry with the same receiver set. For example, a local draft to {A,B} matches a
			    // pushed saved conversation to {A,B}, so the push replaces the draft instead of
			    // adding a second entry.
			    convIndex = this._conversations.FindLastIndex (conv =>
			        conv.Equals(message.TextConversation) || (conv.IsNew && conv.Receivers.SetEquals(message.TextConversation.Receivers))
			    );
				if (convIndex == -1) {
					this._conversations.Add (message.TextConversation);
				} else {
					// An older or equal push leaves the cached conversation as it is.
					if (message.TextConversation.IsNewerThan (this._conversations [convIndex])) {
						this._conversations [convIndex] = message.TextConversation;
					}
				}
			}

			var vm = this.GetViewModelForConversation (message.TextConversation);

			// Marks an incoming message as read only if it is still in the Sent state and its
			// conversation view is selected and its window is active.
			if (!message.IsOwnMessage && message.StateForCurrentUser == MessageState.Sent && vm.IsSelected && vm.IsWindowActive) {
				message.MarkState (TextMessageAction.MessageAction.read);
			}

			// conv is newer
			if ( message.TextConversation.IsNewerThan(vm.Conversation) )
			{
				// we have to recalculate unread count here because we can't trust it coming from new message...
				var currentUser = UserManager.Instance.GetUser ();
				// The recomputed unread count is clamped, so a negative value for the current user
				// becomes 0.
				if (currentUser != null && message.TextConversation.GetUnreadCountForProfile (currentUser) < 0) {
					message.TextConversation.SetUnreadCountForProfile (currentUser, 0);
				}

				vm.Conversation = message.TextConversation;
				EventManager.Instance.Send(new RefreshEvmevoTitleEvent());
			}

			// Runs on every push, even when the conversation itself was not replaced.
			vm.UpdateMessage (message);
		}

		public ConversationViewModel GetViewModelForConversation(TextConversation conv)
		{
			ConversationViewModel viewModel;
			lock (this._conversationViewModels) {
				// Matches on equality, on the same Id when the cached conversation is saved, or on
				// the same receiver set when it is unsaved. This lets a saved conversation find
				// the view model first built for its draft.
				viewModel = this._conversationViewModels.FirstOrDefault ((model) => (
				    model.Conversation.Equals(conv) ||
                    (!model.Conversation.IsNew && model.Conversation.Id == conv.Id) ||
                    (model.Conversation.IsNew && conv.Receivers != null && model.Conversation.Receivers.SetEquals(conv.Receivers))
				));

				// Creates and stores a view model on a miss, so this method never returns null.
				if (viewModel == null) {
					viewModel = new ConversationViewModel (conv);
					this._conversationViewModels.Add (viewModel);
				}
			}

			return viewModel;
		}

		/// <summary>
		/// Asynchronous form of GetViewModelForProfile. The ok callback is not called when a load
		/// fails (the failure is only logged) or when receiver.Id is null.
		/// </summary>
		public void GetViewModelForProfileEx(Profile receiver, System.Action<ConversationViewModel> ok)
		{
			var textConv = this.GetTextConversationForProfiles (new HashSet<Profile>{ receiver });

            ConversationViewModel viewModel = null;

            if (textConv != null) {
                viewModel = this.GetViewModelForConversation (textConv);
                ok(viewModel);
                return;
            }
            
			lock (this._conversationViewModels) {
				foreach (var vm in this._conversationViewModels) {
					var conv = vm.Conversation;

					// A one-to-one recent conversation for this receiver is reloaded by Id. Its
					// view model then gets the full conversation and is handed to ok from the load
					// callback, and the method returns at once.
					if (conv is RecentTextConversation) {
						if (!conv.IsGroup.Value && conv.ProfileIds [0] == receiver.Id) {
							viewModel = vm;
							EvmevoRepository<TextConversation>.Instance.LoadById(new TextConversation{ Id = conv.Id }, (tc) => {
								vm.Conversation = tc;
								ok(vm);
							}, (err) => {
								LogManager.Instance.LogError("Failed to load Conversation for profile: " + vm.Conversation.Id);
							}, true);
							return;
						}
					}
					else
					{
						// Later matches overwrite earlier ones, so the last one-to-one view model
						// whose first receiver is this profile wins.
						if (conv != null && conv.Receivers != null && conv.IsGroupChat == false && conv.Receivers.FirstOrDefault().Equals (receiver)) {
							viewModel = vm;
						}
					}					
				}

				if (viewModel == null) {
					if (receiver.Id != null) {
						EvmevoRepository<TextConversation>.Instance.Load (null, new Dictionary<string, object> {
							{ "profile_ids", new List<long> {
									(long)receiver.Id
								}
							}
						}, (conversations) => {
						    if (conversations != null) {
						        // With more than one result, the first non-group conversation is
						        // taken (and it may be null). With exactly one result, that one is
						        // used even if it is a group chat.
						        var tempConversation = conversations.Count > 1
						            ? conversations.FirstOrDefault(c => !c.IsGroupChat)
						            : conversations.FirstOrDefault();

						        if (tempConversation != null){
						            viewModel = new ConversationViewModel (tempConversation);
						            this._conversationViewModels.Add (viewModel);
						        }else {
						            var currentUser = UserManager.Instance.GetUser ();
						            if (currentUser != null) {
						                var conversation = new TextConversation {
						                    Profiles = new List<Profile>{ currentUser, receiver }
						                };

						                viewModel = new ConversationViewModel (conversation);
						                this._conversationViewModels.Add (viewModel);
						            }
						        }
						      
						        // The value passed here is null when nothing was loaded and there
						        // is no current user.
						        ok (viewModel);
						    }
						}, (err) => {
							LogManager.Instance.LogError("Failed to load Conversation for profile: " + receiver.Id);
						}, true);
					}
				} else {
                    ok(viewModel);
				}
			}
		}

		/// <summary>
		/// Synchronous form that never queries the repository. On a miss it builds a local
		/// conversation between the current user and the receiver, and returns null when there is
		/// no current user.
		/// </summary>
		public ConversationViewModel GetViewModelForProfile(Profile receiver)
		{
			var textConv = this.GetTextConversationForProfiles (new HashSet<Profile>{ receiver });

			if ( textConv != null )
			{
				return this.GetViewModelForConversation (textConv);
			}

			ConversationViewModel viewModel;
			lock (this._conversationViewModels) {
				viewModel = this._conversationViewModels.FirstOrDefault ((model) => {
					return (model.Conversation != null &&
					    model.Conversation.Receivers != null  &&
					    !model.Conversation.IsGroupChat &&
					    model.Conversation.Receivers.FirstOrDefault().Equals(receiver));     
				});

				if (viewModel == null) {
					var currentUser = UserManager.Instance.GetUser ();
					if (currentUser == null) {
						return null;
					}

					var conversation = new TextConversation {
						Profiles = new List<Profile>{ currentUser, receiver }
					};

					viewModel = new ConversationViewModel (conversation);
					this._conversationViewModels.Add (viewModel);
				}
			}

			return viewModel;
		}

		public TextConversation GetTextConversationForProfiles(HashSet<Profile> receivers)
		{
			lock (this._conversations) {
				// Needs an exact set match: a lookup for {A} does not match a conversation to
				// {A,B}.
				return this._conversations.FirstOrDefault (model => model.Receivers.SetEquals (receivers));
			}
		}

		public void AddTextConversation(TextConversation conversation)
		{
			lock (this._conversations) {
				if (!this._conversations.Contains (conversation)) {
					this._conversations.Add (conversation);
				}
			}
		}

		public void SaveActiveConversations(List<long> activeConversationList)
		{
		    // Example: ids [12, 34] are stored as "12;34", and GetActiveConversations splits them
		    // back apart.
		    ProtectedStorageHelper.ActiveConversations = String.Join(";", activeConversationList);
		}

		public List<long> GetActiveConversations()
		{
		    var active = ProtectedStorageHelper.ActiveConversations;
            // A null or empty stored value gives an empty list.
            if (!String.IsNullOrEmpty(active))
		    {
		        String[] ids = active.Split(new char[] { ';' });
		        return ids.Select(x => long.Parse(x)).ToList();
            }

		    return new List<long>();
        }
        
		/// <summary>
		/// Clears both stored forms of the active list and persists the config.
		/// </summary>
		public void ResetActiveConversations()
		{
			ConfigManager.AppSettings.ActiveConversations = string.Empty;
			ConfigManager.AppSettings.ProtectedActiveConversations = string.Empty;
			ConfigManager.Save();
		}


		/// <summary>
		/// Disposes each view model before clearing it. The conversation cache is cleared under the
		/// view model lock too.
		/// </summary>
		public void CleanupConversationViewModels()
		{
			lock (this._conversationViewModels) {
				foreach (var vm in this._conversationViewModels) {
					vm.Dispose();
				}

				this._conversationViewModels.Clear();
				this._conversations.Clear();
			}
		}

		public void BackgroundsApp()
		{
			lock (this._conversationViewModels) {
				foreach (var conversationViewModel in this._conversationViewModels) {
					// Called when the app goes to the background, so no view model keeps reporting
					// typing.
					conversationViewModel.StopTyping ();
				}
			}
		}

		/// <summary>
		/// Makes the given view model the only one for its conversation. It removes others that are
		/// equal to its conversation or share its receiver set, and returns whether any were
		/// removed. Example: with [X, Y, Z] where Y matches the new view model N, the result is [X,
		/// Z, N].
		/// </summary>
		public bool AddAndRemoveOthers(ConversationViewModel conversationViewModel)
		{
			bool foundDuplicate = false;
			bool added = false;
			lock (this._conversationViewModels) {
				for ( int i = 0; i < this._conversationViewModels.Count; ) {
					var itViewModel = this._conversationViewModels [i];
					if (object.ReferenceEquals(itViewModel, conversationViewModel)) {
						added = true;
					} else if (itViewModel.Conversation.Equals(conversationViewModel.Conversation) ||
						(itViewModel.Conversation.Receivers != null && itViewModel.Conversation.Receivers.SetEquals(conversationViewModel.Conversation.Receivers))) {

						// copy text input if new view is empty
						if (string.IsNullOrEmpty(conversationViewModel.AttachFilePath) && string.IsNullOrEmpty(conversationViewModel.ChatInput)) {
							// An empty draft on the new view model takes the removed one's text
							// and attachment, so unsent input is kept.
							conversationViewModel.AttachFilePath = itViewModel.AttachFilePath;
							conversationViewModel.ChatInput = itViewModel.ChatInput;
						}

						this._conversationViewModels.RemoveAt(i);
						foundDuplicate = true;
						// Skips the increment because RemoveAt shifts the next item into index i.
						continue;
					}

					++i;
				}

				if (!added) {
					this._conversationViewModels.Add (conversationViewModel);
				}
				// Also registers the conversation in the cache, which skips it if it is already
				// present.
				this.AddTextConversation(conversationViewModel.Conversation);
			}
			return foundDuplicate;
		}

		public void LoadOpenTextConversations(Action<IList<RecentTextConversation>> ok, Action err)
		{
			// Loads with no filters; failures are logged and then reported to err without the
			// error details.
			EvmevoRepository<RecentTextConversation>.Instance.Load (null, null, ok, err1 => {
				LogManager.Instance.LogError("Error loading open text conversations..." + err1.Message);
				err();
			}, true);
		}
		public void LoadFavoriteTextConversations(Action<IList<FavoriteTextConversation>> ok, Action err)
		{
			EvmevoRepository<FavoriteTextConversation>.Instance.Load (null,null,ok, err1 => {
				LogManager.Instance.LogError("Error loading favorite text conversations..." + err1.Message);
				err();
			}, true);
		}
	}
}
