/*
 * Gives model objects an attribute-value collection shown in the property grid under Code
 * Generation, plus a modal editor for that property. The editor gathers the selected object, or
 * each object of a multi-selection, and passes them to the dialog provider found through the first
 * object's model. Any other selection falls back to the base editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace EntityDeveloper
{
  [DataContract(IsReference = true)]
    public abstract class AttributedModelObject : ModelObjectBase
    {
        [DataMember]
        protected Collection<AttributeValue> attributes;

        public AttributedModelObject()
        {
            // The collection starts empty, so ShouldSerializeAttributes returns false until an
            // attribute is added.
            this.attributes = new Devart.ObjectModel.ObservableCollection<AttributeValue>();
        }

        [Browsable(true)]
        [DisplayName("Attributes")]
        [Description("Attributes of the object.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(AttributesConverter))]
        [Category("Code Generation")]
        [Editor(typeof(AttributesEditor), typeof(UITypeEditor))]
        public Collection<AttributeValue> Attributes
        {
            get { return this.attributes; }
        }

        public bool ShouldSerializeAttributes()
        {
            // Tells designer serialization to skip the property while the collection is empty.
            return this.attributes.Count > 0;
        }
    }

  internal class AttributesEditor : UITypeEditor
  {
    public AttributesEditor()
      : base()
    {
    }

    public override object EditValue(ITypeDescriptorContext context,
      IServiceProvider provider, object value)
    {
      List<AttributedModelObject> instances = new List<AttributedModelObject>();
      if (context.Instance is AttributedModelObject)
        instances.Add((AttributedModelObject)context.Instance);
      else if (context.Instance is IEnumerable)
      {
        foreach (object selectedObject in (IEnumerable)context.Instance)
        {
          // A single non-attributed item in a multi-selection sends the whole edit to the base
          // editor.
          if (selectedObject is AttributedModelObject)
            instances.Add((AttributedModelObject)selectedObject);
          else
            return base.EditValue(context, provider, value);
        }
      }
      else
        return base.EditValue(context, provider, value);

      // Only the first instance is checked for IModelAccessor, and its model picks the dialog
      // provider used for all instances.
      if (instances.Count > 0 && instances.First() is IModelAccessor)
      {
        ModelDialogProvider dialogProvider = Services.GetDialogProvider(((IModelAccessor)instances.
          First()).Model);
        dialogProvider.ShowAttributesEditor(instances, true);
        // The same collection object is returned, since the property has only a getter.
        return value;
      }

      return base.EditValue(context, provider, value);
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if (context.Instance is AttributedModelObject)
        return UITypeEditorEditStyle.Modal;
      else if (context.Instance is IEnumerable)
      {
        // Only the first element decides the style; an empty enumeration falls through to None.
        foreach (object selectedObject in (IEnumerable)context.Instance)
        {
          if (selectedObject is AttributedModelObject)
            return UITypeEditorEditStyle.Modal;
          else
            return UITypeEditorEditStyle.None;
        }
      }

      return UITypeEditorEditStyle.None;
    }
  }
}
