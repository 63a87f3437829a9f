/*
 * Pairs each view model type with the view type that ViewSelector builds for it; the App
 * constructor runs this once at startup, before any template is selected.
 */
using Feeder.Views;
using Feeder.ViewModels;

namespace Feeder
{
    /// <summary>
    /// Registers the association of ViewModels and Views used by ViewSelector.
    /// </summary>
    internal static class Bootstrapper
    {
        internal static void InitializeApplication()
        {
            RegisterViewModels();
        }

        /// <summary>
        /// Register throws on a repeated view model type, so each line must name a distinct one.
        /// </summary>
        private static void RegisterViewModels()
        {
            ViewSelector.Register<MainViewModel, MainView>();
            ViewSelector.Register<FeedViewModel, FeedView>();
            ViewSelector.Register<SettingsViewModel, SettingsView>();
            ViewSelector.Register<AboutScreenViewModel, AboutBoxView>();
            ViewSelector.Register<ServerViewModel, ServerView>();
        }
    }
}
