/*
 * Chooses the view for a view model by its exact runtime type, using a static table filled by
 * Register, and builds a template that creates a new instance of the registered view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Feeder.Views
{
    /// <summary>
    /// Provides a mapping between ViewModels and Views.
    /// </summary>
    internal class ViewSelector : DataTemplateSelector
    {
        #region Static
        /// <summary>
        /// Static, so registrations are shared by every selector instance.
        /// </summary>
        private static Dictionary<Type, Type> registeredViews = new Dictionary<Type, Type>();

        /// <summary>
        /// Registers a ViewModel type with a View type.
        /// </summary>
        internal static void Register<TViewModel, TView>()
        {
            if (registeredViews.ContainsKey(typeof(TViewModel)))
                throw new ArgumentException("Type already registered.");

            registeredViews.Add(typeof(TViewModel), typeof(TView));
        }
        #endregion

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return null;

            var type = item.GetType();

            // Only exact types match, so a subclass of a registered view model gets no template
            // and null is returned.
            if (!registeredViews.ContainsKey(type)) return null;

            var templateFactory = new FrameworkElementFactory(registeredViews[type]);

            return new DataTemplate(type) { VisualTree = templateFactory };
        }
    }
}
