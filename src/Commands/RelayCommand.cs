using System;
using System.Windows.Input;

namespace i_ImpDokExlNexo.Commands
{
    /// <summary>
    /// Command that hands its parameter to the given action. It can always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _akcja;

        public RelayCommand(Action<object> akcja)
        {
            _akcja = akcja;
        }

        /// <summary>
        /// Never raised, since CanExecute never changes.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _akcja(parameter);
        }
    }
}
