/*
 * Holds the state for one video tile: the current frame bitmap, user and display names, a numeric
 * video id, and whether and why the video is paused. Every property except VideoId notifies the
 * view when set, so assigning a new Image updates any binding to it.
 */
using RenveDex.Video;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;


namespace RenveDex.ViewModels
{
    public class VideoImageViewModel
        : BaseViewModel
    {
        private WriteableBitmap _image;
        public WriteableBitmap Image
        {
            get
            {
                return _image;
            }
            // Unlike the other properties, this setter raises PropertyChanged directly on each
            // assignment, even when the same bitmap is assigned again.
            set
            {
                if (_image != null)
                {
                    _image = null;
                }
                _image = value;
                base.RaisePropertyChanged(() => Image);
            }
        }

        private string _userName;
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                SetValueAndRaiseEvent(ref _userName, value, () => this.UserName);
            }
        }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                SetValueAndRaiseEvent(ref _displayName, value, () => this.DisplayName);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so changing it after binding does not
        /// update the view.
        /// </summary>
        public uint VideoId { get; set; }
        
        private bool _showPaused;
        public bool ShowPaused
        {
            get
            {
                return _showPaused;
            }
            set
            {
                SetValueAndRaiseEvent(ref _showPaused, value, () => this.ShowPaused);
            }
        }

        private video_client_pause_type_t _pauseType;
        public video_client_pause_type_t PauseType
        {
            get
            {
                return _pauseType;
            }
            set
            {
                SetValueAndRaiseEvent(ref _pauseType, value, () => this.PauseType);
            }
        }

        //Constructor
        public VideoImageViewModel()
        {
            
        }


    }
}
