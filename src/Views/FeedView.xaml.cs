using System.Windows.Controls;

namespace Feeder.Views
{
    /// <summary>
    /// Interaction logic for FeedView.xaml
    /// </summary>
    public partial class FeedView : UserControl
    {
        public FeedView()
        {
            // Bound to FeedViewModel through ViewSelector.
            InitializeComponent();
        }
    }
}
