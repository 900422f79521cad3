namespace RenveDex.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting attendees will be able to unmute themselves..
        /// </summary>
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Meeting_attendees_will_be_able_to_unmute_themselves_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Meeting_attendees_will_be_able_to_unmute_t" +
                        "hemselves_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to webinar.
        /// </summary>
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_Webinar {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_Webinar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With this restriction in place, meeting attendees will be unable to unmute themselves..
        /// </summary>
        public static string RosterViewModel_ChangeAttendeeUnmuteCommand_With_this_restriction_in_place__meeting_attendees_will_be_unable_to_unmute_themselves_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeAttendeeUnmuteCommand_With_this_restriction_in_place__meeting_att" +
                        "endees_will_be_unable_to_unmute_themselves_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When you activate Event Mode, you are agreeing to Evmevo&apos;s Terms of Service..
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Mode currently requires Google Chrome and Java to run screen sharing..
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_1 {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure these are installed on your computer..
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_2 {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When Event Mode is active, screen sharing will be fixed in limited view mode. You will not be able to use other tabs until you turn off Event Mode..
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_3 {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees cannot change any settings when Event Mode is active..
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_4 {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When Event Mode is disabled, only the host will be able to start and stop recording..
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_5 {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to disable Event Mode?.
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_Are_you_sure_you_want_to_disable_Event_Mode_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_Are_you_sure_you_want_to_disable_Event_Mode_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Event Mode.
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_Disable_Event_Mode {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_Disable_Event_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Event Mode.
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_Enable_Event_Mode {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_Enable_Event_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Mode cannot be disabled: Event Mode is required for Evmevo webinars.
        /// </summary>
        public static string RosterViewModel_ChangeEventModeCommand_Event_Mode_cannot_be_disabled__Event_Mode_is_required_for_Evmevo_webinars_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ChangeEventModeCommand_Event_Mode_cannot_be_disabled__Event_Mode_is_re" +
                        "quired_for_Evmevo_webinars_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host has requested that callers be muted when they join the call..
        /// </summary>
        public static string RosterViewModel_CheckIsCurrentUserMutedOnJoin_The_host_has_requested_that_callers_be_muted_when_they_join_the_call_ {
            get {
                return ResourceManager.GetString("RosterViewModel_CheckIsCurrentUserMutedOnJoin_The_host_has_requested_that_callers_be_mu" +
                        "ted_when_they_join_the_call_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This call has reached the maximum number of video senders..
        /// </summary>
        public static string RosterViewModel_Display9thCaller_This_call_has_reached_the_maximum_number_of_video_senders_ {
            get {
                return ResourceManager.GetString("RosterViewModel_Display9thCaller_This_call_has_reached_the_maximum_number_of_video_se" +
                        "nders_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Limit Reached.
        /// </summary>
        public static string RosterViewModel_Display9thCaller_Video_Limit_Reached {
            get {
                return ResourceManager.GetString("RosterViewModel_Display9thCaller_Video_Limit_Reached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your video is not being shared.
        /// </summary>
        public static string RosterViewModel_Display9thCaller_Your_video_is_not_being_shared {
            get {
                return ResourceManager.GetString("RosterViewModel_Display9thCaller_Your_video_is_not_being_shared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to end this meeting for everyone?.
        /// </summary>
        public static string RosterViewModel_EndMeeting_Are_you_sure_you_want_to_end_this_meeting_for_everyone_ {
            get {
                return ResourceManager.GetString("RosterViewModel_EndMeeting_Are_you_sure_you_want_to_end_this_meeting_for_everyone_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Meeting.
        /// </summary>
        public static string RosterViewModel_EndMeeting_End_Meeting {
            get {
                return ResourceManager.GetString("RosterViewModel_EndMeeting_End_Meeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Meeting for All.
        /// </summary>
        public static string RosterViewModel_EndMeeting_End_Meeting_for_All {
            get {
                return ResourceManager.GetString("RosterViewModel_EndMeeting_End_Meeting_for_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leave Meeting.
        /// </summary>
        public static string RosterViewModel_EndMeeting_Leave_Meeting {
            get {
                return ResourceManager.GetString("RosterViewModel_EndMeeting_Leave_Meeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT- I won&apos;t be able to join audio since I&apos;ll be traveling. Please call or text at: .
        /// </summary>
        public static string RosterViewModel_GetDialIn_ {
            get {
                return ResourceManager.GetString("RosterViewModel_GetDialIn_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ----
        ///Please don&apos;t reply directly to this email. If you have feature suggestions or to share your feedback about Evmevo, contact feedback
        /// or call Evmevo support.
        ///
        ///Thanks! 
        /// </summary>
        public static string RosterViewModel_GetDialIn_1 {
            get {
                return ResourceManager.GetString("RosterViewModel_GetDialIn_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email Meeting Info.
        /// </summary>
        public static string RosterViewModel_GetDialIn_Email_Meeting_Info {
            get {
                return ResourceManager.GetString("RosterViewModel_GetDialIn_Email_Meeting_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send.
        /// </summary>
        public static string RosterViewModel_GetDialIn_Send {
            get {
                return ResourceManager.GetString("RosterViewModel_GetDialIn_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email with this info:.
        /// </summary>
        public static string RosterViewModel_GetDialIn_Send_email_with_this_info_ {
            get {
                return ResourceManager.GetString("RosterViewModel_GetDialIn_Send_email_with_this_info_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dial In.
        /// </summary>
        public static string RosterViewModel_HandleAudioDownIsPoorEvent_Dial_In {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleAudioDownIsPoorEvent_Dial_In", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore.
        /// </summary>
        public static string RosterViewModel_HandleAudioDownIsPoorEvent_Ignore {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleAudioDownIsPoorEvent_Ignore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poor Internet Connection.
        /// </summary>
        public static string RosterViewModel_HandleAudioDownIsPoorEvent_Poor_Internet_Connection {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleAudioDownIsPoorEvent_Poor_Internet_Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Off Video.
        /// </summary>
        public static string RosterViewModel_HandleAudioDownIsPoorEvent_Turn_Off_Video {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleAudioDownIsPoorEvent_Turn_Off_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Internet connection does not appear to be strong enough for both audio and video at this time. Turn off video to ensure the best audio quality..
        /// </summary>
        public static string RosterViewModel_HandleAudioDownIsPoorEvent_Your_Internet_connection_does_not_appear_to_be_strong_enough_for_both_audio_and_video_at_this_time__Turn_off_video_to_ensure_the_best_audio_quality_ {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleAudioDownIsPoorEvent_Your_Internet_connection_does_not_appear_to" +
                        "_be_strong_enough_for_both_audio_and_video_at_this_time__Turn_off_video_to_ensure" +
                        "_the_best_audio_quality_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Internet connection does not appear to be strong enough for Internet audio at this time. Would you like to dial in from your phone instead?.
        /// </summary>
        public static string RosterViewModel_HandleAudioDownIsPoorEvent_Your_Internet_connection_does_not_appear_to_be_strong_enough_for_Internet_audio_at_this_time__Would_you_like_to_dial_in_from_your_phone_instead_ {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleAudioDownIsPoorEvent_Your_Internet_connection_does_not_appear_to" +
                        "_be_strong_enough_for_Internet_audio_at_this_time__Would_you_like_to_dial_in_fro" +
                        "m_your_phone_instead_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are no longer a presenter.
        /// </summary>
        public static string RosterViewModel_HandleIsCurrentUserSpeaker_You_are_no_longer_a_presenter {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleIsCurrentUserSpeaker_You_are_no_longer_a_presenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are now a presenter.
        /// </summary>
        public static string RosterViewModel_HandleIsCurrentUserSpeaker_You_are_now_a_presenter {
            get {
                return ResourceManager.GetString("RosterViewModel_HandleIsCurrentUserSpeaker_You_are_now_a_presenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This meeting is now being recorded..
        /// </summary>
        public static string RosterViewModel_Init_This_meeting_is_now_being_recorded_ {
            get {
                return ResourceManager.GetString("RosterViewModel_Init_This_meeting_is_now_being_recorded_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to has ended this call.
        /// </summary>
        public static string RosterViewModel_InitializeJuggHandles__has_ended_this_call_ {
            get {
                return ResourceManager.GetString("RosterViewModel_InitializeJuggHandles__has_ended_this_call_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call Ended.
        /// </summary>
        public static string RosterViewModel_InitializeJuggHandles_Call_Ended {
            get {
                return ResourceManager.GetString("RosterViewModel_InitializeJuggHandles_Call_Ended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leave Feedback.
        /// </summary>
        public static string RosterViewModel_InitializeJuggHandles_Leave_Feedback {
            get {
                return ResourceManager.GetString("RosterViewModel_InitializeJuggHandles_Leave_Feedback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This call has been ended..
        /// </summary>
        public static string RosterViewModel_InitializeJuggHandles_This_call_has_been_ended_ {
            get {
                return ResourceManager.GetString("RosterViewModel_InitializeJuggHandles_This_call_has_been_ended_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string RosterViewModel_IsCurrentUserMuted_OK {
            get {
                return ResourceManager.GetString("RosterViewModel_IsCurrentUserMuted_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The unmute feature has been disabled by the host. If you need to unmute, ask the host to enable &quot;Attendee Unmute&quot;.
        /// </summary>
        public static string RosterViewModel_IsCurrentUserMuted_The_unmute_feature_has_been_disabled_by_the_host__If_you_need_to_unmute__ask_the_host_to_enable_Attendee_Unmute_ {
            get {
                return ResourceManager.GetString("RosterViewModel_IsCurrentUserMuted_The_unmute_feature_has_been_disabled_by_the_host__I" +
                        "f_you_need_to_unmute__ask_the_host_to_enable_Attendee_Unmute_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unmute Disabled.
        /// </summary>
        public static string RosterViewModel_IsCurrentUserMuted_Unmute_Disabled {
            get {
                return ResourceManager.GetString("RosterViewModel_IsCurrentUserMuted_Unmute_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting your webcam has been disabled by the host..
        /// </summary>
        public static string RosterViewModel_IsViewingVideo_Starting_your_webcam_has_been_disabled_by_the_host_ {
            get {
                return ResourceManager.GetString("RosterViewModel_IsViewingVideo_Starting_your_webcam_has_been_disabled_by_the_host_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Disabled.
        /// </summary>
        public static string RosterViewModel_IsViewingVideo_Video_Disabled {
            get {
                return ResourceManager.GetString("RosterViewModel_IsViewingVideo_Video_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video is not available for this meeting..
        /// </summary>
        public static string RosterViewModel_IsViewingVideo_Video_is_not_available_for_this_meeting_ {
            get {
                return ResourceManager.GetString("RosterViewModel_IsViewingVideo_Video_is_not_available_for_this_meeting_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Not Available.
        /// </summary>
        public static string RosterViewModel_IsViewingVideo_Video_Not_Available {
            get {
                return ResourceManager.GetString("RosterViewModel_IsViewingVideo_Video_Not_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your administrator has disabled sharing video..
        /// </summary>
        public static string RosterViewModel_IsViewingVideo_Your_administrator_has_disabled_sharing_video_ {
            get {
                return ResourceManager.GetString("RosterViewModel_IsViewingVideo_Your_administrator_has_disabled_sharing_video_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to lock this meeting?.
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Are_you_sure_you_want_to_lock_this_meeting_ {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Are_you_sure_you_want_to_lock_this_meeting_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to unlock this meeting?.
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Are_you_sure_you_want_to_unlock_this_meeting_ {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Are_you_sure_you_want_to_unlock_this_meeting_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock.
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Lock {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Lock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Meeting.
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Lock_Meeting {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Lock_Meeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locking the meeting will not allow any more attendees to join it..
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Locking_the_meeting_will_not_allow_any_more_attendees_to_join_it_ {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Locking_the_meeting_will_not_allow_any_more_attendee" +
                        "s_to_join_it_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock.
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Unlock {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Unlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock Meeting.
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Unlock_Meeting {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Unlock_Meeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlocking the meeting allows anyone to join..
        /// </summary>
        public static string RosterViewModel_LockMeetingCommand_Unlocking_the_meeting_allows_anyone_to_join_ {
            get {
                return ResourceManager.GetString("RosterViewModel_LockMeetingCommand_Unlocking_the_meeting_allows_anyone_to_join_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is no longer recording the meeting..
        /// </summary>
        public static string RosterViewModel_NoLongerRecorded {
            get {
                return ResourceManager.GetString("RosterViewModel_NoLongerRecorded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is no longer sharing video..
        /// </summary>
        public static string RosterViewModel_NoLongerSharingVideo {
            get {
                return ResourceManager.GetString("RosterViewModel_NoLongerSharingVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is now sharing video..
        /// </summary>
        public static string RosterViewModel_NowSharingVideo {
            get {
                return ResourceManager.GetString("RosterViewModel_NowSharingVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host must upgrade to Evmevo Pro to allow use of this feature. Contact sales to upgrade or start a free trial..
        /// </summary>
        public static string RosterViewModel_OnAddCaller_The_host_must_upgrade_to_Evmevo_Pro_to_allow_use_of_this_feature__Contact_sales_to_upgrade_or_start_a_free_trial_ {
            get {
                return ResourceManager.GetString("RosterViewModel_OnAddCaller_The_host_must_upgrade_to_Evmevo_Pro_to_allow_use_of_this_fea" +
                        "ture__Contact_sales_to_upgrade_or_start_a_free_trial_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string RosterViewModel_OnAddPresenters_Add {
            get {
                return ResourceManager.GetString("RosterViewModel_OnAddPresenters_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Presenters.
        /// </summary>
        public static string RosterViewModel_OnAddPresenters_Add_Presenters {
            get {
                return ResourceManager.GetString("RosterViewModel_OnAddPresenters_Add_Presenters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call.
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_Call {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_Call", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could Not Start Audio Device.
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_Could_Not_Start_Audio_Device {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_Could_Not_Start_Audio_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Audio Failed.
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_Start_Audio_Fail {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_Start_Audio_Fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The audio server has disconnected you.   Please check your meeting and try again..
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_The_audio_server_has_disconnected_you___Please_check_your_meeting_and_try_again_ {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_The_audio_server_has_disconnected_you___Please_check" +
                        "_your_meeting_and_try_again_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This meeting has reached the maximum number of attendees. You will not be able to join the meeting..
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_This_meeting_has_reached_the_maximum_number_of_attendees__You_will_not_be_able_to_join_the_meeting_ {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_This_meeting_has_reached_the_maximum_number_of_attend" +
                        "ees__You_will_not_be_able_to_join_the_meeting_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Join Meeting.
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_Unable_to_Join_Meeting {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_Unable_to_Join_Meeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have joined this call from another device..
        /// </summary>
        public static string RosterViewModel_OnConnectionEvent_You_have_joined_this_call_from_another_device_ {
            get {
                return ResourceManager.GetString("RosterViewModel_OnConnectionEvent_You_have_joined_this_call_from_another_device_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record Meeting Disabled.
        /// </summary>
        public static string RosterViewModel_OnStartRecording_Record_Meeting_Disabled {
            get {
                return ResourceManager.GetString("RosterViewModel_OnStartRecording_Record_Meeting_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The record meeting feature has been disabled by the host. Ask the host to start recording or disable Event Mode..
        /// </summary>
        public static string RosterViewModel_OnStartRecording_The_record_meeting_feature_has_been_disabled_by_the_host__Ask_the_host_to_start_recording_or_disable_Event_Mode_ {
            get {
                return ResourceManager.GetString("RosterViewModel_OnStartRecording_The_record_meeting_feature_has_been_disabled_by_the_ho" +
                        "st__Ask_the_host_to_start_recording_or_disable_Event_Mode_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio Error.
        /// </summary>
        public static string RosterViewModel_Refresh_Audio_Error {
            get {
                return ResourceManager.GetString("RosterViewModel_Refresh_Audio_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to initialize Audio. Audio library or one of its dependencies is missing.  Please install Windows Media feature pack or contact Evmevo support..
        /// </summary>
        public static string RosterViewModel_Refresh_Failed_to_initialize_Audio__Audio_library_or_one_of_its_dependencies_is_missing__Please_install_Windows_Media_feature_pack_or_contact_Evmevo_support_ {
            get {
                return ResourceManager.GetString("RosterViewModel_Refresh_Failed_to_initialize_Audio__Audio_library_or_one_of_its_depend" +
                        "encies_is_missing__Please_install_Windows_Media_feature_pack_or_contact_Evmevo_sup" +
                        "port_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is requesting control of your shared screen.
        ///.
        /// </summary>
        public static string RosterViewModel_RemoteControlDisplayDialog__0__is_requesting_control_of_your_shared_screen_ {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlDisplayDialog__0__is_requesting_control_of_your_shared_sc" +
                        "reen_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is requesting mouse control of your computer.  To share mouse control, share your entire Desktop first..
        /// </summary>
        public static string RosterViewModel_RemoteControlDisplayDialog__0__is_requesting_mouse_control_of_your_computer___To_share_mouse_control__share_your_entire_Desktop_first_ {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlDisplayDialog__0__is_requesting_mouse_control_of_your_com" +
                        "puter___To_share_mouse_control__share_your_entire_Desktop_first_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow.
        /// </summary>
        public static string RosterViewModel_RemoteControlDisplayDialog_Allow {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlDisplayDialog_Allow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deny.
        /// </summary>
        public static string RosterViewModel_RemoteControlDisplayDialog_Deny {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlDisplayDialog_Deny", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dismiss.
        /// </summary>
        public static string RosterViewModel_RemoteControlDisplayDialog_Dismiss {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlDisplayDialog_Dismiss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote Control Request.
        /// </summary>
        public static string RosterViewModel_RemoteControlDisplayDialog_Remote_Control_Request {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlDisplayDialog_Remote_Control_Request", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request Denied.
        /// </summary>
        public static string RosterViewModel_RemoteControlJoinCallback_Request_Denied {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlJoinCallback_Request_Denied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your request for control was denied..
        /// </summary>
        public static string RosterViewModel_RemoteControlJoinCallback_Your_request_for_control_was_denied_ {
            get {
                return ResourceManager.GetString("RosterViewModel_RemoteControlJoinCallback_Your_request_for_control_was_denied_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is now sharing a screen..
        /// </summary>
        public static string RosterViewModel_Share__0__is_now_sharing_a_screen_ {
            get {
                return ResourceManager.GetString("RosterViewModel_Share__0__is_now_sharing_a_screen_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Presentation In Progress.
        /// </summary>
        public static string RosterViewModel_Share_Presentation_In_Progress {
            get {
                return ResourceManager.GetString("RosterViewModel_Share_Presentation_In_Progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Screen Share Disabled.
        /// </summary>
        public static string RosterViewModel_Share_Screen_Share_Disabled {
            get {
                return ResourceManager.GetString("RosterViewModel_Share_Screen_Share_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sharing your screen has been disabled by the host..
        /// </summary>
        public static string RosterViewModel_Share_Sharing_your_screen_has_been_disabled_by_the_host_ {
            get {
                return ResourceManager.GetString("RosterViewModel_Share_Sharing_your_screen_has_been_disabled_by_the_host_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Take Over.
        /// </summary>
        public static string RosterViewModel_Share_Take_Over {
            get {
                return ResourceManager.GetString("RosterViewModel_Share_Take_Over", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your administrator has disabled screen sharing..
        /// </summary>
        public static string RosterViewModel_Share_Your_administrator_has_disabled_screen_sharing_ {
            get {
                return ResourceManager.GetString("RosterViewModel_Share_Your_administrator_has_disabled_screen_sharing_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evmevo was not able to connect to the Audio Server. A firewall may be preventing you from connecting. Would you like to switch to dial in?.
        /// </summary>
        public static string RosterViewModel_ShowAudioClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Audio_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_switch_to_dial_in_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowAudioClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_" +
                        "Audio_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_t" +
                        "o_switch_to_dial_in_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit Meeting.
        /// </summary>
        public static string RosterViewModel_ShowAudioClientConnectIssueDialog_Exit_Meeting {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowAudioClientConnectIssueDialog_Exit_Meeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect to Audio Server.
        /// </summary>
        public static string RosterViewModel_ShowAudioClientConnectIssueDialog_Unable_to_Connect_to_Audio_Server {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowAudioClientConnectIssueDialog_Unable_to_Connect_to_Audio_Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio Failed.
        /// </summary>
        public static string RosterViewModel_ShowAudioInitFailedDialog_Audio_Failed {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowAudioInitFailedDialog_Audio_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to initialize audio.
        /// </summary>
        public static string RosterViewModel_ShowAudioInitFailedDialog_Unable_to_initialize_audio {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowAudioInitFailedDialog_Unable_to_initialize_audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Client Interface Error.
        /// </summary>
        public static string RosterViewModel_ShowErrorMessage_Video_Client_Interface_Error {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowErrorMessage_Video_Client_Interface_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switched to phone dial in..
        /// </summary>
        public static string RosterViewModel_ShowJoinByDialin_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowJoinByDialin_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string RosterViewModel_ShowJoinByDialin_Close {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowJoinByDialin_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A microphone or speakers could not be found.  Attach a microphone and speakers before enabling audio..
        /// </summary>
        public static string RosterViewModel_ShowNoMicrophoneSpeakerDialog_A_microphone_or_speakers_could_not_be_found__Attach_a_microphone_and_speakers_before_enabling_audio_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowNoMicrophoneSpeakerDialog_A_microphone_or_speakers_could_not_be_foun" +
                        "d__Attach_a_microphone_and_speakers_before_enabling_audio_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microphone or Speakers not Found.
        /// </summary>
        public static string RosterViewModel_ShowNoMicrophoneSpeakerDialog_Microphone_or_Speakers_not_Found {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowNoMicrophoneSpeakerDialog_Microphone_or_Speakers_not_Found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no webcam attached to this computer..
        /// </summary>
        public static string RosterViewModel_ShowNoVideoDevicesInitFailedDialog_There_is_no_webcam_attached_to_this_computer_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowNoVideoDevicesInitFailedDialog_There_is_no_webcam_attached_to_this_" +
                        "computer_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Start Video.
        /// </summary>
        public static string RosterViewModel_ShowNoVideoDevicesInitFailedDialog_Unable_to_Start_Video {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowNoVideoDevicesInitFailedDialog_Unable_to_Start_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leave.
        /// </summary>
        public static string RosterViewModel_ShowReconnectDialog_Leave {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowReconnectDialog_Leave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network Connection Failed.
        /// </summary>
        public static string RosterViewModel_ShowReconnectDialog_Network_Connection_Failed {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowReconnectDialog_Network_Connection_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconnect.
        /// </summary>
        public static string RosterViewModel_ShowReconnectDialog_Reconnect {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowReconnectDialog_Reconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting Recording Started.
        /// </summary>
        public static string RosterViewModel_ShowRecordingDialog_Meeting_Recording_Started {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowRecordingDialog_Meeting_Recording_Started", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evmevo was not able to connect to the Screen Share Server. A firewall may be preventing you from connecting. Would you like to use your Web browser to view the shared screen?.
        /// </summary>
        public static string RosterViewModel_ShowScreenClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Screen_Share_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_use_your_Web_browser_to_view_the_shared_screen_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_" +
                        "Screen_Share_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you" +
                        "_like_to_use_your_Web_browser_to_view_the_shared_screen_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evmevo was not able to connect to the Screen Share Server. A firewall may be preventing you from connecting. You will not be able to share your screen in this meeting..
        /// </summary>
        public static string RosterViewModel_ShowScreenClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Screen_Share_Server__A_firewall_may_be_preventing_you_from_connecting__You_will_not_be_able_to_share_your_screen_in_this_meeting_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_" +
                        "Screen_Share_Server__A_firewall_may_be_preventing_you_from_connecting__You_will_" +
                        "not_be_able_to_share_your_screen_in_this_meeting_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect.
        /// </summary>
        public static string RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect to Screen Share Server.
        /// </summary>
        public static string RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect_to_Screen_Share_Server {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect_to_Screen_Share_Se" +
                        "rver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Browser.
        /// </summary>
        public static string RosterViewModel_ShowScreenClientConnectIssueDialog_Web_Browser {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenClientConnectIssueDialog_Web_Browser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Screen Share Init Failed.
        /// </summary>
        public static string RosterViewModel_ShowScreenInitFailedDialog_Screen_Share_Init_Failed {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenInitFailedDialog_Screen_Share_Init_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to initialize screen sharing.
        /// </summary>
        public static string RosterViewModel_ShowScreenInitFailedDialog_Unable_to_initialize_screen_sharing {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowScreenInitFailedDialog_Unable_to_initialize_screen_sharing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evmevo was not able to connect to the Video Server. A firewall may be preventing you from connecting. You will not be able to display your video in this meeting..
        /// </summary>
        public static string RosterViewModel_ShowVideoClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Video_Server__A_firewall_may_be_preventing_you_from_connecting__You_will_not_be_able_to_display_your_video_in_this_meeting_ {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowVideoClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_V" +
                        "ideo_Server__A_firewall_may_be_preventing_you_from_connecting__You_will_not_be_a" +
                        "ble_to_display_your_video_in_this_meeting_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect to Video Server.
        /// </summary>
        public static string RosterViewModel_ShowVideoClientConnectIssueDialog_Unable_to_Connect_to_Video_Server {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowVideoClientConnectIssueDialog_Unable_to_Connect_to_Video_Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to initialize video sharing.
        /// </summary>
        public static string RosterViewModel_ShowVideoInitFailedDialog_Unable_to_initialize_video_sharing {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowVideoInitFailedDialog_Unable_to_initialize_video_sharing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Viewer Init Failed.
        /// </summary>
        public static string RosterViewModel_ShowVideoInitFailedDialog_Video_Viewer_Init_Failed {
            get {
                return ResourceManager.GetString("RosterViewModel_ShowVideoInitFailedDialog_Video_Viewer_Init_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Answer!.
        /// </summary>
        public static string RosterViewModel_SwitchToDialInCommand_Answer_ {
            get {
                return ResourceManager.GetString("RosterViewModel_SwitchToDialInCommand_Answer_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run a unique online meeting room.
        /// </summary>
        public static string RunAUniqueOnlineMeetingRoom {
            get {
                return ResourceManager.GetString("RunAUniqueOnlineMeetingRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is the host and starting @.
        /// </summary>
        public static string RunInWhichYouAreTheHostIsStartingAt {
            get {
                return ResourceManager.GetString("RunInWhichYouAreTheHostIsStartingAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Join the meeting.
        /// </summary>
        public static string RunJoinTheMeeting {
            get {
                return ResourceManager.GetString("RunJoinTheMeeting", resourceCulture);
            }
        }

      
        /// <summary>
        ///   Looks up a localized string similar to Host someone else.
        /// </summary>
        public static string RunningLate {
            get {
                return ResourceManager.GetString("RunningLate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run One-time Meeting ID.
        /// </summary>
        public static string RunOneTimeMeetingID {
            get {
                return ResourceManager.GetString("RunOneTimeMeetingID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Personal Meeting ID.
        /// </summary>
        public static string RunPersonalMeetingID {
            get {
                return ResourceManager.GetString("RunPersonalMeetingID", resourceCulture);
            }
        }
    }
}
