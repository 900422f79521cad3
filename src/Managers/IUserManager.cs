/*
 * Handles sign-in and the signed-in user's data. Login comes as username and password, as a token,
 * as an SSO relay session, or as an anonymous PIN with a name. Each sign-in reports a Session or
 * AnonymousSession through ok, or an IEvmevoRepositoryError through error. Afterwards it exposes
 * the user, device, features and stored contacts and rooms, and keeps per-user preferences, most
 * of which have get, save and reset calls.
 */
using System;
using System.Collections.Generic;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.Managers
{
    public interface IUserManager
    {
        void Login(string username, string password, Action<Session> ok, Action<IEvmevoRepositoryError> error);
        void Login(string token, Action<Session> ok, Action<IEvmevoRepositoryError> error);
        void SSOLogin(string relay_session, Action<Session> ok, Action<IEvmevoRepositoryError> error);
        void AnonymousLogin(string pin, string name, Action<AnonymousSession> ok, Action<IEvmevoRepositoryError> error, bool needQuitAppAfterLeaveCall = false);
        void Logout(Action ok, Action<IEvmevoRepositoryError> error);

        Session Session { get; set; }
        ReachabilityConfig ReachabilityConfig { get; set; }

        Profile GetUser();
        AnonymousSession GetAnonymousSession();
        void AnonymousLogout(Action ok, Action<IEvmevoRepositoryError> error);

        WindowsDevice GetDevice();

        List<string> GetFeaturesForCurrentUser();

        /// <summary>
        /// AccquireHandles and ReleaseHandles form a pair.
        /// </summary>
        void AccquireHandles();
        void ReleaseHandles();

        bool GetVideoAlwaysInFront();
        void SaveVideoAlwaysInFront(bool videoAlwaysInFront);
        void ResetVideoAlwaysInFront();

        /// <summary>
        /// Coach mark visibility has get and save calls but no reset, unlike the neighbouring
        /// preferences.
        /// </summary>
        bool GetShowCoachMarks();
        void SaveShowCoachMarks(bool showCoachMarks);
        
        bool GetNotifyForAllCallEvents();
        void SaveNotifyForAllCallEvents(bool notifyForAllCallEvents);
        void ResetNotifyForAllCallEvents();

        bool GetShowPreviewForMyVideo();
        void SaveShowPreviewForMyVideo(bool showPreviewForMyVideo);
        void ResetShowPreviewForMyVideo();

        string GetDefaultCalendarApplication();
        void SaveDefaultCalendarApplication(string defaultCalendarApplication);
        void ResetDefaultCalendarApplication();

        void SaveUserContacts(IList<Contact> contacts);
        List<Contact> GetUserContacts();
        void SaveChatRooms(IList<ChatRoom> rooms);
        List<ChatRoom> GetChatRooms();
    }
}
