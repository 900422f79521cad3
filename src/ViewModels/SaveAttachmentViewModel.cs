/*
 * Downloads an attachment into the download folder while a window shows its progress, then lets
 * the user open the file or reveal it in Explorer. The constructor starts the download at once
 * through RestRequestManager and keeps the returned IDisposable in client. Progress callbacks
 * update Progress and ProgressDescription, and completion sets DownloadCompleted. A failure or
 * cancellation closes the window, with an error dialog unless the download was canceled. Dispose
 * releases client and sets it to null, which the failure callback checks before closing a window.
 */
using System;
using System.Windows.Input;

using RenveDex.Helpers;
using RenveDex.Converters;
using RenveDex.Managers;
using System.IO;
using RenveDex.Properties;
using System.Diagnostics;
using System.Drawing;

namespace RenveDex.ViewModels
{
    public class SaveAttachmentViewModel : BaseViewModel, IDisposable
    {        
        #region Attributes
        /// <summary>
        /// Percentage from 0 to 100, shown by the progress bar.
        /// </summary>
        private int progress = 0;
        private bool _downloadCompleted = false;

        /// <summary>
        /// Handle returned by DownloadFile: null until that call returns, and again after Dispose.
        /// </summary>
        private IDisposable client = null;
        #endregion

        #region Public Methods
        public string ProgressDescription
        {
            get { return this._progressDescription; }
            set { this.SetValueAndRaiseEvent(ref this._progressDescription, value, () => this.ProgressDescription); }
        }
        private string _progressDescription = string.Empty;

        public string FileName
        {
            get { return this._fileName; }
            set { this.SetValueAndRaiseEvent(ref this._fileName, value, () => this.FileName); }
        }
        private string _fileName = string.Empty;


        public string FileUrl { get; set; }
        
        public string FilePath { get; set; }

        public int Progress
        {
            get { return this.progress; }
            set { this.SetValueAndRaiseEvent(ref this.progress, value, () => this.Progress); }
        }

        public bool DownloadCompleted
        {
            get { return this._downloadCompleted; }
            set { this.SetValueAndRaiseEvent(ref this._downloadCompleted, value, () => this.DownloadCompleted); }
        }
        #endregion

        public SaveAttachmentViewModel(string fileName, Uri fileUrl, long totalBytes = 0)
        {
            this.FileName = fileName;
            this.FileUrl = fileUrl.ToString();
            // Path.GetFileName keeps only the last segment of fileName, so "docs/report.pdf" is
            // saved as report.pdf inside the download folder.
            this.FilePath = Path.Combine(FileHelper.GetDownloadFolder(), Path.GetFileName(fileName));

            // With the default totalBytes of 0, the description stays empty until the first
            // progress callback fills it.
            if (totalBytes != 0)
            {
                this.ProgressDescription = string.Format(Resources.SaveAttachmentViewModel_SaveAttachmentViewModel__0__of__1____Starting, BytesToStringConverter.Convert(0), BytesToStringConverter.Convert(totalBytes));
            }

            // Start downloading the file
            client = RestRequestManager.Instance.DownloadFile(fileUrl, this.FilePath, 
                    (bytesReceived, totalBytesToReceive, remainingTime) => 
                    {
                        // Multiplying before dividing keeps integer precision: 524288 of 2097152
                        // bytes gives 52428800 / 2097152 = 25.
                        this.Progress = (int)((bytesReceived * 100) / totalBytesToReceive);
                        // Math.Round turns the time estimate into whole seconds, e.g. 3.6 shows as
                        // 4.
                        this.ProgressDescription = string.Format(Resources.SaveAttachmentViewModel_SaveAttachmentViewModel__0__of__1____About__2__seconds, BytesToStringConverter.Convert(bytesReceived), BytesToStringConverter.Convert(totalBytesToReceive), Math.Round(remainingTime));
                    },
                    (success) =>
                    {
                        // Success leaves the window open, so the user can choose to open the file
                        // or show it in its folder.
                        DownloadCompleted = true;
                    },
                    (canceled, ex) =>
                    {
                        // A cancellation is not logged or reported; only other failures reach the
                        // log and the error dialog.
                        if (!canceled)
                        {
                            LogManager.Instance.LogError("Error downloading file..." + ex.Message);
                            DialogHelper.Instance.ShowDialogEx(null, Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_Attachment_Download_Failed, Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_There_was_an_error_downloading_the_file_attachment_, null, new string[] { Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_OK }, SystemIcons.Error);
                        }
                        if (client != null) // a window that made way for the next file leaves the new one open
                        {
                            WindowManager.Instance.CloseWindow(typeof(SaveAttachmentViewModel));
                        }
                    },
                    TimeSpan.FromSeconds(1));
        }

        #region Commands / Actions

        #region Commands        
        /// <summary>
        /// Each command getter returns a new DelegateCommand on every read.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get { return new DelegateCommand(OnOpenFile); }
        }        
        
        public ICommand ShowInFolderCommand
        {
            get { return new DelegateCommand(OnShowInFolder); }
        }       
      
        public ICommand CloseCommand
        {
            get { return new DelegateCommand(OnCloseWindow); }
        }  
      
        public ICommand CancelCommand
        {
            get { return new DelegateCommand(OnCancelDownload); }
        }
        #endregion

        private void OnOpenFile()
        {
            // If the file exists, open it!
            if (File.Exists(this.FilePath))
            {
                // If the file is missing, the command does nothing. The window closes only when
                // Process.Start succeeds; otherwise the catch logs the error, shows a dialog
                // naming the file and leaves the window open.
                try
                {
                    LogManager.Instance.LogInfo("Opening attachment: " + this.FilePath);
                    Process.Start(this.FilePath);

                    // Close the window if success
                    this.OnCloseWindow();
                }
                catch (Exception ex)
                {
                    LogManager.Instance.LogError("Failed to open attachment: " + ex.Message);
                    DialogHelper.Instance.ShowDialogEx(null, Resources.SaveAttachmentViewModel_OnOpenFile_File_Error, "", Resources.SaveAttachmentViewModel_OnOpenFile_Unable_to_open_the_file__ + this.FileName + "\".", new string[] { Resources.SaveAttachmentViewModel_SaveAttachmentViewModel_OK }, SystemIcons.Error);
                }
            }
        }

        private void OnShowInFolder()
        {
            // If the file exists, open the folder and select it!
            if (File.Exists(this.FilePath))
            {
                // Explorer's /select argument opens the containing folder with the file
                // highlighted. The quotes keep a path with spaces as one argument, e.g.
                // "C:\Downloads\my file.pdf".
                string args = string.Format("/e, /select, \"{0}\"", this.FilePath);

                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = "explorer";
                info.Arguments = args;
                Process.Start(info);

                // Close the window if success
                this.OnCloseWindow();
            }
        }
        
        /// <summary>
        /// Every close path, including open, show-in-folder and cancel, goes through this single
        /// WindowManager call keyed on this view model's type.
        /// </summary>
        private void OnCloseWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(SaveAttachmentViewModel));
        }

        /// <summary>
        /// Cancel simply reuses the close path.
        /// </summary>
        private void OnCancelDownload()
        {
            OnCloseWindow();
        }

        public void Dispose()
        {
            // The null check and reset make a second Dispose do nothing.
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }
    }

    #endregion
}
