// TEMPORARY declaration shells of missing types: each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
namespace RenveDex.ViewModels
{
    public enum DialogType { Call, InviteOthers, Message, Room }
    public enum PasswordRequiredTypeEnum { Quit, SignOut, ViewSettings }
    public partial class NEOverlayVewModel {
    }
    public static partial class MainViewModel {
    }
}
