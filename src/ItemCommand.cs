namespace Telbeno.Zalsatia.ResearchBrowser
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Delegate Command
    /// </summary>
    public class ItemCommand : ICommand
    {
        /// <summary>
        /// The execute
        /// </summary>
        private readonly Action<object> _execute;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        public ItemCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public ItemCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // The canExecute predicate is accepted but not stored; CanExecute always returns true.
            this._execute = execute;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">
        /// Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.
        /// </param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Subscribers are forwarded to CommandManager, so WPF re-queries the command on
                // its usual input events.
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
