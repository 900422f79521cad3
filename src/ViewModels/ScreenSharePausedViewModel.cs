/*
 * Empty view model for the paused screen-share view, adding nothing to BaseViewModel.
 */
namespace RenveDex.ViewModels
{
    public class ScreenSharePausedViewModel : BaseViewModel
    {

    }
}
