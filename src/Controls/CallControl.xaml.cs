/*
 * Code-behind for a UserControl that exposes a ControlType dependency property, letting XAML
 * choose among roster, video and presenter modes. The default is Roster.
 */
using System.Windows;
using System.Windows.Controls;
using RenveDex.Helpers;

namespace RenveDex.Controls
{
    // Interaction logic for CallControl.xaml
    public partial class CallControl : UserControl
    {
        /// <summary>
        /// The values are fixed at 0–2, so numeric bindings or stored values map to the same modes.
        /// </summary>
        public enum CallControlType
        {
            Roster = 0,
            Video = 1,
            PresenterControl = 2
        }

        #region Constructor

        // Dependency properties.
        public static readonly DependencyProperty ControlTypeProperty = DependencyProperty.Register("ControlType",
                                                                                                  typeof(CallControlType),
                                                                                                  typeof(CallControl),
                                                                                                    new PropertyMetadata(CallControlType.Roster));

        /// <summary>
        /// WPF bindings and styles call GetValue and SetValue directly, so any logic added to this
        /// wrapper would be skipped by them.
        /// </summary>
        public CallControlType ControlType
        {
            get { return (CallControlType)GetValue(ControlTypeProperty); }
            set { SetValue(ControlTypeProperty, value); }
        }

        // Constructor.
        public CallControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
