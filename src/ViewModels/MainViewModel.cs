/*
 * Root view model holding the three tabs and a single dialog slot. The open command fills the slot
 * only when it is empty, and the close command clears it. Both are published through
 * GlobalCommands so other view models can open dialogs without a reference to this one.
 */
using System.Windows.Input;

using Feeder.Commands;

namespace Feeder.ViewModels
{
  class MainViewModel : ViewModelBase
  {
    public override string Title { get { return "Main"; } }

    public ICommand ShowAboutBoxCommand { get; private set; }
    public ICommand OpenDialogCommand { get; private set; }
    public ICommand CloseDialogCommand { get; private set; }

    DialogViewModelBase dialogViewModel;
    public DialogViewModelBase DialogViewModel
    {
      get
      {
        return dialogViewModel;
      }
      set
      {
        if (dialogViewModel != value)
        {
          dialogViewModel = value;
          OnPropertyChanged("DialogViewModel");
        }
      }
    }

    public ObservableList<ViewModelBase> Tabs { get; private set; }

    public MainViewModel()
    {
      InitializeCommands();

      // Commands are created first, so GlobalCommands is already set when the tab view models are
      // constructed.
      Tabs = new ObservableList<ViewModelBase>
      {
        new FeedViewModel(),
        new SettingsViewModel(),
        new AboutScreenViewModel(),
      };
    }

    void InitializeCommands()
    {
      CloseDialogCommand = new DelegateCommand(() => DialogViewModel = null,
                                               () => DialogViewModel != null);
      // A parameter that is not a DialogViewModelBase leaves the slot null.
      OpenDialogCommand = new DelegateCommand(
        parameter => DialogViewModel = parameter as DialogViewModelBase,
        parameter => DialogViewModel == null);
      // Offered only where OpenDialogCommand would take the dialog.
      ShowAboutBoxCommand = new DelegateCommand(() => OpenDialogCommand.Execute(new AboutScreenViewModel()),
                                                () => OpenDialogCommand.CanExecute(null));
      
      GlobalCommands.OpenDialogCommand = OpenDialogCommand;
      GlobalCommands.CloseDialogCommand = CloseDialogCommand;
    }
  }
}
