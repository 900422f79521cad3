namespace RenveDex.Properties {
    public partial class Resources {

        public static string JuggernautResult_DisplayService_Connecting_to_push_host__0_ {
            get {
                return ResourceManager.GetString("JuggernautResult_DisplayService_Connecting_to_push_host__0_", resourceCulture);
            }
        }
        
        public static string KeepTheFollowingTipsInMindWhenUsingThisFeature {
            get {
                return ResourceManager.GetString("KeepTheFollowingTipsInMindWhenUsingThisFeature", resourceCulture);
            }
        }
        
        public static string LearnMore {
            get {
                return ResourceManager.GetString("LearnMore", resourceCulture);
            }
        }
        
        public static string LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_ {
            get {
                return ResourceManager.GetString("LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_", resourceCulture);
            }
        }
        
        public static string LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Cancel {
            get {
                return ResourceManager.GetString("LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Cancel", resourceCulture);
            }
        }
        
        public static string LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Copy_ID {
            get {
                return ResourceManager.GetString("LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Copy_ID", resourceCulture);
            }
        }
        
        public static string LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Restricted_Device {
            get {
                return ResourceManager.GetString("LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Restricted_Device", resourceCulture);
            }
        }
        
        public static string LoginFailed {
            get {
                return ResourceManager.GetString("LoginFailed", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Check_the_Meeting_ID_and_try_again_ {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Check_the_Meeting_ID_and_try_again_", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Invalid_Meeting_ID {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Invalid_Meeting_ID", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Meeting_Ended {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Meeting_Ended", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Meeting_Has_Not_Started {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Meeting_Has_Not_Started", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Meeting_ID_in_Use {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Meeting_ID_in_Use", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Meeting_Locked {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Meeting_Locked", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_No_network_connection_found {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_No_network_connection_found", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_OK {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_OK", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_The_host_has_locked_this_meeting__Try_again_after_it_has_been_unlocked_ {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_The_host_has_locked_this_meeting__Try_again_after_it_has_been_unlocked_", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_This_meeting_has_already_been_ended_ {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_This_meeting_has_already_been_ended_", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_This_Meeting_ID_is_already_in_use__Please_contact_the_meeting_organizer_ {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_This_Meeting_ID_is_already_in_use__Please_contact_the_meeting_organizer_", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Unable_to_connect_to_the_internet {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Unable_to_connect_to_the_internet", resourceCulture);
            }
        }
        
        public static string LoginHelper_HandleAnonymousLoginError_Your_meeting_will_begin_soon__Please_try_to_join_again_in_a_few_minutes_ {
            get {
                return ResourceManager.GetString("LoginHelper_HandleAnonymousLoginError_Your_meeting_will_begin_soon__Please_try_to_join_again_in_a_few_minutes_", resourceCulture);
            }
        }
        
        public static string LoginHelper_ShowUnableConnectEvmevoServerDialog_Evmevo_was_not_able_to_connect_to_the_Evmevo_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_try_connecting_again_or_join_the_meeting_using_your_Web_browser_ {
            get {
                return ResourceManager.GetString("LoginHelper_ShowUnableConnectEvmevoServerDialog_Evmevo_was_not_able_to_connect_to_the_Evmevo_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_try_connecting_again_or_join_the_meeting_using_your_Web_browser_", resourceCulture);
            }
        }
        
        public static string LoginHelper_ShowUnableConnectEvmevoServerDialog_Retry {
            get {
                return ResourceManager.GetString("LoginHelper_ShowUnableConnectEvmevoServerDialog_Retry", resourceCulture);
            }
        }
        
        public static string LoginHelper_ShowUnableConnectEvmevoServerDialog_Unable_to_Connect {
            get {
                return ResourceManager.GetString("LoginHelper_ShowUnableConnectEvmevoServerDialog_Unable_to_Connect", resourceCulture);
            }
        }
        
        public static string LoginHelper_ShowUnableConnectEvmevoServerDialog_Unable_to_Connect_to_Evmevo_Server {
            get {
                return ResourceManager.GetString("LoginHelper_ShowUnableConnectEvmevoServerDialog_Unable_to_Connect_to_Evmevo_Server", resourceCulture);
            }
        }
        
        public static string LoginHelper_ShowUnableConnectEvmevoServerDialog_Use_Browser {
            get {
                return ResourceManager.GetString("LoginHelper_ShowUnableConnectEvmevoServerDialog_Use_Browser", resourceCulture);
            }
        }
        
        public static string LoginWindow_Pingone {
            get {
                return ResourceManager.GetString("LoginWindow_Pingone", resourceCulture);
            }
        }
        
        public static string LoginWindow_SignIn {
            get {
                return ResourceManager.GetString("LoginWindow_SignIn", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_JoinUsingPINCommand_Join_Meeting {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_JoinUsingPINCommand_Join_Meeting", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_LoginWindowViewModel_Invite_Others {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_LoginWindowViewModel_Invite_Others", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_LoginWindowViewModel_Sign_In_to_Evmevo {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_LoginWindowViewModel_Sign_In_to_Evmevo", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_LoginWindowViewModel_Verify_Your_Email_Address {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_LoginWindowViewModel_Verify_Your_Email_Address", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_OnLogin_Close {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_OnLogin_Close", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_ShowSignInFailedDialog_Check_the_email_address_and_password_combination_and_try_again_ {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_ShowSignInFailedDialog_Check_the_email_address_and_password_combination_and_try_again_", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_ShowSignInFailedDialog_OK {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_ShowSignInFailedDialog_OK", resourceCulture);
            }
        }
        
        public static string LoginWindowViewModel_ShowSignInFailedDialog_Sign_In_Failed {
            get {
                return ResourceManager.GetString("LoginWindowViewModel_ShowSignInFailedDialog_Sign_In_Failed", resourceCulture);
            }
        }
        
        public static string LogoutHelper_TryLogout_Are_you_sure_you_want_to_sign_out_of_Evmevo_ {
            get {
                return ResourceManager.GetString("LogoutHelper_TryLogout_Are_you_sure_you_want_to_sign_out_of_Evmevo_", resourceCulture);
            }
        }
        
        public static string LogoutHelper_TryLogout_Cancel {
            get {
                return ResourceManager.GetString("LogoutHelper_TryLogout_Cancel", resourceCulture);
            }
        }
        
        public static string LogoutHelper_TryLogout_Sign_Out {
            get {
                return ResourceManager.GetString("LogoutHelper_TryLogout_Sign_Out", resourceCulture);
            }
        }
        
        public static string LogoutHelper_TryLogout_You_won_t_be_able_to_participate_in_meetings__or_send_and_receive_calls_and_messages_if_you_do_ {
            get {
                return ResourceManager.GetString("LogoutHelper_TryLogout_You_won_t_be_able_to_participate_in_meetings__or_send_and_receive_calls_and_messages_if_you_do_", resourceCulture);
            }
        }
        
        public static string MakeSureToSendUpdatesToAll {
            get {
                return ResourceManager.GetString("MakeSureToSendUpdatesToAll", resourceCulture);
            }
        }
        
        public static string MeetEvmevoCom {
            get {
                return ResourceManager.GetString("MeetEvmevoCom", resourceCulture);
            }
        }
        
        public static string MeetingInWhichAllAttendeesCanShareTheir {
            get {
                return ResourceManager.GetString("MeetingInWhichAllAttendeesCanShareTheir", resourceCulture);
            }
        }
        
        public static string MeetingInWhichOnlySpecificAttendeesCan {
            get {
                return ResourceManager.GetString("MeetingInWhichOnlySpecificAttendeesCan", resourceCulture);
            }
        }
        
        public static string MeetingIsBeingRecorded {
            get {
                return ResourceManager.GetString("MeetingIsBeingRecorded", resourceCulture);
            }
        }
        
        public static string MeetingIsInEventMode {
            get {
                return ResourceManager.GetString("MeetingIsInEventMode", resourceCulture);
            }
        }
        
        public static string MeetingIsLocked {
            get {
                return ResourceManager.GetString("MeetingIsLocked", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_CopyMeetingInfo_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_CopyMeetingInfo_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_CopyMeetingInfo_1 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_CopyMeetingInfo_1", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_CopyMeetingInfo_2 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_CopyMeetingInfo_2", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation__2__You_can_use_your_computer_s_microphone_and_speakers__however__a_headset_is_recommended_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation__2__You_can_use_your_computer_s_microphone_and_speakers__however__a_headset_is_recommended_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation__2__You_can_use_your_computer_s_microphone_and_speakers__however__a_headset_is_recommended_1 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation__2__You_can_use_your_computer_s_microphone_and_speakers__however__a_headset_is_recommended_1", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_1 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_1", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_10 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_10", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_11 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_11", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_12 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_12", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_13 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_13", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_14 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_14", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_15 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_15", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_2 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_2", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_4 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_4", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_5 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_5", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_6 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_6", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_7 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_7", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_8 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_8", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_9 {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_9", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_GetMeetingInformation_Need_help__Contact_Customer_Care_at_support_evmevo_com_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_GetMeetingInformation_Need_help__Contact_Customer_Care_at_support_evmevo_com_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Check_the_Meeting_ID_and_try_again_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Check_the_Meeting_ID_and_try_again_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Group_Call {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Group_Call", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Invalid_Meeting_ID {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Invalid_Meeting_ID", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Meeting {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Meeting", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Meeting_Ended {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Meeting_Ended", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Meeting_Has_Not_Started {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Meeting_Has_Not_Started", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Meeting_Locked {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Meeting_Locked", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_No_network_connection_found {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_No_network_connection_found", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_OK {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_OK", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_The_host_has_locked_this_meeting__Try_again_after_it_has_been_unlocked_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_The_host_has_locked_this_meeting__Try_again_after_it_has_been_unlocked_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_The_meeting_could_not_be_joined_using_the_PIN_specified__since_the_PIN_belongs_to_another_attendee_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_The_meeting_could_not_be_joined_using_the_PIN_specified__since_the_PIN_belongs_to_another_attendee_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_This_meeting_has_already_been_ended_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_This_meeting_has_already_been_ended_", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Unable_to_connect_to_the_internet {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Unable_to_connect_to_the_internet", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Unable_to_Join_Meeting {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Unable_to_Join_Meeting", resourceCulture);
            }
        }
        
        public static string MeetingPinHelper_JoinMeetingUsingPin_Your_meeting_will_begin_soon__Please_try_to_join_again_in_a_few_minutes_ {
            get {
                return ResourceManager.GetString("MeetingPinHelper_JoinMeetingUsingPin_Your_meeting_will_begin_soon__Please_try_to_join_again_in_a_few_minutes_", resourceCulture);
            }
        }
        
        public static string MeetingWindowView_StopSharing {
            get {
                return ResourceManager.GetString("MeetingWindowView_StopSharing", resourceCulture);
            }
        }
        
        public static string MenuAboutEvmevo {
            get {
                return ResourceManager.GetString("MenuAboutEvmevo", resourceCulture);
            }
        }
        
        public static string MenuAutomatic {
            get {
                return ResourceManager.GetString("MenuAutomatic", resourceCulture);
            }
        }
        
        public static string MenuAvailable {
            get {
                return ResourceManager.GetString("MenuAvailable", resourceCulture);
            }
        }
        
        public static string MenuEvmevoHelp {
            get {
                return ResourceManager.GetString("MenuEvmevoHelp", resourceCulture);
            }
        }
        
        public static string MenuBusy {
            get {
                return ResourceManager.GetString("MenuBusy", resourceCulture);
            }
        }
        
        public static string MenuCall {
            get {
                return ResourceManager.GetString("MenuCall", resourceCulture);
            }
        }
        
        public static string MenuCheckForUpdates {
            get {
                return ResourceManager.GetString("MenuCheckForUpdates", resourceCulture);
            }
        }
        
        public static string MenuClose {
            get {
                return ResourceManager.GetString("MenuClose", resourceCulture);
            }
        }
        
        public static string MenuCopy {
            get {
                return ResourceManager.GetString("MenuCopy", resourceCulture);
            }
        }
        
        public static string MenuCut {
            get {
                return ResourceManager.GetString("MenuCut", resourceCulture);
            }
        }
        
        public static string MenuItemAddMembers {
            get {
                return ResourceManager.GetString("MenuItemAddMembers", resourceCulture);
            }
        }
        
        public static string MenuItemAllScreens {
            get {
                return ResourceManager.GetString("MenuItemAllScreens", resourceCulture);
            }
        }
        
        public static string MenuItemChangeAudio {
            get {
                return ResourceManager.GetString("MenuItemChangeAudio", resourceCulture);
            }
        }
        
        public static string MenuItemChangeVideo {
            get {
                return ResourceManager.GetString("MenuItemChangeVideo", resourceCulture);
            }
        }
        
        public static string MenuItemCopyMeetingInfo {
            get {
                return ResourceManager.GetString("MenuItemCopyMeetingInfo", resourceCulture);
            }
        }
        
        public static string MenuItemCopyMeetingLink {
            get {
                return ResourceManager.GetString("MenuItemCopyMeetingLink", resourceCulture);
            }
        }
        
        public static string MenuItemDeleteChatRoom {
            get {
                return ResourceManager.GetString("MenuItemDeleteChatRoom", resourceCulture);
            }
        }
        
        public static string MenuItemDisableAttendeeUnmute {
            get {
                return ResourceManager.GetString("MenuItemDisableAttendeeUnmute", resourceCulture);
            }
        }
        
        public static string MenuItemDisableEventMode {
            get {
                return ResourceManager.GetString("MenuItemDisableEventMode", resourceCulture);
            }
        }
        
        public static string MenuItemDisableMicAndSpeakers {
            get {
                return ResourceManager.GetString("MenuItemDisableMicAndSpeakers", resourceCulture);
            }
        }
        
        public static string MenuItemEditChatRoom {
            get {
                return ResourceManager.GetString("MenuItemEditChatRoom", resourceCulture);
            }
        }
        
        public static string MenuItemEditMembers {
            get {
                return ResourceManager.GetString("MenuItemEditMembers", resourceCulture);
            }
        }
        
        public static string MenuItemEmailMeetingInfo {
            get {
                return ResourceManager.GetString("MenuItemEmailMeetingInfo", resourceCulture);
            }
        }
        
        public static string MenuItemEnableAttendeeUnmute {
            get {
                return ResourceManager.GetString("MenuItemEnableAttendeeUnmute", resourceCulture);
            }
        }
        
        public static string MenuItemEnableEventMode {
            get {
                return ResourceManager.GetString("MenuItemEnableEventMode", resourceCulture);
            }
        }
        
        public static string MenuItemEnableMicAndSpeakers {
            get {
                return ResourceManager.GetString("MenuItemEnableMicAndSpeakers", resourceCulture);
            }
        }
        
        public static string MenuItemExitFullScreen {
            get {
                return ResourceManager.GetString("MenuItemExitFullScreen", resourceCulture);
            }
        }
        
        public static string MenuItemInviteOthers {
            get {
                return ResourceManager.GetString("MenuItemInviteOthers", resourceCulture);
            }
        }
        
        public static string MenuItemLeaveChatRoom {
            get {
                return ResourceManager.GetString("MenuItemLeaveChatRoom", resourceCulture);
            }
        }
        
        public static string MenuItemLockMeeting {
            get {
                return ResourceManager.GetString("MenuItemLockMeeting", resourceCulture);
            }
        }
        
        public static string MenuItemMeetingInfo {
            get {
                return ResourceManager.GetString("MenuItemMeetingInfo", resourceCulture);
            }
        }
        
        public static string MenuItemMessage {
            get {
                return ResourceManager.GetString("MenuItemMessage", resourceCulture);
            }
        }
        
        public static string MenuItemMicrophoneColon {
            get {
                return ResourceManager.GetString("MenuItemMicrophoneColon", resourceCulture);
            }
        }
        
        public static string MenuItemMute {
            get {
                return ResourceManager.GetString("MenuItemMute", resourceCulture);
            }
        }
        
        public static string MenuItemMuteAllOthers {
            get {
                return ResourceManager.GetString("MenuItemMuteAllOthers", resourceCulture);
            }
        }
        
        public static string MenuItemNotifyForAllMeetingEvents {
            get {
                return ResourceManager.GetString("MenuItemNotifyForAllMeetingEvents", resourceCulture);
            }
        }
        
        public static string MenuItemNoWebcamFound {
            get {
                return ResourceManager.GetString("MenuItemNoWebcamFound", resourceCulture);
            }
        }
        
        public static string MenuItemOpenEvmevo {
            get {
                return ResourceManager.GetString("MenuItemOpenEvmevo", resourceCulture);
            }
        }
        
        public static string MenuItemQuitEvmevo {
            get {
                return ResourceManager.GetString("MenuItemQuitEvmevo", resourceCulture);
            }
        }
        
        public static string MenuItemRecordMeeting {
            get {
                return ResourceManager.GetString("MenuItemRecordMeeting", resourceCulture);
            }
        }
        
        public static string MenuItemRemoveFromPresenters {
            get {
                return ResourceManager.GetString("MenuItemRemoveFromPresenters", resourceCulture);
            }
        }
        
        public static string MenuItemRequestSharedControl {
            get {
                return ResourceManager.GetString("MenuItemRequestSharedControl", resourceCulture);
            }
        }
        
        public static string MenuItemSelectScreen {
            get {
                return ResourceManager.GetString("MenuItemSelectScreen", resourceCulture);
            }
        }
        
        public static string MenuItemSelectWindow {
            get {
                return ResourceManager.GetString("MenuItemSelectWindow", resourceCulture);
            }
        }
        
        public static string MenuItemShareScreen {
            get {
                return ResourceManager.GetString("MenuItemShareScreen", resourceCulture);
            }
        }
        
        public static string MenuItemShareWindow {
            get {
                return ResourceManager.GetString("MenuItemShareWindow", resourceCulture);
            }
        }
        
        public static string MenuItemShowPreviewForMyVideo {
            get {
                return ResourceManager.GetString("MenuItemShowPreviewForMyVideo", resourceCulture);
            }
        }
        
        public static string MenuItemStopRecording {
            get {
                return ResourceManager.GetString("MenuItemStopRecording", resourceCulture);
            }
        }
        
        public static string MenuItemStopSharedControl {
            get {
                return ResourceManager.GetString("MenuItemStopSharedControl", resourceCulture);
            }
        }
        
        public static string MenuItemStopSharingScreen {
            get {
                return ResourceManager.GetString("MenuItemStopSharingScreen", resourceCulture);
            }
        }
        
        public static string MenuItemSwitchToDialIn {
            get {
                return ResourceManager.GetString("MenuItemSwitchToDialIn", resourceCulture);
            }
        }
        
        public static string MenuItemUnlockMeeting {
            get {
                return ResourceManager.GetString("MenuItemUnlockMeeting", resourceCulture);
            }
        }
        
        public static string MenuItemUnmute {
            get {
                return ResourceManager.GetString("MenuItemUnmute", resourceCulture);
            }
        }
        
        public static string MenuJoinAMeeting {
            get {
                return ResourceManager.GetString("MenuJoinAMeeting", resourceCulture);
            }
        }
        
        public static string MenuJoinMeeting {
            get {
                return ResourceManager.GetString("MenuJoinMeeting", resourceCulture);
            }
        }
        
        public static string MenuJoinStartOrScheduleAMeeting {
            get {
                return ResourceManager.GetString("MenuJoinStartOrScheduleAMeeting", resourceCulture);
            }
        }
        
        public static string MenuMessage {
            get {
                return ResourceManager.GetString("MenuMessage", resourceCulture);
            }
        }
        
        public static string MenuNetworkDiagnostics {
            get {
                return ResourceManager.GetString("MenuNetworkDiagnostics", resourceCulture);
            }
        }
        
        public static string MenuNewChatRoom {
            get {
                return ResourceManager.GetString("MenuNewChatRoom", resourceCulture);
            }
        }
        
        public static string MenuNewContact {
            get {
                return ResourceManager.GetString("MenuNewContact", resourceCulture);
            }
        }
        
        public static string MenuNewGroupMessage {
            get {
                return ResourceManager.GetString("MenuNewGroupMessage", resourceCulture);
            }
        }
        
        public static string MenuOpenChatRoom {
            get {
                return ResourceManager.GetString("MenuOpenChatRoom", resourceCulture);
            }
        }
        
        public static string MenuPaste {
            get {
                return ResourceManager.GetString("MenuPaste", resourceCulture);
            }
        }
        
        public static string MenuScheduleAMeeting {
            get {
                return ResourceManager.GetString("MenuScheduleAMeeting", resourceCulture);
            }
        }
        
        public static string MenuScheduleMeeting {
            get {
                return ResourceManager.GetString("MenuScheduleMeeting", resourceCulture);
            }
        }
        
        public static string MenuSendFeedback {
            get {
                return ResourceManager.GetString("MenuSendFeedback", resourceCulture);
            }
        }
        
        public static string MenuSettings {
            get {
                return ResourceManager.GetString("MenuSettings", resourceCulture);
            }
        }
        
        public static string MenuSignOut {
            get {
                return ResourceManager.GetString("MenuSignOut", resourceCulture);
            }
        }
        
        public static string MenuStartAnInstantMeeting {
            get {
                return ResourceManager.GetString("MenuStartAnInstantMeeting", resourceCulture);
            }
        }
        
        public static string MenuStartInstantMeeting {
            get {
                return ResourceManager.GetString("MenuStartInstantMeeting", resourceCulture);
            }
        }
        
        public static string MessageNotificationDisplayBehavior_OnMessageChanged__0__mentioned_you_in__1_ {
            get {
                return ResourceManager.GetString("MessageNotificationDisplayBehavior_OnMessageChanged__0__mentioned_you_in__1_", resourceCulture);
            }
        }
        
        public static string MessageResultConverter_Convert__0___Messages_Found {
            get {
                return ResourceManager.GetString("MessageResultConverter_Convert__0___Messages_Found", resourceCulture);
            }
        }
        
        public static string MessageResultConverter_Convert__1_Message_Found {
            get {
                return ResourceManager.GetString("MessageResultConverter_Convert__1_Message_Found", resourceCulture);
            }
        }
        
        public static string MessageResultConverter_Convert__Messages_Found {
            get {
                return ResourceManager.GetString("MessageResultConverter_Convert__Messages_Found", resourceCulture);
            }
        }
        
        public static string MessageSearchControl_CONTACT_MODIFIER {
            get {
                return ResourceManager.GetString("MessageSearchControl_CONTACT_MODIFIER", resourceCulture);
            }
        }
    }
}
