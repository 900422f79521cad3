/*
 * Autocomplete result for a chat room search, holding the room name plus two display flags that
 * notify bindings when set.
 */
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms?autocomplete=true")]
    public class ChatSearchAutoCompleteRoom : EvmevoModel
    {
        private bool _isVisible = true;
        private bool _isFirstItem;

        [DeserializeFrom("name")]
        public string Name { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value) return;
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set
            {
                // Unlike IsVisible, this notifies on every set, even when the value does not
                // change.
                _isFirstItem = value;
                RaisePropertyChanged(() => IsFirstItem);
            }
        }
    }
}
