using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;

namespace Feeder
{
    /// <summary>
    /// Every subclass has its [DependsOn] properties wired up in the base constructor, before the
    /// subclass constructor body runs.
    /// </summary>
    public abstract class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BindableObject()
        {
            RegisterPropertyDependencies();
        }

        /// <summary>
        /// The change event is raised without checking the name; VerifyPropertyName is not called
        /// here.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, GetPropertyChangedEventArgs(propertyName));
        }

        #region Property dependency handling

        /// <summary>
        /// Checks which properties rely on other properties and registers 
        /// handlers to refresh the dependencies if the values change.
        /// </summary>
        private void RegisterPropertyDependencies()
        {
            // Runs during base construction, so a dotted path through a property still null at
            // that moment hooks nothing below it until that property raises a change.
            foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                var dependsOnAttributes = (DependsOnAttribute[])property.GetCustomAttributes(typeof(DependsOnAttribute), true);
                foreach (var dependsOnAttribute in dependsOnAttributes)
                {
                    foreach (var dependency in dependsOnAttribute.Properties)
                    {
                        RegisterDependency(property.Name, this, dependency);
                    }
                }
            }
        }

        /// <summary>
        /// Tries to register all direct and indirect dependencies between the property 
        /// and source object by hooking up PropertyChanged event handlers.
        /// Synthetic properties depend on each other in multiple layers.
        /// For a synthetic property depending on a child property, like a dependence 
        /// on Track.Name, if Track changes, we don't know about it, therefore we register 
        /// dependencies for each subproperty: Track.Name, Track and Name, and notify 
        /// the synthetic property only if any of these was changed.
        /// Returns an action that removes every handler it has hooked up.
        /// </summary>
        protected Action RegisterDependency(string property, INotifyPropertyChanged source, string sourcePath)
        {
            // Throws ArgumentNullException for empty strings too, so a "Track." path with an empty
            // tail fails when that level is hooked.
            if (string.IsNullOrEmpty(property) || string.IsNullOrEmpty(sourcePath)) throw new ArgumentNullException();
            var firstPropertyIndex = sourcePath.IndexOf('.');

            // single direct dependency
            if (firstPropertyIndex == -1)
            {
                return RegisterNotification(property, source, sourcePath);
            }

            // indirect dependency
            var sourceProperty = sourcePath.Substring(0, firstPropertyIndex);
            // "Track.Name" splits into "Track" and "Name"; the tail may hold more dots and is
            // split again by the recursive call.
            var remainingSourcePath = sourcePath.Substring(firstPropertyIndex + 1);

            // Three handlers: notify when the root changes, rehook when the root changes, and the
            // first hook on the current root value, which the rehook handler removes on a change.
            var unregisterNotification = RegisterNotification(property, source, sourceProperty);
            var unhook = Hook(property, source, sourceProperty, remainingSourcePath);
            var unregisterRehook = RegisterRehook(property, source, sourceProperty, remainingSourcePath, unhook);
            return () => { unregisterNotification(); unregisterRehook(); };
        }

        /// <summary>
        /// Adds a notification handler which notifies the property
        /// if the source changes.
        /// </summary>
        private Action RegisterNotification(string property, INotifyPropertyChanged source, string sourceProperty)
        {
            if (source == null) return () => { };
            PropertyChangedEventHandler handler = (sender, args) =>
                {
                    if (args.PropertyName != sourceProperty) return;
                    OnPropertyChanged(property);
                };
            source.PropertyChanged += handler;
            return () => source.PropertyChanged -= handler;
        }

        /// <summary>
        /// Adds a notification handler which re-binds the subproperty paths 
        /// if the higher level object changes (happens with two-layered paths).
        /// </summary>
        private Action RegisterRehook(string property, INotifyPropertyChanged source, string pathRoot, string subPath, Action unhook)
        {
            if (source == null) return unhook;
            PropertyChangedEventHandler handler = (sender, args) =>
                {
                    // the top level object has changed, rehook the property changed handler of the underlying object
                    if (args.PropertyName != pathRoot) return;
                    // The handlers on the old value are removed before the new value is hooked.
                    unhook();
                    unhook = Hook(property, source, pathRoot, subPath);
                };
            source.PropertyChanged += handler;
            return () => { source.PropertyChanged -= handler; unhook(); };
        }

        /// <summary>
        /// Registers dependency for the subpaths of the dependency.
        /// If dependent on 'TrackViewModel.Track.Name', we depend on the following paths:
        /// 'TrackViewModel.Track.Name', 'TrackViewModel.Track', 'TrackViewModel' and 'TrackViewModel.Track.Name'.
        /// </summary>
        private Action Hook(string property, INotifyPropertyChanged source, string pathRoot, string subPath)
        {
            // A value that is null or does not implement INotifyPropertyChanged ends the chain
            // silently; a missing property name throws instead.
            var sourceValue = GetPropertyValue(source, pathRoot) as INotifyPropertyChanged;
            if (sourceValue != null) return RegisterDependency(property, sourceValue, subPath);
            return () => { };
        }

        /// <summary>
        /// Gets the value of the property specified by its name of the source object.
        /// </summary>
        private object GetPropertyValue(object source, string propertyName)
        {
            var property = source.GetType().GetProperty(propertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null) throw new ArgumentException(string.Format("No property {0} on {1}", propertyName, source.GetType()));
            return property.GetValue(source, null);
        }

        #endregion

        #region Cached eventargs
        /// <summary>
        /// Shared by all instances and not locked, so it assumes property changes are raised from
        /// one thread.
        /// </summary>
        private static Dictionary<string, PropertyChangedEventArgs> eventArgsCache = new Dictionary<string, PropertyChangedEventArgs>();

        private PropertyChangedEventArgs GetPropertyChangedEventArgs(string propertyName)
        {
            PropertyChangedEventArgs args;

            if (!eventArgsCache.TryGetValue(propertyName, out args))
            {
                args = new PropertyChangedEventArgs(propertyName);
                eventArgsCache.Add(propertyName, args);
            }

            return args;
        }
        #endregion

        #region Debugging Aides

        /// <summary>
        /// Checks the name of given property in debug mode.
        /// Used for properties provided with hardcoded strings.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = string.Format("NotifyPropertyChanged on invalid property name: {0}", propertyName);
                Debug.Fail(msg);
            }
        }
        #endregion
    }
}
