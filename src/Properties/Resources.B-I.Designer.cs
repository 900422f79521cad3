namespace RenveDex.Properties {
    public partial class Resources {
        
        public static string ButtonOk {
            get {
                return ResourceManager.GetString("ButtonOk", resourceCulture);
            }
        }
        
        public static string ButtonOpen {
            get {
                return ResourceManager.GetString("ButtonOpen", resourceCulture);
            }
        }
        
        public static string ButtonPeopleYouMayKnow {
            get {
                return ResourceManager.GetString("ButtonPeopleYouMayKnow", resourceCulture);
            }
        }
        
        public static string ButtonPrevious {
            get {
                return ResourceManager.GetString("ButtonPrevious", resourceCulture);
            }
        }
        
        public static string ButtonProxyAuthSignIn {
            get {
                return ResourceManager.GetString("ButtonProxyAuthSignIn", resourceCulture);
            }
        }
        
        public static string ButtonRemove {
            get {
                return ResourceManager.GetString("ButtonRemove", resourceCulture);
            }
        }
        
        public static string ButtonSave {
            get {
                return ResourceManager.GetString("ButtonSave", resourceCulture);
            }
        }
        
        public static string ButtonSaveToDownloads {
            get {
                return ResourceManager.GetString("ButtonSaveToDownloads", resourceCulture);
            }
        }
        
        public static string ButtonSchedule {
            get {
                return ResourceManager.GetString("ButtonSchedule", resourceCulture);
            }
        }
        
        public static string ButtonSelectAll {
            get {
                return ResourceManager.GetString("ButtonSelectAll", resourceCulture);
            }
        }
        
        public static string ButtonSend {
            get {
                return ResourceManager.GetString("ButtonSend", resourceCulture);
            }
        }
        
        public static string ButtonSendMessage {
            get {
                return ResourceManager.GetString("ButtonSendMessage", resourceCulture);
            }
        }
        
        public static string ButtonShowInFolder {
            get {
                return ResourceManager.GetString("ButtonShowInFolder", resourceCulture);
            }
        }
        
        public static string ButtonSignIn {
            get {
                return ResourceManager.GetString("ButtonSignIn", resourceCulture);
            }
        }
        
        public static string ButtonSkip {
            get {
                return ResourceManager.GetString("ButtonSkip", resourceCulture);
            }
        }
        
        public static string ButtonStart {
            get {
                return ResourceManager.GetString("ButtonStart", resourceCulture);
            }
        }
        
        public static string ButtonStop {
            get {
                return ResourceManager.GetString("ButtonStop", resourceCulture);
            }
        }
        
        public static string ButtonTryWebBrowser {
            get {
                return ResourceManager.GetString("ButtonTryWebBrowser", resourceCulture);
            }
        }
        
        public static string ButtonUnlock {
            get {
                return ResourceManager.GetString("ButtonUnlock", resourceCulture);
            }
        }
        
        public static string ButtonUnmute {
            get {
                return ResourceManager.GetString("ButtonUnmute", resourceCulture);
            }
        }
        
        public static string ButtonView {
            get {
                return ResourceManager.GetString("ButtonView", resourceCulture);
            }
        }
        
        public static string ByClickingCreateAccountIAgreeToEvmevoS {
            get {
                return ResourceManager.GetString("ByClickingCreateAccountIAgreeToEvmevoS", resourceCulture);
            }
        }
        
        public static string CautionColon {
            get {
                return ResourceManager.GetString("CautionColon", resourceCulture);
            }
        }
        
        public static string CheckBoxAttachDiagnosticLogs {
            get {
                return ResourceManager.GetString("CheckBoxAttachDiagnosticLogs", resourceCulture);
            }
        }
        
        public static string CheckBoxBlinkApplicationIconBackgroundWhenIReceiveAMessage {
            get {
                return ResourceManager.GetString("CheckBoxBlinkApplicationIconBackgroundWhenIReceiveAMessage", resourceCulture);
            }
        }
        
        public static string CheckBoxShowGettingStartedTips {
            get {
                return ResourceManager.GetString("CheckBoxShowGettingStartedTips", resourceCulture);
            }
        }
        
        public static string CheckBoxStartEvmevoWhenComputerStarts {
            get {
                return ResourceManager.GetString("CheckBoxStartEvmevoWhenComputerStarts", resourceCulture);
            }
        }
        
        public static string ChooseMeetingAudio {
            get {
                return ResourceManager.GetString("ChooseMeetingAudio", resourceCulture);
            }
        }
        
        public static string ClickOnTheVerifyButtonInTheEmail {
            get {
                return ResourceManager.GetString("ClickOnTheVerifyButtonInTheEmail", resourceCulture);
            }
        }
        
        public static string CloseButton {
            get {
                return ResourceManager.GetString("CloseButton", resourceCulture);
            }
        }
        
        public static string ConfigKey {
            get {
                return ResourceManager.GetString("ConfigKey", resourceCulture);
            }
        }
        
        public static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }
        
        public static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }
        
        public static string Constants_NOWEBCAMDETECTED {
            get {
                return ResourceManager.GetString("Constants_NOWEBCAMDETECTED", resourceCulture);
            }
        }
        
        public static string Constants_SAMEASSYSTEM {
            get {
                return ResourceManager.GetString("Constants_SAMEASSYSTEM", resourceCulture);
            }
        }
        
        public static string ContactSelectViewMdoel_BUTTON_CONTENT_INVITE {
            get {
                return ResourceManager.GetString("ContactSelectViewMdoel_BUTTON_CONTENT_INVITE", resourceCulture);
            }
        }
        
        public static string ContactSelectViewModel__TITLE_INVITE_OTHERS {
            get {
                return ResourceManager.GetString("ContactSelectViewModel__TITLE_INVITE_OTHERS", resourceCulture);
            }
        }
        
        public static string ContactSelectViewModel_BUTTON_CONTENT_ADD {
            get {
                return ResourceManager.GetString("ContactSelectViewModel_BUTTON_CONTENT_ADD", resourceCulture);
            }
        }
        
        public static string ContactSelectViewModel_TITLE_CALL {
            get {
                return ResourceManager.GetString("ContactSelectViewModel_TITLE_CALL", resourceCulture);
            }
        }
        
        public static string ContactSelectViewModel_TITLE_MESSAGE {
            get {
                return ResourceManager.GetString("ContactSelectViewModel_TITLE_MESSAGE", resourceCulture);
            }
        }
        
        public static string ContactSelectViewModel_TITLE_ROOM {
            get {
                return ResourceManager.GetString("ContactSelectViewModel_TITLE_ROOM", resourceCulture);
            }
        }
        
        public static string ContactsSelectorViewModel_OnSelectAll_Group_Call {
            get {
                return ResourceManager.GetString("ContactsSelectorViewModel_OnSelectAll_Group_Call", resourceCulture);
            }
        }
        
        public static string ContactSupportHelper_SendEmailManually_Cancel {
            get {
                return ResourceManager.GetString("ContactSupportHelper_SendEmailManually_Cancel", resourceCulture);
            }
        }
        
        public static string ContactSupportHelper_SendEmailManually_Copy_To_Clipboard {
            get {
                return ResourceManager.GetString("ContactSupportHelper_SendEmailManually_Copy_To_Clipboard", resourceCulture);
            }
        }
        
        public static string ContactSupportHelper_SendEmailManually_Unable_to_email_Message {
            get {
                return ResourceManager.GetString("ContactSupportHelper_SendEmailManually_Unable_to_email_Message", resourceCulture);
            }
        }
        
        public static string ContactSupportHelper_SendEmailManually_Windows_default_email_program_has_not_been_set___Send_an_email_to_support_evmevo_com_using__Evmevo_Network_Diagnostics__as_the_subject__with_this_diagnostic_message_ {
            get {
                return ResourceManager.GetString("ContactSupportHelper_SendEmailManually_Windows_default_email_program_has_not_been_set___Send_an_email_to_support_evmevo_com_using__Evmevo_Network_Diagnostics__as_the_subject__with_this_diagnostic_message_", resourceCulture);
            }
        }
        
        public static string ConversationRichTextBox_CreateNewTableRowSearchHeader_Jump_to_this_message {
            get {
                return ResourceManager.GetString("ConversationRichTextBox_CreateNewTableRowSearchHeader_Jump_to_this_message", resourceCulture);
            }
        }
        
        public static string ConversationRichTextBox_CreateNewTableRowTwo__0___Sent__1__at__2_ {
            get {
                return ResourceManager.GetString("ConversationRichTextBox_CreateNewTableRowTwo__0___Sent__1__at__2_", resourceCulture);
            }
        }
        
        public static string ConversationRichTextBox_CreateNewTableRowTwo_Me {
            get {
                return ResourceManager.GetString("ConversationRichTextBox_CreateNewTableRowTwo_Me", resourceCulture);
            }
        }
        
        public static string ConversationRichTextBox_CreateNewTableRowTwo_Sent__0__at__1_ {
            get {
                return ResourceManager.GetString("ConversationRichTextBox_CreateNewTableRowTwo_Sent__0__at__1_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel__conversationName_New_Message {
            get {
                return ResourceManager.GetString("ConversationViewModel__conversationName_New_Message", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_CallToolTip__people {
            get {
                return ResourceManager.GetString("ConversationViewModel_CallToolTip__people", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_CallToolTip_Call__0_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_CallToolTip_Call__0_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_____ {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_____", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend___Attachment_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend___Attachment_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_Cancel {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_Cancel", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_Message_could_not_be_sent {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_Message_could_not_be_sent", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_Retry_Send {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_Retry_Send", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_Unable_to_Send_Message {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_Unable_to_Send_Message", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_You_administrator_has_disabled_sending_messages_that_include_attachments_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_You_administrator_has_disabled_sending_messages_that_include_attachments_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_Your_administrator_has_disabled_sending_and_receiving_messages_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_Your_administrator_has_disabled_sending_and_receiving_messages_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_DoSend_Your_message_cannot_be_sent__Messaging_has_been_disabled_for_one_or_more_of_the_selected_recipients_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_DoSend_Your_message_cannot_be_sent__Messaging_has_been_disabled_for_one_or_more_of_the_selected_recipients_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_OnLoadMessageHistory_Communication_with_the_Evmevo_server_took_too_long_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_OnLoadMessageHistory_Communication_with_the_Evmevo_server_took_too_long_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_OnLoadMessageHistory_Retry {
            get {
                return ResourceManager.GetString("ConversationViewModel_OnLoadMessageHistory_Retry", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_OnLoadMessageHistory_Unable_to_Retrieve_Messages {
            get {
                return ResourceManager.GetString("ConversationViewModel_OnLoadMessageHistory_Unable_to_Retrieve_Messages", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_OnSend_Could_Not_Send_Message {
            get {
                return ResourceManager.GetString("ConversationViewModel_OnSend_Could_Not_Send_Message", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_OnSend_Group_Messages_must_have_less_than__0__recipients_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_OnSend_Group_Messages_must_have_less_than__0__recipients_", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_OnSend_OK {
            get {
                return ResourceManager.GetString("ConversationViewModel_OnSend_OK", resourceCulture);
            }
        }
        
        public static string ConversationViewModel_StartCall_Your_administrator_has_disabled_starting_a_meeting_ {
            get {
                return ResourceManager.GetString("ConversationViewModel_StartCall_Your_administrator_has_disabled_starting_a_meeting_", resourceCulture);
            }
        }
        
        public static string CopyAndPasteTheInstructionsBelowIntoTheMeeting {
            get {
                return ResourceManager.GetString("CopyAndPasteTheInstructionsBelowIntoTheMeeting", resourceCulture);
            }
        }
        
        public static string CopyrightFrom2012ToCurrentEvmevoSystemsInc {
            get {
                return ResourceManager.GetString("CopyrightFrom2012ToCurrentEvmevoSystemsInc", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_An_account_with__0__already_exists__Would_you_like_to_recover_your_password_or_sign_in_to_this_account_ {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_An_account_with__0__already_exists__Would_you_like_to_recover_your_password_or_sign_in_to_this_account_", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_Cancel {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_Cancel", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_Email_Already_Registered {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_Email_Already_Registered", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_Enter_a_valid_email_address_ {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_Enter_a_valid_email_address_", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_Invalid_Email_Address {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_Invalid_Email_Address", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_OK {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_OK", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_Recover_Password {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_Recover_Password", resourceCulture);
            }
        }
        
        public static string CreateAccountViewModel_OnCreateAccount_Sign_In {
            get {
                return ResourceManager.GetString("CreateAccountViewModel_OnCreateAccount_Sign_In", resourceCulture);
            }
        }
        
        public static string CreateANewMeetingInYourCalendarApplication {
            get {
                return ResourceManager.GetString("CreateANewMeetingInYourCalendarApplication", resourceCulture);
            }
        }
        
        public static string CreateRoomViewModel_CreateRoom_Your_administrator_has_disabled_use_of_chat_rooms_ {
            get {
                return ResourceManager.GetString("CreateRoomViewModel_CreateRoom_Your_administrator_has_disabled_use_of_chat_rooms_", resourceCulture);
            }
        }
        
        public static byte[] customwords {
            get {
                object obj = ResourceManager.GetObject("customwords", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string DeviceID {
            get {
                return ResourceManager.GetString("DeviceID", resourceCulture);
            }
        }
        
        public static string Dialin {
            get {
                return ResourceManager.GetString("Dialin", resourceCulture);
            }
        }
        
        public static string DialInAndMeetingID {
            get {
                return ResourceManager.GetString("DialInAndMeetingID", resourceCulture);
            }
        }
        
        public static string DialinColon {
            get {
                return ResourceManager.GetString("DialinColon", resourceCulture);
            }
        }
        
        public static string DialInNumberAndPINToTheMeetingInvitation {
            get {
                return ResourceManager.GetString("DialInNumberAndPINToTheMeetingInvitation", resourceCulture);
            }
        }
        
        public static string DisableAttendeeUnmute {
            get {
                return ResourceManager.GetString("DisableAttendeeUnmute", resourceCulture);
            }
        }
        
        public static string DisableMicAndSpeakers {
            get {
                return ResourceManager.GetString("DisableMicAndSpeakers", resourceCulture);
            }
        }
        
        public static string DonTForgetToIncludeYourMeetingID {
            get {
                return ResourceManager.GetString("DonTForgetToIncludeYourMeetingID", resourceCulture);
            }
        }
        
        public static string DonTIncludeDistributionLists {
            get {
                return ResourceManager.GetString("DonTIncludeDistributionLists", resourceCulture);
            }
        }
        
        public static string DoYouWantToJoinThatMeetingOrStartANewUnscheduledMeeting {
            get {
                return ResourceManager.GetString("DoYouWantToJoinThatMeetingOrStartANewUnscheduledMeeting", resourceCulture);
            }
        }
        
        public static string EditMembersView_RemoveMembers {
            get {
                return ResourceManager.GetString("EditMembersView_RemoveMembers", resourceCulture);
            }
        }
        
        public static string EditMembersViewModel_OnRemoveMembers_Error {
            get {
                return ResourceManager.GetString("EditMembersViewModel_OnRemoveMembers_Error", resourceCulture);
            }
        }
        
        public static string EditMembersViewModel_OnRemoveMembers_OK {
            get {
                return ResourceManager.GetString("EditMembersViewModel_OnRemoveMembers_OK", resourceCulture);
            }
        }
        
        public static string EditMembersViewModel_OnRemoveMembers_Rooms_must_have_at_least_one_administrator_ {
            get {
                return ResourceManager.GetString("EditMembersViewModel_OnRemoveMembers_Rooms_must_have_at_least_one_administrator_", resourceCulture);
            }
        }
        
        public static string EditRoomView_NameColon {
            get {
                return ResourceManager.GetString("EditRoomView_NameColon", resourceCulture);
            }
        }
        
        public static string EmailAttendeesUniquePINsForScheduledMeetings {
            get {
                return ResourceManager.GetString("EmailAttendeesUniquePINsForScheduledMeetings", resourceCulture);
            }
        }
        
        public static string EnableAttendeeUnmute {
            get {
                return ResourceManager.GetString("EnableAttendeeUnmute", resourceCulture);
            }
        }
        
        public static string EnableMeetAtEvmevoComViewModel_CloseWindowCommand_Couldn_t_enable_meet_evmevo {
            get {
                return ResourceManager.GetString("EnableMeetAtEvmevoComViewModel_CloseWindowCommand_Couldn_t_enable_meet_evmevo", resourceCulture);
            }
        }
        
        public static string EnableMeetAtEvmevoComViewModel_CloseWindowCommand_Couldn_t_enable_meet_evmevo__Please_try_again_later_ {
            get {
                return ResourceManager.GetString("EnableMeetAtEvmevoComViewModel_CloseWindowCommand_Couldn_t_enable_meet_evmevo__Please_try_again_later_", resourceCulture);
            }
        }
        
        public static string EnableMeetAtEvmevoComViewModel_CloseWindowCommand_OK {
            get {
                return ResourceManager.GetString("EnableMeetAtEvmevoComViewModel_CloseWindowCommand_OK", resourceCulture);
            }
        }
        
        public static string EnableMeetEvmevoComForCalendarScheduling {
            get {
                return ResourceManager.GetString("EnableMeetEvmevoComForCalendarScheduling", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon EndCallAlertIcon {
            get {
                object obj = ResourceManager.GetObject("EndCallAlertIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string EnterAnEmailAddressToAddAContactOrInviteSomeoneToEvmevo {
            get {
                return ResourceManager.GetString("EnterAnEmailAddressToAddAContactOrInviteSomeoneToEvmevo", resourceCulture);
            }
        }
        
        public static string EnterYourDomain {
            get {
                return ResourceManager.GetString("EnterYourDomain", resourceCulture);
            }
        }
        
        public static string EnumHelper_AvailabilityToDisplaySting_Available {
            get {
                return ResourceManager.GetString("EnumHelper_AvailabilityToDisplaySting_Available", resourceCulture);
            }
        }
        
        public static string EnumHelper_AvailabilityToDisplaySting_Busy {
            get {
                return ResourceManager.GetString("EnumHelper_AvailabilityToDisplaySting_Busy", resourceCulture);
            }
        }
        
        public static string EnumHelper_AvailabilityToDisplaySting_Idle {
            get {
                return ResourceManager.GetString("EnumHelper_AvailabilityToDisplaySting_Idle", resourceCulture);
            }
        }
        
        public static string EnumHelper_AvailabilityToDisplaySting_Mobile {
            get {
                return ResourceManager.GetString("EnumHelper_AvailabilityToDisplaySting_Mobile", resourceCulture);
            }
        }
        
        public static string EnumHelper_AvailabilityToDisplaySting_Offline {
            get {
                return ResourceManager.GetString("EnumHelper_AvailabilityToDisplaySting_Offline", resourceCulture);
            }
        }
        
        public static string EnumHelper_AvailabilityToDisplaySting_Private {
            get {
                return ResourceManager.GetString("EnumHelper_AvailabilityToDisplaySting_Private", resourceCulture);
            }
        }
        
        public static string ErrorAuth {
            get {
                return ResourceManager.GetString("ErrorAuth", resourceCulture);
            }
        }
        
        public static string ErrorRegistrationIncomplete {
            get {
                return ResourceManager.GetString("ErrorRegistrationIncomplete", resourceCulture);
            }
        }
        
        public static string ErrorUnknown {
            get {
                return ResourceManager.GetString("ErrorUnknown", resourceCulture);
            }
        }
        
        public static string EveryTimeYouMakeChangesToYourMeetingSendUpdatesToAll {
            get {
                return ResourceManager.GetString("EveryTimeYouMakeChangesToYourMeetingSendUpdatesToAll", resourceCulture);
            }
        }
        
        public static string FailedToUpgradePluginHeader {
            get {
                return ResourceManager.GetString("FailedToUpgradePluginHeader", resourceCulture);
            }
        }
        
        public static string FailedToUpgradePluginText {
            get {
                return ResourceManager.GetString("FailedToUpgradePluginText", resourceCulture);
            }
        }
        
        public static string FeedbackOrSuggestions {
            get {
                return ResourceManager.GetString("FeedbackOrSuggestions", resourceCulture);
            }
        }
        
        public static string FreeBusyHelper_GetFreeBusyDescription_Busy_at__0_ {
            get {
                return ResourceManager.GetString("FreeBusyHelper_GetFreeBusyDescription_Busy_at__0_", resourceCulture);
            }
        }
        
        public static string FreeBusyHelper_GetFreeBusyDescription_Busy_in__0__min {
            get {
                return ResourceManager.GetString("FreeBusyHelper_GetFreeBusyDescription_Busy_in__0__min", resourceCulture);
            }
        }
        
        public static string FreeBusyHelper_GetFreeBusyDescription_Free_at__0_ {
            get {
                return ResourceManager.GetString("FreeBusyHelper_GetFreeBusyDescription_Free_at__0_", resourceCulture);
            }
        }
        
        public static string FreeBusyHelper_GetFreeBusyDescription_Free_in__0__min {
            get {
                return ResourceManager.GetString("FreeBusyHelper_GetFreeBusyDescription_Free_in__0__min", resourceCulture);
            }
        }
        
        public static string GetEvmevoMobileTask_Show_Download_Evmevo_for_your_phone_or_tablet_for_free_ {
            get {
                return ResourceManager.GetString("GetEvmevoMobileTask_Show_Download_Evmevo_for_your_phone_or_tablet_for_free_", resourceCulture);
            }
        }
        
        public static string GetEvmevoMobileTask_Show_Get_Evmevo_Mobile_ {
            get {
                return ResourceManager.GetString("GetEvmevoMobileTask_Show_Get_Evmevo_Mobile_", resourceCulture);
            }
        }
        
        public static string GetEvmevoMobileViewModel_SendSMSMessage_Invalid_phone_number_ {
            get {
                return ResourceManager.GetString("GetEvmevoMobileViewModel_SendSMSMessage_Invalid_phone_number_", resourceCulture);
            }
        }
        
        public static string GetEvmevoMobileViewModel_SendSMSMessage_OK {
            get {
                return ResourceManager.GetString("GetEvmevoMobileViewModel_SendSMSMessage_OK", resourceCulture);
            }
        }
        
        public static string GetEvmevoMobileViewModel_SendSMSMessage_Sms_failure {
            get {
                return ResourceManager.GetString("GetEvmevoMobileViewModel_SendSMSMessage_Sms_failure", resourceCulture);
            }
        }
        
        public static string GetEvmevoMobileViewModel_SendSMSMessage_Text_Message_Sent {
            get {
                return ResourceManager.GetString("GetEvmevoMobileViewModel_SendSMSMessage_Text_Message_Sent", resourceCulture);
            }
        }
        
        public static string GoogleCalendar {
            get {
                return ResourceManager.GetString("GoogleCalendar", resourceCulture);
            }
        }
        
        public static string GroupCall {
            get {
                return ResourceManager.GetString("GroupCall", resourceCulture);
            }
        }
        
        public static string GroupMessageNameHelper_GetGroupMessageName_New_Message {
            get {
                return ResourceManager.GetString("GroupMessageNameHelper_GetGroupMessageName_New_Message", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon HeadsetIcon {
            get {
                object obj = ResourceManager.GetObject("HeadsetIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string HideListOfAttendees {
            get {
                return ResourceManager.GetString("HideListOfAttendees", resourceCulture);
            }
        }
        
        public static string HideListOfAttendeesAndChat {
            get {
                return ResourceManager.GetString("HideListOfAttendeesAndChat", resourceCulture);
            }
        }
        
        public static string IfYouDidnTReceiveAnEmailCheckYour {
            get {
                return ResourceManager.GetString("IfYouDidnTReceiveAnEmailCheckYour", resourceCulture);
            }
        }
        
        public static string IncludeYourMeetingIDInTheInvitation {
            get {
                return ResourceManager.GetString("IncludeYourMeetingIDInTheInvitation", resourceCulture);
            }
        }
        
        public static string IncomingCall {
            get {
                return ResourceManager.GetString("IncomingCall", resourceCulture);
            }
        }
        
        public static string IncomingCall_Answer {
            get {
                return ResourceManager.GetString("IncomingCall_Answer", resourceCulture);
            }
        }
        
        public static string IncomingCall_Decline {
            get {
                return ResourceManager.GetString("IncomingCall_Decline", resourceCulture);
            }
        }
        
        public static string IncomingCall_Join {
            get {
                return ResourceManager.GetString("IncomingCall_Join", resourceCulture);
            }
        }
        
        public static string IncomingCall_Message {
            get {
                return ResourceManager.GetString("IncomingCall_Message", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_ClickRight_U_S__Toll_free_Dial_in_ {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_ClickRight_U_S__Toll_free_Dial_in_", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_CloseButtonText_Close {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_CloseButtonText_Close", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_CloseButtonText_Next___ {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_CloseButtonText_Next___", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_GetDialIn_ {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_GetDialIn_", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_GetDialIn_Join_Using_Dial_in {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_GetDialIn_Join_Using_Dial_in", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_Meeting_Invited_by_ {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_Meeting_Invited_by_", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_MessageAllClick_Your_administrator_has_disabled_sending_and_receiving_messages_ {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_MessageAllClick_Your_administrator_has_disabled_sending_and_receiving_messages_", resourceCulture);
            }
        }
        
        public static string IncomingCallViewModel_title_Starting_Now {
            get {
                return ResourceManager.GetString("IncomingCallViewModel_title_Starting_Now", resourceCulture);
            }
        }
        
        public static string IncomingGroupCallPopup_MessageAll {
            get {
                return ResourceManager.GetString("IncomingGroupCallPopup_MessageAll", resourceCulture);
            }
        }
        
        public static string IndividuallyInviteEachPersonThatNeedsToBeOnTheCall {
            get {
                return ResourceManager.GetString("IndividuallyInviteEachPersonThatNeedsToBeOnTheCall", resourceCulture);
            }
        }
        
        public static string InternationalDialins {
            get {
                return ResourceManager.GetString("InternationalDialins", resourceCulture);
            }
        }
        
        public static string InviteContactsViewModel_OnInviteContacts_ {
            get {
                return ResourceManager.GetString("InviteContactsViewModel_OnInviteContacts_", resourceCulture);
            }
        }
        
        public static string InviteContactsViewModel_OnInviteContacts_Enter_a_valid_email_address_ {
            get {
                return ResourceManager.GetString("InviteContactsViewModel_OnInviteContacts_Enter_a_valid_email_address_", resourceCulture);
            }
        }
        
        public static string InviteContactsViewModel_OnInviteContacts_Invalid_Email_Address {
            get {
                return ResourceManager.GetString("InviteContactsViewModel_OnInviteContacts_Invalid_Email_Address", resourceCulture);
            }
        }
        
        public static string InviteContactsViewModel_OnInviteContacts_Invitations_Sent {
            get {
                return ResourceManager.GetString("InviteContactsViewModel_OnInviteContacts_Invitations_Sent", resourceCulture);
            }
        }
        
        public static string InviteContactsViewModel_OnInviteContacts_OK {
            get {
                return ResourceManager.GetString("InviteContactsViewModel_OnInviteContacts_OK", resourceCulture);
            }
        }
        
        public static string InviteContactsViewModel_OnInviteContacts_s {
            get {
                return ResourceManager.GetString("InviteContactsViewModel_OnInviteContacts_s", resourceCulture);
            }
        }
        
        public static string InviteTheAttendeeWithTheEmailAddressOnTheirEvmevoAccount {
            get {
                return ResourceManager.GetString("InviteTheAttendeeWithTheEmailAddressOnTheirEvmevoAccount", resourceCulture);
            }
        }
        
        public static string InviteToEvmevoAndAddToYourContacts {
            get {
                return ResourceManager.GetString("InviteToEvmevoAndAddToYourContacts", resourceCulture);
            }
        }
        
        public static string IPCHelper_JoinMeetingByPIN_Join_Meeting {
            get {
                return ResourceManager.GetString("IPCHelper_JoinMeetingByPIN_Join_Meeting", resourceCulture);
            }
        }
    }
}
