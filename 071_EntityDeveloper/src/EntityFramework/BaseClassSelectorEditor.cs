/*
 * Fills a drop-down with candidate base classes for the entity being edited and applies the chosen
 * one as a single undoable transaction. FillTreeWithData stores the edited entity in a field that
 * SetValue later reads, so the tree must be filled before a value is set.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using EntityDeveloper.EntityFramework.Storage;
using System.ComponentModel;

namespace EntityDeveloper.EntityFramework
{
  /// <summary>
  /// Offers "(None)" and every other class in the model as the base class. The class itself and all
  /// classes derived from it are left out.
  /// </summary>
  class BaseClassSelectorEditor : ObjectSelectorEditor
  {
    /// <summary>
    /// Set in FillTreeWithData and read by SetValue. It stays null until the tree has been filled
    /// once.
    /// </summary>
    private EntityClass entity;

    public BaseClassSelectorEditor()
    {
    }

    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
    {
      base.FillTreeWithData(selector, context, provider);

      // The null payload of this node reaches SetValue as a null value, which removes the base
      // class.
      selector.AddNode("(None)", null, null);

      entity = (EntityClass)context.Instance;

      if (((EntityClass)context.Instance).Model != null)
      {
        EntityClass current = (EntityClass)context.Instance;

        foreach (EntityClass t in ((EntityClass)context.Instance).Model.Classes)
        {
          if (!IsSameOrDerived(t, current))
            selector.AddNode(t.Name, t, null);
        }
      }
    }

    private static bool IsSameOrDerived(EntityClass t, EntityClass current)
    {
      // Walks up the base chain from t. For example, if current is A and t derives from B, which
      // derives from A, the walk t, B, A reaches current and returns true, so t is left out.
      for (EntityClass c = t; c != null; c = c.BaseType)
      {
        if (c == current)
          return true;
      }
      return false;
    }

    public override void SetValue(object value)
    {
      Services.GetUndoHelper(entity.Model).ExecuteInTransaction("Base Class change", () =>
      {
        if (entity.BaseType != null)
        {
          // Only the first inheritance whose derived class is this entity is removed before the
          // loop stops.
          for (int i = 0; i < entity.Model.Inheritances.Count; i++)
          {
            if (entity.Model.Inheritances[i].DerivedClass == entity)
            {
              entity.Model.RemoveInheritance(entity.Model.Inheritances[i]);
              break;
            }
          }
        }

        // A null value, from the (None) node, leaves the entity with no base class.
        if (value != null)
          entity.Model.AddInheritance(new EntityInheritance((EntityClass)value, entity));

        return true;
      });
    }
  }
}
