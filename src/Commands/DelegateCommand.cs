using System;
using System.Windows.Input;

namespace Feeder.Commands
{
    /// <summary>
    /// Simple delegate method wrapper to avoid really long singleline commands.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            // Without a predicate the command can always execute.
            this.canExecute = canExecute ?? (parameter => true);
        }

        /// <summary>
        /// For commands that take no parameter.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : this(parameter => execute(), canExecute == null ? (Func<object, bool>)null : parameter => canExecute())
        {
        }

        /// <summary>
        /// If passed, the canExecute func is called with the parameter.
        /// If canExecute is not passed, then it is considered true by default.
        /// </summary>
        public bool CanExecute(object parameter = null)
        {
            var result = canExecute.Invoke(parameter);
            System.Diagnostics.Debug.WriteLine(canExecute);

            return result;
        }

        /// <summary>
        /// Executes the 'execute' Action if canExecute returns true.
        /// Throws an InvalidOperationException otherwise.
        /// </summary>
        public void Execute(object parameter = null)
        {
            // Checked again here, so calling Execute directly when disabled throws instead of
            // doing nothing.
            if (!canExecute.Invoke(parameter)) throw new InvalidOperationException();
            execute.Invoke(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Relies on WPF's CommandManager to requery, not on the command raising the event
            // itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
