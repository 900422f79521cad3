using System;
using System.Windows.Input;

namespace RenveDex.Helpers
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _command;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Listening to the reexecuting the command suggestions from the CommandManager
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers attach to WPF's global RequerySuggested, so they fire whenever the
            // CommandManager requeries, and this class cannot raise the event for just one
            // command.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Leaves _command null, so a subclass built through this constructor must override
        /// Execute.
        /// </summary>
        protected DelegateCommand(Func<bool> canExecute = null)
        {
            _canExecute = canExecute;
        }

        public DelegateCommand(Action command, Func<bool> canExecute = null)
        {
            if (command == null)
            {
                throw new ArgumentNullException();
            }

            _canExecute = canExecute;
            _command = command;
        }

        /// <summary>
        /// Here we call the command that has been previously passed
        /// into the DelegateCommand constructor. We can do something before or
        /// after the actual execution, e.g. logging or checking for some prerequisites
        /// that need to be met before we can perform the command etc.
        /// </summary>
        /// <param name="parameter">Will not be used here, but could contain
        /// additional data for us to perform the command</param>
        public virtual void Execute(object parameter)
        {
            _command();
        }

        /// <summary>
        /// Here we call the function that has been previously passed
        /// into the DelegateCommand constructor. The function checks
        /// whether we can perform the command associated with this
        /// DelegateCommand.
        /// </summary>
        /// <param name="parameter">Will not be used here, but could contain
        /// additional data.</param>
        /// <returns>True if the command can be performed, false otherwise.</returns>
        public bool CanExecute(object parameter)
        {
            // Without a canExecute function the command can always run.
            return _canExecute == null || _canExecute();
        }

    }

    public class DelegateCommandWithParam : DelegateCommand
    {
        private readonly Action<object> _commandWithParam;
        public DelegateCommandWithParam(Action<object> commandWithParam, Func<bool> canExecute = null) : base(canExecute)
        {
            if (commandWithParam == null)
            {
                throw new ArgumentNullException();
            }

            _commandWithParam = commandWithParam;
        }

        public override void Execute(object parameter)
        {
            _commandWithParam(parameter);
        }
    }

    /// <summary>
    /// canExecute takes no argument, so the command parameter never decides whether the command can
    /// run.
    /// </summary>
    public class DelegateCommandWithParam<T> : DelegateCommand
    {
        private readonly Action<T> _commandWithParam;
        public DelegateCommandWithParam(Action<T> commandWithParam, Func<bool> canExecute = null) : base(canExecute)
        {
            if (commandWithParam == null)
            {
                throw new ArgumentNullException();
            }

            _commandWithParam = commandWithParam;
        }
        public override void Execute(object parameter)
        {
            // A null parameter or one of another type still runs the action, passing default(T),
            // for example null for a reference type or 0 for int.
            if (parameter is T)
            { 
                _commandWithParam((T)parameter);
            }
            else
            {
                _commandWithParam(default(T));
            }
        }
    }

}
