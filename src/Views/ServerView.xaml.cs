/*
 * Code-behind for the server view; only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Feeder.Views
{
  public partial class ServerView : UserControl
  {
    public ServerView()
    {
      InitializeComponent();
    }
  }
}
