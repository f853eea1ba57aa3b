// Stand-in for Prism's DelegateCommand and DelegateCommand<T>: ICommands running a delegate, whose
// CanExecute can follow a bool property of the owner (ObservesCanExecute).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// What both commands share: CanExecute and its change notice.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private Func<bool> _canExecute = () => true;

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return _canExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Run(parameter);
        }

        /// <summary>
        /// Runs the delegate with the ICommand parameter.
        /// </summary>
        protected abstract void Run(object parameter);

        protected bool CanRun()
        {
            return _canExecute();
        }

        /// <summary>
        /// CanExecute becomes the property's value; CanExecuteChanged is raised whenever the owner
        /// raises PropertyChanged for it. The expression is () => Property or () => owner.Property.
        /// </summary>
        protected void ObserveCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecute = canExecuteExpression.Compile();
            var member = (MemberExpression)canExecuteExpression.Body;
            var owner = (INotifyPropertyChanged)Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            owner.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == member.Member.Name)
                    RaiseCanExecuteChanged();
            };
        }
    }

    /// <summary>
    /// A command without parameter.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public void Execute()
        {
            _executeMethod();
        }

        public bool CanExecute()
        {
            return CanRun();
        }

        protected override void Run(object parameter)
        {
            Execute();
        }

        /// <summary>
        /// Returns this command, now enabled only while the observed property is true.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            ObserveCanExecute(canExecuteExpression);
            return this;
        }
    }

    /// <summary>
    /// A command whose parameter is a T.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return CanRun();
        }

        protected override void Run(object parameter)
        {
            Execute((T)parameter);
        }

        /// <summary>
        /// Returns this command, now enabled only while the observed property is true.
        /// </summary>
        public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            ObserveCanExecute(canExecuteExpression);
            return this;
        }
    }
}
