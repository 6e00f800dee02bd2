/*
 * Declares the enumerations for LINQ mapping options (association cardinality, auto-sync and
 * update-check timing, serialization mode) and the XML attribute names for two model settings.
 */
namespace EntityDeveloper.Linq
{
  public enum LinqCardinality
  {
    OneToMany,
    OneToOne,
    ManyToMany
  }

  public enum LinqPropertyAutoSync
  {
    Never,
    OnInsert,
    OnUpdate,
    Always
  }

  public enum LinqUpdateCheck
  {
    Never,
    WhenChanged,
    Always
  }

  public enum LinqSerializationMode
  {
    None,
    Unidirectional
  }
}

namespace EntityDeveloper.Linq.Serialization
{
  internal static class SettingXmlNames
  {
    public const string MappingModeName = "MappingMode";
    public const string ReadOnlyComputedColumnsName = "ReadOnlyComputedColumns";
  }
}
