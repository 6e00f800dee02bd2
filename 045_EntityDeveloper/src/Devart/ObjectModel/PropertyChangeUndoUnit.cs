/*
 * Records one property's value on one object so that running the unit writes that value back
 * through reflection. The two-argument constructor reads the current value when it is called,
 * which is why NotificationMediator builds the unit while handling PropertyChanging, before the
 * setter stores the new value.
 */
using System;
using Devart.Ole.UndoManager;
using System.Reflection;
using System.ComponentModel;

namespace Devart.ObjectModel
{
  public class PropertyChangeUndoUnit : UndoUnitBase
  {
    private readonly object owner;
    private readonly PropertyInfo propertyInfo;
    private readonly object oldValue;

    public PropertyChangeUndoUnit(object owner, PropertyInfo propertyInfo, object oldValue)
    {
      this.owner = owner;
      this.propertyInfo = propertyInfo;
      this.oldValue = oldValue;
    }

    public PropertyChangeUndoUnit(object owner, PropertyInfo propertyInfo)
    {
      this.owner = owner;
      this.propertyInfo = propertyInfo;
      // Reads a non-indexed property; the getter runs now, not when the unit is replayed.
      this.oldValue = propertyInfo.GetValue(owner, null);
    }

    /// <summary>
    /// Same naming rule as the mediator's automatic transactions: a single non-default DisplayName
    /// gives "&lt;display name&gt; change", and anything else gives "&lt;property name&gt; change".
    /// </summary>
    public override string Name
    {
      get 
      {
        object[] customAttributes =
          propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
        if (customAttributes != null && customAttributes.Length == 1)
        {
          DisplayNameAttribute disaplyNameAttribute = customAttributes[0] as DisplayNameAttribute;
          if (disaplyNameAttribute != null && !disaplyNameAttribute.IsDefaultAttribute())
            return String.Format("{0} change", disaplyNameAttribute.DisplayName);
        }
        return String.Format("{0} change", propertyInfo.Name);
      }
    }

    public object Owner
    {
      get { return owner; }
    }

    public PropertyInfo PropertyInfo
    {
      get { return propertyInfo; }
    }

    public object OldValue
    {
      get { return oldValue; }
    }

    /// <summary>
    /// Returns 0 on success; any exception from the setter is caught and turned into a fixed
    /// failure code instead of propagating.
    /// </summary>
    public override int Do(Devart.Ole.UndoManager.IOleUndoManager undoManager)
    {
      try
      {
        DoActionInternal(undoManager);
        return 0;
      }
      catch
      {
        return -2147467260;
      }
    }

    protected override void DoActionInternal(Devart.Ole.UndoManager.IOleUndoManager undoManager)
    {
      propertyInfo.SetValue(owner, oldValue, null);
    }

  }

}
