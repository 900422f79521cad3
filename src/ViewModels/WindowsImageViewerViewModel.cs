/*
 * Downloads an image as soon as the view model is constructed and shows it once it arrives.
 * RestRequestManager reports progress, which is turned into a percentage in Progress. The received
 * bytes are decoded into a frozen BitmapImage and published through Image. On failure the error is
 * logged and a dialog is shown. Both failure and cancellation can close the viewer window,
 * depending on whether client is still set. Dispose clears client, which is what stops the failure
 * callback from closing a window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
    public class WindowsImageViewerViewModel : BaseViewModel, IDisposable
    {
        #region Attributes
        private int progress = 0;
        private BitmapImage _image = null;

        /// <summary>
        /// Handle returned by DownloadData. Dispose disposes it and sets it to null, and the
        /// failure callback only closes the window while it is non-null.
        /// </summary>
        private IDisposable client = null;
        #endregion

        #region Public Methods
        public string FileName
        {
            get { return this._fileName; }
            set { this.SetValueAndRaiseEvent(ref this._fileName, value, () => this.FileName); }
        }
        private string _fileName = string.Empty;

        /// <summary>
        /// Expected byte count, used as the progress total when the download reports no total of
        /// its own.
        /// </summary>
        public int Size { get; set; }

        public int Progress
        {
            get { return this.progress; }
            set { this.SetValueAndRaiseEvent(ref this.progress, value, () => this.Progress); }
        }

        public BitmapImage Image
        {
            get { return this._image; }
            set { this.SetValueAndRaiseEvent(ref this._image, value, () => this.Image); }
        }
        #endregion

        public WindowsImageViewerViewModel(string fileName, Uri imageUrl, int size)
        {
            this.FileName = fileName;
            this.Size = size;

            // Download the image with the session cookies
            client = RestRequestManager.Instance.DownloadData(imageUrl,
                    (bytesReceived, totalBytesToReceive, remainingTime) =>
                    {
                        // For example, if the reported total is 0, Size is 2000000 and 500000
                        // bytes have arrived, Progress becomes 25. If both totals are zero or
                        // negative, Progress is left as it was.
                        long total = totalBytesToReceive > 0 ? totalBytesToReceive : this.Size;
                        if (total > 0)
                        {
                            this.Progress = (int)((bytesReceived * 100) / total);
                        }
                    },
                    (data) =>
                    {
                        var image = new BitmapImage();
                        using (var stream = new MemoryStream(data))
                        {
                            image.BeginInit();
                            // OnLoad makes EndInit read the whole stream at once, so the bitmap
                            // stays usable after the using block disposes the MemoryStream.
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.StreamSource = stream;
                            image.EndInit();
                        }
                        // A frozen bitmap cannot be changed and can be read from threads other
                        // than the one that decoded it.
                        image.Freeze();
                        this.Progress = 100;
                        this.Image = image;
                    },
                    (canceled, ex) =>
                    {
                        // A cancelled download skips the log entry and the dialog, but still
                        // reaches the close check below.
                        if (!canceled)
                        {
                            LogManager.Instance.LogError("Error downloading image..." + ex.Message);
                            DialogHelper.Instance.ShowDialogEx(null, Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_Attachment_Download_Failed, Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_There_was_an_error_downloading_the_file_attachment_, null, new string[] { Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_OK }, SystemIcons.Error);
                        }
                        if (client != null) // a window that made way for the next file leaves the new one open
                        {
                            WindowManager.Instance.CloseWindow(typeof(WindowsImageViewerViewModel));
                        }
                    },
                    TimeSpan.FromSeconds(1));
        }

        #region Commands
        public ICommand CloseCommand
        {
            // Each read returns a new DelegateCommand that wraps the same close handler.
            get { return new DelegateCommand(OnCloseWindow); }
        }
        #endregion

        private void OnCloseWindow()
        {
            // Closes the window that WindowManager holds for this view model type.
            WindowManager.Instance.CloseWindow(typeof(WindowsImageViewerViewModel));
        }

        /// <summary>
        /// Calling this more than once is harmless, since the second call finds client null.
        /// </summary>
        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }
    }
}
