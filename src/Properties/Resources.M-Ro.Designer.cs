namespace RenveDex.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string MessageSearchControl_ROOM_MODIFIER {
            get {
                return ResourceManager.GetString("MessageSearchControl_ROOM_MODIFIER", resourceCulture);
            }
        }
        
        public static string MessageSearchControl_Search {
            get {
                return ResourceManager.GetString("MessageSearchControl_Search", resourceCulture);
            }
        }
        
        public static string MessedUpConfigGoToCUsersUserAppdataLocalEvmevoStage {
            get {
                return ResourceManager.GetString("MessedUpConfigGoToCUsersUserAppdataLocalEvmevoStage", resourceCulture);
            }
        }
        
        public static string MicAndSpeakers {
            get {
                return ResourceManager.GetString("MicAndSpeakers", resourceCulture);
            }
        }
        
        public static string MicColon {
            get {
                return ResourceManager.GetString("MicColon", resourceCulture);
            }
        }
        
        public static string MicOrSpeakers {
            get {
                return ResourceManager.GetString("MicOrSpeakers", resourceCulture);
            }
        }
        
        public static string MuteAllOthers {
            get {
                return ResourceManager.GetString("MuteAllOthers", resourceCulture);
            }
        }
        
        public static string MuteMyMicrophone {
            get {
                return ResourceManager.GetString("MuteMyMicrophone", resourceCulture);
            }
        }
        
        public static string MuteMyMicrophoneRNYouAreExperiencingPoorInternetConnectivity {
            get {
                return ResourceManager.GetString("MuteMyMicrophoneRNYouAreExperiencingPoorInternetConnectivity", resourceCulture);
            }
        }
        
        public static string NameColon {
            get {
                return ResourceManager.GetString("NameColon", resourceCulture);
            }
        }
        
        public static string NeedHelp {
            get {
                return ResourceManager.GetString("NeedHelp", resourceCulture);
            }
        }
        
        public static string NetworkDiagnosticViewModel_ContactSupport_Evmevo_Network_Diagnostics {
            get {
                return ResourceManager.GetString("NetworkDiagnosticViewModel_ContactSupport_Evmevo_Network_Diagnostics", resourceCulture);
            }
        }
        
        public static string NetworkDiagnosticViewModel_GenerateBody_ {
            get {
                return ResourceManager.GetString("NetworkDiagnosticViewModel_GenerateBody_", resourceCulture);
            }
        }
        
        public static string NetworkDiagnosticViewModel_SetProperties_Running_Diagnostics {
            get {
                return ResourceManager.GetString("NetworkDiagnosticViewModel_SetProperties_Running_Diagnostics", resourceCulture);
            }
        }
        
        public static string NetworkResult_DisplayService_Checking_network {
            get {
                return ResourceManager.GetString("NetworkResult_DisplayService_Checking_network", resourceCulture);
            }
        }
        
        public static string NewCallNotificationViewModel_ResolveClick_Decline {
            get {
                return ResourceManager.GetString("NewCallNotificationViewModel_ResolveClick_Decline", resourceCulture);
            }
        }
        
        public static string NewCallNotificationViewModel_ResolveClick_Join {
            get {
                return ResourceManager.GetString("NewCallNotificationViewModel_ResolveClick_Join", resourceCulture);
            }
        }
        
        public static string NewCallNotificationViewModel_ResolveClick_Late {
            get {
                return ResourceManager.GetString("NewCallNotificationViewModel_ResolveClick_Late", resourceCulture);
            }
        }
        
        public static string NewMentionNotificationViewModel_Content__0__mentioned_you_in__1____2_ {
            get {
                return ResourceManager.GetString("NewMentionNotificationViewModel_Content__0__mentioned_you_in__1____2_", resourceCulture);
            }
        }

    
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        public static System.Drawing.Icon QuitEvmevoAlertIcon {
            get {
                object obj = ResourceManager.GetObject("QuitEvmevoAlertIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string MyContacts {
            get {
                return ResourceManager.GetString("MyContacts", resourceCulture);
            }
        }
        public static string PingOne {
            get {
                return ResourceManager.GetString("PingOne", resourceCulture);
            }
        }
        public static string NoAnswer {
            get {
                return ResourceManager.GetString("NoAnswer", resourceCulture);
            }
        }
        
        public static string OkButton {
            get {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }
        
        public static string OnePerson {
            get {
                return ResourceManager.GetString("OnePerson", resourceCulture);
            }
        }
        
        public static string OneTimeMeetingID {
            get {
                return ResourceManager.GetString("OneTimeMeetingID", resourceCulture);
            }
        }
        
        public static string OngoingCall {
            get {
                return ResourceManager.GetString("OngoingCall", resourceCulture);
            }
        }
        
        public static string OrganizerToStringConverter_Convert__s {
            get {
                return ResourceManager.GetString("OrganizerToStringConverter_Convert__s", resourceCulture);
            }
        }
        
        public static string OrganizerToStringConverter_Convert_My {
            get {
                return ResourceManager.GetString("OrganizerToStringConverter_Convert_My", resourceCulture);
            }
        }
        
        public static string OrSignInWith {
            get {
                return ResourceManager.GetString("OrSignInWith", resourceCulture);
            }
        }
        
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
       public static string OutgoingCall {
            get {
                return ResourceManager.GetString("OutgoingCall", resourceCulture);
            }
        }
        
        public static string OutgoingCallPopup_Call {
            get {
                return ResourceManager.GetString("OutgoingCallPopup_Call", resourceCulture);
            }
        }
        
        public static string OutgoingCallPopup_Calling {
            get {
                return ResourceManager.GetString("OutgoingCallPopup_Calling", resourceCulture);
            }
        }
        
        public static string OutgoingCallViewModel_Meeting____Declined {
            get {
                return ResourceManager.GetString("OutgoingCallViewModel_Meeting____Declined", resourceCulture);
            }
        }
        
        public static string OutlookCalendar {
            get {
                return ResourceManager.GetString("OutlookCalendar", resourceCulture);
            }
        }
        
        public static string PasswordRequiredViewModel_ShowVerifyFailedDialog_Check_the_email_address_and_password_combination_and_try_again {
            get {
                return ResourceManager.GetString("PasswordRequiredViewModel_ShowVerifyFailedDialog_Check_the_email_address_and_password_combination_and_try_again", resourceCulture);
            }
        }
        
        public static string PasswordRequiredViewModel_ShowVerifyFailedDialog_OK {
            get {
                return ResourceManager.GetString("PasswordRequiredViewModel_ShowVerifyFailedDialog_OK", resourceCulture);
            }
        }
        
        public static string PasswordRequiredViewModel_ShowVerifyFailedDialog_Sign_in_Failed {
            get {
                return ResourceManager.GetString("PasswordRequiredViewModel_ShowVerifyFailedDialog_Sign_in_Failed", resourceCulture);
            }
        }
        
        public static string PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Evmevo_Pro_Required {
            get {
                return ResourceManager.GetString("PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Evmevo_Pro_Required", resourceCulture);
            }
        }
        
        public static string PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Cancel {
            get {
                return ResourceManager.GetString("PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Cancel", resourceCulture);
            }
        }
        
        public static string PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Contact_Sales {
            get {
                return ResourceManager.GetString("PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Contact_Sales", resourceCulture);
            }
        }
        
        public static string PendingHyphen {
            get {
                return ResourceManager.GetString("PendingHyphen", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_EvmevoProRequired {
            get {
                return ResourceManager.GetString("PersonalizedLink_EvmevoProRequired", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_ChangedErr {
            get {
                return ResourceManager.GetString("PersonalizedLink_ChangedErr", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_ChangeErrString {
            get {
                return ResourceManager.GetString("PersonalizedLink_ChangeErrString", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_ErrConfBridge {
            get {
                return ResourceManager.GetString("PersonalizedLink_ErrConfBridge", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_ErrNotAvailable {
            get {
                return ResourceManager.GetString("PersonalizedLink_ErrNotAvailable", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_ErrNotAvailableString {
            get {
                return ResourceManager.GetString("PersonalizedLink_ErrNotAvailableString", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_INVALID_LINK_MESSAGE {
            get {
                return ResourceManager.GetString("PersonalizedLink_INVALID_LINK_MESSAGE", resourceCulture);
            }
        }
        
        public static string PersonalizedLink_Invalid_Title {
            get {
                return ResourceManager.GetString("PersonalizedLink_Invalid_Title", resourceCulture);
            }
        }
        
        public static string PersonalMeetingID {
            get {
                return ResourceManager.GetString("PersonalMeetingID", resourceCulture);
            }
        }
        
        public static string PersonalMeetingIDColon {
            get {
                return ResourceManager.GetString("PersonalMeetingIDColon", resourceCulture);
            }
        }
        
        public static string PinColon {
            get {
                return ResourceManager.GetString("PinColon", resourceCulture);
            }
        }
        
        public static string PleaseChangeTheseAtYourOwnRiskSaveAndRestartApp {
            get {
                return ResourceManager.GetString("PleaseChangeTheseAtYourOwnRiskSaveAndRestartApp", resourceCulture);
            }
        }
        
        public static string PoorConnectionRNVideoWillResumeWhenConnectionImproves {
            get {
                return ResourceManager.GetString("PoorConnectionRNVideoWillResumeWhenConnectionImproves", resourceCulture);
            }
        }
        
        public static string PopOutVideo {
            get {
                return ResourceManager.GetString("PopOutVideo", resourceCulture);
            }
        }
        
        public static string PreferredDialInColon {
            get {
                return ResourceManager.GetString("PreferredDialInColon", resourceCulture);
            }
        }
        
        public static string PremiumDialInsAreOnlyAvailableWhenEnabledByTheMeeting {
            get {
                return ResourceManager.GetString("PremiumDialInsAreOnlyAvailableWhenEnabledByTheMeeting", resourceCulture);
            }
        }
        
        public static string ProvideDialInNumbers {
            get {
                return ResourceManager.GetString("ProvideDialInNumbers", resourceCulture);
            }
        }
        
        public static string ProxyAuthMessage {
            get {
                return ResourceManager.GetString("ProxyAuthMessage", resourceCulture);
            }
        }
        
        public static string RadioButtonAdministratorOnly {
            get {
                return ResourceManager.GetString("RadioButtonAdministratorOnly", resourceCulture);
            }
        }
        
        public static string RadioButtonAllMembers {
            get {
                return ResourceManager.GetString("RadioButtonAllMembers", resourceCulture);
            }
        }
        
        public static string RadioButtonMeetingWithTheID {
            get {
                return ResourceManager.GetString("RadioButtonMeetingWithTheID", resourceCulture);
            }
        }
        
        public static string RadiobuttonOneTimeMeetingID {
            get {
                return ResourceManager.GetString("RadiobuttonOneTimeMeetingID", resourceCulture);
            }
        }
        
        public static string RandomHelper_aa_Available {
            get {
                return ResourceManager.GetString("RandomHelper_aa_Available", resourceCulture);
            }
        }
        
        public static string RandomHelper_aa_Away {
            get {
                return ResourceManager.GetString("RandomHelper_aa_Away", resourceCulture);
            }
        }
        
        public static string RandomHelper_aa_Busy {
            get {
                return ResourceManager.GetString("RandomHelper_aa_Busy", resourceCulture);
            }
        }
        
        public static string ReachabilityErrAudioCause {
            get {
                return ResourceManager.GetString("ReachabilityErrAudioCause", resourceCulture);
            }
        }
        
        public static string ReachabilityErrAudioEffect {
            get {
                return ResourceManager.GetString("ReachabilityErrAudioEffect", resourceCulture);
            }
        }
        
        public static string ReachabilityErrBithubCause {
            get {
                return ResourceManager.GetString("ReachabilityErrBithubCause", resourceCulture);
            }
        }
        
        public static string ReachabilityErrBithubEffect {
            get {
                return ResourceManager.GetString("ReachabilityErrBithubEffect", resourceCulture);
            }
        }
        
        public static string ReachabilityErrConnectivityMsg {
            get {
                return ResourceManager.GetString("ReachabilityErrConnectivityMsg", resourceCulture);
            }
        }
        
        public static string ReachabilityErrConnectivityTitle {
            get {
                return ResourceManager.GetString("ReachabilityErrConnectivityTitle", resourceCulture);
            }
        }
        
        public static string ReachabilityErrContactSupport {
            get {
                return ResourceManager.GetString("ReachabilityErrContactSupport", resourceCulture);
            }
        }
        
        public static string ReachabilityErrDetailTitle {
            get {
                return ResourceManager.GetString("ReachabilityErrDetailTitle", resourceCulture);
            }
        }
        
        public static string ReachabilityErrHostNotReachableMsg {
            get {
                return ResourceManager.GetString("ReachabilityErrHostNotReachableMsg", resourceCulture);
            }
        }
        
        public static string ReachabilityErrJuggCause {
            get {
                return ResourceManager.GetString("ReachabilityErrJuggCause", resourceCulture);
            }
        }
        
        public static string ReachabilityErrJuggEffect {
            get {
                return ResourceManager.GetString("ReachabilityErrJuggEffect", resourceCulture);
            }
        }
        
        public static string ReachabilityErrMultServiceTitle {
            get {
                return ResourceManager.GetString("ReachabilityErrMultServiceTitle", resourceCulture);
            }
        }
        
        public static string ReachabilityErrNetworkUnreachableMsg {
            get {
                return ResourceManager.GetString("ReachabilityErrNetworkUnreachableMsg", resourceCulture);
            }
        }
        
        public static string ReachabilityErrNoNetworkMsg {
            get {
                return ResourceManager.GetString("ReachabilityErrNoNetworkMsg", resourceCulture);
            }
        }
        
        public static string ReachabilityErrRelayEffect {
            get {
                return ResourceManager.GetString("ReachabilityErrRelayEffect", resourceCulture);
            }
        }
        
        public static string ReachabilityErrServiceHelpMsg {
            get {
                return ResourceManager.GetString("ReachabilityErrServiceHelpMsg", resourceCulture);
            }
        }
        
        public static string ReachabilityErrSingleServiceTitle {
            get {
                return ResourceManager.GetString("ReachabilityErrSingleServiceTitle", resourceCulture);
            }
        }
        
        public static string ReachabilityErrTimedOutMsg {
            get {
                return ResourceManager.GetString("ReachabilityErrTimedOutMsg", resourceCulture);
            }
        }
        
        public static string ReachabilityResConnectivityNok {
            get {
                return ResourceManager.GetString("ReachabilityResConnectivityNok", resourceCulture);
            }
        }
        
        public static string ReachabilityResConnectivityOk {
            get {
                return ResourceManager.GetString("ReachabilityResConnectivityOk", resourceCulture);
            }
        }
        
        public static string ReachabilityResNok {
            get {
                return ResourceManager.GetString("ReachabilityResNok", resourceCulture);
            }
        }
        
        public static string ReachabilityResOk {
            get {
                return ResourceManager.GetString("ReachabilityResOk", resourceCulture);
            }
        }
        
        public static string RelayResult_DisplayService_Connecting_to_application_host__0_ {
            get {
                return ResourceManager.GetString("RelayResult_DisplayService_Connecting_to_application_host__0_", resourceCulture);
            }
        }
        
        public static string RemoveFromFavorites {
            get {
                return ResourceManager.GetString("RemoveFromFavorites", resourceCulture);
            }
        }
        
        public static string RestartingEvmevo {
            get {
                return ResourceManager.GetString("RestartingEvmevo", resourceCulture);
            }
        }
        
        public static string RolePermissionHelper_ShowRolePermissionDisabledDialog_Feature_Disabled {
            get {
                return ResourceManager.GetString("RolePermissionHelper_ShowRolePermissionDisabledDialog_Feature_Disabled", resourceCulture);
            }
        }
        
        public static string RolePermissionHelper_ShowRolePermissionDisabledDialog_OK {
            get {
                return ResourceManager.GetString("RolePermissionHelper_ShowRolePermissionDisabledDialog_OK", resourceCulture);
            }
        }
        
        public static string RoomMessageTextInputBehavior_OnChatInputChanged_all_ {
            get {
                return ResourceManager.GetString("RoomMessageTextInputBehavior_OnChatInputChanged_all_", resourceCulture);
            }
        }
        
        public static string RoomMessageTextInputBehavior_OnChatInputChanged_present_ {
            get {
                return ResourceManager.GetString("RoomMessageTextInputBehavior_OnChatInputChanged_present_", resourceCulture);
            }
        }
        
        public static string RoomMessageTextInputBehavior_OnChatInputKeyUp__all_ {
            get {
                return ResourceManager.GetString("RoomMessageTextInputBehavior_OnChatInputKeyUp__all_", resourceCulture);
            }
        }
        
        public static string RoomMessageTextInputBehavior_OnChatInputKeyUp__present_ {
            get {
                return ResourceManager.GetString("RoomMessageTextInputBehavior_OnChatInputKeyUp__present_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_AddMembersToRoom_Some_users_could_not_be_added_to_this_room_because_they_have_messaging_disabled_ {
            get {
                return ResourceManager.GetString("RoomViewModel_AddMembersToRoom_Some_users_could_not_be_added_to_this_room_because_they_have_messaging_disabled_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DeleteRoomCommand_Are_you_sure_you_want_to_permanently_delete_the_chat_room___0___ {
            get {
                return ResourceManager.GetString("RoomViewModel_DeleteRoomCommand_Are_you_sure_you_want_to_permanently_delete_the_chat_room___0___", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DeleteRoomCommand_Delete {
            get {
                return ResourceManager.GetString("RoomViewModel_DeleteRoomCommand_Delete", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DeleteRoomCommand_Delete_Chat_Room____0_ {
            get {
                return ResourceManager.GetString("RoomViewModel_DeleteRoomCommand_Delete_Chat_Room____0_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend___Attachment_ {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend___Attachment_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend__All_cannot_be_used_in_chat_rooms_containing_more_than__0__members_ {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend__All_cannot_be_used_in_chat_rooms_containing_more_than__0__members_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend__All_Limitation {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend__All_Limitation", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend__Present_cannot_be_used_in_chat_rooms_containing_more_than__0__members_ {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend__Present_cannot_be_used_in_chat_rooms_containing_more_than__0__members_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend__Present_Limitation {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend__Present_Limitation", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend_Message_could_not_be_sent {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend_Message_could_not_be_sent", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend_OK {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend_OK", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend_Retry_Send {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend_Retry_Send", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend_Unable_to_Send_Message {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend_Unable_to_Send_Message", resourceCulture);
            }
        }
        
        public static string RoomViewModel_DoSend_Your_message_cannot_be_sent__Messaging_has_been_disabled_for_one_or_more_of_the_selected_recipients_ {
            get {
                return ResourceManager.GetString("RoomViewModel_DoSend_Your_message_cannot_be_sent__Messaging_has_been_disabled_for_one_or_more_of_the_selected_recipients_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_ErrorHandled_Error {
            get {
                return ResourceManager.GetString("RoomViewModel_ErrorHandled_Error", resourceCulture);
            }
        }
        
        public static string RoomViewModel_ErrorHandled_This_room_has_been_closed_ {
            get {
                return ResourceManager.GetString("RoomViewModel_ErrorHandled_This_room_has_been_closed_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_ErrorHandled_You_have_been_removed_from_this_room_ {
            get {
                return ResourceManager.GetString("RoomViewModel_ErrorHandled_You_have_been_removed_from_this_room_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_Are_you_sure_you_want_to_permanently_leave_the_chat_room___0____ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_Are_you_sure_you_want_to_permanently_leave_the_chat_room___0____", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_By_leaving_this_chat_room__you_will_no_longer_have_access_to_it_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_By_leaving_this_chat_room__you_will_no_longer_have_access_to_it_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_Cannot_Leave_Room {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_Cannot_Leave_Room", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_Leave {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_Leave", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_Leave_Chat_Room____0_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_Leave_Chat_Room____0_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_Rooms_must_have_at_least_one_administrator_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_Rooms_must_have_at_least_one_administrator_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLeaveRoom_This_room_includes_everyone_in_the__0__domain__You_cannot_leave_the_room_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLeaveRoom_This_room_includes_everyone_in_the__0__domain__You_cannot_leave_the_room_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_after {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_after", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_before {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_before", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_Cancel {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_Cancel", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_Communication_with_the_Evmevo_server_took_too_long_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_Communication_with_the_Evmevo_server_took_too_long_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_page {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_page", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_Retry {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_Retry", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnLoadRoomMessageHistory_Unable_to_Retrieve_Messages {
            get {
                return ResourceManager.GetString("RoomViewModel_OnLoadRoomMessageHistory_Unable_to_Retrieve_Messages", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnSend_You_administrator_has_disabled_sending_messages_that_include_attachments_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnSend_You_administrator_has_disabled_sending_messages_that_include_attachments_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_OnSend_Your_administrator_has_disabled_sending_and_receiving_messages_ {
            get {
                return ResourceManager.GetString("RoomViewModel_OnSend_Your_administrator_has_disabled_sending_and_receiving_messages_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_StartGroupCall_Call {
            get {
                return ResourceManager.GetString("RoomViewModel_StartGroupCall_Call", resourceCulture);
            }
        }
        
        public static string RoomViewModel_StartGroupCall_Group_Call {
            get {
                return ResourceManager.GetString("RoomViewModel_StartGroupCall_Group_Call", resourceCulture);
            }
        }
        
        public static string RoomViewModel_StartGroupCall_Whom_do_you_want_to_call_ {
            get {
                return ResourceManager.GetString("RoomViewModel_StartGroupCall_Whom_do_you_want_to_call_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_StartGroupCall_Your_administrator_has_disabled_starting_a_meeting_ {
            get {
                return ResourceManager.GetString("RoomViewModel_StartGroupCall_Your_administrator_has_disabled_starting_a_meeting_", resourceCulture);
            }
        }
        
        public static string RoomViewModel_Subscribe_Chat_Room_Deleted {
            get {
                return ResourceManager.GetString("RoomViewModel_Subscribe_Chat_Room_Deleted", resourceCulture);
            }
        }
        
        public static string RoomViewModel_Subscribe_Information {
            get {
                return ResourceManager.GetString("RoomViewModel_Subscribe_Information", resourceCulture);
            }
        }
        
        public static string RoomViewModel_Subscribe_The_chat_room___0___has_been_deleted_ {
            get {
                return ResourceManager.GetString("RoomViewModel_Subscribe_The_chat_room___0___has_been_deleted_", resourceCulture);
            }
        }
        
        public static string RoomWithOthers {
            get {
                return ResourceManager.GetString("RoomWithOthers", resourceCulture);
            }
        }
        
        public static string RosterViewModel_ApplicationDeactivated_Muted {
            get {
                return ResourceManager.GetString("RosterViewModel_ApplicationDeactivated_Muted", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall____Sharing_Screen {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall____Sharing_Screen", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall__0____Running_Late__1_ {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall__0____Running_Late__1_", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall__has_started_a_video_connection_ {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall__has_started_a_video_connection_", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall_Added {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall_Added", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall_Declined {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall_Declined", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall_Dropped {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall_Dropped", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall_Joined {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall_Joined", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AssignCall_Left {
            get {
                return ResourceManager.GetString("RosterViewModel_AssignCall_Left", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AudioDevicesInitialize_Audio_Device_Selection {
            get {
                return ResourceManager.GetString("RosterViewModel_AudioDevicesInitialize_Audio_Device_Selection", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AudioDevicesInitialize_Cancel {
            get {
                return ResourceManager.GetString("RosterViewModel_AudioDevicesInitialize_Cancel", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AudioDevicesInitialize_Use_Device {
            get {
                return ResourceManager.GetString("RosterViewModel_AudioDevicesInitialize_Use_Device", resourceCulture);
            }
        }
        
        public static string RosterViewModel_AudioDevicesInitialize_You_have_a___0___attached_to_your_computer__Would_you_like_to_use_it_for_Evmevo_calls_ {
            get {
                return ResourceManager.GetString("RosterViewModel_AudioDevicesInitialize_You_have_a___0___attached_to_your_computer__Would_you_like_to_use_it_for_Evmevo_calls_", resourceCulture);
            }
        }
        
        public static string RosterViewModel_CanExecuteRemoteMute_Muting_Disabled {
            get {
                return ResourceManager.GetString("RosterViewModel_CanExecuteRemoteMute_Muting_Disabled", resourceCulture);
            }
        }
        
        public static string RosterViewModel_CanExecuteRemoteMute_Muting_others_has_been_disabled_by_the_host_ {
            get {
                return ResourceManager.GetString("RosterViewModel_CanExecuteRemoteMute_Muting_others_has_been_disabled_by_the_host_", resourceCulture);
            }
        }
        
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Attendee_unmute_cannot_be_enabled__Attendee_unmute_is_disabled_for_Evmevo_webinars_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Attendee_unmute_cannot_be_enabled__Attendee_unmute_is_disabled_for_Evmevo_webinars_", resourceCulture);
            }
        }
        
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Disable_Attendee_Unmute {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Disable_Attendee_Unmute", resourceCulture);
            }
        }
        
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Disable_Unmute {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Disable_Unmute", resourceCulture);
            }
        }
        
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Enable_Attendee_Unmute {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Enable_Attendee_Unmute", resourceCulture);
            }
        }
        
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Enable_Unmute {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Enable_Unmute", resourceCulture);
            }
        }
    }
}
