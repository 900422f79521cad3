namespace RenveDex.Properties {
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to View Shared Screen.
        /// </summary>
        public static string TextBlockViewSharedScreen {
            get {
                return ResourceManager.GetString("TextBlockViewSharedScreen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Webcam:.
        /// </summary>
        public static string TextBlockWebcam {
            get {
                return ResourceManager.GetString("TextBlockWebcam", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Which meeting do you wish to join?.
        /// </summary>
        public static string TextBlockWhichMeetingDoYouWishToJoin {
            get {
                return ResourceManager.GetString("TextBlockWhichMeetingDoYouWishToJoin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You have joined the meeting but haven&apos;t connected to the audio. Please call in using one of the following numbers..
        /// </summary>
        public static string TextBlockYourMeetingHasStarted {
            get {
                return ResourceManager.GetString("TextBlockYourMeetingHasStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to IN.
        /// </summary>
        public static string TextBloxkIN {
            get {
                return ResourceManager.GetString("TextBloxkIN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Attach Diagnostic Logs.
        /// </summary>
        public static string TextBoxAttachDiagnosticLogs {
            get {
                return ResourceManager.GetString("TextBoxAttachDiagnosticLogs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to chat.
        /// </summary>
        public static string TextBoxChat {
            get {
                return ResourceManager.GetString("TextBoxChat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string TextBoxCopy {
            get {
                return ResourceManager.GetString("TextBoxCopy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create Account.
        /// </summary>
        public static string TextBoxCreateAccount {
            get {
                return ResourceManager.GetString("TextBoxCreateAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Advanced settings.
        /// </summary>
        public static string TextBoxDevSettings {
            get {
                return ResourceManager.GetString("TextBoxDevSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dropped.
        /// </summary>
        public static string TextBoxDropped {
            get {
                return ResourceManager.GetString("TextBoxDropped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FROM.
        /// </summary>
        public static string TextBoxFROM {
            get {
                return ResourceManager.GetString("TextBoxFROM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to int&apos;l dial-ins.
        /// </summary>
        public static string TextBoxInternationalDialIns {
            get {
                return ResourceManager.GetString("TextBoxInternationalDialIns", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invite Others.
        /// </summary>
        public static string TextBoxInviteOthers {
            get {
                return ResourceManager.GetString("TextBoxInviteOthers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send instant message, notify people when your status changes, and more!.
        /// </summary>
        public static string TextBoxMessage {
            get {
                return ResourceManager.GetString("TextBoxMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 0 not present.
        /// </summary>
        public static string TextBoxNotPresent {
            get {
                return ResourceManager.GetString("TextBoxNotPresent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to present.
        /// </summary>
        public static string TextBoxPresent {
            get {
                return ResourceManager.GetString("TextBoxPresent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string TextBoxSearch {
            get {
                return ResourceManager.GetString("TextBoxSearch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select the meeting type.
        /// </summary>
        public static string TextBoxSelectTheMeetingType {
            get {
                return ResourceManager.GetString("TextBoxSelectTheMeetingType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to the video server.
        /// </summary>
        public static string TextBoxUnableToConnectToVideoServer {
            get {
                return ResourceManager.GetString("TextBoxUnableToConnectToVideoServer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Webcam:.
        /// </summary>
        public static string TextBoxWebcamColon {
            get {
                return ResourceManager.GetString("TextBoxWebcamColon", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delivered.
        /// </summary>
        public static string TextMessage_Delivered {
            get {
                return ResourceManager.GetString("TextMessage_Delivered", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Read.
        /// </summary>
        public static string TextMessage_Read {
            get {
                return ResourceManager.GetString("TextMessage_Read", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sending....
        /// </summary>
        public static string TextMessage_Sending {
            get {
                return ResourceManager.GetString("TextMessage_Sending", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sent.
        /// </summary>
        public static string TextMessage_Sent {
            get {
                return ResourceManager.GetString("TextMessage_Sent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Evmevo Add-In for Microsoft Outlook makes scheduling meetings with Evmevo.
        /// </summary>
        public static string TheEvmevoAddInForMicrosoftOutlookMakesSchedulingMeetings {
            get {
                return ResourceManager.GetString("TheEvmevoAddInForMicrosoftOutlookMakesSchedulingMeetings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The meeting will take place in.
        /// </summary>
        public static string TheMeetingWillTakePlaceIn {
            get {
                return ResourceManager.GetString("TheMeetingWillTakePlaceIn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The meeting will take place in ; ; .
        /// </summary>
        public static string TheMeetingWillTakePlaceInRun {
            get {
                return ResourceManager.GetString("TheMeetingWillTakePlaceInRun", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Third Party Licenses.
        /// </summary>
        public static string ThirdPartyLicenses {
            get {
                return ResourceManager.GetString("ThirdPartyLicenses", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This is a conference room computer.
        /// </summary>
        public static string ThisIsAConferenceRoomComputer {
            get {
                return ResourceManager.GetString("ThisIsAConferenceRoomComputer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Evmevo.
        /// </summary>
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add Contact.
        /// </summary>
        public static string TitleAddContact {
            get {
                return ResourceManager.GetString("TitleAddContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Audio and Video Settings.
        /// </summary>
        public static string TitleAudioAndVideoSettings {
            get {
                return ResourceManager.GetString("TitleAudioAndVideoSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Call Feedback.
        /// </summary>
        public static string TitleCallFeedback {
            get {
                return ResourceManager.GetString("TitleCallFeedback", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contact Customer Care.
        /// </summary>
        public static string TitleContactCustomerCare {
            get {
                return ResourceManager.GetString("TitleContactCustomerCare", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create New Chat Room.
        /// </summary>
        public static string TitleCreateNewChatRoom {
            get {
                return ResourceManager.GetString("TitleCreateNewChatRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Get Evmevo Mobile.
        /// </summary>
        public static string TitleGetEvmevoMobile {
            get {
                return ResourceManager.GetString("TitleGetEvmevoMobile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Join Meeting.
        /// </summary>
        public static string TitleJoinMeeting {
            get {
                return ResourceManager.GetString("TitleJoinMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting Info.
        /// </summary>
        public static string TitleMeetingInfo {
            get {
                return ResourceManager.GetString("TitleMeetingInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Network Diagnostics.
        /// </summary>
        public static string TitleNetworkDiagnostics {
            get {
                return ResourceManager.GetString("TitleNetworkDiagnostics", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Chat Room.
        /// </summary>
        public static string TitleOpenChatRoom {
            get {
                return ResourceManager.GetString("TitleOpenChatRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Password Required.
        /// </summary>
        public static string TitlePasswordRequired {
            get {
                return ResourceManager.GetString("TitlePasswordRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to People You May Know.
        /// </summary>
        public static string TitlePeopleYouMayKnow {
            get {
                return ResourceManager.GetString("TitlePeopleYouMayKnow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reconnecting....
        /// </summary>
        public static string TitleReconnecting {
            get {
                return ResourceManager.GetString("TitleReconnecting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Saving Attachment.
        /// </summary>
        public static string TitleSavingAttachment {
            get {
                return ResourceManager.GetString("TitleSavingAttachment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Schedule Meeting.
        /// </summary>
        public static string TitleScheduleMeeting {
            get {
                return ResourceManager.GetString("TitleScheduleMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scheduling Meeting.
        /// </summary>
        public static string TitleSchedulingMeeting {
            get {
                return ResourceManager.GetString("TitleSchedulingMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Screen Share Available.
        /// </summary>
        public static string TitleScreenShareAvailable {
            get {
                return ResourceManager.GetString("TitleScreenShareAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send Feedback.
        /// </summary>
        public static string TitleSendFeedback {
            get {
                return ResourceManager.GetString("TitleSendFeedback", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string TitleSettings {
            get {
                return ResourceManager.GetString("TitleSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sign in to Evmevo.
        /// </summary>
        public static string TitleSignIn {
            get {
                return ResourceManager.GetString("TitleSignIn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Video.
        /// </summary>
        public static string TitleVideo {
            get {
                return ResourceManager.GetString("TitleVideo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To:.
        /// </summary>
        public static string ToColon {
            get {
                return ResourceManager.GetString("ToColon", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To Downloads.
        /// </summary>
        public static string ToDownloads {
            get {
                return ResourceManager.GetString("ToDownloads", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To finish creating your account, add your name and verify your email address.
        ///An account is required to create a starter pack.
        /// </summary>
        public static string ToFinishCreatingYourAccount {
            get {
                return ResourceManager.GetString("ToFinishCreatingYourAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To join the call from your phone, dial one of the paired conference lines and enter the conference room meeting id number. If prompted, enter the meeting access PIN.
        /// </summary>
        public static string ToJoinTheCallFromYourPhone {
            get {
                return ResourceManager.GetString("ToJoinTheCallFromYourPhone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to toll-free.
        /// </summary>
        public static string TollFree {
            get {
                return ResourceManager.GetString("TollFree", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add a new contact.
        /// </summary>
        public static string ToolTip_AddANewContact {
            get {
                return ResourceManager.GetString("ToolTip_AddANewContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Additional Actions....
        /// </summary>
        public static string ToolTipAdditionalActions {
            get {
                return ResourceManager.GetString("ToolTipAdditionalActions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Attach a file.
        /// </summary>
        public static string ToolTipAttachAFile {
            get {
                return ResourceManager.GetString("ToolTipAttachAFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Call a contact.
        /// </summary>
        public static string ToolTipCallAContact {
            get {
                return ResourceManager.GetString("ToolTipCallAContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change Audio, Video, or Meeting settings.
        /// </summary>
        public static string ToolTipChangeAudioVideoOrMeetingSettings {
            get {
                return ResourceManager.GetString("ToolTipChangeAudioVideoOrMeetingSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Chat Room Administrator.
        /// </summary>
        public static string ToolTipChatRoomAdministrator {
            get {
                return ResourceManager.GetString("ToolTipChatRoomAdministrator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Click to view chat messages.
        /// </summary>
        public static string ToolTipClickToViewChatMessages {
            get {
                return ResourceManager.GetString("ToolTipClickToViewChatMessages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string ToolTipClose {
            get {
                return ResourceManager.GetString("ToolTipClose", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy to clipboard.
        /// </summary>
        public static string ToolTipCopyToClipboard {
            get {
                return ResourceManager.GetString("ToolTipCopyToClipboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy your personalized link to the clipboard.
        /// </summary>
        public static string ToolTipCopyYourPersonalizedLinkToTheClipboard {
            get {
                return ResourceManager.GetString("ToolTipCopyYourPersonalizedLinkToTheClipboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete your personalized link.
        /// </summary>
        public static string ToolTipDeleteYourPersonalizedLink {
            get {
                return ResourceManager.GetString("ToolTipDeleteYourPersonalizedLink", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disable the Event Mode.
        /// </summary>
        public static string ToolTipDisableEventMode {
            get {
                return ResourceManager.GetString("ToolTipDisableEventMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit your personalized link.
        /// </summary>
        public static string ToolTipEditYourPersonalizedLink {
            get {
                return ResourceManager.GetString("ToolTipEditYourPersonalizedLink", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable the Event Mode.
        /// </summary>
        public static string ToolTipEnableEventMode {
            get {
                return ResourceManager.GetString("ToolTipEnableEventMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable the mic and speakers.
        /// </summary>
        public static string ToolTipEnableMicAndSpeakers {
            get {
                return ResourceManager.GetString("ToolTipEnableMicAndSpeakers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End this call.
        /// </summary>
        public static string ToolTipEndThisCall {
            get {
                return ResourceManager.GetString("ToolTipEndThisCall", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End this meeting.
        /// </summary>
        public static string ToolTipEndThisMeeting {
            get {
                return ResourceManager.GetString("ToolTipEndThisMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter full screen mode.
        /// </summary>
        public static string ToolTipEnterFullScreenMode {
            get {
                return ResourceManager.GetString("ToolTipEnterFullScreenMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exit full screen mode.
        /// </summary>
        public static string ToolTipExitFullScreenMode {
            get {
                return ResourceManager.GetString("ToolTipExitFullScreenMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invite others to the meeting.
        /// </summary>
        public static string ToolTipInviteOthersToTheMeeting {
            get {
                return ResourceManager.GetString("ToolTipInviteOthersToTheMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Join an existing or upcoming meeting.
        /// </summary>
        public static string ToolTipJoinAnExistingOrUpcomingMeeting {
            get {
                return ResourceManager.GetString("ToolTipJoinAnExistingOrUpcomingMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Join the meeting.
        /// </summary>
        public static string ToolTipJoinTheMeeting {
            get {
                return ResourceManager.GetString("ToolTipJoinTheMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lock the meeting.
        /// </summary>
        public static string ToolTipLockTheMeeting {
            get {
                return ResourceManager.GetString("ToolTipLockTheMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting ID.
        /// </summary>
        public static string ToolTipMeetingID {
            get {
                return ResourceManager.GetString("ToolTipMeetingID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting Info.
        /// </summary>
        public static string ToolTipMeetingInfo {
            get {
                return ResourceManager.GetString("ToolTipMeetingInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This meeting is being recorded.
        /// </summary>
        public static string ToolTipMeetingIsBeingRecorded {
            get {
                return ResourceManager.GetString("ToolTipMeetingIsBeingRecorded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting is locked.
        /// </summary>
        public static string ToolTipMeetingIsLocked {
            get {
                return ResourceManager.GetString("ToolTipMeetingIsLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mention someone in my message.
        /// </summary>
        public static string ToolTipMentionSomeoneInMyMessage {
            get {
                return ResourceManager.GetString("ToolTipMentionSomeoneInMyMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message a contact.
        /// </summary>
        public static string ToolTipMessageAContact {
            get {
                return ResourceManager.GetString("ToolTipMessageAContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mute my microphone.
        /// </summary>
        public static string ToolTipMuteMyMicrophone {
            get {
                return ResourceManager.GetString("ToolTipMuteMyMicrophone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mute my microphone\r\n\r\nYou are experiencing poor Internet connectivity.
        /// </summary>
        public static string ToolTipMuteMyMicrophoneRNYouAreExperiencingPoorInternetConnectivity {
            get {
                return ResourceManager.GetString("ToolTipMuteMyMicrophoneRNYouAreExperiencingPoorInternetConnectivity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mute or unmute attendees.
        /// </summary>
        public static string ToolTipMuteOrUnmuteAttendees {
            get {
                return ResourceManager.GetString("ToolTipMuteOrUnmuteAttendees", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to My screen is being shared.
        /// </summary>
        public static string ToolTipMyScreenIsBeingShared {
            get {
                return ResourceManager.GetString("ToolTipMyScreenIsBeingShared", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open a Chat Room.
        /// </summary>
        public static string ToolTipOpenAChatRoom {
            get {
                return ResourceManager.GetString("ToolTipOpenAChatRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Presenter.
        /// </summary>
        public static string ToolTipPresenter {
            get {
                return ResourceManager.GetString("ToolTipPresenter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Record the meeting.
        /// </summary>
        public static string ToolTipRecordTheMeeting {
            get {
                return ResourceManager.GetString("ToolTipRecordTheMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove suggested contact.
        /// </summary>
        public static string ToolTipRemoveSuggestedContact {
            get {
                return ResourceManager.GetString("ToolTipRemoveSuggestedContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove the file attachment.
        /// </summary>
        public static string ToolTipRemoveTheFileAttachment {
            get {
                return ResourceManager.GetString("ToolTipRemoveTheFileAttachment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Return to meeting.
        /// </summary>
        public static string ToolTipReturnToMeeting {
            get {
                return ResourceManager.GetString("ToolTipReturnToMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Return to this meeting.
        /// </summary>
        public static string ToolTipReturnToThisMeeting {
            get {
                return ResourceManager.GetString("ToolTipReturnToThisMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Chat Room Settings.
        /// </summary>
        public static string ToolTipRoomSettings {
            get {
                return ResourceManager.GetString("ToolTipRoomSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select people to call.
        /// </summary>
        public static string ToolTipSelectPeopleToCall {
            get {
                return ResourceManager.GetString("ToolTipSelectPeopleToCall", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Share my screen.
        /// </summary>
        public static string ToolTipShareMyScreen {
            get {
                return ResourceManager.GetString("ToolTipShareMyScreen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sharing screen.
        /// </summary>
        public static string ToolTipSharingScreen {
            get {
                return ResourceManager.GetString("ToolTipSharingScreen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sharing video.
        /// </summary>
        public static string ToolTipSharingVideo {
            get {
                return ResourceManager.GetString("ToolTipSharingVideo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start a new unscheduled meeting now.
        /// </summary>
        public static string ToolTipStartANewUnscheduledMeetingNow {
            get {
                return ResourceManager.GetString("ToolTipStartANewUnscheduledMeetingNow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start my webcam.
        /// </summary>
        public static string ToolTipStartMyWebcam {
            get {
                return ResourceManager.GetString("ToolTipStartMyWebcam", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop my webcam.
        /// </summary>
        public static string ToolTipStopMyWebcam {
            get {
                return ResourceManager.GetString("ToolTipStopMyWebcam", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop recording the meeting.
        /// </summary>
        public static string ToolTipStopRecordingTheMeeting {
            get {
                return ResourceManager.GetString("ToolTipStopRecordingTheMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop sharing my screen.
        /// </summary>
        public static string ToolTipStopSharingMyScreen {
            get {
                return ResourceManager.GetString("ToolTipStopSharingMyScreen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unlock the meeting.
        /// </summary>
        public static string ToolTipUnlockTheMeeting {
            get {
                return ResourceManager.GetString("ToolTipUnlockTheMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unmute my microphone.
        /// </summary>
        public static string ToolTipUnmuteMyMicrophone {
            get {
                return ResourceManager.GetString("ToolTipUnmuteMyMicrophone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to View common tasks.
        /// </summary>
        public static string ToolTipViewCommonTasks {
            get {
                return ResourceManager.GetString("ToolTipViewCommonTasks", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viewing screen.
        /// </summary>
        public static string ToolTipViewingScreen {
            get {
                return ResourceManager.GetString("ToolTipViewingScreen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your Personalized Link.
        /// </summary>
        public static string ToolTipYourPersonalizedLink {
            get {
                return ResourceManager.GetString("ToolTipYourPersonalizedLink", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to to schedule a meeting and have Evmevo call all the attendees when the meeting starts..
        /// </summary>
        public static string ToScheduleAMeetingAndHaveEvmevoCallAllThe {
            get {
                return ResourceManager.GetString("ToScheduleAMeetingAndHaveEvmevoCallAllThe", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to to the list of attendees of a meeting and have Evmevo call all of them once the meeting begins..
        /// </summary>
        public static string ToTheListOfMeetingAttendees {
            get {
                return ResourceManager.GetString("ToTheListOfMeetingAttendees", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Try Later.
        /// </summary>
        public static string TryLater {
            get {
                return ResourceManager.GetString("TryLater", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ,..
        /// </summary>
        public static string TwoPeriodAdd {
            get {
                return ResourceManager.GetString("TwoPeriodAdd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to auth with anonymous credentials..
        /// </summary>
        public static string UnableToAuth {
            get {
                return ResourceManager.GetString("UnableToAuth", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unmute my microphone.
        /// </summary>
        public static string UnmuteMyMicrophone {
            get {
                return ResourceManager.GetString("UnmuteMyMicrophone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Use your mic and speakers.
        /// </summary>
        public static string UseMicAndSpeakers {
            get {
                return ResourceManager.GetString("UseMicAndSpeakers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add to favorites.
        /// </summary>
        public static string UserAvatar_AddToFavorites {
            get {
                return ResourceManager.GetString("UserAvatar_AddToFavorites", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove from favorites.
        /// </summary>
        public static string UserAvatar_RemoveFromFavorites {
            get {
                return ResourceManager.GetString("UserAvatar_RemoveFromFavorites", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Anonymous Session Id should not be null..
        /// </summary>
        public static string UserManager_AnonymousLogin_Anonymous_Session_Id_should_not_be_null_ {
            get {
                return ResourceManager.GetString("UserManager_AnonymousLogin_Anonymous_Session_Id_should_not_be_null_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Anonymous Session should not be null..
        /// </summary>
        public static string UserManager_AnonymousLogin_Anonymous_Session_should_not_be_null_ {
            get {
                return ResourceManager.GetString("UserManager_AnonymousLogin_Anonymous_Session_should_not_be_null_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting does not have a Call Property.  The meeting might not have started yet?.
        /// </summary>
        public static string UserManager_AnonymousLogin_Meeting_does_not_have_a_Call_Property__The_meeting_might_not_have_started_yet {
            get {
                return ResourceManager.GetString("UserManager_AnonymousLogin_Meeting_does_not_have_a_Call_Property__The_meeting_might_not_have_started_yet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting has been ended..
        /// </summary>
        public static string UserManager_AnonymousLogin_Meeting_has_been_ended {
            get {
                return ResourceManager.GetString("UserManager_AnonymousLogin_Meeting_has_been_ended", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pin in use, personalized PIN only.....
        /// </summary>
        public static string UserManager_AnonymousLogin_Pin_in_use__personalized_PIN_only_ {
            get {
                return ResourceManager.GetString("UserManager_AnonymousLogin_Pin_in_use__personalized_PIN_only_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Verify your Email Addresses.
        /// </summary>
        public static string VerifyYourEmailAddresses {
            get {
                return ResourceManager.GetString("VerifyYourEmailAddresses", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Built-in .
        /// </summary>
        public static string VideoCaptureDevice_DisplayName___Built_in_ {
            get {
                return ResourceManager.GetString("VideoCaptureDevice_DisplayName___Built_in_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Email Address.
        /// </summary>
        public static string WaterMarkEmailAddress {
            get {
                return ResourceManager.GetString("WaterMarkEmailAddress", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Company Name.
        /// </summary>
        public static string WaterMarkerCompanyName {
            get {
                return ResourceManager.GetString("WaterMarkerCompanyName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter a Name for Your Chat Room.
        /// </summary>
        public static string WaterMarkerEnterANameForTheChatRoom {
            get {
                return ResourceManager.GetString("WaterMarkerEnterANameForTheChatRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to e.g. Joe&apos;s Meeting.
        /// </summary>
        public static string WaterMarkerExampleJoesMeeting {
            get {
                return ResourceManager.GetString("WaterMarkerExampleJoesMeeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to First Name.
        /// </summary>
        public static string WaterMarkerFirstName {
            get {
                return ResourceManager.GetString("WaterMarkerFirstName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to an example work email address.
        /// </summary>
        public static string WaterMarkerJohnWorkemailCom {
            get {
                return ResourceManager.GetString("WaterMarkerJohnWorkemailCom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Name.
        /// </summary>
        public static string WaterMarkerLastName {
            get {
                return ResourceManager.GetString("WaterMarkerLastName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting ID.
        /// </summary>
        public static string WaterMarkerMeetingID {
            get {
                return ResourceManager.GetString("WaterMarkerMeetingID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mobile Phone Number.
        /// </summary>
        public static string WaterMarkerMobilePhoneNumber {
            get {
                return ResourceManager.GetString("WaterMarkerMobilePhoneNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Password.
        /// </summary>
        public static string WaterMarkerNewPassword {
            get {
                return ResourceManager.GetString("WaterMarkerNewPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Phone Number (optional).
        /// </summary>
        public static string WaterMarkerPhoneNumberOptional {
            get {
                return ResourceManager.GetString("WaterMarkerPhoneNumberOptional", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send a Message.
        /// </summary>
        public static string WaterMarkerSendAMessage {
            get {
                return ResourceManager.GetString("WaterMarkerSendAMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Email Address.
        /// </summary>
        public static string WaterMarkerWorkEmailAddress {
            get {
                return ResourceManager.GetString("WaterMarkerWorkEmailAddress", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your Name.
        /// </summary>
        public static string WaterMarkerYourName {
            get {
                return ResourceManager.GetString("WaterMarkerYourName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to meeting ID.
        /// </summary>
        public static string WaterMarkMeetingID {
            get {
                return ResourceManager.GetString("WaterMarkMeetingID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string WatermarkSearch {
            get {
                return ResourceManager.GetString("WatermarkSearch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Webinar.
        /// </summary>
        public static string Webinar {
            get {
                return ResourceManager.GetString("Webinar", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Who can invite new members to this room?.
        /// </summary>
        public static string WhoCanInviteNewMembersToThisRoom {
            get {
                return ResourceManager.GetString("WhoCanInviteNewMembersToThisRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Answer ....
        /// </summary>
        public static string WindowManager_CreateAnswerCallPopup_Answer_ {
            get {
                return ResourceManager.GetString("WindowManager_CreateAnswerCallPopup_Answer_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Evmevo ....
        /// </summary>
        public static string WindowManager_CreateTaskBarIcon_Evmevo_ {
            get {
                return ResourceManager.GetString("WindowManager_CreateTaskBarIcon_Evmevo_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Evmevo.
        /// </summary>
        public static string WindowManager_CreateTaskBarIcon_Evmevo_nospace {
            get {
                return ResourceManager.GetString("WindowManager_CreateTaskBarIcon_Evmevo_nospace", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Evmevo was not able to connect to the Push Server. A firewall may be preventing you from connecting. Would you like to try connecting again or join the meeting using your Web browser?.
        /// </summary>
        public static string WindowManager_HandleAnonymousLogin_Evmevo_was_not_able_to_connect_to_the_Push_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_try_connecting_again_or_join_the_meeting_using_your_Web_browser_ {
            get {
                return ResourceManager.GetString("WindowManager_HandleAnonymousLogin_Evmevo_was_not_able_to_connect_to_the_Push_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_try_connecting_again_or_join_the_meeting_using_your_Web_browser_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Meeting.
        /// </summary>
        public static string WindowManager_HandleAnonymousLogin_Meeting {
            get {
                return ResourceManager.GetString("WindowManager_HandleAnonymousLogin_Meeting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Retry.
        /// </summary>
        public static string WindowManager_HandleAnonymousLogin_Retry {
            get {
                return ResourceManager.GetString("WindowManager_HandleAnonymousLogin_Retry", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect.
        /// </summary>
        public static string WindowManager_HandleAnonymousLogin_Unable_to_Connect {
            get {
                return ResourceManager.GetString("WindowManager_HandleAnonymousLogin_Unable_to_Connect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect to Push Server.
        /// </summary>
        public static string WindowManager_HandleAnonymousLogin_Unable_to_Connect_to_Push_Server {
            get {
                return ResourceManager.GetString("WindowManager_HandleAnonymousLogin_Unable_to_Connect_to_Push_Server", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Use Browser.
        /// </summary>
        public static string WindowManager_HandleAnonymousLogin_Use_Browser {
            get {
                return ResourceManager.GetString("WindowManager_HandleAnonymousLogin_Use_Browser", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  people have been added to your Evmevo contacts..
        /// </summary>
        public static string WindowManager_HandleLoginCompletedEvent__people_have_been_added_to_your_Evmevo_contacts_ {
            get {
                return ResourceManager.GetString("WindowManager_HandleLoginCompletedEvent__people_have_been_added_to_your_Evmevo_contacts_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contacts Added.
        /// </summary>
        public static string WindowManager_HandleLoginCompletedEvent_Contacts_Added {
            get {
                return ResourceManager.GetString("WindowManager_HandleLoginCompletedEvent_Contacts_Added", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string WindowManager_HandleLoginCompletedEvent_OK {
            get {
                return ResourceManager.GetString("WindowManager_HandleLoginCompletedEvent_OK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Group Call.
        /// </summary>
        public static string WindowManager_HandleOutgoingCallEvent_Group_Call {
            get {
                return ResourceManager.GetString("WindowManager_HandleOutgoingCallEvent_Group_Call", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to View results.
        /// </summary>
        public static string WindowManager_HandleReachabilityCompletedEvent_ {
            get {
                return ResourceManager.GetString("WindowManager_HandleReachabilityCompletedEvent_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string WindowManager_HandleReachabilityCompletedEvent_Close {
            get {
                return ResourceManager.GetString("WindowManager_HandleReachabilityCompletedEvent_Close", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Diagnostics Complete.
        /// </summary>
        public static string WindowManager_HandleReachabilityCompletedEvent_Complete {
            get {
                return ResourceManager.GetString("WindowManager_HandleReachabilityCompletedEvent_Complete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Diagnostics Incomplete, diagnostics was interupted..
        /// </summary>
        public static string WindowManager_HandleReachabilityCompletedEvent_Incomplete__diagnostics_was_interupted {
            get {
                return ResourceManager.GetString("WindowManager_HandleReachabilityCompletedEvent_Incomplete__diagnostics_was_interupted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Network Diagnostics.
        /// </summary>
        public static string WindowManager_HandleReachabilityCompletedEvent_Network_Diagnostics {
            get {
                return ResourceManager.GetString("WindowManager_HandleReachabilityCompletedEvent_Network_Diagnostics", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to quit Evmevo?.
        /// </summary>
        public static string WindowManager_HandleShutdown_Are_you_sure_you_want_to_quit_Evmevo_ {
            get {
                return ResourceManager.GetString("WindowManager_HandleShutdown_Are_you_sure_you_want_to_quit_Evmevo_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string WindowManager_HandleShutdown_Cancel {
            get {
                return ResourceManager.GetString("WindowManager_HandleShutdown_Cancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Quit Evmevo.
        /// </summary>
        public static string WindowManager_HandleShutdown_Quit_Evmevo {
            get {
                return ResourceManager.GetString("WindowManager_HandleShutdown_Quit_Evmevo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You won&apos;t be able to participate in meetings, or send and receive calls and messages if you do..
        /// </summary>
        public static string WindowManager_HandleShutdown_You_won_t_be_able_to_participate_in_meetings__or_send_and_receive_calls_and_messages_if_you_do_ {
            get {
                return ResourceManager.GetString("WindowManager_HandleShutdown_You_won_t_be_able_to_participate_in_meetings__or_send_and_receive_calls_and_messages_if_you_do_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  (0 notification).
        /// </summary>
        public static string WindowManager_HandleUnreadCountEvent_____0__notification {
            get {
                return ResourceManager.GetString("WindowManager_HandleUnreadCountEvent_____0__notification", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Email Address.
        /// </summary>
        public static string WorkEmailAddress {
            get {
                return ResourceManager.GetString("WorkEmailAddress", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You can have Evmevo call all of the attendees when a meeting starts.
        /// </summary>
        public static string YouCanHaveEvmevoCallAllOfTheAttendeesWhenAMeetingStarts {
            get {
                return ResourceManager.GetString("YouCanHaveEvmevoCallAllOfTheAttendeesWhenAMeetingStarts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You&apos;re Up to Date.
        /// </summary>
        public static string YouReUpToDate {
            get {
                return ResourceManager.GetString("YouReUpToDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your Personal Online Meeting Room.
        /// </summary>
        public static string YourPersonalOnlineMeetingRoom {
            get {
                return ResourceManager.GetString("YourPersonalOnlineMeetingRoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You were muted by.
        /// </summary>
        public static string YouWereMutedBy {
            get {
                return ResourceManager.GetString("YouWereMutedBy", resourceCulture);
            }
        }
    }
}
