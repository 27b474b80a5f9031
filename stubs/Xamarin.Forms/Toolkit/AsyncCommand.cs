// Stand-in for Xamarin.CommunityToolkit.ObjectModel (IAsyncCommand, AsyncCommand, AsyncCommand<T>): written for this app's calls; not the maker's code.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
        void RaiseCanExecuteChanged();
    }

    public interface IAsyncCommand<T> : ICommand
    {
        Task ExecuteAsync(T parameter);
        void RaiseCanExecuteChanged();
    }

    public class InvalidCommandParameterException : Exception
    {
        public InvalidCommandParameterException(Type expected, Type actual)
            : base($"Invalid type for parameter. Expected Type: {expected}, but received Type: {actual}") { }

        public InvalidCommandParameterException(Type expected)
            : base($"Invalid type for parameter. Expected Type: {expected}") { }
    }

    /// <summary>
    /// Shared part of the async commands. Continuations always come back to the caller's context
    /// (the device's main-thread queue), whatever continueOnCapturedContext says.
    /// </summary>
    public abstract class BaseAsyncCommandCore : ICommand
    {
        readonly Func<object, bool> _canExecute;
        readonly Action<Exception> _onException;
        int _executionCount;

        protected BaseAsyncCommandCore(Func<object, bool> canExecute, Action<Exception> onException, bool continueOnCapturedContext, bool allowsMultipleExecutions)
        {
            _canExecute = canExecute ?? (_ => true);
            _onException = onException;
            ContinueOnCapturedContext = continueOnCapturedContext;
            AllowsMultipleExecutions = allowsMultipleExecutions;
        }

        public event EventHandler CanExecuteChanged;

        public bool AllowsMultipleExecutions { get; }
        public bool ContinueOnCapturedContext { get; }

        public bool CanExecute(object parameter)
            => (AllowsMultipleExecutions || _executionCount == 0) && IsValidParameter(parameter) && _canExecute(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected virtual bool IsValidParameter(object parameter) => true;

        protected async Task Run(Func<Task> body)
        {
            _executionCount++;
            if (!AllowsMultipleExecutions) RaiseCanExecuteChanged();
            try
            {
                await body();
            }
            finally
            {
                _executionCount--;
                if (!AllowsMultipleExecutions) RaiseCanExecuteChanged();
            }
        }

        protected async void FireAndForget(Func<Task> body)
        {
            try
            {
                await Run(body);
            }
            catch (Exception ex) when (_onException != null)
            {
                _onException(ex);
            }
        }

        public abstract void Execute(object parameter);
    }

    public class AsyncCommand : BaseAsyncCommandCore, IAsyncCommand
    {
        readonly Func<Task> _execute;

        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
            : base(canExecute, onException, continueOnCapturedContext, allowsMultipleExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
            : this(execute, canExecute == null ? null : new Func<object, bool>(_ => canExecute()), onException, continueOnCapturedContext, allowsMultipleExecutions)
        {
        }

        public Task ExecuteAsync() => Run(_execute);

        public override void Execute(object parameter) => FireAndForget(_execute);
    }

    public class AsyncCommand<T> : BaseAsyncCommandCore, IAsyncCommand<T>
    {
        readonly Func<T, Task> _execute;

        public AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
            : base(canExecute, onException, continueOnCapturedContext, allowsMultipleExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public AsyncCommand(Func<T, Task> execute, Func<bool> canExecute, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
            : this(execute, canExecute == null ? null : new Func<object, bool>(_ => canExecute()), onException, continueOnCapturedContext, allowsMultipleExecutions)
        {
        }

        public Task ExecuteAsync(T parameter) => Run(() => _execute(parameter));

        protected override bool IsValidParameter(object parameter)
        {
            if (parameter is T) return true;
            if (parameter == null) return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            return false;
        }

        /// <summary>
        /// A null parameter for a non-nullable value type T throws the two-argument exception here
        /// with a null received type, so the message ends with an empty type name. The toolkit
        /// throws the one-argument form instead, which names only the expected type.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (parameter is T t) FireAndForget(() => _execute(t));
            else if (parameter == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null)) FireAndForget(() => _execute(default));
            else throw new InvalidCommandParameterException(typeof(T), parameter?.GetType());
        }
    }
}
