/*
 * Provides a popup list for choosing a Contact by keyboard or by mouse. A key pressed while the
 * popup is closed opens it, Escape closes it and Return confirms the current SelectedContact. A
 * click on a list item selects that contact directly, and both ways of confirming raise
 * ContactSelected and close the popup. Opening through IsOpen scrolls the list to the top and
 * preselects the first visible contact, and the Move methods step the selection over contacts
 * whose IsVisible is false. Changes to SelectedContact are re-raised as the bubbling
 * SelectedContactChanged routed event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Models;

namespace RenveDex.Controls
{
    [TemplatePart(Name = PART_ContactListView, Type = typeof(ListView))]
    [TemplatePart(Name = PART_ContactPickerPopup, Type = typeof(Popup))]
    public class ContactPicker : Control
    {
        private const string PART_ContactPickerPopup = "PART_ContactPickerPopup";
        private const string PART_ContactListView = "PART_ContactListView";
        private ListView m_ContactListView;
        private Popup m_Popup;

        public ObservableCollection<Contact> Contacts
        {
            get { return (ObservableCollection<Contact>) GetValue(ContactsProperty); }
            set { SetValue(ContactsProperty, value); }
        }

        public static readonly DependencyProperty ContactsProperty =
            DependencyProperty.Register("Contacts", typeof (ObservableCollection<Contact>), typeof (ContactPicker));

        public bool IsOpen
        {
            get { return (bool) GetValue(IsOpenProperty); }
            // These side effects run only when IsOpen is assigned through this wrapper, as the key
            // and click handlers do; a binding or SetValue changes the value without them. Opening
            // scrolls and preselects before the value changes, so the ListView from
            // OnApplyTemplate must already exist. Closing releases any mouse capture the control
            // holds.
            set
            {
                if (value)
                {
                    SetListViewScrollToHome();
                }
                else
                {
                    ReleaseMouseCapture();
                }

                SetValue(IsOpenProperty, value);
            }
        }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(ContactPicker));

        public string FilterText
        {
            get { return (string) GetValue(FilterTextProperty); }
            set { SetValue(FilterTextProperty, value); }
        }

        public static readonly DependencyProperty FilterTextProperty =
            DependencyProperty.Register("FilterText", typeof(string), typeof(ContactPicker));

        public Contact SelectedContact
        {
            get { return (Contact) GetValue(SelectedContactProperty); }
            set { SetValue(SelectedContactProperty, value); }
        }

        /// <summary>
        /// Two-way by default, so a bound source receives contacts that are clicked or confirmed
        /// with Return. The default is one Contact created at registration and shared by every
        /// picker with no value of its own, so SelectedContact starts out non-null.
        /// </summary>
        public static readonly DependencyProperty SelectedContactProperty =
            DependencyProperty.Register("SelectedContact", typeof (Contact), typeof (ContactPicker),
                                        new FrameworkPropertyMetadata(new Contact(),
                                                                      FrameworkPropertyMetadataOptions.
                                                                          BindsTwoWayByDefault,
                                                                      OnSelectedContactPropertyChanged));

        private static void OnSelectedContactPropertyChanged(DependencyObject d,
                                                             DependencyPropertyChangedEventArgs e)
        {
            var controlIns = d as ContactPicker;
            if (controlIns != null)
                controlIns.OnSelectedContactChanged((Contact) e.OldValue, (Contact) e.NewValue);
        }

        public ObservableCollection<Contact> SelectedContacts
        {
            get { return (ObservableCollection<Contact>) GetValue(SelectedContactsProperty); }
            set { SetValue(SelectedContactsProperty, value); }
        }

        public static readonly DependencyProperty SelectedContactsProperty =
            DependencyProperty.Register("SelectedContacts", typeof (ObservableCollection<Contact>), typeof (ContactPicker));

        public class ContactSelectedEventArgs : EventArgs
        {
            public ContactSelectedEventArgs(Contact contact)
            {
                Contact = contact;
            }

            public Contact Contact { get; private set; }
        }

        public delegate void ContactSelectedEventHandler(object sender, ContactSelectedEventArgs e);

        /// <summary>
        /// Raises SelectedContactChanged as a bubbling event carrying the old and new contacts, so
        /// ancestors can listen without subscribing to the picker itself.
        /// </summary>
        private void OnSelectedContactChanged(Contact oldValue, Contact newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<Contact>(oldValue, newValue);
            args.RoutedEvent = SelectedContactChangedEvent;
            RaiseEvent(args);
        }

        /// <summary>
        /// Plain CLR event raised when a contact is confirmed by Return or by a click; a click on a
        /// list item does nothing unless this event has a subscriber.
        /// </summary>
        public event ContactSelectedEventHandler ContactSelected;

        public event RoutedPropertyChangedEventHandler<Contact> SelectedContactChanged
        {
            add { AddHandler(SelectedContactChangedEvent, value); }
            remove { RemoveHandler(SelectedContactChangedEvent, value); }
        }

        public static readonly RoutedEvent SelectedContactChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedContactChanged", RoutingStrategy.Bubble,
                                             typeof (RoutedPropertyChangedEventHandler<Contact>), typeof (ContactPicker));

        public ContactPicker()
        {
            Keyboard.AddKeyDownHandler(this, OnKeyDown);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_Popup = GetTemplateChild(PART_ContactPickerPopup) as Popup;
            m_ContactListView = GetTemplateChild(PART_ContactListView) as ListView;

            // Bases the item style on the ContactListItem resource and adds a PreviewMouseDown
            // setter, so every generated container sends clicks to Contact_PreviewMouseDown.
            // FindResource throws if the resource is missing, and the ListView part must exist or
            // the assignment below fails.
            Style itemContainerStyle = new Style(typeof(ListBoxItem), (Style)FindResource("ContactListItem"));
            itemContainerStyle.Setters.Add(new EventSetter(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(Contact_PreviewMouseDown)));
            m_ContactListView.ItemContainerStyle = itemContainerStyle;
        }

        private void Contact_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var listBoxItem = sender as ListBoxItem;
            var item = listBoxItem.Content as Contact;            
            // The event's sender is the clicked ListBoxItem, not the picker. Marking the
            // tunnelling preview handled also marks the following MouseDown, so the item's own
            // click handling is skipped after the popup closes.
            if (ContactSelected != null && item != null)
            {
                SelectedContact = item;
                ContactSelected(sender, new ContactSelectedEventArgs(item));
                IsOpen = false;
                e.Handled = true;                
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {      
            // While the popup is closed, any key, Escape and Return included, only opens it and is
            // consumed.
            if (!IsOpen)
            {
                IsOpen = true;
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Escape)
            {
                IsOpen = false;
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return)
            {
                // Return confirms only a non-null contact whose Profile.IsRegistered is true;
                // otherwise the key stays unhandled and the popup stays open. Keys other than
                // Escape and Return pass through unhandled while the popup is open.
                if (SelectedContact != null && SelectedContact.Profile.IsRegistered)
                {
                    IsOpen = false;
                    e.Handled = true;

                    if (ContactSelected != null)
                    {
                        ContactSelected(sender, new ContactSelectedEventArgs(SelectedContact));
                    }
                }
            }
        }

        private void OnMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {            
            IsOpen = false;
        }

        private void FocusOnListViewItem(ListView listView)
        {
            ListViewItem lvi = (ListViewItem)listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem);
            if (lvi == null && listView.Items.Count > 0)
            {
                lvi = (ListViewItem)listView.ItemContainerGenerator.ContainerFromItem(listView.Items[0]);
            }
            if (lvi != null)
            {
                lvi.Focus();
            }
        }

        private void SetListViewScrollToHome()
        {
            // Scrolls the inner ScrollViewer to the top if one is found, then selects the first
            // contact whose IsVisible is true, or clears the selection when none is visible.
            var scrollViewer = VisualHelper.FindChildOfType<ScrollViewer>(m_ContactListView);   
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHome();
            }

            m_ContactListView.SelectedItem = m_ContactListView.Items.Cast<Contact>().FirstOrDefault(x => x.IsVisible);
        }

        public void MoveToPreviousSelectedItem()
        {
            var selectedIndex = m_ContactListView.SelectedIndex;
            // Take(selectedIndex).Reverse() walks the items above the current one, nearest first.
            // For example, with index 3 selected, item 2 hidden and item 1 visible, item 1 is
            // selected. With no selection (index -1) or no visible item above, the selection is
            // unchanged.
            var selectedItem = m_ContactListView.Items.Cast<Contact>().Take(selectedIndex).Reverse().FirstOrDefault(x => x.IsVisible);
            if (selectedItem != null)
            {
                m_ContactListView.SelectedItem = selectedItem;
                m_ContactListView.ScrollIntoView(selectedItem);
            }
        }

        public void MoveToNextSelectedItem()
        {
            var selectedIndex = m_ContactListView.SelectedIndex;
            // Skip(selectedIndex + 1) starts just below the current item. With no selection this
            // is Skip(0), so the first visible contact is chosen. If nothing visible follows, the
            // selection stays as it is.
            var selectedItem = m_ContactListView.Items.Cast<Contact>().Skip(selectedIndex + 1).FirstOrDefault(x => x.IsVisible);
            if (selectedItem != null)
            {
                m_ContactListView.SelectedItem = selectedItem;
                m_ContactListView.ScrollIntoView(selectedItem);
            }
        }

        public int ItemsCount
        {
            get
            {
                // Counts only the contacts whose IsVisible is true, not every item.
                return m_ContactListView.Items.Cast<Contact>().Count(x => x.IsVisible);
            }
        }

        public void SetPopupPosition(double horizontalOffset)
        {
            m_Popup.HorizontalOffset = horizontalOffset;
        }
    }
}
