/*
 * A Profile with two extra values for display: a tips string and a three-state busy flag. Each
 * raises a property change notification only when its value actually changes.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/contact_suggestions")]
    public class SuggestedContact : Profile
    {
        private string _tips;

        public string Tips
        {
            get
            {
                return _tips;
            }
            set
            {
                if (_tips != value)
                {
                    _tips = value;
                    RaisePropertyChanged(() => Tips);
                }
            }
        }

        /// <summary>
        /// Starts as null, a third state apart from true and false.
        /// </summary>
        private bool? _isBusy = null;

        public bool? IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    RaisePropertyChanged(() => IsBusy);
                }
            }
        }
    }
}
