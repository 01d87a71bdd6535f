/*
 * Wraps a delegate as an ICommand: Execute passes its parameter to the delegate, and CanExecute
 * returns true for any parameter.
 */
using System;
using System.Windows.Input;

namespace Telbeno.Zalsatia.ResearchBrowser
{
    public class FavoriteCommand : ICommand
    {
        private readonly Action<object> _execute;

        public FavoriteCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public FavoriteCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this._execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // CanExecuteChanged is tied to CommandManager.RequerySuggested, so handlers are called
            // whenever WPF requeries its commands.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            this._execute(parameter);
        }
    }
}
