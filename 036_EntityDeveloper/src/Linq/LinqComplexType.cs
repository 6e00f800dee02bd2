using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
  /// <summary>
  /// Represents the Type element of content model.
  /// </summary>
  [DataContract(IsReference = true)]
  public class LinqComplexType : ComplexType {
    /// <summary>
    /// Constructs LinqComplexType.
    /// </summary>
    public LinqComplexType() {
    }

    /// <summary>
    /// Create validator for LinqComplexType.
    /// </summary>
    /// <returns>Validator object.</returns>
    protected override Validator CreateValidator() {
      return new LinqValidator(this);
    }

   /// <summary>
   /// Remove property from complex type.
   /// </summary>
   /// <param name="property">Property to remove.</param>
   /// <returns>True if property removed.</returns>
   public override bool RemoveProperty(Property property) {
      // Mappings are touched only when the base actually removed the property.
      if (!base.RemoveProperty(property))
         return false;

      if (Model != null) {
         // Drops the property from each class's insert, update and delete mapping that has a
         // method bound, so no mapping keeps a removed property.
         foreach (LinqClass @class in Model.Classes) {
            if (@class.InsertMethodMapping.Method != null)
               @class.InsertMethodMapping.RemoveProperty((LinqProperty)property);
            if (@class.UpdateMethodMapping.Method != null)
               @class.UpdateMethodMapping.RemoveProperty((LinqProperty)property);
            if (@class.DeleteMethodMapping.Method != null)
               @class.DeleteMethodMapping.RemoveProperty((LinqProperty)property);
         }
      }
      return true;
   }

    /// <summary>
    /// FullName of the object.
    /// </summary>
    [Browsable(false)]
    public override string FullName {
      get {
        // Qualifies the name only when its namespace differs from the model default, so types in
        // the default namespace show a bare name.
        if (Model != null && NamespaceUsed != Model.GetDefaultNamespace())
          return GetFullName(Name, NamespaceUsed, "");
        else
          return Name;
      }
    }
  }
}
