/*
 * Adds display state for contact search autocomplete on top of Profile, raising change
 * notifications so a bound list can show or hide entries and mark the first one.
 */
namespace RenveDex.Models
{
    using RenveDex.Models.Attributes;

    [ResourceInfo("/v2/contacts?autocomplete=true")]
    public class ChatSearchAutoCompleteContact : Profile
    {
        private bool _isVisible = true;
        private bool _isFirstItem;
        /// <summary>
        /// Starts true and notifies only when the value actually changes.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.RaisePropertyChanged(() => this.IsVisible);
                }
            }
        }

        /// <summary>
        /// Unlike IsVisible, this notifies on every set, even when the value is unchanged.
        /// </summary>
        public bool IsFirstItem
        {
            get
            {
                return this._isFirstItem;
            }
            set
            {
                this._isFirstItem = value;
                this.RaisePropertyChanged(() => this.IsFirstItem);
            }
        }
    }
}
