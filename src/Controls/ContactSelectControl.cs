/*
 * Implements a templated WPF contact picker. Text typed after the last contact chip becomes
 * FilterText, which switches between the managed list tab (index 0) and the search results tab
 * (index 1) and posts a server search with a "q" parameter. Up and Down move the highlight through
 * the visible items of the active list, and Enter or a click picks the highlighted contact. For
 * Call and Message the pick goes to SelectedContact and a CloseContactViewEvent is sent; for Room
 * and InviteOthers it becomes an inline chip whose TextBlock Tag holds the Contact, and
 * SelectedContacts is rebuilt from those chips. OnApplyTemplate must run first, since it finds the
 * parts, hooks the handlers and creates both collections.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.Controls
{
    [TemplatePart(Name = PART_InputRichtTextBox, Type = typeof(RichTextBox))]
    [TemplatePart(Name = PART_DeleteButton, Type = typeof(Button))]
    [TemplatePart(Name = PART_Managed, Type = typeof(ListView))]
    [TemplatePart(Name = PART_All, Type = typeof(ListView))]
    [TemplatePart(Name = PART_WaterMarkTextBox, Type = typeof(TextBox))]
    public class ContactSelectControl : Control
    {
        #region Control

        /// <summary>
        /// Names looked up with GetTemplateChild in OnApplyTemplate; a part that is not found
        /// leaves its field null and its handlers unhooked there.
        /// </summary>
        private const string PART_InputRichtTextBox = "InputRichtTextBox";
        private const string PART_TabControl = "m_TabControlPart";
        private const string PART_Managed = "m_Managed";
        private const string PART_All = "m_All";
        private const string PART_WaterMarkTextBox = "WaterMarkTextBox";
        private const string PART_DeleteButton = "m_DeleteButton";

        /// <summary>
        /// Background of each contact chip built in AddContactToInputBox, parsed through
        /// BrushConverter on every insertion.
        /// </summary>
        private const string TEXT_BACKGROUND_COLOR = "#D3E6FB";

        private RichTextBox m_RichTextBox;
        private TabControl m_TabControl;
        private ListView m_ManagedListView;
        private ListView m_AllListView;
        private TextBox m_WaterMarkTextBox;
        private Button m_DeleteButton;

        /// <summary>
        /// True only while AddContactToInputBox edits the document, so m_richTextBox_TextChanged
        /// returns early instead of reading the chip insertion as typed filter text; the finally
        /// block resets it even if an edit throws.
        /// </summary>
        private bool ignoreTextChangedEvent;

        /// <summary>
        /// Contacts listed on the managed tab; ClickToAdd hides entries sharing a picked contact's
        /// Profile.Id, and m_richTextBox_TextChanged shows them again once their chip is gone.
        /// </summary>
        public static readonly DependencyProperty ManagedContactsProperty =
            DependencyProperty.Register("ManagedContacts", typeof(ObservableCollection<Contact>), typeof(ContactSelectControl));

        public ObservableCollection<Contact> ManagedContacts
        {
            get { return (ObservableCollection<Contact>)GetValue(ManagedContactsProperty); }
            set { SetValue(ManagedContactsProperty, value); }
        }

        /// <summary>
        /// Chooses what a pick does in DoClickOrEnter and m_RecentListView_PreviewMouseDown: Call
        /// and Message close the view with one contact, Room and InviteOthers add a chip.
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
            DependencyProperty.Register("DialogType", typeof(DialogType), typeof(ContactSelectControl));

        public DialogType DialogType
        {
            get { return (DialogType)GetValue(DialogTypeProperty); }
            set { SetValue(DialogTypeProperty, value); }
        }

        /// <summary>
        /// Set only for the Call and Message dialog types, just before CloseContactViewEvent is
        /// sent.
        /// </summary>
        public static readonly DependencyProperty SelectedContactProperty =
           DependencyProperty.Register("SelectedContact", typeof(Contact), typeof(ContactSelectControl));

        public Contact SelectedContact
        {
            get { return (Contact)GetValue(SelectedContactProperty); }
            set { SetValue(SelectedContactProperty, value); }
        }

        public static readonly DependencyProperty IsLoadingDataProperty =
         DependencyProperty.Register("IsLoadingData", typeof(bool), typeof(ContactSelectControl));

        public bool IsLoadingData
        {
            get { return (bool)GetValue(IsLoadingDataProperty); }
            set { SetValue(IsLoadingDataProperty, value); }
        }

        /// <summary>
        /// Set when a search is posted and cleared by the result or error handler, but only if that
        /// response's query still equals FilterText.
        /// </summary>
        public static readonly DependencyProperty IsSearchingProperty =
         DependencyProperty.Register("IsSearching", typeof(bool), typeof(ContactSelectControl));

        public bool IsSearching
        {
            get { return (bool)GetValue(IsSearchingProperty); }
            set { SetValue(IsSearchingProperty, value); }
        }

        /// <summary>
        /// Text between the end of the last chip (or the document start) and the caret, with
        /// leading whitespace trimmed; any non-blank value switches to the search tab.
        /// </summary>
        public static readonly DependencyProperty FilterTextProperty =
        DependencyProperty.Register("FilterText", typeof(string), typeof(ContactSelectControl));

        public string FilterText
        {
            get { return (string)GetValue(FilterTextProperty); }
            set { SetValue(FilterTextProperty, value); }
        }

        /// <summary>
        /// Search results shown in the all-contacts list; replaced with an empty collection in
        /// OnApplyTemplate and refilled by HandleResult.
        /// </summary>
        public static readonly DependencyProperty FilterContactsProperty =
      DependencyProperty.Register("FilterContacts", typeof(ObservableCollection<Contact>), typeof(ContactSelectControl));

        public ObservableCollection<Contact> FilterContacts
        {
            get { return (ObservableCollection<Contact>)GetValue(FilterContactsProperty); }
            set { SetValue(FilterContactsProperty, value); }
        }

        /// <summary>
        /// Contacts currently shown as chips; rebuilt from the chips after each insertion and each
        /// text change, so deleting a chip also drops its contact.
        /// </summary>
        public static readonly DependencyProperty SelectedContactsProperty =
DependencyProperty.Register("SelectedContacts", typeof(ObservableCollection<Contact>), typeof(ContactSelectControl));

        public ObservableCollection<Contact> SelectedContacts
        {
            get { return (ObservableCollection<Contact>)GetValue(SelectedContactsProperty); }
            set { SetValue(SelectedContactsProperty, value); }
        }

        #endregion Control

        #region Custom Property

        /// <summary>
        /// Plain field, not a dependency property; true means the managed tab is active and the
        /// keys act on m_ManagedListView, false means they act on m_AllListView.
        /// </summary>
        private bool showManagedContact = true;

        public bool ShowManagedContact
        {
            get
            {
                return showManagedContact;
            }
            set
            {
                showManagedContact = value;
            }
        }
        
        #endregion Custom Property
                                
        /// <summary>
        /// Resolves the parts, hooks the handlers, resets both collections, and preselects the
        /// first managed contact now or once FinishToLoadManagedContactsEvent arrives.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            m_RichTextBox = GetTemplateChild(PART_InputRichtTextBox) as RichTextBox;
            m_ManagedListView = GetTemplateChild(PART_Managed) as ListView;
            m_AllListView = GetTemplateChild(PART_All) as ListView;
            m_DeleteButton = GetTemplateChild(PART_DeleteButton) as Button;           
            m_TabControl = GetTemplateChild(PART_TabControl) as TabControl;
            m_WaterMarkTextBox = GetTemplateChild(PART_WaterMarkTextBox) as TextBox;
            if (m_RichTextBox != null)
            {
                // A page this wide keeps chips and typed text on one long line instead of wrapping
                // at the box width.
                m_RichTextBox.Document.PageWidth = 2048;
                // With returns refused, all content stays in the first paragraph, which the chip
                // scans in this class read.
                m_RichTextBox.AcceptsReturn = false;
                m_RichTextBox.AcceptsTab = false;
                m_RichTextBox.PreviewKeyDown += m_richTextBox_PreviewKeyDown;
                m_RichTextBox.Loaded += m_richTextBox_Loaded;
                m_RichTextBox.TextChanged += m_richTextBox_TextChanged;
            }
            if (m_TabControl != null)
            {
                // Starts on the managed tab, matching the initial true value of
                // showManagedContact.
                m_TabControl.SelectedIndex = 0;
            }
            if (m_ManagedListView != null)
            {
                m_ManagedListView.PreviewMouseDown += m_RecentListView_PreviewMouseDown;
            }
            if (m_AllListView != null)
            {
                // Lets bindings inside the results list resolve against this control's properties.
                m_AllListView.DataContext = this;
                m_AllListView.PreviewMouseDown += m_AllListView_PreviewMouseDown;
            }
            if (m_WaterMarkTextBox != null)
            {
               ChangeWaterMark();
            }
            if (m_DeleteButton != null)
            {
                m_DeleteButton.PreviewMouseLeftButtonDown += m_DeleteButton_PreviewMouseLeftButtonDown;
            }

            // Fresh collections on each template application, so any earlier chips' contacts and
            // results are discarded.
            SelectedContacts = new ObservableCollection<Contact>();
            FilterContacts = new ObservableCollection<Contact>();
            // Managed contacts that are already loaded get a preselected first item now; otherwise
            // the event below does it once loading finishes.
            if (ManagedContacts != null && ManagedContacts.Count > 0)
            {
               ChangeDefaultSelectedItem();
            }
            EventManager.Instance.Register<FinishToLoadManagedContactsEvent>(this, arg =>
            {
                ChangeDefaultSelectedItem();
            });
        }

        /// <summary>
        /// Clearing the blocks raises TextChanged unsuppressed, which empties SelectedContacts,
        /// resets FilterText to empty, returns to the managed tab and makes every managed item
        /// visible again.
        /// </summary>
        void m_DeleteButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_RichTextBox.Document.Blocks.Clear();
            ChangeWaterMark();
        }

       

        /// <summary>
        /// Selects index 0 without checking IsVisible.
        /// </summary>
        private void ChangeDefaultSelectedItem()
        {
            m_ManagedListView.SelectedIndex = 0;
        }

        /// <summary>
        /// Content counts as present when the first block holds a chip or the whole text is not
        /// blank; then the watermark text is cleared and the delete button shown, else the
        /// SearchAllContacts resource text is shown and the button hidden.
        /// </summary>
        private void ChangeWaterMark()
        {
            var haschildren = m_RichTextBox.Document.Blocks.Any() &&
                (((Paragraph)m_RichTextBox.Document.Blocks.FirstBlock).Inlines.Any(inline => inline is InlineUIContainer) ||
                !string.IsNullOrWhiteSpace(GetWholeTextRange(m_RichTextBox).Text));
            if (m_WaterMarkTextBox != null)
            {
                if (haschildren)
                {
                    m_WaterMarkTextBox.Text = string.Empty;
                    m_DeleteButton.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {                   
                    m_WaterMarkTextBox.Text = Properties.Resources.SearchAllContacts;
                    m_DeleteButton.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Focus on load so the user can type a filter immediately.
        /// </summary>
        void m_richTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            m_RichTextBox.Focus();
            
        }

        #region Mouse Keyboard Event

        /// <summary>
        /// Index last moved to by Up or Down.
        /// </summary>
        private int savedIndex = -1;
        /// <summary>
        /// Runs before the RichTextBox handles the key, so marking Up, Down and Enter handled keeps
        /// the caret still while those keys drive the lists; other keys reach the box and edit the
        /// text normally.
        /// </summary>
        private void m_richTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Down:
                    e.Handled = true;
                    if (ShowManagedContact)
                    {
                        int index = m_ManagedListView.SelectedIndex;
                        // With nothing selected, Down selects the first item even if it is hidden.
                        if (index < 0)
                        {
                            m_ManagedListView.SelectedIndex = 0;
                        }
                        else
                        {
                            // Scans forward for the next visible contact, skipping hidden ones;
                            // e.g. from index 1 with item 2 hidden and item 3 visible it selects
                            // 3. If none is visible, the selection stays put.
                            if (index >= 0 && index < m_ManagedListView.Items.Count - 1)
                            {
                                for (int i = index + 1; i < m_ManagedListView.Items.Count; i++)
                                {
                                    if ((m_ManagedListView.Items[i] as Contact).IsVisible)
                                    {
                                        m_ManagedListView.SelectedItem = m_ManagedListView.Items[i];
                                        m_ManagedListView.ScrollIntoView(m_ManagedListView.SelectedItem);
                                        savedIndex = i;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A SelectedIndex of -1 starts the scan at 0, so the first Down selects
                        // the first visible result.
                        var currentindex = m_AllListView.SelectedIndex;
                        if (currentindex < m_AllListView.Items.Count - 1)
                        {
                            for (int i = currentindex + 1; i < m_AllListView.Items.Count; i++)
                            {
                                if ((m_AllListView.Items[i] as Contact).IsVisible)
                                {
                                    m_AllListView.SelectedItem = m_AllListView.Items[i];
                                    m_AllListView.ScrollIntoView(m_AllListView.SelectedItem);
                                    savedIndex = i;
                                    return;
                                }
                            }
                        }
                    }
                    break;
                case Key.Up:
                    e.Handled = true;
                    if (ShowManagedContact)
                    {
                        var currentindex = m_ManagedListView.SelectedIndex;
                        // At index 0 or with nothing selected Up does nothing; otherwise it scans
                        // backward past hidden items.
                        if (currentindex > 0)
                        {
                            for (int i = currentindex - 1; i >= 0; i--)
                            {
                                if ((m_ManagedListView.Items[i] as Contact).IsVisible)
                                {
                                    m_ManagedListView.SelectedItem = m_ManagedListView.Items[i];
                                    m_ManagedListView.ScrollIntoView(m_ManagedListView.SelectedItem);
                                    savedIndex = i;
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        var currentindex = m_AllListView.SelectedIndex;
                        if (currentindex > 0)
                        {
                            for (int i = currentindex - 1; i >= 0; i--)
                            {
                                if ((m_AllListView.Items[i] as Contact).IsVisible)
                                {
                                    m_AllListView.SelectedItem = m_AllListView.Items[i];
                                    m_AllListView.ScrollIntoView(m_AllListView.SelectedItem);
                                    savedIndex = i;
                                    return;
                                }
                            }
                        }
                    }
                    break;       
                // Picks the highlighted item of the active list. After a managed pick the
                // highlight moves to the next visible item, wrapping to the first visible one;
                // e.g. picking index 4 of 5 with none visible after it selects the lowest visible
                // index.
                case Key.Enter:
                    {
                        e.Handled = true;
                        Contact selectedContact = null;
                        bool needToSelectedNext = false;
                        if (ShowManagedContact)
                        {
                            selectedContact = m_ManagedListView.SelectedItem as Contact;
                            needToSelectedNext = true;
                        }
                        else
                        {
                            selectedContact = m_AllListView.SelectedItem as Contact;
                        }
                        DoClickOrEnter(selectedContact);
                        if (needToSelectedNext)
                        {
                            // IndexOf gives -1 when nothing was picked, so the forward scan then
                            // starts at 0.
                            var selectedindex = m_ManagedListView.Items.IndexOf(selectedContact);
                            for (int i = selectedindex + 1; i < m_ManagedListView.Items.Count; i++)
                            {
                                if ((m_ManagedListView.Items[i] as Contact).IsVisible)
                                {
                                    m_ManagedListView.SelectedItem = m_ManagedListView.Items[i];
                                    return;
                                }
                            }

                            for (int i = 0; i < m_ManagedListView.Items.Count; i++)
                            {
                                if ((m_ManagedListView.Items[i] as Contact).IsVisible)
                                {
                                    m_ManagedListView.SelectedItem = m_ManagedListView.Items[i];
                                    return;
                                }
                            }                            
                        }

                    }
                    break;
            }
        }

        private void m_AllListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ContainerFromElement is null when the press landed outside an item, such as on empty
            // space, so those presses are ignored.
            ListBoxItem item = ItemsControl.ContainerFromElement(sender as ListView, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item == null) { return; }
            var selectedContact = (sender as ListView).SelectedItem as Models.Contact;
            DoClickOrEnter(selectedContact);
        }

        /// <summary>
        /// Null picks are ignored. Afterwards the managed tab is restored, because chip insertion
        /// removes the filter text with TextChanged suppressed and so does not switch tabs back by
        /// itself.
        /// </summary>
        private void DoClickOrEnter(Contact selectedContact)
        {
            if (selectedContact == null)
            {
                return;
            }
            switch (DialogType)
            {
                case DialogType.Call:
                case DialogType.Message:
                    {
                        SelectedContact = selectedContact;
                        EventManager.Instance.Send(new CloseContactViewEvent()
                        {
                            contact = selectedContact
                        });
                    }
                    break;
                case DialogType.Room:
                case DialogType.InviteOthers:
                    {
                        ClickToAdd(selectedContact);
                    }
                    break;
            }
            m_TabControl.SelectedIndex = 0;
            ShowManagedContact = true;
        }

        /// <summary>
        /// Same dispatch as DoClickOrEnter for the managed list, except the tab and
        /// ShowManagedContact are left unchanged.
        /// </summary>
        private void m_RecentListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = ItemsControl.ContainerFromElement(sender as ListView, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item == null) { return; }
            var selectedContact = (sender as ListView).SelectedItem as Models.Contact;
            if (selectedContact == null)
            {
                return;
            }
            switch (DialogType)
            {
                case DialogType.Call:
                case DialogType.Message:
                    {
                        SelectedContact = selectedContact;
                        EventManager.Instance.Send(new CloseContactViewEvent()
                        {
                            contact = selectedContact
                        });
                    }
                    break;
                case DialogType.Room:
                case DialogType.InviteOthers:
                    {
                        ClickToAdd(selectedContact);
                    }
                    break;
            }
        }       

        /// <summary>
        /// A contact already in SelectedContacts is ignored. Every managed entry with the same
        /// Profile.Id is hidden, so a person picked from the search results also disappears from
        /// the managed list.
        /// </summary>
        private void ClickToAdd(Contact contact)
        {
            if (SelectedContacts.Contains(contact))
            {
                return;
            }
            SelectedContacts.Add(contact);
            foreach (var item in ManagedContacts)
            {
                if (item.Profile.Id == contact.Profile.Id)
                {
                    item.IsVisible = false;
                }
            }
            AddContactToInputBox(contact);
        }

        /// <summary>
        /// Replaces the typed filter text with a chip. Example: with "[Ann] bo|", the range from
        /// Ann's chip end to the caret (" bo") becomes " ", the Bob chip and a trailing space Run
        /// follow, giving "[Ann] [Bob] ". With no chip before the caret the text from the document
        /// start is removed instead.
        /// </summary>
        private void AddContactToInputBox(Contact contact)
        {
            ignoreTextChangedEvent = true;
            try
            {
                // Clears any selected text first so the caret marks where the filter text ends.
                m_RichTextBox.Selection.Text = string.Empty;
                var endPosition = m_RichTextBox.CaretPosition;
                bool isUIContainer;
                var startPosition = SearchForComma(endPosition, out isUIContainer);
                
                if (startPosition == null)
                {
                    m_RichTextBox.Selection.Select(m_RichTextBox.Document.ContentStart, endPosition);
                    m_RichTextBox.Selection.Text = string.Empty;
                }
                else
                {
                    m_RichTextBox.Selection.Select(startPosition, endPosition);
                    m_RichTextBox.Selection.Text = " ";
                }

                #region UIContainer
               
                var uiContainer = new Border();
                uiContainer.Padding = new Thickness(0, 0, 0, 0);
                uiContainer.Margin = new Thickness(0, 0, 0, -3);
                uiContainer.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(TEXT_BACKGROUND_COLOR);
                uiContainer.CornerRadius = new CornerRadius(5);
                var textBlock = new TextBlock();
                textBlock.Tag = contact;
                textBlock.Text = contact.Profile.FullName;
                textBlock.TextWrapping = TextWrapping.NoWrap;
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                textBlock.MaxWidth = 450;
                textBlock.Margin = new Thickness(3, 0, 3, 0);
                uiContainer.Child = textBlock;


                // Both constructors insert their element at the given position: the chip at the
                // end of the replaced range, then a space Run right after the chip.
                var inlineUIContainer = new InlineUIContainer(uiContainer, m_RichTextBox.Selection.End);
                var span = new Run(" ", inlineUIContainer.ContentEnd);
                #endregion UIContainer

                // Caret moves to the end so further typing follows the new chip and SearchForComma
                // finds it as the filter start.
                m_RichTextBox.CaretPosition = m_RichTextBox.Document.ContentEnd;
                m_RichTextBox.ScrollToEnd();
                m_RichTextBox.Focus();
            }
            finally
            {
                ignoreTextChangedEvent = false;
            }
            // Rebuilds SelectedContacts from the chips in document order, skipping duplicates, so
            // it matches the document exactly.
            var paragraph = m_RichTextBox.Document.Blocks.FirstBlock as Paragraph;
            if (paragraph != null)
            {
                SelectedContacts.Clear();
                foreach (var inline in ((Paragraph)paragraph).Inlines)
                {
                    var uiContainerBlock = inline as InlineUIContainer;
                    if (uiContainerBlock != null)
                    {
                        var target = (((uiContainerBlock.Child as Border).Child as TextBlock).Tag as Contact);
                        if (target != null && !SelectedContacts.Contains(target))
                        {
                            SelectedContacts.Add(target);
                        }
                    }
                }
            }
           ChangeWaterMark();
        }

        /// <summary>
        /// Example: with "[Ann] bo" and the caret at the end, FilterText is "bo" and the search tab
        /// opens; with "[Ann] " it is empty and the managed tab returns.
        /// </summary>
        void m_richTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ignoreTextChangedEvent)
                return;
            var endposition = m_RichTextBox.CaretPosition;
            var startPosition = SearchForComma(endposition) ?? m_RichTextBox.Document.ContentStart;
            var elementRect = startPosition.GetCharacterRect(LogicalDirection.Forward);
            FilterText = new TextRange(startPosition, endposition).Text.TrimStart();
            if (!String.IsNullOrWhiteSpace(FilterText))
            {
                m_TabControl.SelectedIndex = 1;
                ShowManagedContact = false;
            }
            else
            {
                m_TabControl.SelectedIndex = 0;
                ShowManagedContact = true;
            }
            //remove the containers not in the rich text box
            SelectedContacts.Clear();
            // A missing first paragraph means the document was emptied, which the else branch
            // handles.
            if (m_RichTextBox.Document.Blocks.FirstBlock is System.Windows.Documents.Paragraph)
            {
                var paragraph = m_RichTextBox.Document.Blocks.FirstBlock as Paragraph;
                if (paragraph != null)
                {
                    foreach (var inline in ((Paragraph)paragraph).Inlines)
                    {
                        var uiContainerBlock = inline as InlineUIContainer;
                        if (uiContainerBlock != null)
                        {
                            var target = (((uiContainerBlock.Child as Border).Child as TextBlock).Tag as Contact);
                            if (target != null && !SelectedContacts.Contains(target))
                            {
                                SelectedContacts.Add(target);
                            }
                        }
                    }
                }

                // Shows again every managed contact whose Profile.Id no longer matches a chip,
                // undoing ClickToAdd's hiding after a chip is deleted.
                foreach (var item in ManagedContacts)
                {
                    if (!SelectedContacts.Any(x => x.Profile.Id == item.Profile.Id))
                    {
                        item.IsVisible = true;
                    }
                }

                // Returns at once for a blank filter; otherwise the results arrive asynchronously
                // through HandleResult.
                GetSearchResult();

                // Highlights the first visible item of each list so Enter picks it; the results
                // list still holds the earlier results until the new search answers.
                if (m_ManagedListView != null && m_ManagedListView.Items.Count > 0)
                {
                    foreach (var item in m_ManagedListView.Items)
                    {
                        if ((item as Contact).IsVisible)
                        {
                            m_ManagedListView.SelectedItem = item;
                            break;
                        }
                    }
                }
                if (m_AllListView != null && m_AllListView.Items.Count > 0)
                {
                    foreach (var item in m_AllListView.Items)
                    {
                        if ((item as Contact).IsVisible)
                        {
                            m_AllListView.SelectedItem = item;
                            break;
                        }
                    }
                }
                ChangeWaterMark();
            }
            else
            {
                // With no paragraph left every managed item becomes visible again.
                if (m_ManagedListView != null && m_ManagedListView.Items.Count > 0)
                {
                    foreach (var item in m_ManagedListView.Items)
                    {
                        (item as Contact).IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Message dialogs query with ContactSelectFilterResult and the other types with
        /// ContactSelectFilterResultForRegistered; both post FilterText as "q". Each callback
        /// carries the query it was sent with, so a late answer can be matched against the current
        /// FilterText.
        /// </summary>
        private void GetSearchResult()
        {
            if (FilterContacts == null || string.IsNullOrWhiteSpace(FilterText))
            {
                return;
            }
            IsSearching = true;

            if (DialogType == ViewModels.DialogType.Message)
            {
                var filterContact = new ContactSelectFilterResult
                {
                    QueryString = FilterText
                };
                EvmevoRepository<ContactSelectFilterResult>.Instance.LoadByPost(
                    filterContact,
                    new Dictionary<string, object>
                        {
                            { "q", FilterText },
                        },
                    (IList<ContactSelectFilterResult> result) =>
                    {
                        this.HandleResult(result, filterContact.QueryString);
                    },
                    (IEvmevoRepositoryError err) =>
                    {
                        HandleSearchError(filterContact.QueryString, err.Message);
                    },
                    true);
            }
            else
            {
                var filterContact = new ContactSelectFilterResultForRegistered
                {
                    QueryString = FilterText
                };
                EvmevoRepository<ContactSelectFilterResultForRegistered>.Instance.LoadByPost(
                    filterContact,
                    new Dictionary<string, object>
                        {
                            { "q", FilterText },
                        },
                    (IList<ContactSelectFilterResultForRegistered> result) =>
                    {
                        this.HandleResult(result, filterContact.QueryString);
                    },
                    (IEvmevoRepositoryError err) =>
                    {
                        HandleSearchError(filterContact.QueryString, err.Message);
                    },
                    true);
            }
        }

        /// <summary>
        /// Always logs the failure, then clears IsSearching only if the failed query is still the
        /// current filter, so an older failure does not end a newer search.
        /// </summary>
        private void HandleSearchError(string queryString, string errMessage)
        {
            LogManager.Instance.LogError(string.Format("Failed to search key word: {0}, error: {1}", queryString, errMessage));
            UIRunner.Instance.Invoke(() =>
            {
                if (queryString.Equals(FilterText))
                {
                    IsSearching = false;
                }
            });
        }

        /// <summary>
        /// Applies results through UIRunner only when their query still equals FilterText; e.g.
        /// after typing "bo" then "bob", the "bo" answer is dropped. When a user is signed in,
        /// results already shown as chips and the signed-in user are skipped, and each remaining
        /// result becomes a new Contact.
        /// </summary>
        private void HandleResult<T>(IList<T> results,string QueryString)       
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                if (QueryString.Equals(FilterText))
                {
                    FilterContacts.Clear();
                    foreach (var result in results)
                    {
                        var contact = result as ContactSelectFilterResult;
                        if (CurrentUser != null)
                        {
                            if (SelectedContacts != null
                                && SelectedContacts.Any(x => x.Profile.Id == contact.ProfileId))
                            {
                                continue;
                            }

                            if (CurrentUser.Id == contact.ProfileId)
                            {
                                continue;
                            }
                        }

                        FilterContacts.Add(new Contact()
                        {
                            IsNotSearchResult = false,
                            Profile = new Profile()
                            {
                                Id = contact.ProfileId,
                                Email = contact.Email,
                                FullName = contact.FullName
                            }
                        });
                    }
                    IsSearching = false;
                }
            });
        }

        #endregion Mouse Keyboard Event

        #region Helper Methods
        /// <summary>
        /// Read from UserManager on every access, not cached.
        /// </summary>
        private Profile CurrentUser
        {
            get
            {
                return UserManager.Instance.GetUser();
            }
        }

        /// <summary>
        /// Range over the whole document, used to test whether any non-blank text is present.
        /// </summary>
        public TextRange GetWholeTextRange(RichTextBox m_richTextBox)
        {
            return new TextRange(m_richTextBox.Document.ContentStart, m_richTextBox.Document.ContentEnd);
        }

        /// <summary>
        /// Overload for callers that do not need to know whether a chip was found.
        /// </summary>
        private static TextPointer SearchForComma(TextPointer startPos)
        {
            bool isUIContainer;
            return SearchForComma(startPos, out isUIContainer);
        }

        /// <summary>
        /// Finds the end of the nearest chip before a position: Run inlines are stepped over
        /// backward through PreviousInline.ContentEnd until an InlineUIContainer is reached.
        /// Example: inlines [Run " ", chip Ann, Run " bo"] with the caret in the last run returns
        /// Ann's ContentEnd; returns null when the walk reaches a first Run with nothing before it.
        /// </summary>
        private static TextPointer SearchForComma(TextPointer startPos, out bool isUIContainer)
        {
            // look for a comma
            startPos.GetTextInRun(LogicalDirection.Backward);
            Inline inline = startPos.Parent as Inline;
            // A position not inside an inline, such as at paragraph level, starts from the
            // paragraph's last inline.
            if (inline == null && startPos.Paragraph != null)
            {
                inline = startPos.Paragraph.Inlines.LastInline;
            }

            if (inline is Run && inline.PreviousInline != null)
            {
                return SearchForComma(inline.PreviousInline.ContentEnd, out isUIContainer);
            }

            if (inline is InlineUIContainer)
            {
                isUIContainer = true;
                return inline.ContentEnd;
            }

            isUIContainer = false;
            return null;
        }
   
       

        #endregion Helper Methods
    }
}
