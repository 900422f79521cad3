/*
 * Trigger action that, when fired, sets the chosen dependency property on its target to Value.
 */
namespace RenveDex.Behaviors
{
    using System.Windows;
    using System.Windows.Interactivity;

    public class SetterAction : TargetedTriggerAction<FrameworkElement>
    {
        /// <summary>
        /// Registered under the name Value, so the Value wrapper below is bindable. Property is a
        /// plain CLR property and cannot be bound.
        /// </summary>
        public static readonly DependencyProperty MessageSearchGridProperty =
            DependencyProperty.Register("Value", typeof(FrameworkElement), typeof(SetterAction));

        public DependencyProperty Property { get; set; }

        public FrameworkElement Value
        {
            get { return (FrameworkElement)GetValue(MessageSearchGridProperty); }
            set { SetValue(MessageSearchGridProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            Target.SetValue(Property, Value);
        }
    }
}
