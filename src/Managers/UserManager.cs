/*
 * Holds the signed-in user's state: the server Session, a separate AnonymousSession for PIN joins,
 * the registered WindowsDevice, and cached contact and chat room lists. Each login path first sets
 * up credentials on the shared RestRequestManager and then runs CreateSession. CreateSession
 * creates the Session on the server, stores the token, and registers the device before it reports
 * success. AccquireHandles needs that device and session to exist. It subscribes callbacks that
 * turn pushed server changes into EventManager events. Logout reverses this through ReleaseHandles
 * and ClearSessionAndCleanup. The settings accessors read and write ConfigManager.AppSettings, and
 * every write is saved at once.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveDex.Managers
{
    /// <summary>
    /// Manages user.
    /// </summary>
    public class UserManager : IUserManager
    {
        /// <summary>
        /// Request comments to be send to user when sends log feedback messages
        /// </summary>
        private const string RequestComments = "[SUBMITTED SILENTLY IN RESPONSE TO MISSION CONTROL REQUEST]";

        /// <summary>
        /// Set when CreateSession succeeds or through the Session setter, and nulled by
        /// ClearSessionAndCleanup. GetUser checks it before the anonymous session.
        /// </summary>
        private Session _currentSession;
        /// <summary>
        /// Set only after AnonymousLogin's server response passes every check. It is cleared by
        /// AnonymousSessionCleanUp, AnonymousLogout, ResetAnonymousSession and the AnonymousLogin
        /// error path.
        /// </summary>
        private AnonymousSession anonymousSession;
        /// <summary>
        /// Device record returned by the server in CreateSession. AccquireHandles and
        /// ReleaseHandles return early while it is null, and Logout disables it on the server.
        /// </summary>
        private WindowsDevice _currentDevice;
        private ReachabilityConfig _reachabilityConfig;
        /// <summary>
        /// Each handle field holds the token returned by AddCreateAction or AddUpdateAction, so
        /// ReleaseHandles can remove exactly that callback. Null means nothing is registered.
        /// </summary>
        private object meetingCreateActionHandle;
        private object textMessageCreateActionHandle;
        private object textMessageUpdateActionHandle;
        private object chatRoomMentionCreateActionHandle;
        private object profileUpdateActionHandle;
        private object paywallUpdateActionHandle;
        private object clientLogRequestActionHandle;
        /// <summary>
        /// Unlike the other handles, this one is registered on _currentSession rather than on the
        /// device, so it has to be removed from the session.
        /// </summary>
        private object presenceUpdateHandle;

        #region Singleton
        /// <summary>
        /// Backing field for Instance. It is null until first access or after ResetMock.
        /// </summary>
        private static IUserManager _instance;

        /// <summary>
        /// Gets the user manager instance.
        /// </summary>
        public static IUserManager Instance
        {
            get
            {
                // Created lazily on first access. After ResetMock the next access builds a fresh
                // UserManager.
                if (_instance == null)
                {
                    _instance = new UserManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sets the mock instance.
        /// </summary>
        /// <param name="mock">The user manager mock.</param>
        public static void SetMock(IUserManager mock)
        {
            // The mock is returned by Instance until ResetMock or another SetMock call.
            _instance = mock;
        }

        /// <summary>
        /// Resets the mock.
        /// </summary>
        public static void ResetMock()
        {
            _instance = null;
        }
        #endregion
        #region User Session
        /// <summary>
        /// Authenticates with Evmevo Server by email and password
        /// </summary>
        /// <param name="email">Current email address</param>
        /// <param name="password">Current password</param>
        /// <param name="ok">
        /// Callback to be executed successfully ended with the current session
        /// </param>
        /// <param name="error">Callback to be executed when error happens</param>
        public void Login(string email, string password, Action<Session> ok, Action<IEvmevoRepositoryError> error)
        {
            // The empty auth token means the session-create request is authenticated only by the
            // email and password set on the next line.
            var client = RestRequestManager.Instance;
            client.SetAuthToken(string.Empty);
            client.SetBasicAuthCredentials(email, password);
            CreateSession(email, password, ok, error, client);
            // Basic credentials are removed as soon as CreateSession returns. CreateSession's
            // success callback also removes them once the session exists.
            client.UnsetBasicAuthCredentials();
        }

        /// <summary>
        /// Authenticates with Evmevo Server by token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="ok">Callback to be executed successfully ended with the current session.</param>
        /// <param name="error">Callback to be executed when error happens.</param>
        public void Login(string token, Action<Session> ok, Action<IEvmevoRepositoryError> error)
        {
            var client = RestRequestManager.Instance;
            // With no basic credentials, the token alone authenticates the session-create request.
            client.SetAuthToken(token);
            // The stored user name stands in for the email in CreateSession's profile check. A
            // mismatch with the server profile resets the per-user settings.
            CreateSession(ProtectedStorageHelper.UserName, string.Empty, ok, error, RestRequestManager.Instance);
        }

        /// <summary>
        /// Authenticates with Evmevo Server by SSO relay session id
        /// </summary>
        /// <param name="relay_session">The SSO relay session id.</param>
        /// <param name="ok">Callback to be executed successfully ended with the current session</param>
        /// <param name="error">Callback to be executed when error happens</param>
        public void SSOLogin(string relay_session, Action<Session> ok, Action<IEvmevoRepositoryError> error)
        {
            // relay_session is appended directly after '?', so it must already be in query-string
            // form. For example, "a=1" gives "/sso_sessions?a=1".
            var url = "/sso_sessions?" + relay_session;
            RestRequestManager.Instance.ExecuteDirect(
                    url,
                    Net.WebVerb.POST,
                    (message) => {
                        // The POST's response message is not used. Only after the relay session is
                        // accepted is a normal session created with whatever credentials the
                        // client now holds.
                        CreateSession(ProtectedStorageHelper.UserName, string.Empty, ok, error, RestRequestManager.Instance);
                    },
                    (code, message) => error(new EvmevoRestRepositoryError { Code = code, Message = message }));
        }

        /// <summary>
        /// Creates a new session.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <param name="ok">The callback on ok.</param>
        /// <param name="error">The callback on error.</param>
        /// <param name="m">The rest request manager instance.</param>
        private void CreateSession(string email, string password, Action<Session> ok, Action<IEvmevoRepositoryError> error, IRestRequestManager m)
        {
            // ClientStaticID carries this machine's device token into the session-create request.
            Session session = new Session();
            session.ClientStaticID = SystemHelper.Instance.GetDeviceToken();
            EvmevoRepository<Session>.Instance.Create(session, (s) =>
            {
                // These two checks throw from inside the success callback rather than calling
                // error, so the caller's error callback does not receive them.
                if (s == null)
                {
                    LogManager.Instance.LogError("Session should not be null.");
                    throw new ArgumentNullException("Session");
                }

                if (!s.Id.HasValue)
                {
                    LogManager.Instance.LogError("Session.Id should not be null.");
                    throw new ArgumentNullException("Session.Id");
                }

                // Once the session exists, later requests go without basic credentials.
                m.UnsetBasicAuthCredentials();
                _currentSession = s;

                CredentialsManager.Instance.GetCredentials();
                if (!s.Profile.Email.Equals(email, StringComparison.InvariantCultureIgnoreCase))
                {
                    ConfigManager.AppSettings.AlwaysUseMicAndSpeakers = false;
                    ConfigManager.AppSettings.DefaultUsePersonalIDForInstantMeeting = true;
                    ConfigManager.AppSettings.DefaultUsePersonalIDForScheduleMeeting = true;
                    ConfigManager.AppSettings.IsConferenceRoomComputer = false;
                    ConfigManager.AppSettings.IsSuppressNotifications = false;
                    ConfigManager.AppSettings.ShouldPopOutVideo = false;

                    TextConversationManager.Instance.ResetActiveConversations();
                    ChatRoomManager.Instance.ResetActiveRooms();
                    ResetVideoAlwaysInFront();
                    ResetDefaultCalendarApplication();
                }

                // Stores whatever token RestRequestManager holds at this point. The AppSettings
                // password is then blanked and saved, so no password remains in the saved
                // settings.
                CredentialsManager.Instance.SaveCredentials(new Credentials
                    {
                        Token = RestRequestManager.Instance.AuthToken
                    });
                ConfigManager.AppSettings.Password = string.Empty;
                ConfigManager.Save();

                // The device is created with the session's profile. After creation the Profile is
                // assigned again from this local object, so _currentDevice.Profile is the
                // session's profile whatever the returned device carries.
                WindowsDevice currentDevice = new WindowsDevice { Profile = s.Profile };
                EvmevoRepository<WindowsDevice>.Instance.Create(
                    currentDevice,
                    (device) =>
                    {
                        _currentDevice = device;
                        _currentDevice.Profile = currentDevice.Profile;
                        LogManager.Instance.LogInfo(string.Format("Device with DeviceToken {0} updated in the EvmevoRepository.", device.DeviceToken));
                        // ok runs only after both the session and the device have been created. If
                        // device creation fails, error runs while _currentSession stays set.
                        ok(s);
                    },
                    (err) =>
                    {
                        error(err);
                    });
            },
            (err) =>
            {
                error(err);
            });
        }

        /// <summary>
        /// Undoes the side effects of an anonymous join that was rejected after the server created
        /// it. It drops the session, resets the push connection and clears cookies.
        /// </summary>
        private void AnonymousSessionCleanUp()
        {
            anonymousSession = null;
            JuggernautManager.Instance.Cleanup();
            RestRequestManager.Instance.ClearCookies();
        }

        /// <summary>
        /// Authenticates with Evmevo Server by pin and nickname.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="name">The name.</param>
        /// <param name="ok">The callback on ok.</param>
        /// <param name="error">The callback on error.</param>
        /// <param name="needQuitAppAfterLeaveCall">Tells whether or not need quit application after leave the call.</param>
        public void AnonymousLogin(string pin, string name, Action<AnonymousSession> ok, Action<IEvmevoRepositoryError> error, bool needQuitAppAfterLeaveCall = false)
        {
            // The PIN and display name are sent as Passcode and FullName. The server's reply is
            // checked in a fixed order before it is accepted.
            AnonymousSession session = new AnonymousSession();
            session.Passcode = pin;
            session.FullName = name;
            EvmevoRepository<AnonymousSession>.Instance.Create(
                session,
                (s) =>
                {
                    // A null session or a missing Id reports UnknownError and returns without
                    // cleanup. anonymousSession keeps its earlier value.
                    if (s == null)
                    {
                        error(new EvmevoRestRepositoryError
                        {
                            Code = EvmevoErrorCode.UnknownError,
                            Message = Resources.UserManager_AnonymousLogin_Anonymous_Session_should_not_be_null_
                        });
                        return;
                    }

                    if (!s.Id.HasValue)
                    {
                        error(new EvmevoRestRepositoryError
                        {
                            Code = EvmevoErrorCode.UnknownError,
                            Message = Resources.UserManager_AnonymousLogin_Anonymous_Session_Id_should_not_be_null_
                        });
                        return;
                    }

                    // A meeting with no Call has not started yet and is reported as
                    // MeetingNotStarted. From here on, each rejection also runs
                    // AnonymousSessionCleanUp.
                    if (s.Meeting.Call == null)
                    {
                        error(new EvmevoRestRepositoryError
                        {
                            Code = EvmevoErrorCode.MeetingNotStarted,
                            Message = Resources.UserManager_AnonymousLogin_Meeting_does_not_have_a_Call_Property__The_meeting_might_not_have_started_yet
                        });
                        AnonymousSessionCleanUp();
                        return;
                    }

                    // Either an end time or an ender counts as ended, so a meeting with only Ender
                    // set is still rejected.
                    if (s.Meeting.EndedAt != null || s.Meeting.Ender != null)
                    {
                        error(new EvmevoRestRepositoryError
                        {
                            Code = EvmevoErrorCode.MeetingHasEnded,
                            Message = Resources.UserManager_AnonymousLogin_Meeting_has_been_ended
                        });
                        AnonymousSessionCleanUp();
                        return;
                    }

                    // Looks for a participation whose profile equals this session's principal. A
                    // match that is offline is allowed, so a rejoin works. An online match means
                    // the PIN is already in use.
                    var participation = s.Meeting.Call.Participations.Find(x => s.Principal.Equals(x.Profile));
                    if (participation != null && participation.IsOnline)
                    {
                        error(new EvmevoRestRepositoryError
                        {
                            Code = EvmevoErrorCode.Pin_In_Use,
                            Message = Resources.UserManager_AnonymousLogin_Pin_in_use__personalized_PIN_only_
                        });
                        AnonymousSessionCleanUp();
                        return;
                    }

                    anonymousSession = s;

                    // Push-connection settings from the server are applied only when no
                    // JuggernautServer is configured locally. A configured server takes
                    // precedence.
                    if (string.IsNullOrEmpty(ConfigManager.AppSettings.JuggernautServer))
                    {
                        JuggernautManager.Instance.UpdateSettings(
                            anonymousSession.JuggernautHost,
                            (UInt16)anonymousSession.JuggernautPort,
                            anonymousSession.IsJuggernautSecure,
                            anonymousSession.JuggernautUri,
                            anonymousSession.JuggernautSessionUuid);
                    }

                    // Stored user name and password are blanked and saved, so no named-user
                    // credentials stay alongside an anonymous session.
                    ConfigManager.AppSettings.UserName = string.Empty;
                    ConfigManager.AppSettings.Password = string.Empty;
                    ConfigManager.Save();

                    // ok is optional here. It runs before the log line and before
                    // AnonymousLoginEvent is sent.
                    if (ok != null)
                    {
                        ok(s);
                    }

                    LogManager.Instance.LogInfo("Login: Successfully acquired anonymous session for PIN: " + pin);

                    EventManager.Instance.Send(new AnonymousLoginEvent
                    {
                        AnonymousSession = s,
                        NeedQuitAppAfterLeaveCall = needQuitAppAfterLeaveCall
                    });
                },
                (err) =>
                {
                    LogManager.Instance.LogError("Error creating Anonymous session");
                    // A failed create leaves no anonymous session behind, even one from an earlier
                    // join.
                    anonymousSession = null;
                    error(err);
                });
        }

        /// <summary>
        /// Destroy current anonymous session.
        /// </summary>
        /// <param name="ok">The callback on ok.</param>
        /// <param name="error">The callback on error.</param>
        public void AnonymousLogout(Action ok, Action<IEvmevoRepositoryError> error)
        {
            // With no anonymous session neither callback runs. The field is nulled right after
            // Delete is called, without waiting for its result. error is invoked only for a
            // non-null err.
            if (anonymousSession != null)
            {
                EvmevoRepository<AnonymousSession>.Instance.Delete(anonymousSession, () =>
                {
                    if (ok != null)
                    {
                        ok();
                    }
                }, (err) =>
                {
                    if (err != null)
                    {
                        error(err);
                    }
                },
                true);

                anonymousSession = null;
            }
        }

        /// <summary>
        /// Returns null when there is no anonymous join in progress.
        /// </summary>
        public AnonymousSession GetAnonymousSession()
        {
            return anonymousSession;
        }

        /// <summary>
        /// Drops the local reference only. Nothing is deleted on the server.
        /// </summary>
        public void ResetAnonymousSession()
        {
            anonymousSession = null;
        }

        /// <summary>
        /// logout from Evmevo Server.
        /// </summary>
        /// <param name="ok">The callback on ok.</param>
        /// <param name="error">The callback on error.</param>
        public void Logout(Action ok, Action<IEvmevoRepositoryError> error)
        {
            // Clears the stored password first. The device is then disabled on the server, the
            // session is deleted, and local state is cleaned up. When no session is held, ok is
            // not called. A failed device update cleans up and reports error without deleting the
            // session.
            CredentialsManager.Instance.ClearPassword();
            if (_currentDevice != null)
            {
                // Enabled is set to false before Update, so the server record is sent already
                // disabled.
                _currentDevice.Enabled = false;
                EvmevoRepository<WindowsDevice>.Instance.Update(_currentDevice, (device) =>
                {
                    if (device != null)
                    {
                        LogManager.Instance.LogInfo(string.Format("Device with DeviceToken {0} disabled in the EvmevoRepository.", device.DeviceToken));
                    }
                    else
                    {
                        LogManager.Instance.LogWarning("Returned device is NULL while logout.");
                    }

                    if (_currentSession != null)
                    {
                        EvmevoRepository<Session>.Instance.Delete(_currentSession, () =>
                        {
                            ClearSessionAndCleanup();
                            ok();
                        }, (err) =>
                        {
                            // In this branch a failed session delete reports error without running
                            // ClearSessionAndCleanup.
                            error(err);
                        }, true);
                    }
                    else
                    {
                        ClearSessionAndCleanup();
                    }
                }, (err) =>
                {
                    ClearSessionAndCleanup();
                    error(err);
                }, true);
            }
            else
            {
                // Without a device, logout skips the disable step and goes straight to deleting
                // the session. Cleanup runs on both success and failure.
                LogManager.Instance.LogWarning("Current device is NULL while logout.");
                if (_currentSession != null)
                {
                    EvmevoRepository<Session>.Instance.Delete(_currentSession, () =>
                    {
                        ClearSessionAndCleanup();
                        ok();
                    }, (err) =>
                    {
                        ClearSessionAndCleanup();
                        error(err);
                    }, true);
                }
                else
                {
                    ClearSessionAndCleanup();
                }
            }
        }

        /// <summary>
        /// Clears the session and perform cleanup actions.
        /// </summary>
        private void ClearSessionAndCleanup()
        {
            // ReleaseHandles must run before _currentSession is nulled, because it removes the
            // presence handle through _currentSession.
            ReleaseHandles();
            PresenceManager.Instance.Clear();
            _currentSession = null;
            // Cached contacts are emptied, so GetUserContacts returns an empty list until
            // SaveUserContacts runs again.
            _contacts.Clear();
            // These are the same per-user defaults CreateSession applies when a different user
            // signs in. ShowPreviewForMyVideo is also reset further down.
            ConfigManager.AppSettings.AlwaysUseMicAndSpeakers = false;
            ConfigManager.AppSettings.DefaultUsePersonalIDForInstantMeeting = true;
            ConfigManager.AppSettings.DefaultUsePersonalIDForScheduleMeeting = true;
            ConfigManager.AppSettings.IsConferenceRoomComputer = false;
            ConfigManager.AppSettings.ShouldPopOutVideo = false;
            ConfigManager.AppSettings.IsSuppressNotifications = false;

            TextConversationManager.Instance.ResetActiveConversations();
            TextConversationManager.Instance.CleanupConversationViewModels();
            ResetVideoAlwaysInFront();
            ResetDefaultCalendarApplication();
            // Each reset helper saves ConfigManager itself, so the config is written several times
            // during cleanup.
            ResetShowPreviewForMyVideo();

            ChatRoomManager.Instance.ResetActiveRooms();
            ChatRoomManager.Instance.Cleanup();
            JuggernautManager.Instance.Cleanup();
            RestRequestManager.Instance.ClearCookies();
            UIHelper.ResetScale();
        }

        /// <summary>
        /// Accquires the event handles.
        /// </summary>
        public void AccquireHandles()
        {
            // Create some action handles for callbacks
            var device = _currentDevice;
            // Without a registered device nothing is subscribed. The presence subscription below
            // also uses _currentSession, so this should run only after CreateSession has
            // succeeded. Each call stores new handles in the fields and replaces any already held.
            if (device == null)
            {
                return;
            }

            // Re-initialize Juggernaut
            if (string.IsNullOrEmpty(ConfigManager.AppSettings.JuggernautServer))
            {
                // Same rule as in AnonymousLogin: the device's push settings apply only when no
                // JuggernautServer is configured.
                JuggernautManager.Instance.UpdateSettings(
                    device.JuggernautHost,
                    (UInt16)device.JuggernautPort,
                    device.IsJuggernautSecure,
                    device.JuggernautUri,
                    device.JuggernautSessionUuid);
            }

            // A meeting the server pushes as created is raised as IncomingCallEvent with PlayAudio
            // set, so the incoming call is signalled with audio.
            meetingCreateActionHandle = device.AddCreateAction<Meeting>(meeting =>
            {
                LogManager.Instance.LogInfo("Juggernaut says New Incoming Call of type: " + meeting.Class);
                EventManager.Instance.Send(new IncomingCallEvent
                {
                    Meeting = meeting,
                    PlayAudio = true,
                });
            });

            // New messages and updated messages raise the same IncomingTextEvent, told apart only
            // by IsNew.
            textMessageCreateActionHandle = device.AddCreateAction<TextMessage>(message =>
            {
                LogManager.Instance.LogInfo("Juggernaut says New Text Message");
                EventManager.Instance.Send(new IncomingTextEvent
                {
                    ReceivedMessage = message,
                    IsNew = true
                });
            });

            textMessageUpdateActionHandle = device.AddUpdateAction<TextMessage>(message =>
            {
                // Logs the message's state for the current user, such as a read-state change,
                // before forwarding it.
                LogManager.Instance.LogInfo(string.Format(
                    "Juggernaut says Updated Text Message. MessageState {0}",
                    message.StateForCurrentUser.ToString()));
                EventManager.Instance.Send(new IncomingTextEvent
                {
                    ReceivedMessage = message,
                    IsNew = false
                });
            });

            chatRoomMentionCreateActionHandle = device.AddCreateAction<ChatRoomMention>(mention =>
            {
                LogManager.Instance.LogInfo("Juggernaut says you have been mentioned");
                EventManager.Instance.Send(new IncomingMentionEvent()
                {
                    ReceivedMention = mention
                });
            });

            // The pushed profile replaces both the device's and the session's Profile before
            // ProfileUpdateEvent is sent, so listeners read the new data.
            profileUpdateActionHandle = device.AddUpdateAction<Profile>(profile =>
            {
                LogManager.Instance.LogInfo("Juggernaut says your profile info have been updated");
                device.Profile = profile;
                _currentSession.Profile = profile;
                EventManager.Instance.Send(new ProfileUpdateEvent());
            });

            // Registered as a create action for ProfileSettingsUpdate. It copies only
            // PaywallSettings into both profiles and raises no event.
            paywallUpdateActionHandle = device.AddCreateAction<ProfileSettingsUpdate>(profileSettingsUpdate =>
            {
                LogManager.Instance.LogInfo("Juggernaut says profile settings were updated.");
                device.Profile.PaywallSettings = profileSettingsUpdate.PaywallSettings;
                _currentSession.Profile.PaywallSettings = profileSettingsUpdate.PaywallSettings;
            });

            // A server request for client logs sends feedback with the fixed RequestComments text.
            clientLogRequestActionHandle = device.AddCreateAction<ClientLogRequest>(clientLogRequest =>
            {
                LogManager.Instance.LogInfo("Juggernaut says relay sent a request for client logs.");
                FeedbackHelper.SendFeedBack(RequestComments, true);
            });

            // Create presence handle and acknowledge the user is available
            presenceUpdateHandle = _currentSession.AddCreateAction<ProfilePresenceUpdate>(update =>
            {
                // Passes false as UpdateProfilePresence's second argument for the current user's
                // own presence update.
                LogManager.Instance.LogInfo("Juggernaut says ProfilePresenceUpdate for current user.");
                PresenceManager.Instance.UpdateProfilePresence(update, false);
            }, _currentSession.PresenceChannel);
            // Availability is announced only after every callback is registered, so no pushed
            // change arrives without a handler.
            device.SetAvailable();
        }

        /// <summary>
        /// Releases the event handles.
        /// </summary>
        public void ReleaseHandles()
        {
            // Remove action handles for callbacks
            var device = _currentDevice;
            // Nothing can be removed without the device the handles were registered on.
            if (device == null)
            {
                return;
            }

            if (meetingCreateActionHandle != null)
            {
                // Each handle is removed with the Remove method matching how it was added, then
                // nulled, so a second ReleaseHandles call does nothing.
                device.RemoveCreateAction(meetingCreateActionHandle);
                meetingCreateActionHandle = null;
            }

            if (textMessageCreateActionHandle != null)
            {
                device.RemoveCreateAction(textMessageCreateActionHandle);
                textMessageCreateActionHandle = null;
            }

            if (textMessageUpdateActionHandle != null)
            {
                device.RemoveUpdateAction(textMessageUpdateActionHandle);
                textMessageUpdateActionHandle = null;
            }

            if (chatRoomMentionCreateActionHandle != null)
            {
                device.RemoveCreateAction(chatRoomMentionCreateActionHandle);
                chatRoomMentionCreateActionHandle = null;
            }

            if (profileUpdateActionHandle != null)
            {
                device.RemoveUpdateAction(profileUpdateActionHandle);
                profileUpdateActionHandle = null;
            }

            if (paywallUpdateActionHandle != null)
            {
                // paywallUpdateActionHandle came from AddCreateAction, so it is removed with
                // RemoveCreateAction even though it carries updates.
                device.RemoveCreateAction(paywallUpdateActionHandle);
                paywallUpdateActionHandle = null;
            }

            if (clientLogRequestActionHandle != null)
            {
                device.RemoveCreateAction(clientLogRequestActionHandle);
                clientLogRequestActionHandle = null;
            }

            if (presenceUpdateHandle != null)
            {
                // Removed from the session it was registered on. This needs _currentSession to
                // still be set.
                _currentSession.RemoveCreateAction(presenceUpdateHandle);
                presenceUpdateHandle = null;
            }
        }

        /// <summary>
        /// Gets or sets the current session.
        /// </summary>
        /// <value>The current session.</value>
        public Session Session
        {
            get
            {
                return _currentSession;
            }
            set
            {
                // Assigning here skips CreateSession, so no device is registered and no
                // credentials are saved.
                _currentSession = value;
            }
        }

        /// <summary>
        /// Gets or sets the reachability config.
        /// </summary>
        /// <value>The reachability config.</value>
        public ReachabilityConfig ReachabilityConfig
        {
            get
            {
                return _reachabilityConfig;
            }
            set
            {
                _reachabilityConfig = value;
            }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <returns>The profile.</returns>
        public Profile GetUser()
        {
            // A signed-in session takes precedence. The anonymous principal is the fallback, and
            // null is returned when neither exists.
            if (_currentSession != null)
            {
                return _currentSession.Profile;
            }

            if (anonymousSession != null)
            {
                return anonymousSession.Principal;
            }

            return null;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <returns>The current device.</returns>
        public WindowsDevice GetDevice()
        {
            return _currentDevice;
        }

        /// <summary>
        /// Gets the features for current user.
        /// </summary>
        /// <returns>The list of features.</returns>
        public List<string> GetFeaturesForCurrentUser()
        {
            // When the profile has features, the profile's own list instance is returned, so
            // changes to it affect the session. Otherwise a new empty list is returned.
            List<string> features = new List<string>();
            if (_currentSession != null && _currentSession.Profile.Features != null)
            {
                features = _currentSession.Profile.Features;
            }
            return features;
        }

        /// <summary>
        /// Gets the VideoAlwaysInFront setting.
        /// </summary>
        /// <returns>VideoAlwaysInFront setting.</returns>
        public bool GetVideoAlwaysInFront()
        {
            return ConfigManager.AppSettings.VideoAlwaysInFront;
        }

        /// <summary>
        /// Save the VideoAlwaysInFront setting to ConfigManager.
        /// </summary>
        /// <param name="videoAlwaysInFront">VideoAlwaysInFront setting.</param>
        public void SaveVideoAlwaysInFront(bool videoAlwaysInFront)
        {
            ConfigManager.AppSettings.VideoAlwaysInFront = videoAlwaysInFront;
            // Saved immediately. Every Save method in this class writes the config on each call.
            ConfigManager.Save();
        }

        /// <summary>
        /// Restore the default VideoAlwaysInFront setting to ConfigManager.
        /// </summary>
        public void ResetVideoAlwaysInFront()
        {
            // The default is false, meaning video is not kept in front.
            SaveVideoAlwaysInFront(false);
        }

        /// <summary>
        /// Gets the ShowCoachMarks setting.
        /// </summary>
        /// <returns>ShowCoachMarks setting.</returns>
        public bool GetShowCoachMarks()
        {
            return ConfigManager.AppSettings.ShowCoachMarks;
        }

        /// <summary>
        /// Save the ShowCoachMarks setting to ConfigManager.
        /// </summary>
        /// <param name="showCoachMarks">ShowCoachMarks setting.</param>
        public void SaveShowCoachMarks(bool showCoachMarks)
        {
            ConfigManager.AppSettings.ShowCoachMarks = showCoachMarks;
            ConfigManager.Save();
        }

        /// <summary>
        /// Gets the NotifyForAllCallEvents setting.
        /// </summary>
        /// <returns>NotifyForAllCallEvents setting.</returns>
        public bool GetNotifyForAllCallEvents()
        {
            return ConfigManager.AppSettings.NotifyForAllCallEvents;
        }

        /// <summary>
        /// Save the NotifyForAllCallEvents setting to ConfigManager.
        /// </summary>
        /// <param name="notifyForAllCallEvents">NotifyForAllCallEvents setting.</param>
        public void SaveNotifyForAllCallEvents(bool notifyForAllCallEvents)
        {
            ConfigManager.AppSettings.NotifyForAllCallEvents = notifyForAllCallEvents;
            ConfigManager.Save();
        }

        /// <summary>
        /// Restore the default NotifyForAllCallEvents setting to ConfigManager.
        /// </summary>
        public void ResetNotifyForAllCallEvents()
        {
            // The default is true.
            SaveNotifyForAllCallEvents(true);
        }

        /// <summary>
        /// Gets the ShowPreviewForMyVideo setting.
        /// </summary>
        /// <returns>ShowPreviewForMyVideo setting.</returns>
        public bool GetShowPreviewForMyVideo()
        {
            return ConfigManager.AppSettings.ShowPreviewForMyVideo;
        }

        /// <summary>
        /// Save the ShowPreviewForMyVideo setting to ConfigManager.
        /// </summary>
        /// <param name="showPreviewForMyVideo">ShowPreviewForMyVideo setting.</param>
        public void SaveShowPreviewForMyVideo(bool showPreviewForMyVideo)
        {
            ConfigManager.AppSettings.ShowPreviewForMyVideo = showPreviewForMyVideo;
            ConfigManager.Save();
        }

        /// <summary>
        /// Restore the default ShowPreviewForMyVideo setting to ConfigManager.
        /// </summary>
        public void ResetShowPreviewForMyVideo()
        {
            // The default is true. ClearSessionAndCleanup calls this on logout.
            SaveShowPreviewForMyVideo(true);
        }

        /// <summary>
        /// Gets the default calendar application.
        /// </summary>
        /// <returns>The default calendar application.</returns>
        public string GetDefaultCalendarApplication()
        {
            return ConfigManager.AppSettings.DefaultCalendarApplication;
        }

        /// <summary>
        /// Sets the default calendar application.
        /// </summary>
        /// <param name="defaultCalendarApplication">The default calendar application.</param>
        public void SaveDefaultCalendarApplication(string defaultCalendarApplication)
        {
            ConfigManager.AppSettings.DefaultCalendarApplication = defaultCalendarApplication;
            ConfigManager.Save();
        }

        /// <summary>
        /// Reset default calendar application.
        /// </summary>
        public void ResetDefaultCalendarApplication()
        {
            // An empty string stands for no chosen calendar application.
            SaveDefaultCalendarApplication(string.Empty);
        }
        #endregion

        #region User Contacts

        /// <summary>
        /// The current list of contacts.
        /// </summary>
        private List<Contact> _contacts = new List<Contact>();

        /// <summary>
        /// Saves user's contacts.
        /// </summary>
        /// <param name="contacts">The user's contacts.</param>
        public void SaveUserContacts(IList<Contact> contacts)
        {
            // Contents are replaced in place under a lock on the list itself, so existing
            // references to _contacts stay valid.
            lock (_contacts)
            {
                _contacts.Clear();
                foreach (Contact contact in contacts)
                {
                    _contacts.Add(contact);
                }
            }
        }

        /// <summary>
        /// Gets current user's list of contacts.
        /// </summary>
        /// <returns>The list of contacts.</returns>
        public List<Contact> GetUserContacts()
        {
            // Leaves out the signed-in user's own entry and returns a new list, so callers cannot
            // change the cache.
            return _contacts.Where(x => !x.Profile.IsCurrentUser).ToList(); //return new contacts list copy
        }
        #endregion

        #region ChatRooms
        /// <summary>
        /// The current list of rooms.
        /// </summary>
        private List<ChatRoom> _rooms = new List<ChatRoom>();

        /// <summary>
        /// Saves the chat rooms.
        /// </summary>
        /// <param name="rooms">The list of rooms.</param>
        public void SaveChatRooms(IList<ChatRoom> rooms)
        {
            // Same in-place, locked replacement as SaveUserContacts.
            lock (_rooms)
            {
                _rooms.Clear();
                foreach (ChatRoom room in rooms)
                {
                    _rooms.Add(room);
                }
            }
        }

        /// <summary>
        /// Gets the list of chat rooms.
        /// </summary>
        /// <returns>The list of chat rooms.</returns>
        public List<ChatRoom> GetChatRooms()
        {
            // Returns the cached list itself, not a copy, so callers see later SaveChatRooms
            // changes and any edits they make change the cache.
            return _rooms;
        }
        #endregion
    }
}
