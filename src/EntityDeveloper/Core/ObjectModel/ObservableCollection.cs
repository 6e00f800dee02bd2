using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Devart.ObjectModel
{
  // A list that reports each change (add, remove, replace, move, clear) to its listeners, so the
  // notification mediator can record undo units for it.
  [Serializable]
  [CollectionDataContract]
  public class ObservableCollection<T> : Collection<T>, INotifyCollectionChanged, INotifyPropertyChanged
  {
    /// <summary>
    /// Handlers are not serialized, so a deserialized collection starts with no listeners.
    /// </summary>
    [field: NonSerialized]
    public event NotifyCollectionChangedEventHandler CollectionChanged;
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection()
    {
    }

    public ObservableCollection(IEnumerable<T> collection)
    {
      if (collection == null)
        throw new ArgumentNullException("collection");
      // Fills Items directly, so the initial items raise no events.
      foreach (T item in collection)
        Items.Add(item);
    }

    public void Move(int oldIndex, int newIndex)
    {
      // A move sends one Move event, not a Remove and an Add. Count is not reported, since it
      // stays the same.
      T item = this[oldIndex];
      Items.RemoveAt(oldIndex);
      Items.Insert(newIndex, item);
      OnPropertyChanged("Item[]");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, new object[] { item }, newIndex, oldIndex));
    }

    protected override void ClearItems()
    {
      // Clearing an empty list sends nothing.
      if (Count == 0)
        return;
      List<T> old = new List<T>(Items);
      base.ClearItems();
      OnPropertyChanged("Count");
      OnPropertyChanged("Item[]");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset, old, 0));
    }

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      OnPropertyChanged("Count");
      OnPropertyChanged("Item[]");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new object[] { item }, index));
    }

    protected override void RemoveItem(int index)
    {
      // The item is read before removal so the event can carry it.
      T item = this[index];
      base.RemoveItem(index);
      OnPropertyChanged("Count");
      OnPropertyChanged("Item[]");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new object[] { item }, index));
    }

    protected override void SetItem(int index, T item)
    {
      // Replace carries both the new and the old item. Count is unchanged, so only Item[] is
      // reported.
      T old = this[index];
      base.SetItem(index, item);
      OnPropertyChanged("Item[]");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new object[] { item }, new object[] { old }, index));
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      if (CollectionChanged != null)
        CollectionChanged(this, e);
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
