/*
 * Content text with a visibility flag that starts true and raises a change notice only when its
 * value actually changes.
 */
namespace RenveDex.Models
{
    public class Modifier : EvmevoModel
    {
        private bool _isVisible = true;

        public string Content { get; set; }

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
    }
}
