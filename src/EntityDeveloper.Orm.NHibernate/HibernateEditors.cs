using System;
using System.ComponentModel;
using System.Globalization;
using Devart.Common;

namespace EntityDeveloper.NHibernate
{
  // Discriminator value of a class in the property grid: an empty text clears the value.
  internal class DiscriminatorValueConverter : StringConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null && text.Length == 0)
        return null;
      return base.ConvertFrom(context, culture, value);
    }
  }

  // The discriminator of a class: shown as its column or formula, expanded to its own properties.
  internal class HibernateDiscriminatorConverter : ExpandableObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        if (value == null)
          return "(None)";
        return value.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  // Table names a subselect entity synchronizes with, edited as one comma separated text.
  internal class MappingPair : StringConverter
  {
  }

  // Picks the filter of a class from the model's filter definitions, keeping the condition when the same definition is picked again.
  internal class HibernateFilterEditor : System.ComponentModel.Design.ObjectSelectorEditor
  {
    private HibernateClass hibernateClass;

    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
    {
      base.FillTreeWithData(selector, context, provider);
      hibernateClass = (HibernateClass)context.Instance;
      SelectorNode selected = selector.AddNode("(None)", null, null);
      if (hibernateClass.Filter != null)
        selected = null;
      if (hibernateClass.Model != null)
      {
        foreach (HibernateFilterDef filterDef in ((HibernateContextModel)hibernateClass.Model).Filters)
        {
          SelectorNode node = selector.AddNode(filterDef.Name, filterDef, null);
          if (hibernateClass.Filter != null && hibernateClass.Filter.FilterDef == filterDef)
            selected = node;
        }
      }
      selector.SelectedNode = selected;
    }

    public override void SetValue(object value)
    {
      if (hibernateClass.Filter != null && hibernateClass.Filter.FilterDef == value)
        hibernateClass.Filter = new HibernateFilter((HibernateFilterDef)value) { Condition = hibernateClass.Filter.Condition };
      else if (value == null)
        hibernateClass.Filter = null;
      else
        hibernateClass.Filter = new HibernateFilter((HibernateFilterDef)value);
    }
  }
}

namespace EntityDeveloper.NHibernate.Dialogs.PropertyEditors
{
  // Raised by the type control when the user typed a custom type name.
  public delegate void TypeControlEvent(HibernateTypeControl sender);
}
