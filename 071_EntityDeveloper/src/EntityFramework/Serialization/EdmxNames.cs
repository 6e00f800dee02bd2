/*
 * Qualified EDMX element names carrying the edmx prefix, designer element names, and a helper that
 * lets a name match with or without that prefix.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.EntityFramework.Serialization
{
  class EdmxNames
  {
    public const string EdmxRoot = "edmx:Edmx";
    public const string EdmxRuntime = "edmx:Runtime";
    public const string EdmxStorageModels = "edmx:StorageModels";
    public const string EdmxConceptualModels = "edmx:ConceptualModels";
    public const string EdmxMappings = "edmx:Mappings";
    public const string EdmxDesigner = "edmx:Designer";
    public const string EdmxConnection = "edmx:Connection";
    public const string EdmxOptions = "edmx:Options";
    public const string EdmxDiagrams = "edmx:Diagrams";

    public const string DiagramElement = "Diagram";
    public const string DesignerInfoSetElement = "DesignerInfoPropertySet";
    public const string DesignerPropertyElement = "DesignerProperty";
        
    /// <summary>
    /// Returns true for an exact match, or when qualifiedName starts with "edmx:" and name equals
    /// what follows those five characters. So NameMatches("Runtime", "edmx:Runtime") is true, while
    /// NameMatches("edmx:Runtime", "Runtime") is false.
    /// </summary>
    public static bool NameMatches(string name, string qualifiedName)
    {
      return
        name == qualifiedName ||
        (qualifiedName.StartsWith("edmx:") && name == qualifiedName.Remove(0, 5));
    }
  }
}
