/*
 * Builds a recipient box from a rich text box and a ContactPicker popup, both taken from the
 * template. As the user types, the text between the last chip and the caret becomes the filter
 * text. That text is posted as a query, and the results fill Contacts and open the picker.
 * Choosing a contact replaces the typed text with a chip: a Border holding a TextBlock whose Tag
 * is the Contact. SelectedContacts is rebuilt by scanning those chips in the first paragraph after
 * each text change, each added chip and each loss of focus. OnApplyTemplate must run before any
 * member that touches the template parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.Controls
{
    [TemplatePart(Name = PART_InputBox, Type = typeof(CustomRichTextBox))]
    [TemplatePart(Name = PART_ContactPicker, Type = typeof(ContactPicker))]
    public class MultiContactsInputBox : Control
    {
        /// <summary>
        /// The default collection here is one instance in the metadata. Every control that never
        /// sets Contacts shares it, and GetSearchResult clears and refills it.
        /// </summary>
        public static readonly DependencyProperty ContactsProperty = DependencyProperty.Register(
          "Contacts", typeof(ObservableCollection<Contact>), typeof(MultiContactsInputBox)
          , new PropertyMetadata(new ObservableCollection<Contact>()));

        /// <summary>
        /// This has no default, so it stays null until set. The handlers call Clear on it without a
        /// null check, so it must be set before the user types or focus leaves.
        /// </summary>
        public static readonly DependencyProperty SelectedContactsProperty = DependencyProperty.Register(
          "SelectedContacts", typeof(ObservableCollection<Contact>), typeof(MultiContactsInputBox));
        /// <summary>
        /// Forwards to the picker part, so it throws NullReferenceException if used before
        /// OnApplyTemplate has assigned the part.
        /// </summary>
        public bool IsContactPickerOpen
        {
            get { return this.m_ContactPicker.IsOpen; }
            set { this.m_ContactPicker.IsOpen = value; }
        }
        public string FilterText
        {
            get { return this.m_ContactPicker.FilterText; }
            set { this.m_ContactPicker.FilterText = value; }
        }

        private const String PART_ContactPicker = "PART_ContactPicker";
        private const String PART_InputBox = "PART_InputBox";
        private const String TEXT_BACKGROUND_COLOR = "#D3E6FB";
        /// <summary>
        /// Set while AddContactToInputBox edits the document, so those edits do not rerun filtering
        /// and searching in InputBox_TextChanged.
        /// </summary>
        private bool ignoreTextChangedEvent;
        private ContactPicker m_ContactPicker;
        private CustomRichTextBox m_InputBox;
        public ObservableCollection<Contact> Contacts
        {
            get { return (ObservableCollection<Contact>)this.GetValue(MultiContactsInputBox.ContactsProperty); }
            set { this.SetValue(MultiContactsInputBox.ContactsProperty, value); }
        }
        public ObservableCollection<Contact> SelectedContacts
        {
            get { return (ObservableCollection<Contact>)this.GetValue(MultiContactsInputBox.SelectedContactsProperty); }
            set { this.SetValue(MultiContactsInputBox.SelectedContactsProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


            // Detaches the old template parts before fetching new ones, so a reapplied template
            // does not leave stale parts raising events into this control.
            if (this.m_ContactPicker != null)
            {
                this.m_ContactPicker.ContactSelected -= this.ContactPicker_ContactSelected;
            }

            // If the part is missing, GetTemplateChild gives null and the next line throws. The
            // template must supply both parts with these types.
            this.m_ContactPicker = (ContactPicker)this.GetTemplateChild(PART_ContactPicker);
            this.m_ContactPicker.ContactSelected += this.ContactPicker_ContactSelected;

            if (this.m_InputBox != null)
            {
                this.m_InputBox.Loaded -= this.InputBox_Loaded;
                this.m_InputBox.Unloaded -= InputBox_Unloaded;
                this.m_InputBox.TextChanged -= this.InputBox_TextChanged;
                this.m_InputBox.PreviewKeyDown -= this.InputBox_PreviewKeyDown;
                this.m_InputBox.LostFocus -= this.InputBox_LostFocus;
            }

            this.m_InputBox = (CustomRichTextBox)this.GetTemplateChild(PART_InputBox);
            this.m_InputBox.Loaded += this.InputBox_Loaded;
            this.m_InputBox.Unloaded += this.InputBox_Unloaded;
            this.m_InputBox.TextChanged += this.InputBox_TextChanged;
            this.m_InputBox.PreviewKeyDown += this.InputBox_PreviewKeyDown;
            this.m_InputBox.LostFocus += this.InputBox_LostFocus;
            this.IsVisibleChanged += (o, e) => { if ((bool)e.NewValue == false) { this.IsContactPickerOpen = false; } };
        }

        private void InputBox_Loaded(Object sender, RoutedEventArgs e)
        {
            this.m_InputBox.Focus();
        }

        private void InputBox_Unloaded(object sender, RoutedEventArgs e)
        {
            EventManager.Instance.UnregisterAll(this);
        }

        /// <summary>
        /// While the picker is open, the document is left alone. Otherwise the chips are gathered
        /// and the paragraph is rebuilt from them alone, so any loose typed text is dropped.
        /// </summary>
        private void InputBox_LostFocus(Object sender, RoutedEventArgs e)
        {
            if (this.IsContactPickerOpen) return;

            var paragraph = this.m_InputBox.Document.Blocks.FirstBlock as Paragraph;

            if (paragraph == null) return;

            // A contact already in the list is skipped, so the rebuilt paragraph has one chip per
            // distinct contact.
            this.SelectedContacts.Clear();

            foreach (var inline in paragraph.Inlines)
            {
                var InlineUIContainer = inline as InlineUIContainer;
                if (InlineUIContainer == null) continue;

                var border = InlineUIContainer.Child as Border;
                if (border == null) continue;

                var textBlock = border.Child as TextBlock;
                if (textBlock == null) continue;

                var contact = textBlock.Tag as Contact;
                if (contact == null) continue;

                if (this.SelectedContacts.Contains(contact) == false)
                {
                    this.SelectedContacts.Add(contact);
                }
            }

            // Uses the same chip styling as AddContactToInputBox, with one space after each chip.
            var newParagraph = new Paragraph();

            foreach (var contact in SelectedContacts)
            {
                var border = new Border();
                border.Padding = new Thickness(0);
                border.Margin = new Thickness(0, 0, 0, -3);
                border.Background = new BrushConverter().ConvertFrom(TEXT_BACKGROUND_COLOR) as SolidColorBrush;
                border.CornerRadius = new CornerRadius(5);

                var text = new TextBlock();
                text.Tag = contact;
                text.Text = contact.Profile.FullName;
                text.TextWrapping = TextWrapping.NoWrap;
                text.TextTrimming = TextTrimming.CharacterEllipsis;
                text.MaxWidth = 450;
                text.Margin = new Thickness(3, 0, 3, 0);

                border.Child = text;

                newParagraph.Inlines.Add(new InlineUIContainer(border));
                newParagraph.Inlines.Add(" ");
            }

            this.m_InputBox.Document.Blocks.Clear();
            this.m_InputBox.Document.Blocks.Add(newParagraph);

            // Sends the chosen profiles, after the rebuild, as the receivers.
            EventManager.Instance.Send(new ResolveDuplicateTabsEvent
            {
                Receivers = this.SelectedContacts.Select(x => x.Profile).ToList()
            });
        }

        /// <summary>
        /// For example, with a chip for Ann followed by " bo" and the caret at the end, the
        /// boundary is the chip's end. The filter text becomes "bo" after TrimStart, and the popup
        /// is placed at the boundary's left edge.
        /// </summary>
        private void InputBox_TextChanged(Object sender, TextChangedEventArgs e)
        {
            if (this.ignoreTextChangedEvent) return;

            TextPointer caretPointer = this.m_InputBox.CaretPosition;

            // With no chip before the caret, the boundary falls back to the start of the document.
            TextPointer commaPointer = SearchForComma(caretPointer) ?? this.m_InputBox.Document.ContentStart;

            Rect commaRect = commaPointer.GetCharacterRect(LogicalDirection.Forward);
            m_ContactPicker.SetPopupPosition(commaRect.Left);

            this.FilterText = new TextRange(commaPointer, caretPointer).Text.TrimStart();
            var paragraph = this.m_InputBox.Document.Blocks.FirstBlock as Paragraph;

            if (paragraph != null)
            {
                this.SelectedContacts.Clear();

                foreach (var inline in paragraph.Inlines)
                {
                    var InlineUIContainer = inline as InlineUIContainer;
                    if (InlineUIContainer == null) continue;

                    var border = InlineUIContainer.Child as Border;
                    if (border == null) continue;

                    var textBlock = border.Child as TextBlock;
                    if (textBlock == null) continue;

                    var contact = textBlock.Tag as Contact;
                    if (contact == null) continue;

                    if (this.SelectedContacts.Contains(contact) == false)
                    {
                        this.SelectedContacts.Add(contact);
                    }
                }
            }
            else
            {
                if (m_InputBox != null && m_InputBox.IsFocused)
                {
                    this.SelectedContacts.Clear();
                }
            }

            // The query is asynchronous, so the Contacts checked below may still hold results from
            // an earlier filter. GetSearchResult opens the picker later, when its own results
            // arrive.
            GetSearchResult();

            if (String.IsNullOrEmpty(FilterText) || Contacts == null || (Contacts != null && Contacts.Count <= 0))
            {
                this.IsContactPickerOpen = false;
            }

            EventManager.Instance.Send(new RefreshGroupMessageEvent());
        }

        /// <summary>
        /// Skips the query when Contacts is null or the filter is blank. The reply is handled on
        /// the UI thread.
        /// </summary>
        private void GetSearchResult()
        {
            if (null == Contacts || String.IsNullOrWhiteSpace(FilterText)) return;

            ContactSelectFilterResultForRegistered selectRegisteredContactResult = new ContactSelectFilterResultForRegistered
            {
                QueryString = FilterText
            };

            EvmevoRepository<ContactSelectFilterResultForRegistered>.Instance
                  .LoadByPost(
                      selectRegisteredContactResult,
                      new Dictionary<string, object>
                      {
                        { "q", FilterText },
                      },
                        result =>
                        {
                            UIRunner.Instance.Invoke(() =>
                            {
                                LogManager.Instance.LogInfo(String.Format("Query String: {0}, Filter Text: {1}", selectRegisteredContactResult.QueryString, FilterText));
                                // QueryString was captured when the request was made. A reply
                                // whose query no longer matches the current FilterText is dropped,
                                // so a slow older reply cannot overwrite newer results.
                                if (selectRegisteredContactResult.QueryString.Equals(FilterText))
                                {
                                    Contacts.Clear();
                                    foreach (var item in result)
                                    {
                                        // Leaves out profiles that already have a chip and the
                                        // signed-in user. The picker opens only if at least one
                                        // result remains.
                                        if (!SelectedContacts.Any(x => x.Profile.Id == item.ProfileId))
                                        {
                                            if (CurrentUser.Id != item.ProfileId)
                                            {
                                                Contacts.Add(new Contact()
                                                {
                                                    Profile = new Profile()
                                                    {
                                                        Id = item.ProfileId,
                                                        Email = item.Email,
                                                        FullName = item.FullName,
                                                    }
                                                });
                                            }
                                        }
                                    }

                                    if (Contacts != null && Contacts.Count > 0)
                                        IsContactPickerOpen = true;
                                    else
                                        IsContactPickerOpen = false;
                                }
                            });
                        }, err =>
                        {

                        }, true);
        }

        /// <summary>
        /// Read fresh from UserManager on every access.
        /// </summary>
        private Profile CurrentUser { get { return UserManager.Instance.GetUser(); } }

        private void ContactPicker_ContactSelected(Object sender, ContactPicker.ContactSelectedEventArgs e)
        {
            this.AddContactToInputBox(e.Contact);
            this.IsContactPickerOpen = false;
        }

        /// <summary>
        /// Escape always sends CancelCreateGroupMessageEvent and is marked handled, whether or not
        /// the picker is open.
        /// </summary>
        private void InputBox_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                EventManager.Instance.Send(new CancelCreateGroupMessageEvent());
                e.Handled = true;
            }
            else if (this.IsContactPickerOpen)
            {
                // Keys handled in this switch are consumed even when nothing happens. Tab, Enter
                // or comma with no highlighted contact still do not reach the text box. Right and
                // any unlisted key return early and pass through.
                switch (e.Key)
                {
                    case Key.Up:
                        this.m_ContactPicker.MoveToPreviousSelectedItem();
                        break;
                    case Key.Down:
                        this.m_ContactPicker.MoveToNextSelectedItem();
                        break;
                    case Key.Tab:
                    case Key.Enter:
                    case Key.OemComma:
                        if (this.m_ContactPicker.SelectedContact != null)
                        {
                            this.AddContactToInputBox(this.m_ContactPicker.SelectedContact);
                            this.IsContactPickerOpen = false;
                        }
                        break;
                    case Key.Escape:
                        this.IsContactPickerOpen = false;
                        break;
                    case Key.Right:
                        return;
                    default:
                        return;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears the selection, then removes the typed filter text. With no chip before the caret,
        /// everything from the start of the document to the caret is deleted. Otherwise the text
        /// from the last chip to the caret becomes a single space. The new chip and a trailing
        /// space run are then inserted at the end of the selection.
        /// </summary>
        private void AddContactToInputBox(Contact contact)
        {
            ignoreTextChangedEvent = true;
            try
            {
                this.m_InputBox.Selection.Text = String.Empty;

                bool isUIContainer;
                TextPointer caretPointer = this.m_InputBox.CaretPosition;
                TextPointer commaPointer = SearchForComma(caretPointer, out isUIContainer);

                if (commaPointer == null)
                {
                    this.m_InputBox.Selection.Select(this.m_InputBox.Document.ContentStart, caretPointer);
                    this.m_InputBox.Selection.Text = String.Empty;
                }
                else
                {
                    this.m_InputBox.Selection.Select(commaPointer, caretPointer);
                    // For example, a chip for Ann followed by " bo|" becomes the Ann chip, a
                    // space, a chip for Bob and a space, with the caret moved to the end of the
                    // document.
                    this.m_InputBox.Selection.Text = " ";
                }

                var border = new Border();
                border.Padding = new Thickness(0);
                border.Margin = new Thickness(0, 0, 0, -3);
                border.Background = new BrushConverter().ConvertFrom(TEXT_BACKGROUND_COLOR) as SolidColorBrush;
                border.CornerRadius = new CornerRadius(5);

                var text = new TextBlock();
                text.Tag = contact;
                text.Text = contact.Profile.FullName;
                text.TextWrapping = TextWrapping.NoWrap;
                text.TextTrimming = TextTrimming.CharacterEllipsis;
                text.MaxWidth = 450;
                text.Margin = new Thickness(3, 0, 3, 0);

                border.Child = text;

                // This constructor inserts the container at the given position. The Run
                // constructor below likewise inserts its space right after the chip.
                var inline = new InlineUIContainer(border, this.m_InputBox.Selection.End);

                new Run(" ", inline.ContentEnd);

                this.m_InputBox.CaretPosition = this.m_InputBox.Document.ContentEnd;
                this.m_InputBox.ScrollToEnd();
                this.m_InputBox.Focus();
            }
            finally
            {
                // The flag is reset even if an insertion throws. Because the TextChanged events
                // raised during these edits were skipped, SelectedContacts is rebuilt by hand
                // below.
                ignoreTextChangedEvent = false;
            }

            Paragraph paragraph = this.m_InputBox.Document.Blocks.FirstBlock as Paragraph;

            if (paragraph != null)
            {
                this.SelectedContacts.Clear();

                foreach (var inline in paragraph.Inlines)
                {
                    var InlineUIContainer = inline as InlineUIContainer;
                    if (InlineUIContainer == null) continue;

                    var border = InlineUIContainer.Child as Border;
                    if (border == null) continue;

                    var textBlock = border.Child as TextBlock;
                    if (textBlock == null) continue;

                    var tagContact = textBlock.Tag as Contact;
                    if (tagContact == null) continue;

                    if (this.SelectedContacts.Contains(tagContact) == false)
                    {
                        this.SelectedContacts.Add(tagContact);
                    }
                }

                // Hands the picker the same collection instance, not a copy.
                m_ContactPicker.SelectedContacts = SelectedContacts;
                EventManager.Instance.Send(new RefreshGroupMessageEvent());
            }
        }

        private static TextPointer SearchForComma(TextPointer startPos)
        {
            bool isUIContainer;

            return SearchForComma(startPos, out isUIContainer);
        }

        /// <summary>
        /// Walks backward through consecutive Runs from startPos until it reaches an
        /// InlineUIContainer. It returns that container's ContentEnd and sets isUIContainer to
        /// true. It returns null if the first inline is reached while still on a Run, or if it
        /// meets any other inline type.
        /// </summary>
        private static TextPointer SearchForComma(TextPointer startPos, out bool isUIContainer)
        {
            startPos.GetTextInRun(LogicalDirection.Backward);
            var startParent = startPos.Parent as Inline;
            // When the pointer sits directly in the paragraph rather than inside an inline, the
            // search starts from the paragraph's last inline.
            if (startParent == null && startPos.Paragraph != null)
            {
                startParent = startPos.Paragraph.Inlines.LastInline;
            }

            var run = startParent as Run;
            if (run != null)
            {
                if (run.PreviousInline != null)
                {
                    // Given a Run holding " bo" after a chip, this recurses with the chip's
                    // ContentEnd. That pointer's parent is the chip container, so the next call
                    // returns it.
                    return SearchForComma(run.PreviousInline.ContentEnd, out isUIContainer);
                }
                else
                {
                    isUIContainer = false;
                    return null;
                }
            }
            else if (startParent is InlineUIContainer)
            {
                isUIContainer = true;
                return startParent.ContentEnd;
            }
            isUIContainer = false;
            return null;
        }
    }
}
