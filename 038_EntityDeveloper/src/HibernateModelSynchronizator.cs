/*
 * Keeps NHibernate model objects consistent after a property edit: the base synchronizer reports a
 * change, and the override below reacts to column and model-setting changes. When a column's
 * Length changes, the owning property's maximum-length check is updated. When the model-wide
 * default collection type or generic flag changes, the user is asked whether to apply it to every
 * collection navigation property that still has the previous value. If they agree, all matching
 * association ends are updated inside one undo helper transaction. Any other object goes to the
 * base class handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.Shell.Modeling;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Mapping;
using EntityDeveloper.NHibernate;

namespace EntityDeveloper
{
  /// <summary>
  /// The constructor only forwards the model to the base class, and the Model property below casts
  /// that model back, so the model must be a HibernateContextModel.
  /// </summary>
  public class HibernateModelSynchronizator : ModelSynchronizator
  {
    /// <summary>
    /// Creates synchronizator instance
    /// </summary>
    /// <param name="model">The model what should be synchronized</param>
    public HibernateModelSynchronizator(ContextModel model)
      : base(model)
    {
    }

    /// <summary>
    /// Performs synchronization on item change
    /// </summary>
    /// <param name="obj">Changed object</param>
    /// <param name="propertyName">Changed property name</param>
    protected override void SpecificObjectChanged(object obj, string propertyName)
    {
      // Columns and model settings are handled here. Any other type falls through to the base
      // class at the end.
      if (obj is HibernateColumn)
      {
        // Acts only when the column belongs to a property mapping that has a property.
        if (propertyName == "Length" &&
          ((HibernateColumn)obj).Owner is PropertyMappingValue &&
          ((PropertyMappingValue)((HibernateColumn)obj).Owner).Property != null)
        {
          ((PropertyMappingValue)((HibernateColumn)obj).Owner).Property.ValidateMaxLength =
            ((HibernateColumn)obj).Length == null || ((HibernateColumn)obj).Length < 0 ?
            null :
            ((HibernateColumn)obj).Length;
        }
      }
      else
      if (obj is HibernateModelSettings)
      {
        // This check and the DefaultCollectionGeneric check are separate ifs, but one property
        // name can match at most one of them.
        if (propertyName == "DefaultCollectionType")
        {
          // The setting already holds the new value, so the old one is inferred. If the new value
          // is Bag the old one is taken to be Set; any other new value is taken to have replaced
          // Bag. For example, a new default of Set gives an old type of Bag.
          HibernateCollectionType oldType = Model.DefaultCollectionType == HibernateCollectionType.Bag ? HibernateCollectionType.Set : HibernateCollectionType.Bag;

          // Collects associations where either end has Many multiplicity and still uses the old
          // type. Both ends are cast to HibernateRelationProperty, so every association end must
          // be of that type.
          List<Association> associations = Model.Associations.Where(delegate (Association a)
          {
            return a.Parent.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)a.Parent).CollectionType == oldType ||
                   a.Child.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)a.Child).CollectionType == oldType;
          }).ToList();

          // The question is shown only when at least one association matches. Index 0 is "Yes", so
          // only that answer applies the change; "No" (index 1) and closing the dialog leave the
          // model unchanged.
          if (associations.Count > 0 && Messages.ShowCustomMessage(Windows.DialogOwner, String.Format("Do you want to change the CollectionType property value from '{0}' to '{1}' for all collection navigation properties in the model?", oldType, Model.DefaultCollectionType) , "Entity Developer", new string[] { "Yes", "No" }, 0, 1, System.Windows.Forms.MessageBoxIcon.Question) == 0)
          {
            // Makes all edits inside one named transaction of the model's undo helper instead of
            // as separate changes.
            Services.GetUndoHelper(Model).ExecuteInTransaction("DefaultCollectionType change", delegate
            {

              // Each list element is cast to HibernateAssociation by the foreach, so a plain
              // Association in the list would throw.
              foreach (HibernateAssociation association in associations)
              {
                // Each end is tested again, because an association may match through one end only,
                // and only the matching end should change.
                if (association.Parent.Multiplicity  == Multiplicity.Many && ((HibernateRelationProperty)association.Parent).CollectionType == oldType)
                  ((HibernateRelationProperty)association.Parent).CollectionType = Model.DefaultCollectionType;

                if (association.Child.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)association.Child).CollectionType == oldType)
                  ((HibernateRelationProperty)association.Child).CollectionType = Model.DefaultCollectionType;
              }

              return true;

            });
          }
        }
        if (propertyName == "DefaultCollectionGeneric")
        {
          // The flag is a bool, so its previous value is simply the negation of the current one.
          bool oldValue = !Model.DefaultCollectionGeneric;

          List<Association> associations = Model.Associations.Where((Association a) =>
            (a.Parent.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)a.Parent).Generic == oldValue) ||
            (a.Child.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)a.Child).Generic == oldValue)).ToList();

          if (associations.Count > 0 && Messages.ShowCustomMessage(Windows.DialogOwner, String.Format("Do you want to change the Generic property value  to '{0}' for all collection navigation properties in the model?", Model.DefaultCollectionGeneric), "Entity Developer", new string[] { "Yes", "No" }, 0, 1, System.Windows.Forms.MessageBoxIcon.Question) == 0)
          {
            Services.GetUndoHelper(Model).ExecuteInTransaction("DefaultCollectionGeneric change", delegate
            {

              foreach (HibernateAssociation association in associations)
              {
                if (association.Parent.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)association.Parent).Generic == oldValue)
                  ((HibernateRelationProperty)association.Parent).Generic = Model.DefaultCollectionGeneric;

                if (association.Child.Multiplicity == Multiplicity.Many && ((HibernateRelationProperty)association.Child).Generic == oldValue)
                  ((HibernateRelationProperty)association.Child).Generic = Model.DefaultCollectionGeneric;
              }
              return true;

            });
          }
        }
      }
      else
      {
        base.SpecificObjectChanged(obj, propertyName);
      }
    }


    /// <summary>
    /// Gets the model to synchronize
    /// </summary>
    /// <remarks>
    /// Override the "new" keyword is necessary to proper compilation (hides base Model property)
    /// </remarks>
    public new HibernateContextModel Model
    {
      // Casts the base model on every access, so a model of another type throws
      // InvalidCastException here.
      get { return (HibernateContextModel)base.Model; }
    }
  }
}
