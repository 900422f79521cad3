using RenveDex.Managers;

namespace RenveDex.ViewModels
{
    /// <summary>
    /// Gives the view model of the main window (the AppWindow).
    /// </summary>
    public static class MainViewModel
    {
        /// <summary>
        /// The app window view model is looked up through WindowManager on each call; it is not
        /// cached.
        /// </summary>
        public static AppWindowViewModel Instance()
        {
            return WindowManager.Instance.GetAppWindowViewModel();
        }
    }
}
