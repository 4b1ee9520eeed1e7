/*
 * Wraps an execute delegate and an optional predicate as an ICommand. CanExecute remembers the
 * predicate's last answer and raises CanExecuteChanged itself whenever that answer flips.
 * RaiseCanExecuteChanged lets callers force the event.
 */
using System;
using System.Windows.Input;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Portable.Core
{
    public class DelegateCommand : ICommand
    {
        private Action<object> m_ExecuteAction;
        private Func<object, bool> m_CanExecute;
        /// <summary>
        /// Starts false, so if the predicate's first result is true, CanExecuteChanged is raised
        /// and true is returned; a second true result raises nothing.
        /// </summary>
        private bool m_CanExecuteCache;

        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecute = null)
        {
            m_ExecuteAction = executeAction;
            m_CanExecute = canExecute;
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler eventHandler = CanExecuteChanged;
            if (eventHandler != null)
                eventHandler(this, new EventArgs());
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled, and the cache is never touched.
            if (m_CanExecute == null)
                return true;

            var newCache = m_CanExecute(parameter);

            if (m_CanExecuteCache != newCache) {
                m_CanExecuteCache = newCache;
                var eventHandler = CanExecuteChanged;
                if (eventHandler != null)
                    eventHandler(this, new EventArgs());
            }

            return m_CanExecuteCache;
        }

        public void Execute(object parameter)
        {
            m_ExecuteAction(parameter);
        }
    }
}
