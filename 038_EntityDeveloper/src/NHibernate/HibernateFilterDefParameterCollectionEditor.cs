/*
 * Customizes the collection editor for a filter definition's parameters; the editor's context
 * instance is the HibernateFilterDef. New parameters get unique names, and removed ones are taken
 * out of its Parameters list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

namespace EntityDeveloper.NHibernate
{
  class HibernateFilterDefParameterCollectionEditor : CollectionEditor
  {
    public HibernateFilterDefParameterCollectionEditor()
      : base(typeof(System.Collections.ObjectModel.Collection<HibernateFilterDefParameter>))
    {
    }

    protected override CollectionForm CreateCollectionForm()
    {
      CollectionForm form = base.CreateCollectionForm();
      form.Text = "Filter Parameters Editor";
      return form;
    }

    protected override void DestroyInstance(object instance)
    {
      HibernateFilterDef filter = (HibernateFilterDef)this.Context.Instance;
      // Removes a parameter only while it is still in the list.
      if (filter.Parameters.Contains((HibernateFilterDefParameter)instance))
        filter.Parameters.Remove((HibernateFilterDefParameter)instance);
    }

    protected override object CreateInstance(Type itemType)
    {
      HibernateFilterDef filter = (HibernateFilterDef)this.Context.Instance;
      HibernateFilterDefParameter parameter = new HibernateFilterDefParameter(filter);
      // Tries "param" first, then param1, param2 and so on. With param and param1 taken, the
      // result is param2.
      string paramName = "param";
      int add = 1;
      while (filter.Parameters.Any(p => p.Name == paramName))
      {
        paramName = "param" + add.ToString();
        ++add;
      }
      parameter.Name = paramName;
      return parameter;
    }
  }
}
