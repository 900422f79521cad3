using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using System.Windows.Controls;

namespace RenveDex.ViewModels
{
    public class NewCallNotificationViewModel : BaseViewModel
    {
        #region Properties

        private string organizer;
        public string Organizer
        {
            get
            {
                return this.organizer;
            }
            set
            {
                if(this.organizer != value)
                {
                    this.organizer = value;
                    this.RaisePropertyChanged(() => this.Organizer);
                }
            }
        }

        private string alertBody;
        public string AlertBody
        {
            get
            {
                return this.alertBody;
            }
            set
            {
                if (this.alertBody != value)
                {
                    this.alertBody = value;
                    this.RaisePropertyChanged(() => this.AlertBody);
                }
            }
        }
        public Models.Meeting Meeting { get; set; }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand ButtonClicked
        {
            get { return new DelegateCommandWithParam(this.ResolveClick, this.CanExecute); }
        }

        #endregion

        #region Constructors

        public NewCallNotificationViewModel()
        {
            
        }

        #endregion

        #region Command methods

        private bool CanExecute()
        {
            return true;
        }

        private void ResolveClick(object obj)
        {
            if(((Button)obj).Content.ToString() == RenveDex.Properties.Resources.NewCallNotificationViewModel_ResolveClick_Join)
            {
                EventManager.Instance.Send(new JoinedCallEvent { Meeting = this.Meeting });
            }
            else if (((Button)obj).Content.ToString() == RenveDex.Properties.Resources.NewCallNotificationViewModel_ResolveClick_Decline)
            {
                EventManager.Instance.Send(new DeclinedCallEvent { Meeting = this.Meeting });
            }
            else if (((Button)obj).Content.ToString() == RenveDex.Properties.Resources.NewCallNotificationViewModel_ResolveClick_Late)
            {
                EventManager.Instance.Send(new RunningLateEvent { Meeting = this.Meeting });
            }
        }

        #endregion
    }
}
