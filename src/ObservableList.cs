/*
 * Wraps a List<T> guarded by a private lock and raises CollectionChanged after each change. Most
 * mutating members first check whether the caller is on the thread that created the list. If it is
 * not, they re-enter themselves on that thread through a synchronous, Send-priority
 * Dispatcher.Invoke, so the change and its event happen on the owning thread while the caller
 * waits. Read members take the lock but run on whatever thread calls them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace Feeder
{
  /// <summary>
  /// Provides a list of items that is observable.  If instantiated on a thread, will raise
  ///   its events on that thread.
  /// </summary>
  class ObservableList<T> : DispatcherObject, IList<T>, INotifyCollectionChanged
  {
    private List<T> list;
    /// <summary>
    /// A private lock object means outside code that locks on the list instance cannot contend with
    /// these members.
    /// </summary>
    private object sync;

    /// <summary>
    /// Creates a new ObservableList.  If called on a thread, will raise its events on
    ///   that thread.
    /// </summary>
    public ObservableList()
    {
      this.list = new List<T>();
      this.sync = new object();
    }

    /// <summary>
    /// Raised when the list changes.  This event is raised on the same thread
    ///   on which the <see cref="ObservableList{T}"/> was created.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>
    /// Raises the <see cref="CollectionChanged"/>
    ///   event.
    /// </summary>
    /// <param name="e">
    /// Describes the changes in the collection.
    /// </param>
    public virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      // The null check and the call share the lock, so handlers run while it is held; Monitor
      // locks are reentrant, so a handler on the same thread can still read or change the list.
      lock (this.sync)
      {
        if (this.CollectionChanged != null)
        {
          this.CollectionChanged(this, e);
        }
      }
    }

    public int IndexOf(T item)
    {
      lock (this.sync)
      {
        return this.list.IndexOf(item);
      }
    }

    public void Insert(int index, T item)
    {
      if (this.Dispatcher.CheckAccess())
      {
        lock (this.sync)
        {
          // List<T>.Insert accepts 0 through Count, and inserting at Count appends; a larger index
          // throws ArgumentOutOfRangeException before any event is raised.
          this.list.Insert(index, item);

          // The Add event carries the position: inserting x at 1 into [a,b] gives [a,x,b] and
          // reports x at index 1.
          var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
          this.OnCollectionChanged(e);
        }
      }
      else
      {
        // Calls this same method again on the owning thread, where CheckAccess is true; Send is
        // the highest dispatcher priority, so it runs ahead of queued work.
        this.Dispatcher.Invoke(new Action<int, T>(this.Insert), DispatcherPriority.Send, index, item);
      }
    }

    public void RemoveAt(int index)
    {
      if (this.Dispatcher.CheckAccess())
      {
        lock (this.sync)
        {
          // The item is read before removal so the Remove event can report what left and from
          // where.
          var item = this.list[index];
          this.list.RemoveAt(index);

          var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
          this.OnCollectionChanged(e);
        }
      }
      else
      {
        this.Dispatcher.Invoke(new Action<int>(this.RemoveAt), DispatcherPriority.Send, index);
      }
    }

    public T this[int index]
    {
      get
      {
        lock (this.sync)
        {
          return this.list[index];
        }
      }

      set
      {
        if (this.Dispatcher.CheckAccess())
        {
          lock (this.sync)
          {
            // Replace events need both items, so the old one is captured before it is overwritten.
            var oldItem = this.list[index];
            this.list[index] = value;

            var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index);
            this.OnCollectionChanged(e);
          }
        }
        else
        {
          // A property setter has no method group to pass, so a lambda wraps the assignment and
          // re-enters the setter on the owning thread.
          this.Dispatcher.Invoke(new Action<int, T>((i, item) => this[i] = item), DispatcherPriority.Send, index, value);
        }
      }
    }

    public void Add(T item)
    {
      if (this.Dispatcher.CheckAccess())
      {
        lock (this.sync)
        {
          this.list.Add(item);

          // No index is given here, so listeners receive an Add whose starting index is -1.
          var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item);
          this.OnCollectionChanged(e);
        }
      }
      else
      {
        this.Dispatcher.Invoke(new Action<T>(this.Add), DispatcherPriority.Send, item);
      }
    }

    public void Clear()
    {
      if (this.Dispatcher.CheckAccess())
      {
        lock (this.sync)
        {
          this.list.Clear();

          // Reset tells listeners to reload the whole list rather than apply item-level changes.
          var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
          this.OnCollectionChanged(e);
        }
      }
      else
      {
        this.Dispatcher.Invoke(new Action(this.Clear), DispatcherPriority.Send);
      }
    }

    /// <summary>
    /// Works by removal then insertion, so newIndex is a position in the list after removal;
    /// Move(0, 2) on [a,b,c] yields [b,c,a] and reports a moved from 0 to 2.
    /// </summary>
    public void Move(int oldIndex, int newIndex)
    {
      var item = this.list[oldIndex];
      this.list.RemoveAt(oldIndex);
      this.list.Insert(newIndex, item);

      var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex);
      this.OnCollectionChanged(e);
    }

    public bool Contains(T item)
    {
      lock (this.sync)
      {
        return this.list.Contains(item);
      }
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      lock (this.sync)
      {
        this.list.CopyTo(array, arrayIndex);
      }
    }

    public int Count
    {
      get
      {
        lock (this.sync)
        {
          return this.list.Count;
        }
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    public bool Remove(T item)
    {
      if (this.Dispatcher.CheckAccess())
      {
        lock (this.sync)
        {
          // IndexOf finds the first occurrence, the same one List.Remove deletes, so the event
          // reports the removed item's former position.
          var index = this.list.IndexOf(item);
          var returnValue = this.list.Remove(item);

          var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
          this.OnCollectionChanged(e);

          return returnValue;
        }
      }
      else
      {
        // Dispatcher.Invoke returns the delegate's result boxed as object, hence the cast.
        return (bool)this.Dispatcher.Invoke(new Func<T, bool>(this.Remove), DispatcherPriority.Send, item);
      }
    }

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
      lock (this.sync)
      {
        return this.list.GetEnumerator();
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }
}
