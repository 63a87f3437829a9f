namespace Feeder.ViewModels
{
    /// <summary>
    /// Contains a title, which is shown as the view's header, 
    /// if it's docked on the MainWindow.
    /// </summary>
    internal abstract class ViewModelBase : BindableObject
    {
        /// <summary>
        /// Shown as the view's header when docked on the MainWindow.
        /// </summary>
        public abstract string Title { get; }
    }
}
