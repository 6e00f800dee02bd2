using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace EntityDeveloper
{
  // Names of model objects: what makes a valid code identifier, and free names for new objects.
  // A name is compared without case, so that it also stays unique in Visual Basic code.
  public static class NamesValidator
  {
    /// <summary>
    /// One provider per language, created once and shared by every call; only their keyword
    /// escaping is used here.
    /// </summary>
    private static readonly CodeDomProvider csProvider = new CSharpCodeProvider();
    private static readonly CodeDomProvider vbProvider = new VBCodeProvider();

    // A letter or '_' first, then letters, digits and '_'; with allowDots, several such parts
    // joined by dots (a namespace).
    public static bool IsValidIdentifier(string name)
    {
      return IsValidIdentifier(name, false);
    }

    /// <summary>
    /// With allowDots, "A.B" is valid but "A..B", ".A" and "A." are not, because an empty part
    /// fails. A lone "_" is rejected in every part.
    /// </summary>
    public static bool IsValidIdentifier(string name, bool allowDots)
    {
      if (string.IsNullOrEmpty(name))
        return false;
      foreach (string part in allowDots ? name.Split('.') : new[] { name })
      {
        if (part.Length == 0 || !(char.IsLetter(part[0]) || part[0] == '_'))
          return false;
        // Letters and digits here are any Unicode letters and digits; IsLatinString is the
        // ASCII-only check.
        if (part.Any(c => !IsIdentifierChar(c)))
          return false;
        if (part == "_")
          return false;
      }
      return true;
    }

    // Invalid characters become '_', and a name starting with a digit gets a leading '_'.
    public static string GetValidIdentifier(string name)
    {
      if (string.IsNullOrEmpty(name))
        return "_";
      StringBuilder sb = new StringBuilder(name.Length + 1);
      // Surrounding white space is dropped before mapping, so " Id " gives "Id", not "_Id_".
      foreach (char c in name.Trim())
        sb.Append(IsIdentifierChar(c) ? c : '_');
      // Example: "2nd col" maps to "2nd_col", then becomes "_2nd_col". A result of just "_"
      // becomes "__", which IsValidIdentifier accepts.
      if (sb.Length == 0 || !(char.IsLetter(sb[0]) || sb[0] == '_') || sb.ToString() == "_")
        sb.Insert(0, '_');
      return sb.ToString();
    }

    public static bool IsKeyword(string name)
    {
      // The CodeDom providers change a name only when it is a keyword: C# prefixes '@' and Visual
      // Basic adds brackets. A change in either language marks a keyword.
      return !string.IsNullOrEmpty(name) && (csProvider.CreateEscapedIdentifier(name) != name || vbProvider.CreateEscapedIdentifier(name) != name);
    }

    internal static string GetEscapedIdentifier(string name, ModelLanguage language)
    {
      // Null or empty input is returned as is, without escaping.
      if (string.IsNullOrEmpty(name))
        return name;
      return language == ModelLanguage.VB ? vbProvider.CreateEscapedIdentifier(name) : csProvider.CreateEscapedIdentifier(name);
    }

    public static bool IsLatinString(string value)
    {
      return !string.IsNullOrEmpty(value) && value.All(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_');
    }

    // A database object name built by the naming rules.
    public static string GetValidName(string name, NamingRules rules)
    {
      return rules != null ? rules.Convert(name) : name;
    }

    public static string ConvertPropertyName(string name, NamingRules rules)
    {
      return GetValidIdentifier(GetValidName(name, rules));
    }

    public static string ConvertEntitySetName(string name, NamingRules rules)
    {
      return GetValidIdentifier(GetValidName(name, rules));
    }

    // A stored routine parameter loses its server prefix ('@', ':' or '?').
    public static string ConvertParameterName(string name)
    {
      // TrimStart removes every leading prefix character, so "@@id" and ":id" both give "id".
      return GetValidIdentifier((name ?? string.Empty).TrimStart('@', ':', '?'));
    }

    public static string GetPluralName(string name)
    {
      return NamingRules.Pluralize(name);
    }

    public static string GetSingularName(string name)
    {
      return NamingRules.Singularize(name);
    }

    // Classes, complex types and enums share one type namespace in the generated code.
    public static bool IsClassExists(ContextModel model, string name)
    {
      return model.Classes.Any(c => SameName(c.Name, name))
        || model.ComplexTypes.Any(c => SameName(c.Name, name))
        || model.EnumTypes.Any(e => SameName(e.Name, name));
    }

    public static bool IsValidClassName(ContextModel model, string name)
    {
      return IsValidIdentifier(name) && !IsClassExists(model, name);
    }

    public static string GetValidClassName(ContextModel model)
    {
      return GetValidClassName(model, "Class");
    }

    public static string GetValidClassName(ContextModel model, string name)
    {
      return GetUniqueName(GetValidIdentifier(name), n => !IsClassExists(model, n));
    }

    public static string GetNewComplexTypeName(ContextModel model)
    {
      return GetUniqueName("ComplexType", 1, n => !IsClassExists(model, n));
    }

    public static string GetNewEnumTypeName(ContextModel model)
    {
      return GetUniqueName("EnumType", 1, n => !IsClassExists(model, n));
    }

    public static string GetValidMethodElementTypeName(ContextModel model, string name)
    {
      return GetValidClassName(model, name);
    }

    public static bool IsPropertyExists(BaseClass cls, string name)
    {
      // Properties and relation properties share one name set.
      return cls.Properties.Any(p => SameName(p.Name, name)) || cls.RelationProperties.Any(p => SameName(p.Name, name));
    }

    public static bool IsValidPropertyName(BaseClass cls, string name)
    {
      // A C# member may not have the name of its class, so that name is refused too, ignoring
      // case.
      return IsValidIdentifier(name) && !SameName(cls.Name, name) && !IsPropertyExists(cls, name);
    }

    public static string GetValidPropertyName(BaseClass cls)
    {
      // Numbering starts at 1, so the first suggestion is "Property1", never a bare "Property".
      return GetUniqueName("Property", 1, n => IsValidPropertyName(cls, n));
    }

    public static string GetValidPropertyName(BaseClass cls, string name)
    {
      return GetUniqueName(GetValidIdentifier(name), n => IsValidPropertyName(cls, n));
    }

    // Methods may be overloaded: a name is taken only by a method with the same parameter types.
    public static bool IsMethodExists(ContextModel model, string name, IList<MethodParameter> parameters)
    {
      // A method whose own parameter list is passed is skipped by reference, so checking a
      // method's own name never collides with itself. The count check lets lists of different
      // lengths fail before the type sequences are compared.
      return model.Methods.Any(m => SameName(m.Name, name) && m.Parameters != parameters
        && m.Parameters.Count == parameters.Count
        && m.Parameters.Select(p => p.Type).SequenceEqual(parameters.Select(p => p.Type)));
    }

    public static bool IsValidMethodName(ContextModel model, string name, IList<MethodParameter> parameters)
    {
      return IsValidIdentifier(name) && !IsMethodExists(model, name, parameters);
    }

    public static bool IsParameterExists(Method method, string name)
    {
      return method.Parameters.Any(p => SameName(p.Name, name));
    }

    public static bool IsValidParameterName(Method method, string name)
    {
      return IsValidIdentifier(name) && !IsParameterExists(method, name);
    }

    public static string GetValidAssociationName(ContextModel model, Association association)
    {
      string name = GetValidIdentifier(association.Name);
      // The association being named is skipped, so its current name counts as free.
      return GetUniqueName(name, n => !model.Associations.Any(a => a != association && SameName(a.Name, n)));
    }

    public static string GetNewEnumTypeMemberName(EnumType enumType)
    {
      return GetUniqueName("Member", 1, n => !enumType.Members.Any(m => SameName(m.Name, n)));
    }

    public static bool IsDiagramExists(ContextModel model, string name)
    {
      return model.Settings.Diagrams.Any(d => SameName(d.Name, name));
    }

    public static string GetNewDiagramName(ContextModel model)
    {
      return GetUniqueName("Diagram", 1, n => !IsDiagramExists(model, n));
    }

    public static string GetValidDiagramName(ContextModel model, string name)
    {
      // Diagram names are not turned into identifiers; only uniqueness is enforced.
      return GetUniqueName(name, n => !IsDiagramExists(model, n));
    }

    private static bool IsIdentifierChar(char c)
    {
      return char.IsLetterOrDigit(c) || c == '_';
    }

    private static bool SameName(string a, string b)
    {
      // Ordinal and case-insensitive: "Order" and "ORDER" collide, and no culture rules apply.
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    // The name itself when free, else the name followed by 1, 2, 3...
    private static string GetUniqueName(string name, Func<string, bool> isFree)
    {
      // Example: if "Class" and "Class1" are taken, "Class2" is returned.
      return isFree(name) ? name : GetUniqueName(name, 1, isFree);
    }

    private static string GetUniqueName(string name, int start, Func<string, bool> isFree)
    {
      // There is no upper bound: the loop stops only when isFree accepts a name.
      for (int i = start; ; i++)
        if (isFree(name + i))
          return name + i;
    }
  }
}
