/*
 * Adds list state to a command: an item list created on first read, a selected index that starts
 * at -1, a FillItems flag, and a highlight that accepts only a value already in the list and
 * otherwise becomes null.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell
{
  internal sealed class ListCommand : Command, IListCommand
  {
    private string highlightItem;
    private bool fillItems;
    private List<string> items;

    private int selectedIndex = -1;

    public ListCommand(string name, string group, string category, string text, string toolTip, int imageId, CommandBehaviour flags)
      : base(name, group, category, text, toolTip, imageId, flags)
    {
    }

    public int SelectedIndex
    {
      get { return selectedIndex; }
      set { selectedIndex = value; }
    }

    public bool FillItems
    {
      get { return fillItems; }
      set { fillItems = value; }
    }

    public IList<string> Items
    {
      get 
      {
        if (items == null) items = new List<string>();

        return items; 
      }
    }

    public string HighlightItem
    {
      get { return highlightItem; }
      set 
      {
        if (items != null && items.Contains(value))
          highlightItem = value;
        else
          highlightItem = null;
      }
    }
  }
}
