/*
 * View model base for dialogs: its CloseCommand raises Closing and lets any handler cancel, then
 * runs the global close command if one is set and raises Closed.
 */
using System;
using System.Windows.Input;
using Feeder.Commands;
using System.ComponentModel;

namespace Feeder.ViewModels
{
    /// <summary>
    /// A special ViewModelBase which can be shown as a dialog 
    /// and may have a command to close it.
    /// </summary>
    internal abstract class DialogViewModelBase : ViewModelBase
    {
        public DialogViewModelBase()
        {
            CloseCommand = new DelegateCommand(parameter => Close());
        }

        public ICommand CloseCommand { get; private set; }

        protected void Close()
        {
            // A handler that sets Cancel stops the close before the dialog command runs and before
            // Closed is raised.
            var isCancel = OnClosing();
            if (isCancel) return;

            // With no global close command assigned, Closed is still raised.
            if (GlobalCommands.CloseDialogCommand != null) GlobalCommands.CloseDialogCommand.Execute(null);

            OnClosed();
        }

        #region Events

        public event CancelEventHandler Closing;

        private bool OnClosing()
        {
            var eventArgs = new CancelEventArgs();
            if (this.Closing != null) this.Closing(this, eventArgs);
            return eventArgs.Cancel;
        }

        public event EventHandler Closed;

        private void OnClosed()
        {
            if (this.Closed != null) this.Closed(this, new EventArgs());
        }
        #endregion
    }
}
