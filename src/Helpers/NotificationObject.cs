/*
 * Base for bindable objects, raising PropertyChanged by name or from a property lambda.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace RenveDex.Helpers
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // The local copy guards against the event going null between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a member access such as () => Name works; other bodies throw
            // InvalidCastException.
            RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }
    }
}
