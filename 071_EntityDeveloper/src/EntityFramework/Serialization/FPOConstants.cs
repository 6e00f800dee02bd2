/*
 * String constants grouped as attribute names for access levels and code-generation options; each
 * value equals its member name.
 */
namespace EntityDeveloper.EntityFramework.Serialization
{
  static class AccessAttributeNames
  {
    public const string GetterAccess = "GetterAccess";
    public const string MethodAccess = "MethodAccess";
    public const string SetterAccess = "SetterAccess";
    public const string TypeAccess = "TypeAccess";
    /// <summary>
    /// ExternalTypeName is grouped with the access names although it names no access level.
    /// </summary>
    public const string ExternalTypeName = "ExternalTypeName";
  }

  static class CodeGenAttributeNames
  {
    public const string InheritanceType = "InheritanceType";
    public const string InheritanceModifier = "InheritanceModifier";
    public const string MemberInheritanceModifier = "MemberInheritanceModifier";
    public const string DisplayName = "DisplayName";
    public const string FilePerClass = "FilePerClass";
    public const string ViewGeneration = "ViewGeneration";
    public const string Namespace = "Namespace";
  }
}
