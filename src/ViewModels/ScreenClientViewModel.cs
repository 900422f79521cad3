/*
 * Holds the state of a window that views another participant's shared screen, and draws each
 * incoming frame into a WPF bitmap. The caller first calls SetProperties to attach the roster
 * entry and presenter name. Frames arrive as native ScreenClientImage pointers through
 * RenderImage. RenderImage rebuilds the bitmap on the UI thread when the frame size changes and
 * copies the pixels straight into its back buffer. Window close, the close command, Cleanup and
 * Dispose each reset the viewing and control flags, and both close paths also unregister the
 * StopScreenSessionReceiverEvent handler. The same file also holds two small view models for the
 * "someone is sharing" and "presenter switched" notification windows.
 */
using System;
using System.Drawing;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using RenveDex.Managers;
using EventManager = RenveDex.Managers.EventManager;
using RenveDex.Models;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Controls;
using RenveDex.Screen;


namespace RenveDex.ViewModels
{        
    public class ScreenClientViewModel : BaseViewModel, IDisposable
    {

        /// <summary>
        /// Default viewer size. The viewer returns to 800x450 whenever the window leaves the
        /// maximized state, and Cleanup resets to it.
        /// </summary>
        const int DEFWIDTH = 800;
        const int DEFHEIGHT = 450;

        /// <summary>
        /// P/Invoke to RtlMoveMemory, which copies Length raw bytes. RenderImage uses it to move
        /// frame pixels into the bitmap back buffer.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);
        
        /// <summary>
        /// Backing field for Image. It is replaced with a new bitmap whenever an incoming frame's
        /// width or height differs from it.
        /// </summary>
        private WriteableBitmap _image;
        /// <summary>
        /// Callback that receives the new pixel width and height each time initImage recreates the
        /// bitmap. It is set by setImageSizeAction and cleared by Cleanup.
        /// </summary>
        private Action<double,double> imageSizeAction;

        // Our current view's roster entry
        public RosterViewModel RosterVM { get; set; }

        // Fields
        private WindowState winState = WindowState.Normal;
        private double height = DEFHEIGHT;
        /// <summary>
        /// Separate locks handed to SetValueAndRaiseEvent for IsRequestingControl and IsControlling
        /// respectively.
        /// </summary>
        private object rcLock = new Object();
        private object rc2Lock = new Object();

        private bool presenting = false;
        private double width = DEFWIDTH;
        private WindowStyle winStyle = WindowStyle.SingleBorderWindow;
        private ResizeMode resizeMode = ResizeMode.CanResize;
        private bool isRequestingControl = false;
        private bool isControlling = false;
        private string presenter = String.Empty;
        private bool rendering = false;
        private bool showPaused = false;

        // Constructor
        public ScreenClientViewModel()
        {
            ExitFullScreenCommand = new DelegateCommand(ExitFullScreen);

            IncreaseScaleCommand = new DelegateCommand(OnIncreaseScale);
            DecreaseScaleCommand = new DelegateCommand(OnDecreaseScale);
        }

        // We set some other stuff when we create a screen composer
        public virtual void SetProperties(RosterViewModel rosterVM, bool presenting)
        {
            this.presenting = presenting;
            RosterVM = rosterVM;
            // Presenter is the empty string when the roster reports nobody presenting; otherwise
            // it is that person's full name.
            this.Presenter = (RosterVM.SomeonePresenting == null) ? String.Empty : RosterVM.SomeonePresenting.FullName;
        }
                
        // (Capital R) Requesting Control
        public bool IsRequestingControl
        {
            get { return isRequestingControl; }
            set
            {
                SetValueAndRaiseEvent(ref isRequestingControl, value, () => this.IsRequestingControl, rcLock);
                isRequestingControl = value;
            }
        }

        // (Capital C) Controlling (bool, us controlling the other component)
        public bool IsControlling
        {
            get { return isControlling; }
            set
            {
                SetValueAndRaiseEvent(ref isControlling, value, () => this.IsControlling, rc2Lock);
                isControlling = value;
                
                // The static zoom border is updated only if one exists. Its remoting flag follows
                // RosterVM.IsControlled when a roster entry is attached, and falls back to this
                // view's own controlling flag otherwise.
                if (PanAndZoomBorder.zoomborder != null)
                {
                    if (this.RosterVM != null)
                    {
                        PanAndZoomBorder.zoomborder.IsRemoting = this.RosterVM.IsControlled;
                    }
                    else
                    {
                        PanAndZoomBorder.zoomborder.IsRemoting = isControlling;
                    }
                }
            }
        }

        public double ViewerHeight
        {
            get { return height; }
            // handleWindowEvent writes the height and width fields directly on user resizes, so
            // those changes raise no property notification.
            set { SetValueAndRaiseEvent(ref height, value, () => this.ViewerHeight); }
        }

        public double ViewerWidth
        {
            get { return width; }
            set { SetValueAndRaiseEvent(ref width, value, () => this.ViewerWidth); }
        }
        
        public string Presenter
        {
            get { return presenter; }
            set { SetValueAndRaiseEvent(ref presenter, value, () => this.Presenter); }
        }

        public bool Rendering
        {
            get { return this.rendering; }
            set { SetValueAndRaiseEvent(ref rendering, value, () => this.Rendering); }
        }

        public WindowState WinState
        {
            get { return winState; }
            set 
            { 
                SetValueAndRaiseEvent(ref winState, value, () => this.WinState);
                // Maximized fills the primary screen with a borderless, non-resizable window.
                // Every other state, including Minimized, restores the bordered, resizable 800x450
                // window.
                if(value == WindowState.Maximized)
                {
                    ViewerWidth = SystemParameters.PrimaryScreenWidth;
                    ViewerHeight = SystemParameters.PrimaryScreenHeight;
                    WinStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                }
                else
                {
                    WinStyle = WindowStyle.SingleBorderWindow;
                    ResizeMode = ResizeMode.CanResize;
                    ViewerWidth = DEFWIDTH;
                    ViewerHeight = DEFHEIGHT;
                }
            }
        }

        public WindowStyle WinStyle
        {
            get { return winStyle; }
            set
            {
                SetValueAndRaiseEvent(ref winStyle, value, () => this.WinStyle);
            }
        }

        public ResizeMode ResizeMode
        {
            get { return resizeMode; }
            set
            {
                SetValueAndRaiseEvent(ref resizeMode, value, () => this.ResizeMode);
            }
        }

        private void ExitFullScreen()
        {
            // Going through WinState rather than the field makes the setter also restore the
            // border, resize mode and default size.
            this.WinState = WindowState.Normal;
        }

        public ICommand ExitFullScreenCommand { get; private set; }

        public ICommand WindowClosingCommand { get; private set; }

        public ICommand IncreaseScaleCommand { get; private set; }

        private void OnIncreaseScale()
        {
            // The zoom commands do nothing when no zoom border has been created.
            if (PanAndZoomBorder.zoomborder != null)
            {
                PanAndZoomBorder.zoomborder.IncreaseScale();
            }
        }

        public ICommand DecreaseScaleCommand { get; private set; }

        private void OnDecreaseScale()
        {
            if (PanAndZoomBorder.zoomborder != null)
            {
                PanAndZoomBorder.zoomborder.DecreaseScale();
            }
        }

        public ICommand CancelRequestControlClicked
        {
            // A new command object is built on each read, and it can always execute.
            get { return new DelegateCommand(CancelRequestControl, CanExecute); }
        }

        public ICommand CancelControlClicked
        {
            get { return new DelegateCommand(CancelControl, CanExecute); }
        }
        
        /// <summary>
        /// Asks the roster to cancel the pending request, then clears both local flags, which also
        /// updates the zoom border's remoting state. CancelControl below only notifies the roster
        /// and leaves the local flags as they are.
        /// </summary>
        private void CancelRequestControl()
        {
            RosterVM.CancelRequestControl();

            IsControlling = false;
            IsRequestingControl = false;
        }

        private void CancelControl()
        {
            RosterVM.CancelControl();
        }
        
        private bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Closing marks the roster entry as no longer viewed, clears both control flags and stops
        /// listening for StopScreenSessionReceiverEvent. Resized expects arg to be a double[] of
        /// {width, height}; any other argument makes the cast throw.
        /// </summary>
        public void handleWindowEvent(Behaviors.ScreenWindowBehavior.ScreenWindowBehaviorEvent wEvent, object arg)
        {
            if (wEvent == Behaviors.ScreenWindowBehavior.ScreenWindowBehaviorEvent.EventWindowClosing)
            {
                RosterVM.IsViewing = false;
                this.IsControlling = false;
                this.IsRequestingControl = false;

                EventManager.Instance.Unregister<StopScreenSessionReceiverEvent>(this);
            }
            else if (wEvent == Behaviors.ScreenWindowBehavior.ScreenWindowBehaviorEvent.EventWindowResized)
            {
                double[] size = (double[])arg;

                this.width = size[0];
                this.height = size[1];
            }
        }

        public ICommand CloseScreenViewCommand
        {
            get
            {
                return new DelegateCommand(OnCloseScreenView);
            }
        }

        /// <summary>
        /// Does the same work as the window-closing branch of handleWindowEvent, but tolerates a
        /// missing roster entry.
        /// </summary>
        private void OnCloseScreenView()
        {
            if (RosterVM != null)
            {
                RosterVM.IsViewing = false;
            }

            this.IsControlling = false;
            this.IsRequestingControl = false;

            EventManager.Instance.Unregister<StopScreenSessionReceiverEvent>(this);
        }
        
        public WriteableBitmap Image 
        { 
            get 
            { 
                return _image; 
            }
            set
            {
                // The setter raises Image changed on every assignment, even when the same bitmap
                // is assigned again.
                if (_image != null)
                {
                    _image = null;
                }

                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        /// <summary>
        /// Resets the backing fields directly, so only Image raises a change notification.
        /// winState, resizeMode and RosterVM are left as they are.
        /// </summary>
        public void Cleanup()
        {
            this.imageSizeAction = null;

            this.Image = null;

            this.isRequestingControl = false;
            this.presenting = false;
            this.isControlling = false;
            this.height = DEFHEIGHT;
            this.width = DEFWIDTH;
            this.presenter = String.Empty;
            this.rendering = false;
            this.winStyle = WindowStyle.SingleBorderWindow;
            this.showPaused = false;
        }
        
        public void setImageSizeAction(Action<double,double> imageSizeAction)
        {
            this.imageSizeAction = imageSizeAction;
        }

        /// <summary>
        /// Pbgra32 uses 4 bytes per pixel at 96 dpi. This matches the width*height*4 byte count
        /// copied in RenderImage.
        /// </summary>
        private void initImage(int w, int h)
        {
            // This Must Be Ordered with the Image Property Change Event
            Image = new WriteableBitmap(w, h, 96, 96, System.Windows.Media.PixelFormats.Pbgra32, null);

            // This Must Be Ordered with the Image Property, or you WILL have a noticeable delay in size
            // update (and potentially image distortion)
            if (this.imageSizeAction != null)
            {
                this.imageSizeAction(w, h);
            }
        }

        public bool ShowPaused
        {
            get
            {
                return this.showPaused;
            }
            set
            {
                SetValueAndRaiseEvent(ref showPaused, value, () => ShowPaused);
            }
        }

        /// <summary>
        /// Drops the frame when the view is paused or the pointer is null. Otherwise it reads the
        /// native ScreenClientImage struct, marks Rendering, and does all bitmap work inside
        /// UIRunner.Invoke, because a WriteableBitmap may only be touched on the thread that owns
        /// it.
        /// </summary>
        public void RenderImage(IntPtr screenClientImage)
        {
            if (this.ShowPaused || screenClientImage == IntPtr.Zero)
            {
                return;
            }

            ScreenClientImage sci = new ScreenClientImage();

            if (screenClientImage != IntPtr.Zero)
            {
                sci = (ScreenClientImage)Marshal.PtrToStructure(screenClientImage, typeof(ScreenClientImage));
            }
                   
            this.Rendering = true;

            IntPtr pBackBuffer = IntPtr.Zero;
            // This is the bitmap as it stands before the UI call. Inside the call it is swapped
            // for the newly created one if the frame size changed.
            WriteableBitmap bmp = Image;

            Helpers.UIRunner.Instance.Invoke(() =>
            {
                // For example, a current 1280x720 bitmap receiving a 1920x1080 frame is replaced
                // before any bytes are copied, so the copy never overruns a smaller buffer.
                if (bmp == null || bmp.PixelWidth != sci.width || bmp.PixelHeight != sci.height)
                {
                    LogManager.Instance.LogInfo("Render w: " + sci.width + "h: " + sci.height);

                    initImage(sci.width, sci.height);
                    bmp = Image;
                }

                bmp.Lock();

                try
                {
                    pBackBuffer = bmp.BackBuffer;

                    if (pBackBuffer != IntPtr.Zero)
                    {
                        // The frame is copied as one block, so both buffers are treated as packed
                        // rows of width*4 bytes. A 1920x1080 frame moves 1920*1080*4 = 8,294,400
                        // bytes.
                        CopyMemory(pBackBuffer, sci.buf, sci.width * sci.height * 4);
                    }

                    // Marks the whole frame dirty so WPF redraws it when the bitmap is unlocked.
                    bmp.AddDirtyRect(new Int32Rect(0, 0, sci.width, sci.height));
                }
                catch (Exception e)
                {
                    // A failed copy is logged and the frame is skipped. The finally block still
                    // unlocks the bitmap so that later frames can lock it.
                    LogManager.Instance.LogError(String.Format("ScreenClient::RenderCallback - there was an exception copying image data: {0}", e.Message));
                }
                finally
                {
                    bmp.Unlock();
                }
            });
        }

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposed = false;

        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The only managed cleanup is telling the roster entry it is no longer being viewed. The
        /// finalizer path (disposing false) just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!disposed)
            {
                if(disposing)
                {
                    if (this.RosterVM != null)
                    {
                        this.RosterVM.IsViewing = false;
                    }
                }
                disposed = true; 
            }
        }

    }

    /// <summary>
    /// Backs the toast that announces a participant has started sharing a screen. The View button
    /// opens the viewer through the roster entry, and Ignore just closes the toast.
    /// </summary>
    public class ScreenNotificationViewModel : BaseViewModel
    {
        private RenveDex.Models.Profile profile;

        public RenveDex.Models.Profile Profile
        {
            get { return profile; }
            set 
            {
                if (profile != value)
                {
                    profile = value;
                    // Title is derived from the profile, so it is raised together with Profile.
                    RaisePropertyChanged(() => Profile);
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public string Title
        {
            get { 
                // Formats the localized message with the sharer's full name, and gives an empty
                // title when no profile is set.
                return (profile != null) ? String.Format(RenveDex.Properties.Resources.ScreenNotificationViewModel_Title__0__is_now_sharing_a_screen_, profile.FullName)
                    : ""; 
            }
        }

        public ICommand ScreenNotificationViewCommand { get; private set; }
        public ICommand ScreenNotificationIgnoreCommand { get; private set; }


        public RosterViewModel RosterViewModel { get; set; }
        public Window Window { get; set; }

        public ScreenNotificationViewModel()
        {
            ScreenNotificationIgnoreCommand = new DelegateCommand(ScreenNotificationIgnore);
            // View is enabled only when a roster entry is attached and its EnableShareButton is
            // true.
            ScreenNotificationViewCommand = new DelegateCommand(ScreenNotificationView, ViewButtonEnabled);
        }

        private bool ViewButtonEnabled()
        {
            return RosterViewModel == null ? false : RosterViewModel.EnableShareButton;
        }


        private void ScreenNotificationView()
        {
            WindowManager.Instance.CloseNotificationWindow(Window, null);

            // After notify window closed, act on it (i.e. this preserves z-ordering with the rest of the app.)

            if (RosterViewModel != null)
            {
                RosterViewModel.IsViewing = true;
            }
        }

        private void ScreenNotificationIgnore()
        {
            WindowManager.Instance.CloseNotificationWindow(Window, null);
        }
    }

    /// <summary>
    /// Backs the toast that tells the viewer the presenter changed. Its only command closes the
    /// toast.
    /// </summary>
    public class ScreenPresenterSwitchNotificationViewModel : BaseViewModel
    {
        private RenveDex.Models.Profile profile;

        public RenveDex.Models.Profile Profile
        {
            get { return profile; }
            set
            {
                if (profile != value)
                {
                    profile = value;
                    RaisePropertyChanged(() => Profile);
                    RaisePropertyChanged(() => PresenterName);
                }
            }
        }

        public string PresenterName
        {
            get
            {
                // Uses the profile's display name, whereas the sharing toast uses the full name.
                return (profile != null) ? profile.DisplayName
                    : "";
            }
        }

        public ICommand ScreenPresenterSwitchNotificationDismissCommand { get; private set; }

        public RosterViewModel RosterViewModel { get; set; }
        public Window Window { get; set; }

        public ScreenPresenterSwitchNotificationViewModel()
        {
            ScreenPresenterSwitchNotificationDismissCommand = new DelegateCommand(ScreenPresenterSwitchNotificationDismiss);
        }

        private void ScreenPresenterSwitchNotificationDismiss()
        {
            WindowManager.Instance.CloseNotificationWindow(Window, null);
        }
    }

}
