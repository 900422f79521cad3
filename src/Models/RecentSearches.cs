/*
 * One recent-search entry for display, holding the searched text, the contacts or rooms it
 * matched, and visibility and first-item flags. IsVisible starts true and notifies only on a
 * change. IsFirstItem notifies on every set.
 */
using System.Collections.Generic;

using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    public class RecentSearches : EvmevoModel
    {
        private bool _isVisible = true;
        private bool _isFirstItem;
        private List<MatchedItem> _matchedItems;

        public string SearchingContent { get; set; }
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }
        public bool IsFirstItem {
            get
            {
                return _isFirstItem;
            }
            set {
                _isFirstItem = value;
                // Raised even when the value is unchanged, unlike IsVisible.
                RaisePropertyChanged(() => IsFirstItem);
            }
        }
        public List<MatchedItem> MatchedItems
        {
            get
            {
                return _matchedItems;
            }
            set
            {
                // No change notice is raised, so bindings are not told when the list is replaced.
                _matchedItems = value;
            }
        }
    }
}
