// TEMPORARY declaration shells of missing types: each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
namespace RenveDex.ViewModels
{
    public partial class WindowsImageViewerViewModel : BaseViewModel {
    }
}
