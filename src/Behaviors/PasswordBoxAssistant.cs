using System.Windows;
using System.Windows.Controls;

namespace RenveDex.Behaviors {

    /// <summary>
    /// Attached properties that let a PasswordBox's Password flow to and from a bindable string,
    /// since Password itself is not a dependency property.
    /// </summary>
    public static class PasswordBoxAssistant {
        public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached("BoundPassword", typeof (string), typeof (PasswordBoxAssistant), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached("BindPassword", typeof (bool), typeof (PasswordBoxAssistant), new PropertyMetadata(false, OnBindPasswordChanged));
        
        /// <summary>
        /// Private per-box flag, true only while HandlePasswordChanged writes BoundPassword, so the
        /// callback that write triggers does not assign the same text back into the box.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached("UpdatingPassword", typeof (bool), typeof (PasswordBoxAssistant), new PropertyMetadata(false));

        /// <summary>
        /// Runs for every BoundPassword change, including the ones HandlePasswordChanged makes
        /// itself; the default value is an empty string.
        /// </summary>
        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PasswordBox box = d as PasswordBox;

            // only handle this event when the property is attached to a PasswordBox
            // and when the BindPassword attached property has been set to true
            if (box == null || !GetBindPassword(d)) {
                return;
            }

            // avoid recursive updating by ignoring the box's changed event
            box.PasswordChanged -= HandlePasswordChanged;

            string newPassword = (string) e.NewValue;

            // update the box's password only if the property is not currently updating
            // this prevents an update cycle when the PasswordBox.Password and BoundPassword properties are fighting
            // each other for the same password
            if (!GetUpdatingPassword(box)) {
                // Assigning Password raises PasswordChanged, which would push the value straight
                // back if the handler were still attached.
                box.Password = newPassword;
            }

            // handle the password change notification
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e) {
            // when the BindPassword attached property is set on a PasswordBox,
            // start listening to its PasswordChanged event

            PasswordBox box = dp as PasswordBox;

            if (box == null) {
                return;
            }

            // WPF calls this only when the value actually changes, so unhooking on true and
            // hooking on true leaves at most one handler per box.
            bool wasBound = (bool) (e.OldValue);
            bool needToBind = (bool) (e.NewValue);

            if (wasBound) {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind) {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        /////////////////////////////////////////////////////////////////////////

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e) {
            // The flag must stay set until SetBoundPassword returns, because that call runs
            // OnBoundPasswordChanged synchronously and reads it.
            PasswordBox box = sender as PasswordBox;

            // set a flag to indicate that we're updating the password
            SetUpdatingPassword(box, true);
            // push the new password into the BoundPassword property
            SetBoundPassword(box, box.Password);
            SetUpdatingPassword(box, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value) {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp) {
            return (bool) dp.GetValue(BindPassword);
        }

        ///////////////////////////////////////////////////
        // BoundPassword //////////////////////////////////

        public static string GetBoundPassword(DependencyObject dp) {
            return (string) dp.GetValue(BoundPassword);
        }


        public static void SetBoundPassword(DependencyObject dp, string value) {
            dp.SetValue(BoundPassword, value);
        }

        ///////////////////////////////////////////////////
        // UpdatingPassword ///////////////////////////////

        private static bool GetUpdatingPassword(DependencyObject dp) {
            return (bool) dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value) {
            dp.SetValue(UpdatingPassword, value);
        }

        /////////////////////////////////////////////////////////////////////////
    } // PasswordBoxAssistant
} // RenveDex.Behaviors
