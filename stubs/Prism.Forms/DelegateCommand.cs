// Stand-in for Prism.Commands.DelegateCommand (Prism.Core): an ICommand over a delegate.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Func<Task> executeMethod;
        private readonly Func<bool> canExecuteMethod;

        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : this(() => { executeMethod(); return Task.CompletedTask; }, canExecuteMethod)
        {
        }

        /// <summary>
        /// A null canExecuteMethod means always executable here, whereas Prism's constructors throw
        /// ArgumentNullException.
        /// </summary>
        private DelegateCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod ?? (() => true);
        }

        public static DelegateCommand FromAsyncHandler(Func<Task> executeMethod, Func<bool> canExecuteMethod = null)
        {
            return new DelegateCommand(executeMethod, canExecuteMethod);
        }

        public bool CanExecute(object parameter)
        {
            return canExecuteMethod();
        }

        public async void Execute(object parameter)
        {
            await executeMethod();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises CanExecuteChanged whenever the view model named in the expression raises
        /// PropertyChanged for that property.
        /// </summary>
        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            // Only () => Name on the view model itself passes these casts; Prism also observes
            // nested paths such as () => Model.Name.
            var member = (MemberExpression)propertyExpression.Body;
            var owner = (INotifyPropertyChanged)((ConstantExpression)member.Expression).Value;
            owner.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == member.Member.Name)
                {
                    RaiseCanExecuteChanged();
                }
            };
            return this;
        }
    }
}
