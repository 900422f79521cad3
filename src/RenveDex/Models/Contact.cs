using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/contacts", RemoteType = "contact")]
    public class Contact : EvmevoModel
    {
        private bool _flag;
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
    }
}
