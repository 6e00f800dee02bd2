/*
 * Supplies drop-down type pickers. MethodReturnTypeEditor lists a LinqMethod's possible return
 * types: scalar data types, classes, complex types and enum types. PropertyTypeEditor lists a
 * property's possible types and applies the choice. Both store the edited instance in a field
 * during FillTreeWithData. PropertyTypeEditor's SetValue reads that field, so it depends on a fill
 * having happened first. The chosen type is written inside an undo transaction, and the model is
 * then asked to sync the change.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.Linq
{
  internal class MethodReturnTypeEditor : ObjectSelectorEditor {
    private LinqMethod LinqMethod;
    public MethodReturnTypeEditor()
      : base() {
    }

    /// <summary>
    /// Unlike PropertyTypeEditor, this does not clear the selector, so nodes are appended after
    /// whatever the base added. Only a scalar data type can be preselected here. It is chosen when
    /// the method's ReturnType equals that type's mapped value.
    /// </summary>
    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider) {
      base.FillTreeWithData(selector, context, provider);
      LinqMethod = context.Instance as LinqMethod;

      selector.AddNode("(None)", "(None)", null);
      // Data types are listed by key in sorted order. The key is the label and the mapped value is
      // what gets stored.
      foreach (var dataType in (from i in LinqMethod.ContextModel.DataTypes.Keys orderby i.ToString() select i)) {
        var node = selector.AddNode(dataType, LinqMethod.ContextModel.DataTypes[dataType], null);

        if (LinqMethod.ReturnType != null && LinqMethod.ReturnType.Equals(LinqMethod.ContextModel.DataTypes[dataType]))
          selector.SelectedNode = node;
      }

      List<ModelObjectBase> csTypes = new List<ModelObjectBase>();

      foreach (LinqClass csType  in 
        from i in ((LinqMethod)context.Instance).ContextModel.Classes orderby i.Name select i)
        csTypes.Add(csType);

      // If the model supports complex types, all of them are listed. Otherwise only complex types
      // that some method already returns are listed, found directly or inside a list return type,
      // with no duplicates and sorted by name.
      if (Services.GetModelDescriptor(((LinqMethod)context.Instance).ContextModel).IsComplexTypeSupported)
        foreach (LinqComplexType csType in
          from i in ((LinqMethod)context.Instance).ContextModel.ComplexTypes orderby i.Name select i)
          csTypes.Add(csType);
      else {
        List<ModelObjectBase> actualComplexTypeReturns = new List<ModelObjectBase>();

        foreach (Method function in ((LinqMethod)context.Instance).ContextModel.Methods)
          if (function.ReturnType is ComplexType) {
            if (!actualComplexTypeReturns.Contains((ComplexType)function.ReturnType))
              actualComplexTypeReturns.Add((ComplexType)function.ReturnType);
          }
          else if (function.ReturnType is System.Collections.IList) {
            foreach (BaseClass item in (System.Collections.IList)function.ReturnType) {
              if (item is ComplexType && !actualComplexTypeReturns.Contains(item))
                actualComplexTypeReturns.Add(item);
            }
          }

        csTypes.AddRange(from i in actualComplexTypeReturns orderby i.Name select i);
      }

      // Enum types always follow the classes and complex types, each group sorted by name.
      foreach (LinqEnumType csType in
        from i in ((LinqMethod)context.Instance).ContextModel.EnumTypes orderby i.Name select i)
        csTypes.Add(csType);

      foreach (ModelObjectBase csType in csTypes)
        selector.AddNode(csType.Name, csType, null);

      // Ends with an unlabeled node whose value is the string "(None)", the same value as the
      // first node.
      selector.AddNode(string.Empty, "(None)", null);
    }

    public override bool IsDropDownResizable {
      get {
        return true;
      }
    }
  }

  internal class PropertyTypeEditor : ObjectSelectorEditor {
    private Property Property;
    public PropertyTypeEditor()
      : base() {
    }

    /// <summary>
    /// Clears the selector, then lists data types in dictionary order, followed by complex and enum
    /// types sorted by name. A node is preselected when its value or name matches the current type
    /// text ignoring case. If several nodes match, the last one added wins. For example, a Type of
    /// "Address" selects a complex type named Address.
    /// </summary>
    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider) {
      base.FillTreeWithData(selector, context, provider);
      SelectorNode node = null;
      Property = (Property)context.Instance;
      string type = ((LinqProperty)context.Instance).Type.ToString();

      selector.Clear();
      foreach (var dataType in ((LinqContextModel)Property.ParentClass.Model).DataTypes.Keys) {
        if (type.ToLower() == ((LinqContextModel)Property.ParentClass.Model).DataTypes[dataType].ToLower()) {
          node = selector.AddNode(dataType, ((LinqContextModel)Property.ParentClass.Model).DataTypes[dataType], null);
        }
        else {
          selector.AddNode(dataType, ((LinqContextModel)Property.ParentClass.Model).DataTypes[dataType], null);
        }
      }

      List<ModelObjectBase> types = new List<ModelObjectBase>();
      if (Property.ParentClass != null && Property.ParentClass.Model != null) {
        types.AddRange(Property.ParentClass.Model.ComplexTypes.ToArray<ComplexType>());
        types.AddRange(Property.ParentClass.Model.EnumTypes.ToArray<EnumType>());
      }

      types.Sort(delegate(ModelObjectBase p1, ModelObjectBase p2) { return p1.Name.CompareTo(p2.Name); });
      foreach (ModelObjectBase csType in types) {
        // Leaves out the property's own parent type, so a complex type cannot be picked as the
        // type of one of its own properties.
        if ((object)csType != Property.ParentClass) {
          if (type.ToLower() == csType.Name.ToLower())
            node = selector.AddNode(csType.Name, csType, null);
          else
            selector.AddNode(csType.Name, csType, null);
        }
      }
      selector.SelectedNode = node;
    }

    /// <summary>
    /// The whole change runs as one undoable "Type change" transaction. The delegate returns false
    /// after showing an error and before touching the property, and true once the type has been
    /// changed.
    /// </summary>
    public override void SetValue(object value) {
      Services.GetUndoHelper(Property.Model).ExecuteInTransaction("Type change", 
          delegate()
          {
            // Turning a property into a complex type is refused when it cannot be removed from its
            // class or is a primary key. Properties that are already IsComplexParent skip this
            // check.
            if (value is ComplexType && !Property.IsComplexParent) {
              if ((!((LinqProperty)Property).CanRemoveFromClass) || (((LinqProperty)Property).PrimaryKey)) {
                string message = string.Format("The property '{0}' cannot be of complex type.",
                  Property.Name);
                Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, message);
                return false;
              }
            }

            // The old type is captured before assignment so SyncChangeType receives both the old
            // and the new type.
            object oldType = Property.Type;
            Property.Type = value;
            Property.ParentClass.Model.SyncChangeType(Property, oldType, value);
            // A property that is complex-typed after the change is forced to non-nullable.
            if (Property.IsComplexType)
              Property.Nullable = false;

            return true;
          });
    }

    public override bool IsDropDownResizable {
      get {
        return true;
      }
    }
  }
}
