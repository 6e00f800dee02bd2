/*
 * Reorders and removes items in a BindingSource, and enables the up, down, remove buttons and
 * details group box to match its position and count. ItemUp and ItemDown move the current item by
 * removing it and reinserting it one slot away. RemoveMethodItem refreshes the arrow buttons
 * itself; ItemUp and ItemDown do not.
 */
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs
{
  public static class UpDownNavigation
  {
    public static void ItemUp(BindingSource BindingSourceItems)
    {
        // Nothing happens at position 0. Example: the item at 2 is removed, reinserted at 1, and
        // the position is set to 1 so it stays selected.
        if (BindingSourceItems.Position != 0)
        {
            var currItem = BindingSourceItems.Current;
            var currIndex = BindingSourceItems.Position;

            BindingSourceItems.RemoveCurrent();
            BindingSourceItems.Insert(--currIndex, currItem);
            BindingSourceItems.Position = currIndex;
        }
    }

    public static void ItemDown(BindingSource BindingSourceItems)
    {
        // The last item cannot move down. Example with 4 items at position 1: the item is removed
        // and reinserted at 2, and MoveNext carries the position from 1 to 2.
        if (BindingSourceItems.Position < BindingSourceItems.Count - 1)
        {
            var currItem = BindingSourceItems.Current;
            var currIndex = BindingSourceItems.Position;

            BindingSourceItems.RemoveCurrent();
            BindingSourceItems.Insert(++currIndex, currItem);
            BindingSourceItems.MoveNext();
        }
    }

    public static void ReplaceItemsButtonsBehaviour(BindingSource bSource, Button itemUp, Button itemDown)
    {
        // With zero or one item there is nothing to reorder, so both arrows are disabled.
        if (bSource.Count > 1)
        {
            if (bSource.Position == 0)
            {
                itemUp.Enabled = false;
                itemDown.Enabled = true;
            }
            else if (bSource.Position >= bSource.Count - 1)
            {
                itemUp.Enabled = true;
                itemDown.Enabled = false;
            }
            else
            {
                itemUp.Enabled = true;
                itemDown.Enabled = true;
            }
        }
        else
        {
            itemUp.Enabled = false;
            itemDown.Enabled = false;
        }
    }

    public static void RemoveMethodItem(BindingSource bSource, Button btItemUp, Button btItemDown)
    {
        // Current is null when the list is empty, so nothing is removed.
        if (bSource.Current != null)
        {
            bSource.RemoveCurrent();
            ReplaceItemsButtonsBehaviour(bSource, btItemUp, btItemDown);
        }
    }

    public static void EnableNavigation(BindingSource bSource, Button btRemove, GroupBox gbDetails)
    {
        // An empty list leaves nothing to remove or edit.
        bool isEmpty = bSource.Count == 0;
        btRemove.Enabled = !isEmpty;
        gbDetails.Enabled = !isEmpty;
    }
  }
}
