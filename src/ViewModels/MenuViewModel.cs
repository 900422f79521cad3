namespace RenveDex.ViewModels
{
    class MenuViewModel : BaseViewModel
    {
        #region Constructor

        public MenuViewModel()
        {
            
        }

        #endregion
    }
}
