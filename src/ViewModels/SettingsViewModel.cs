/*
 * Exposes the newest-first ordering setting, reading it from application settings and saving it
 * immediately on each change.
 */
namespace Feeder.ViewModels
{
    internal class SettingsViewModel : ViewModelBase
    {
        public override string Title
        {
            get { return "SETTINGS"; }
        }

        #region Settings
        public bool NewestFirstOrdering
        {
            get
            {
                return Properties.Settings.Default.NewestFirstOrdering;
            }
            set
            {
                // The comparison skips the save and the change notification when the value is
                // unchanged.
                if (this.NewestFirstOrdering != value)
                {
                    Properties.Settings.Default.NewestFirstOrdering = value;
                    Properties.Settings.Default.Save();

                    OnPropertyChanged("NewestFirstOrdering");
                }
            }
        }
        #endregion
    }
}
