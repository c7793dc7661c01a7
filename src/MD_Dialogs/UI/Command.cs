/*
 * Wraps a parameterless Action as an ICommand for WPF. It can always execute and ignores the
 * command parameter.
 */
using System;
using System.Windows.Input;
using Interop;

namespace MD_Dialogs.UI
{
    public class Command : ICommand
    {
        private Delegate _action;

        /// <summary>
        /// Never raised, because CanExecute always returns true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            try
            {
                _action.DynamicInvoke();
            }
            catch (Exception ex)
            {
                // DynamicInvoke wraps the action's exception; its own message is shown.
                System.Windows.MessageBox.Show((ex.InnerException ?? ex).Message, "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        public Command(Action _exec)
        {
            _action = _exec;
        }
    }



}
