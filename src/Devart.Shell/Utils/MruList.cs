using System;
using System.Collections;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
  // A most-recently-used list of strings, newest first, kept in the registry as values
  // "<ItemName>1".."<ItemName>N" of a subkey.
  public class MruList
  {
    public delegate void MruListChangedEventHandler(object sender, EventArgs e);

    private readonly ArrayList itemList = new ArrayList();
    private int maxCount = 10;
    private string itemName = "Item";

    public event MruListChangedEventHandler MruListChanged;

    public ArrayList ItemList { get { return itemList; } }

    public bool IgnoreCase { get; set; }

    public string ItemName
    {
      get { return itemName; }
      set { itemName = value; }
    }

    public int MaxCount
    {
      get { return maxCount; }
      set
      {
        // Negative values become 0. A smaller maximum drops the oldest items at once, and
        // MruListChanged is raised only when something was dropped.
        maxCount = Math.Max(0, value);
        if (Trim())
          OnChanged();
      }
    }

    private bool Trim()
    {
      if (itemList.Count <= maxCount)
        return false;
      itemList.RemoveRange(maxCount, itemList.Count - maxCount);
      return true;
    }

    private int IndexOf(string item)
    {
      for (int i = 0; i < itemList.Count; i++)
        if (string.Compare((string)itemList[i], item, IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
          return i;
      return -1;
    }

    private void OnChanged()
    {
      if (MruListChanged != null)
        MruListChanged(this, EventArgs.Empty);
    }

    // Puts the item first (moving it up when already listed).
    public void AddItem(string item)
    {
      if (string.IsNullOrEmpty(item))
        return;
      int index = IndexOf(item);
      // The item is already first, so nothing changes and no event is raised.
      if (index == 0)
        return;
      if (index > 0)
        itemList.RemoveAt(index);
      itemList.Insert(0, item);
      // Trim's result is not needed here: an insert always changes the list, so the event is
      // raised either way.
      Trim();
      OnChanged();
    }

    public void RemoveItem(string item)
    {
      int index = IndexOf(item);
      if (index < 0)
        return;
      itemList.RemoveAt(index);
      OnChanged();
    }

    public void LoadFromRegistry(RegistryKey key, string subKeyName)
    {
      using (RegistryKey listKey = key.OpenSubKey(subKeyName))
      {
        // A missing subkey leaves the current list as it is and raises no event.
        if (listKey == null)
          return;
        itemList.Clear();
        // Reads "<ItemName>1", "<ItemName>2", ... until the first missing or non-string value, or
        // until maxCount items are loaded. Empty and duplicate values are skipped but still use up
        // their number.
        for (int i = 1; itemList.Count < maxCount; i++)
        {
          string item = listKey.GetValue(itemName + i) as string;
          if (item == null)
            break;
          if (item.Length > 0 && IndexOf(item) < 0)
            itemList.Add(item);
        }
      }
      OnChanged();
    }

    public void SaveToRegistry(RegistryKey key, string subKeyName)
    {
      using (RegistryKey listKey = key.CreateSubKey(subKeyName))
      {
        // Every value whose name starts with ItemName is removed, so numbers left over from a
        // longer list do not come back. Any other value sharing that prefix is removed too.
        foreach (string name in listKey.GetValueNames())
          if (name.StartsWith(itemName, StringComparison.Ordinal))
            listKey.DeleteValue(name, false);
        for (int i = 0; i < itemList.Count && i < maxCount; i++)
          listKey.SetValue(itemName + (i + 1), (string)itemList[i]);
      }
    }
  }
}
