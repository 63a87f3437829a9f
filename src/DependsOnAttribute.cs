using System;

namespace Feeder
{
    /// <summary>
    /// Attribute to declare what properties should be depened on by a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DependsOnAttribute : Attribute
    {
        public string[] Properties { get; private set; }

        /// <summary>
        /// Each entry is a property name or a dotted path such as "Track.Name", resolved against
        /// the declaring object.
        /// </summary>
        public DependsOnAttribute(params string[] properties)
        {
            this.Properties = properties;
        }
    }
}
