using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using TriggerAction = System.Windows.Interactivity.TriggerAction;

namespace RenveDex.Behaviors
{
    /// <summary>
    /// Runs a view model's command when an EventTrigger fires: with the CommandParameter when one is set,
    /// else with the event's arguments (the Closing commands take its CancelEventArgs, the KeyDown commands its KeyEventArgs).
    /// </summary>
    public class EventToCommand : TriggerAction
    {
        /// <summary>
        /// These are dependency properties, so Command and CommandParameter can be data-bound in
        /// XAML.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(EventToCommand));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(EventToCommand));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            // A set CommandParameter takes priority over the event arguments. Only a null one
            // falls back to them.
            object argument = CommandParameter ?? parameter;
            // CanExecute sees the same argument that Execute will get. With no command, or when
            // CanExecute is false, the event is ignored without error.
            if (Command != null && Command.CanExecute(argument))
            {
                Command.Execute(argument);
            }
        }
    }
}
