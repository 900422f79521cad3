/*
 * Contact model from /contacts with client-side Flag and IsVisible flags, each raising a property
 * change only when its value changes. FilterByName sets IsVisible on each contact from a name
 * match.
 */
using System;
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/contacts", RemoteType = "contact")]
    public class Contact : EvmevoModel
    {
        private bool _flag;
        /// <summary>
        /// Contacts start visible until a filter hides them.
        /// </summary>
        private bool _isVisible = true;

        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsNotSearchResult { get; set; }

        public bool Flag
        {
            get { return _flag; }
            set
            {
                if (_flag != value)
                {
                    _flag = value;
                    RaisePropertyChanged(() => Flag);
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }

        /// <summary>
        /// Shows the contacts whose name holds the typed text (any case); a blank text shows them all.
        /// </summary>
        public static void FilterByName(IEnumerable<Contact> contacts, string filterText)
        {
            foreach (Contact contact in contacts)
            {
                // Profile must be set. A null FullName is treated as empty, so that contact is
                // hidden by any non-blank filter. For example, " ann " trims to "ann" and matches
                // "Joanne".
                contact.IsVisible = string.IsNullOrWhiteSpace(filterText) || (contact.Profile.FullName ?? string.Empty).IndexOf(filterText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }
    }
}
