using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Models;

namespace RenveDex.Controls
{
    /// <summary>
    /// Shows the messages of the conversation or room on screen. UIHelper sets its text sizes;
    /// LocalNotToBottom keeps the next refresh from scrolling to the newest message.
    /// While loaded it takes the scroll events: a jumped-to search hit (MessageJumpEvent, ScrollToOffset), the first message
    /// before a loaded page (ScrollToOffset, ScrollToMessageEvent) and the top of a search (ScrollToHomeEvent).
    /// </summary>
    public class ConversationRichTextBox : RichTextBox
    {
        /// <summary>
        /// Only this box acts on ScrollToHomeEvent. Unloading hands the role to the previous entry
        /// in loadedBoxes, or to null when no box is left.
        /// </summary>
        public static ConversationRichTextBox conversationRichTextBox;

        // the lists on screen; the last (conversationRichTextBox) is the one loaded or whose window was activated last
        private static readonly List<ConversationRichTextBox> loadedBoxes = new List<ConversationRichTextBox>();

        public static readonly DependencyProperty MessagesProperty =
            DependencyProperty.Register("Messages", typeof(IEnumerable), typeof(ConversationRichTextBox), new PropertyMetadata(null, OnMessagesChanged));

        public static readonly DependencyProperty SaveAttachmentCommandProperty =
            DependencyProperty.Register("SaveAttachmentCommand", typeof(ICommand), typeof(ConversationRichTextBox));

        public static readonly DependencyProperty ViewImageCommandProperty =
            DependencyProperty.Register("ViewImageCommand", typeof(ICommand), typeof(ConversationRichTextBox));

        public static readonly DependencyProperty JumpCommandProperty =
            DependencyProperty.Register("JumpCommand", typeof(ICommand), typeof(ConversationRichTextBox));

        private string messageFontSize = UIHelper.MessageFontSize;
        private string messageTimeStamp = UIHelper.MessageTimeStamp;
        private string messageDateStamp = UIHelper.MessageDateStamp;
        private bool showQueued;
        private long? jumpMessageId;
        private bool scrollPending;
        private string scrollUniqueId;
        private Window window;

        public ConversationRichTextBox()
        {
            // Read-only but document-enabled, so the hyperlinks and jump buttons inside the
            // document stay clickable.
            IsReadOnly = true;
            IsDocumentEnabled = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // Each Loaded is paired with an Unloaded that unregisters every event, so reloading
            // doesn't double the handlers.
            Loaded += (s, e) =>
            {
                MakeCurrent();
                window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Activated += Window_Activated;
                }
                Managers.EventManager.Instance.Register<MessageJumpEvent>(this, arg => jumpMessageId = arg.MessageId);
                Managers.EventManager.Instance.Register<ScrollToOffset>(this, arg => ScrollToMessage(arg.UniqueId));
                Managers.EventManager.Instance.Register<ScrollToMessageEvent>(this, arg => ScrollToMessage(arg.UniqueId));
                // The check for the current box runs when the posted action executes, not when the
                // event arrives.
                Managers.EventManager.Instance.Register<ScrollToHomeEvent>(this, arg => Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (conversationRichTextBox == this)
                    {
                        ScrollToHome();
                    }
                })));
            };
            Unloaded += (s, e) =>
            {
                loadedBoxes.Remove(this);
                conversationRichTextBox = loadedBoxes.Count > 0 ? loadedBoxes[loadedBoxes.Count - 1] : null;
                if (window != null)
                {
                    window.Activated -= Window_Activated;
                }
                Managers.EventManager.Instance.UnregisterAll(this);
            };
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            MakeCurrent();
        }

        private void MakeCurrent()
        {
            // Removing before adding moves the box to the end without a duplicate entry.
            loadedBoxes.Remove(this);
            loadedBoxes.Add(this);
            conversationRichTextBox = this;
        }

        public IEnumerable Messages
        {
            get { return (IEnumerable)GetValue(MessagesProperty); }
            set { SetValue(MessagesProperty, value); }
        }

        public ICommand SaveAttachmentCommand
        {
            get { return (ICommand)GetValue(SaveAttachmentCommandProperty); }
            set { SetValue(SaveAttachmentCommandProperty, value); }
        }

        public ICommand ViewImageCommand
        {
            get { return (ICommand)GetValue(ViewImageCommandProperty); }
            set { SetValue(ViewImageCommandProperty, value); }
        }

        /// <summary>
        /// Set for search results: each hit gets a button that jumps to it (AppWindowViewModel.JumpCommand takes the button).
        /// </summary>
        public ICommand JumpCommand
        {
            get { return (ICommand)GetValue(JumpCommandProperty); }
            set { SetValue(JumpCommandProperty, value); }
        }

        public bool LocalNotToBottom { get; set; }

        public string MessageFontSize
        {
            get { return messageFontSize; }
            set { messageFontSize = value; ShowMessages(); }
        }

        public string MessageTimeStamp
        {
            get { return messageTimeStamp; }
            set { messageTimeStamp = value; ShowMessages(); }
        }

        public string MessageDateStamp
        {
            get { return messageDateStamp; }
            set { messageDateStamp = value; ShowMessages(); }
        }

        private static void OnMessagesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (ConversationRichTextBox)d;
            var oldMessages = e.OldValue as INotifyCollectionChanged;
            if (oldMessages != null)
            {
                oldMessages.CollectionChanged -= box.Messages_CollectionChanged;
            }
            var newMessages = e.NewValue as INotifyCollectionChanged;
            if (newMessages != null)
            {
                newMessages.CollectionChanged += box.Messages_CollectionChanged;
            }
            box.ShowMessages();
        }

        private void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // one refresh for the messages added together, so that a scroll asked for after them applies to it
            if (!showQueued)
            {
                showQueued = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    showQueued = false;
                    ShowMessages();
                }));
            }
        }

        /// <summary>
        /// The next refresh brings the message with this unique id (or, without one, the jumped-to message) into view.
        /// </summary>
        private void ScrollToMessage(string uniqueId)
        {
            scrollPending = true;
            scrollUniqueId = uniqueId;
        }

        private static string UniqueIdOf(AbstractMessage message)
        {
            var textMessage = message as TextMessage;
            var roomMessage = message as ChatRoomMessage;
            // Text and room messages are matched by ClientUuid, falling back to UUID when that is
            // null. Other messages use UUID.
            return (textMessage != null ? textMessage.ClientUuid : roomMessage != null ? roomMessage.ClientUuid : null) ?? message.UUID;
        }

        /// <summary>
        /// Rebuilds the whole document on every call. Any change to Messages or to one of the three
        /// size and stamp settings redraws all messages.
        /// </summary>
        private void ShowMessages()
        {
            Paragraph target = null;
            Document.Blocks.Clear();
            if (Messages != null)
            {
                string date = null;
                foreach (AbstractMessage message in Messages)
                {
                    DateTime sent = message.CreatedAt.ToLocalTime();
                    // Days are compared in local time, so messages at 23:50 and 00:10 get separate
                    // date lines.
                    if (sent.ToLongDateString() != date)
                    {
                        date = sent.ToLongDateString();
                        Document.Blocks.Add(new Paragraph(new Run(date)) { FontSize = ToSize(messageDateStamp), TextAlignment = TextAlignment.Center });
                    }

                    string sender = message.IsOwnMessage || message.Profile == null ? Properties.Resources.ConversationRichTextBox_CreateNewTableRowTwo_Me : message.Profile.FullName;
                    var header = new Paragraph(new Bold(new Run(sender))) { FontSize = ToSize(messageTimeStamp), Margin = new Thickness(0, 4, 0, 0) };
                    header.Inlines.Add(new Run("  " + string.Format(Properties.Resources.ConversationRichTextBox_CreateNewTableRowTwo_Sent__0__at__1_, sent.ToShortDateString(), sent.ToShortTimeString())));
                    Document.Blocks.Add(header);
                    // A pending unique id is matched against each message's unique id. Without
                    // one, the match is on Id equal to jumpMessageId. If several messages match,
                    // the last one wins.
                    if (scrollPending && (scrollUniqueId != null ? scrollUniqueId == UniqueIdOf(message) : message.Id != null && message.Id == jumpMessageId))
                    {
                        target = header;
                    }

                    var body = new Paragraph(new Run(message.Content)) { FontSize = ToSize(messageFontSize), Margin = new Thickness(0) };
                    if (message.Attachment != null)
                    {
                        body.Inlines.Add(new LineBreak());
                        body.Inlines.Add(new Hyperlink(new Run(message.Attachment.FileName)) { Command = SaveAttachmentCommand, CommandParameter = message.Attachment });
                        if (message.Attachment.IsImage)
                        {
                            body.Inlines.Add(new Run(" "));
                            body.Inlines.Add(new Hyperlink(new Run("View")) { Command = ViewImageCommand, CommandParameter = message.Attachment });
                        }
                    }
                    if (JumpCommand != null && message.IsResult)
                    {
                        var jump = new Button { Content = "Jump to this message", Tag = message, Command = JumpCommand, Margin = new Thickness(5, 0, 0, 0) };
                        // The button passes itself, and the command reads the message from its
                        // Tag.
                        jump.CommandParameter = jump;
                        body.Inlines.Add(new InlineUIContainer(jump));
                    }
                    Document.Blocks.Add(body);
                }
            }

            // A pending scroll survives refreshes until its message is shown. The scroll runs
            // after layout, at Loaded priority, so the header's top is measured relative to the
            // current view and then added to the offset.
            if (target != null)
            {
                scrollPending = false;
                LocalNotToBottom = false;
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    ScrollToVerticalOffset(VerticalOffset + target.ContentStart.GetCharacterRect(LogicalDirection.Forward).Top)));
            }
            else if (LocalNotToBottom)
            {
                // LocalNotToBottom holds back only one refresh before it resets.
                LocalNotToBottom = false;
            }
            else
            {
                ScrollToEnd();
            }
        }

        private static double ToSize(string size)
        {
            // Sizes are parsed in the current culture, so they must use its decimal separator.
            // Text that isn't a number throws FormatException.
            return double.Parse(size, CultureInfo.CurrentCulture);
        }
    }
}
