/*
 * Gives the property grid its editing behaviour for LinqAssociation objects. A drop-down offers
 * the fixed set of delete rules and preselects the current one. A string converter and a boolean
 * converter accept input only when the association, or for the boolean converter every association
 * in a multi-selection, is not many-to-many. All three check the Cardinality of the edited
 * instance, so many-to-many associations get no delete-rule drop-down and no accepted conversion.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace EntityDeveloper.Linq
{
  /// <summary>
  /// The constant strings are both the labels shown and the values stored into DeleteRule when a
  /// node is picked.
  /// </summary>
  internal class DeleteRuleEditor : ObjectSelectorEditor {
    public const string NoActionRule = "NO ACTION";
    public const string CascadeRule = "CASCADE";
    public const string SetNullRule = "SET NULL";
    public const string SetDefaultRule = "SET DEFAULT";
    public const string RestrictRule = "RESTRICT";

    public DeleteRuleEditor() : base() {
    }

    /// <summary>
    /// Throws away what the base filled and rebuilds six nodes: (None), then NO ACTION, CASCADE,
    /// RESTRICT, SET NULL and SET DEFAULT. The node whose label matches the stored rule ignoring
    /// case is preselected. For example, "cascade" selects the CASCADE node. A null or empty rule
    /// selects (None), whose value is null. A stored rule matching none of them leaves node null,
    /// so nothing is selected.
    /// </summary>
    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider) {
      base.FillTreeWithData(selector, context, provider);
      SelectorNode node = null;
      // Direct cast, so the edited instance must be a LinqAssociation or an InvalidCastException
      // is thrown.
      string currentValue = ((LinqAssociation)context.Instance).DeleteRule;

      selector.Clear();
      if (string.IsNullOrEmpty(currentValue)) {
        node = selector.AddNode("(None)", null, null);
      }
      else {
        selector.AddNode("(None)", null, null);
      }
      if (string.Compare(currentValue, NoActionRule, true) == 0) {
        node = selector.AddNode(NoActionRule, NoActionRule, null);
      }
      else {
        selector.AddNode(NoActionRule, NoActionRule, null);
      }
      if (string.Compare(currentValue, CascadeRule, true) == 0) {
        node = selector.AddNode(CascadeRule, CascadeRule, null);
      }
      else {
        selector.AddNode(CascadeRule, CascadeRule, null);
      }
      if (string.Compare(currentValue, RestrictRule, true) == 0) {
        node = selector.AddNode(RestrictRule, RestrictRule, null);
      }
      else {
        selector.AddNode(RestrictRule, RestrictRule, null);
      }
      if (string.Compare(currentValue, SetNullRule, true) == 0) {
        node = selector.AddNode(SetNullRule, SetNullRule, null);
      }
      else {
        selector.AddNode(SetNullRule, SetNullRule, null);
      }
      if (string.Compare(currentValue, SetDefaultRule, true) == 0) {
        node = selector.AddNode(SetDefaultRule, SetDefaultRule, null);
      }
      else {
        selector.AddNode(SetDefaultRule, SetDefaultRule, null);
      }
      selector.SelectedNode = node;
    }

    public override bool IsDropDownResizable {
      get {
        return false;
      }
    }

    /// <summary>
    /// A null context or instance also gives None, so the drop-down only opens for a known
    /// association that is not many-to-many.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      if (context != null && context.Instance != null && 
        ((LinqAssociation)context.Instance).Cardinality != LinqCardinality.ManyToMany)
        return UITypeEditorEditStyle.DropDown;
      else
        return UITypeEditorEditStyle.None;
    }
  }

  internal class AssociationStringConverter : StringConverter {
    public AssociationStringConverter() {
    }

    /// <summary>
    /// The answer ignores sourceType and depends only on the edited association's cardinality.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if (context != null && ((LinqAssociation)context.Instance).Cardinality != LinqCardinality.ManyToMany)
        return true;
      else
        return false;
    }
  }

  internal class AssociationBooleanConverter : BooleanConverter {
    public AssociationBooleanConverter() {
    }

    /// <summary>
    /// Handles both a single selection and a multi-selection. For a collection, any element that is
    /// not a LinqAssociation or is many-to-many makes the result false. An empty collection yields
    /// true because the loop never runs.
    /// </summary>
    private bool CanSetVisibility(object selectedObject) {
      if (selectedObject is LinqAssociation) {
        return CanSetVisibility((LinqAssociation)selectedObject);
      }
      else if (selectedObject is System.Collections.IEnumerable) {
        foreach (object o in (System.Collections.IEnumerable)selectedObject) {
          if (!(o is LinqAssociation && CanSetVisibility((LinqAssociation)o))) {
            return false;
          }
        }
        return true;
      }
      else
        return false;
    }

   private bool CanSetVisibility(LinqAssociation association) {
      if (association.Cardinality != LinqCardinality.ManyToMany)
         return true;
      else
         return false;
   }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return context != null && CanSetVisibility(context.Instance);
    }

    /// <summary>
    /// The true/false standard values are offered only where CanConvertFrom would also allow input.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return CanSetVisibility(context.Instance);
    }
  }
}
