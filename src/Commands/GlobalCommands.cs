using System.Windows.Input;

namespace Feeder.Commands
{
    internal static class GlobalCommands
    {
        /// <summary>
        /// Command to show a new modal dialog over the current view.
        /// Should get a dialog content Type as parameter.
        /// If you need to save data for the dialog, create a viewmodel, 
        /// then create and assign a dialog with it as the DataContext.
        /// </summary>
        public static ICommand OpenDialogCommand { get; set; }

        /// <summary>
        /// Command which should close the current dialog.
        /// </summary>
        public static ICommand CloseDialogCommand { get; set; }
    }
}
