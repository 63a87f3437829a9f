/*
 * Checks that a DependsOn path with a dot raises the dependent property when the parent property
 * changes and when the current child's property changes, and that a child stops causing
 * notifications once it has been replaced.
 */
using Xunit;

namespace Feeder.Tests
{
    public class BindableObjectTests
    {
        private class Child : BindableObject
        {
            private string name;

            public string Name
            {
                get { return name; }
                set { name = value; OnPropertyChanged("Name"); }
            }
        }

        private class Parent : BindableObject
        {
            private Child child;

            public Child Child
            {
                get { return child; }
                set { child = value; OnPropertyChanged("Child"); }
            }

            /// <summary>
            /// The dotted path makes Parent listen to whichever Child it holds at the moment, not
            /// to the first one it was given.
            /// </summary>
            [DependsOn("Child.Name")]
            public string ChildName { get { return child == null ? null : child.Name; } }
        }

        [Fact]
        public void DottedDependencyFollowsTheCurrentChild()
        {
            var parent = new Parent();
            var notified = 0;
            parent.PropertyChanged += (sender, e) => { if (e.PropertyName == "ChildName") notified++; };

            parent.Child = new Child();
            Assert.Equal(1, notified);
            var first = parent.Child;
            first.Name = "first";
            Assert.Equal(2, notified);
            parent.Child = new Child();
            Assert.Equal(3, notified);
            parent.Child.Name = "second";
            Assert.Equal(4, notified);
            // The first child was replaced at the step before, so its change adds nothing.
            first.Name = "replaced";
            Assert.Equal(4, notified);
            parent.Child = first;
            first.Name = "chosen again";
            // Setting Child back to first counts once (5), and first's change counts again (6)
            // because the listener is hooked back on.
            Assert.Equal(6, notified);
        }
    }
}
