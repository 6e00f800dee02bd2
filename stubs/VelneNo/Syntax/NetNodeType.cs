// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  // Kinds of .NET declarations in the syntax tree; Modifiers, Ref and TypeName name attributes.
  public enum NetNodeType
  {
    Namespace = 1,
    ClassType,
    StructType,
    InterfaceType,
    EnumType,
    DelegateType,
    MethodDef,
    ConstructorDef,
    IndexerDef,
    FieldDef,
    ConstDef,
    PropertyDef,
    EventDef,
    ParamList,
    ParamDef,
    Modifiers,
    Ref,
    TypeName
  }
}
