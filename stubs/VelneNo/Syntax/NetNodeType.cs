// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  // Kinds of .NET declarations in the syntax tree; Modifiers, Ref, TypeName and Partial name
  // attributes. The C#-style, VB-style and Syntax* names of a kind are the same value.
  public enum NetNodeType
  {
    Unit = 0,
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
    TypeName,
    Partial,
    StatementList,
    SyntaxRegion,
    Class = ClassType,
    ClassDef = ClassType,
    Method = MethodDef,
    Field = FieldDef,
    Property = PropertyDef,
    Parameters = ParamList,
    ParameterList = ParamList,
    Parameter = ParamDef,
    StatementBlock = StatementList,
    SyntaxNamespace = Namespace,
    SyntaxClass = ClassType,
    SyntaxProperty = PropertyDef
  }
}
