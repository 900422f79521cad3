/*
 * Holds the Call it was built with; only the constructor sets Call.
 */
using RenveDex.Models;

namespace RenveDex.ViewModels
{
    public class NEOverlayVewModel : BaseViewModel
    {
        public NEOverlayVewModel(Call call)
        {
            Call = call;
        }

        public Call Call { get; private set; }
    }
}
