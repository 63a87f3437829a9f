using System.Windows.Controls;

namespace Feeder.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            // Bound to SettingsViewModel through ViewSelector.
            InitializeComponent();
        }
    }
}
