/*
 * Customizes the collection editor for a model's filter definitions. New filters get the first
 * free name in the series Filter1, Filter2 and so on, and removed ones are taken out through the
 * model. The whole edit runs inside one undo transaction. The editor's context instance must be
 * the HibernateContextModel.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

namespace EntityDeveloper.NHibernate
{
  class HibernateFilterDefCollectionEditor : CollectionEditor
  {
    public HibernateFilterDefCollectionEditor()
      : base(typeof(System.Collections.ObjectModel.Collection<HibernateFilterDef>))
    {
    }

    protected override CollectionForm CreateCollectionForm()
    {
      CollectionForm form = base.CreateCollectionForm();
      form.Text = "Filters Editor";
      return form;
    }

    protected override void DestroyInstance(object instance)
    {
      HibernateContextModel model = (HibernateContextModel)this.Context.Instance;
      model.RemoveFilterDef((HibernateFilterDef)instance);
    }

    private bool valueChanged = false;

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      // Reset on each edit. CancelChanges sets it, so the delegate returns false when the dialog
      // was cancelled and true otherwise, and that result is handed to ExecuteInTransaction.
      valueChanged = false;
      Services.GetUndoHelper((HibernateContextModel)context.Instance).ExecuteInTransaction("Filters edit",
        delegate()
        {
          value = base.EditValue(context, provider, value);
          return !this.valueChanged;
        });
      return value;
    }

    protected override void CancelChanges()
    {
      this.valueChanged = true;
      base.CancelChanges();
    }

    protected override object CreateInstance(Type itemType)
    {
      HibernateContextModel model = (HibernateContextModel)this.Context.Instance;
      HibernateFilterDef filter = new HibernateFilterDef(model);
      string filterName = "Filter1";
      int add = 2;
      // With Filter1 and Filter2 present, the loop tries Filter2, then Filter3, and stops there.
      while (model.Filters.Any(p => p.Name == filterName))
      {
        filterName = "Filter" + add.ToString();
        ++add;
      }
      filter.Name = filterName;
      return filter;
    }
  }
}
