/*
 * Code-behind for the main view; only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Feeder.Views
{
  public partial class MainView : UserControl
  {
    public MainView()
    {
      InitializeComponent();
    }
  }
}
