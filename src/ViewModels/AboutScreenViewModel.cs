/*
 * Dialog view model for the about screen with a fixed title.
 */
using Feeder.ViewModels;

namespace Feeder.ViewModels
{
    internal class AboutScreenViewModel : DialogViewModelBase
    {
        public override string Title
        {
            get { return "ABOUT"; }
        }
    }
}
