/*
 * Wraps a delegate as an ICommand, with an optional predicate that decides whether the command may
 * run.
 */
using System;
using System.Windows.Input;

namespace drarotor.pawn.Infrastructure
{
    public class Command : ICommand
    {
        public event EventHandler? CanExecuteChanged;

        private readonly Action<object> _execute;

        private readonly Func<object, bool>? _canExecute;

        public Command(Action<object> execute) : this(execute, null) { }

        public Command(Action<object> execute, Func<object, bool>? canExecute)
        {
            // A null action is rejected at construction, so Execute never has to check for it.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object? parameter)
        {
            // Without a predicate the command can always run.
            return _canExecute is null || _canExecute.Invoke(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
