using System.Windows.Controls;

namespace Feeder.Views
{
    /// <summary>
    /// Interaction logic for AboutBoxView.xaml
    /// </summary>
    public partial class AboutBoxView : UserControl
    {
        public AboutBoxView()
        {
            // The view has no code of its own; its data context is supplied by ViewSelector
            // through AboutScreenViewModel.
            InitializeComponent();
        }
    }
}
