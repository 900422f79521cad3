/*
 * Base for conversation view models, giving commands to view or save attachments, an ad hoc
 * meeting starter, a chat input focus toggle and a pre-send check of attachment files. Attachment
 * commands build an absolute URI from the configured relay_url plus the attachment's relative Url
 * and replace any window of the same kind already open. StartAdHocMeeting reports its outcome
 * through events rather than a return value. CheckFileInfo shows an error dialog and returns false
 * for missing, blacklisted or oversized files, and reports the choice made for a missing file
 * through its out parameter.
 */
using RenveDex.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public abstract class AbstractConversationViewModel : BaseViewModel
    {
        public const int DELAY_SECOND = 1;

        private bool _isCallButtonEnabled = true;
        public bool IsCallButtonEnabled
        {
            get { return _isCallButtonEnabled; }
            set
            {
                SetValueAndRaiseEvent(ref _isCallButtonEnabled, value, () => IsCallButtonEnabled);
            }
        }

        public bool IsWindowActive
        {
            // Reports whether the main application window is active, not the window of this view
            // model.
            get { return WindowManager.Instance.GetIsWindowActiveForViewModel(typeof(AppWindowViewModel)); }
        }

        public ICommand ViewImageCommand
        {
            get
            {
                return new DelegateCommandWithParam((obj) =>
                {
                    var attachment = obj as Attachment;
                    Uri uri;
                    // The Url is joined to relay_url by plain string concatenation; if the result
                    // is not a valid absolute URI, TryCreate fails and the command does nothing.
                    if (attachment != null && !String.IsNullOrEmpty(attachment.Url) &&
                        Uri.TryCreate(ConfigManager.AppSettings.relay_url + attachment.Url, UriKind.Absolute, out uri))
                    {
                        WindowsImageViewerViewModel windowsImageViewerViewModel = new WindowsImageViewerViewModel(attachment.FileName, uri, attachment.Size);
                        WindowManager.Instance.CloseWindow(typeof(WindowsImageViewerViewModel)); // an open viewer makes way for the new file
                        WindowManager.Instance.ShowWindow(typeof(WindowsImageViewerViewModel), windowsImageViewerViewModel);
                    }
                });
            }
        }

        public ICommand SaveAttachmentCommand
        {
            get
            {
                return new DelegateCommandWithParam((obj) =>
                {
                    var attachment = obj as Attachment;
                    Uri uri;
                    if (attachment != null && !String.IsNullOrEmpty(attachment.Url) &&
                        Uri.TryCreate(ConfigManager.AppSettings.relay_url + attachment.Url, UriKind.Absolute, out uri))
                    {
                        WindowManager.Instance.CloseWindow(typeof(SaveAttachmentViewModel)); // an open Save Attachment window makes way for the new file
                        WindowManager.Instance.ShowWindow(typeof(SaveAttachmentViewModel), new SaveAttachmentViewModel(attachment.FileName, uri, attachment.Size));
                    }
                });
            }
        }

        /// <summary>
        /// Start a Ad hoc Meeting
        /// </summary>
        public void StartAdHocMeeting(List<Profile> profiles)
        {
            // Both the local flag and a broadcast event turn the call button off before the
            // meeting request is made, while it is pending.
            IsCallButtonEnabled = false;
            EventManager.Instance.Send(new RefreshCallButtonStatusEvent() { IsEnabled = false });

            AdHocMeeting adhocMeeting = new AdHocMeeting();
            adhocMeeting.Attendees = profiles;

            adhocMeeting.Create(createdMeeting =>
            {
                LogManager.Instance.LogInfo("Created adhoc meeting successfully.");

                // On success the button is not re-enabled here; the outgoing call event carries
                // the created meeting onward.
                EventManager.Instance.Send(new OutgoingCallEvent() { Meeting = createdMeeting });
            }, err =>
            {
                LogManager.Instance.LogError("Error creating adhoc meeting..." + err.Message);
                // Failure re-enables the button only through the event; IsCallButtonEnabled on
                // this instance stays false.
                EventManager.Instance.Send(new RefreshCallButtonStatusEvent() { IsEnabled = true });
                // Paywall errors are checked first, then role permission errors, and anything else
                // gets the generic error display.
                if (err.IsPaywallDisabledError())
                {
                    PaywallSettingHelper.ShowPaywallSettingDisabledDialog(Properties.Resources.AbstractConversationViewModel_StartAdHocMeeting_Evmevo_Pro_is_required_to_use_this_feature__Contact_sales_to_upgrade_or_start_a_free_trial_);
                }
                else if (err.IsRolePermissionDisabled())
                {
                    RolePermissionHelper.ShowRolePermissionDisabledDialog(Properties.Resources.AbstractConversationViewModel_StartAdHocMeeting_Your_administrator_has_disabled_starting_a_meeting_);
                }
                else 
                {
                    err.ShowGeneralError();
                }
            });
        }

        #region Set Chat Input Focus

        public bool RequiresFocus { get; set; }
        public void SetChatInputFocus()
        {
            // Flipping the value means the bound property changes on every call, even when focus
            // is requested twice in a row.
            RequiresFocus = !RequiresFocus;
            this.RaisePropertyChanged(() => RequiresFocus);
        }

        #endregion

        #region File Check

        /// <summary>
        /// Check whether a file attachment can be sent out
        /// </summary>
        public bool CheckFileInfo(string filePath, bool hasContent, out int buttonNumber)
        {
            // Int32.MinValue stands for no button chosen and is what callers get whenever the file
            // exists.
            var tempButtonNumber = Int32.MinValue;
            buttonNumber = tempButtonNumber;
            string message = String.Empty;
            string caption = Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Attachment_Cannot_Be_Sent;
            var sfi = new FileInfo(filePath);
            if (!sfi.Exists)
            {
                message = Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Unable_to_find_the_file_ + Path.GetFileName(filePath) + Properties.Resources.AbstractConversationViewModel_CheckFileInfo___It_may_have_been_moved_or_deleted__Select__Reattach_File__to_locate_the_file_before_sending_this_message_;
                var buttons = hasContent
                    ? new[] { Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Send_without_Attachment, Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Reattach_File, Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Cancel }
                    : new[] { Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Reattach_File, Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Cancel };
                // The default button is Cancel in both layouts, index 2 with three buttons and
                // index 1 with two.
                DialogHelper.Instance.ShowDialogEx(null,
                    caption,
                    message,
                    null,
                    buttons,
                    SystemIcons.Error,
                    result => 
                    {
                        // Maps the dialog index onto the three-button numbering: with content, 0
                        // Send without Attachment, 1 Reattach File and 2 Cancel pass through;
                        // without content, the two-button dialog's 0 Reattach and 1 Cancel become
                        // 1 and 2, so callers see the same numbers either way. Negative results
                        // pass unchanged.
                        tempButtonNumber = result < 0 ? result : hasContent ? result : result + 1;
                    }, defaultButtonIndex: hasContent ? 2 : 1);
                // The choice recorded by the callback is copied to the out parameter after the
                // dialog call returns.
                buttonNumber = tempButtonNumber;
                return false;
            }
            else
            {
                // The extension includes its leading dot, e.g. "report.exe" gives ".EXE", and the
                // upper-cased form is what UPLOAD_BLACKLIST is checked against.
                var extension = sfi.Extension.ToUpperInvariant();
                // The type check comes before the size check, so a large blacklisted file gets the
                // file type message.
                var isBlackList = Constants.UPLOAD_BLACKLIST.Contains(extension);
                if (isBlackList)
                {
                    message = Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Files_of_this_type_are_not_allowed_to_be_sent_;
                }
                else if (sfi.Length > 52428800L)
                {
                    // 52428800 bytes is 50 × 1024 × 1024, matching the 50 MB in the message; a
                    // file of exactly that size passes.
                    caption = Properties.Resources.AbstractConversationViewModel_CheckFileInfo_Attachment_Too_Large;
                    message = String.Format(Properties.Resources.AbstractConversationViewModel_CheckFileInfo_This_file_attachment_exceeds_the__0__MB_maximum_allowed_size_of_files_that_can_be_sent_, 50);
                }
                else
                {
                    return true;
                }
                // A single OK button is shown; its result is ignored and buttonNumber stays
                // Int32.MinValue.
                DialogHelper.Instance.ShowDialogEx(null,
                    caption,
                    message,
                    null,
                    new[] { Properties.Resources.AbstractConversationViewModel_CheckFileInfo_OK },
                    SystemIcons.Error);
                return false;
            }
        }

        #endregion
    }
}
