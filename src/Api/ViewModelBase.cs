/*
 * Base for view models that raises PropertyChanged with a property name taken from a lambda such
 * as () => Name, rather than from a string.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Gallebex.Installer.Api
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> t)
        {
            var memberExpression = t.Body as MemberExpression;
            // A value-type property cast to object arrives wrapped in a conversion node, which is
            // unwrapped here.
            if (memberExpression == null) 
                memberExpression = ((UnaryExpression)t.Body).Operand as MemberExpression;
            if (PropertyChanged != null) 
                PropertyChanged(this, new PropertyChangedEventArgs(memberExpression.Member.Name));
        }
    }
}
