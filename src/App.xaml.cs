using System.Windows;

namespace Feeder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
            : base()
        {
            // Runs before StartupUri loads MainWindow, so views can be selected from the start.
            Bootstrapper.InitializeApplication();
        }
    }
}
