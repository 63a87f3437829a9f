using System.Windows;

namespace Feeder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The view model is set from XAML or by the view selector, not here.
            InitializeComponent();
        }
    }
}
