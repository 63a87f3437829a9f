/*
 * Checks MainViewModel's single dialog slot: commands put a dialog view model into
 * DialogViewModel, no second one opens while it is shown, and a dialog's CloseCommand empties the
 * slot unless a Closing handler cancels.
 */
using Feeder.ViewModels;
using Xunit;

namespace Feeder.Tests
{
    public class DialogTests : TestFiles
    {
        private readonly MainViewModel main;

        public DialogTests()
        {
            main = new MainViewModel();
        }

        [Fact]
        public void AboutBoxOpensAsTheDialogAndCloses()
        {
            main.ShowAboutBoxCommand.Execute(null);

            var about = Assert.IsType<AboutScreenViewModel>(main.DialogViewModel);
            Assert.Equal("ABOUT", about.Title);
            // While the about box is shown, the command that opens it reports it cannot run.
            Assert.False(main.ShowAboutBoxCommand.CanExecute(null));
            about.CloseCommand.Execute(null);
            Assert.Null(main.DialogViewModel);
        }

        [Fact]
        public void OneDialogAtATimeAndClosingMayCancel()
        {
            var dialog = new AboutScreenViewModel();
            var closed = false;
            // Cancelling in Closing must leave the dialog in the slot and keep Closed from firing,
            // as the last two asserts check.
            dialog.Closing += (sender, e) => e.Cancel = true;
            dialog.Closed += (sender, e) => closed = true;
            main.OpenDialogCommand.Execute(dialog);

            Assert.False(main.OpenDialogCommand.CanExecute(new AboutScreenViewModel()));
            dialog.CloseCommand.Execute(null);
            Assert.Same(dialog, main.DialogViewModel);
            Assert.False(closed);
        }
    }
}
