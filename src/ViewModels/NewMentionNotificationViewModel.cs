/*
 * Drives a tray notification for a chat-room mention. The constructor links the mention's message
 * to the mention's room and wires the click and close commands. Content fills a resource format
 * string with the author's full name, the room name and the message text. A click sends an event
 * to show the mention in the app window and then one to close every tray notification. Closing
 * affects only this notification's own popup.
 */
using System;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Models;
using RenveDex.Managers;
using RenveDex.Events;

namespace RenveDex.ViewModels
{
    class NewMentionNotificationViewModel : BaseNotificationViewModel
    {
        public NewMentionNotificationViewModel(ChatRoomMention mention)
        {
            Mention = mention;
            // The message gets the mention's room so that code handed only the message can still
            // reach its room.
            Mention.ChatRoomMessage.ChatRoom = mention.ChatRoom;
            this.ClickCommand = new DelegateCommand(ShowMentionInAppWindow);
            this.CloseCommand = new DelegateCommand(ClosePopup);
        }

        public NewMentionNotificationViewModel() : this(new ChatRoomMention())
        {
        }
        public ChatRoomMention Mention { get; private set; }

        public string Content
        {
            get { return String.Format(Properties.Resources.NewMentionNotificationViewModel_Content__0__mentioned_you_in__1____2_, Mention.ChatRoomMessage.Profile.FullName, Mention.ChatRoom.Name, Mention.ChatRoomMessage.Content); }
        }

        public ICommand ClickCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        public void ShowMentionInAppWindow()
        {
            EventManager.Instance.Send(new ShowMentionInAppWindowEvent(Mention));
            EventManager.Instance.Send(new CloseAllTrayNotificationsEvent());
        }

        public void ClosePopup()
        {
            // AssociatedPopup comes from the base class. When it is unset, closing does nothing.
            if (AssociatedPopup != null)
            {
                WindowManager.Instance.CloseNotification(AssociatedPopup);
            }
        }
    }
}
