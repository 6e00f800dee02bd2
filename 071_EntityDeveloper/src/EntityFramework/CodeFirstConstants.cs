/*
 * Enums for code-first generation: which mapping conventions apply, where mapping code is written,
 * and how collection navigation properties are typed and initialized.
 */
using System;

namespace EntityDeveloper.EntityFramework
{

  /// <summary>
  /// Each convention has its own bit, so a set of them is one value built with bitwise OR. For
  /// example, AssociationInverseDiscoveryConvention | PluralizingTableNameConvention is 0x01 |
  /// 0x8000 = 0x8001, and a mask or HasFlag tests whether a convention is in the set.
  /// </summary>
  [Flags]
  public enum CodeFirstConfigurationConvention
  {
    AssociationInverseDiscoveryConvention    = 0x01,
    ColumnTypeCasingConvention               = 0x02,
    ComplexTypeDiscoveryConvention           = 0x04,
    DecimalPropertyConvention                = 0x08,
    DeclaredPropertyOrderingConvention       = 0x10,
    ForeignKeyAssociationMultiplicityConvention = 0x20,
    IdKeyDiscoveryConvention                 = 0x40,
    IncludeMetadataConvention                = 0x80,
    ManyToManyCascadeDeleteConvention        = 0x100,
    ModelContainerConvention                 = 0x200,
    ModelNamespaceConvention                 = 0x400,
    NavigationPropertyNameForeignKeyDiscoveryConvention = 0x800,
    OneToManyCascadeDeleteConvention         = 0x1000,
    OneToOneConstraintIntroductionConvention = 0x2000,
    PluralizingEntitySetNameConvention       = 0x4000,
    PluralizingTableNameConvention           = 0x8000,
    PrimaryKeyNameForeignKeyDiscoveryConvention = 0x10000,
    PropertyMaxLengthConvention              = 0x20000,
    StoreGeneratedIdentityKeyConvention      = 0x40000,
    TypeNameForeignKeyDiscoveryConvention    = 0x80000,
  }

  public enum CodeFirstMappingGenerationStrategy
  {
    UseOnModelCreatingMethod,
    UseConfigurationClasses,
    UseAttributes,
    None
  }

  /// <summary>
  /// Default is the first member in both collection enums, with value 0, so it is what an
  /// unassigned field of either type holds.
  /// </summary>
  public enum EntityCollectionInitializationType
  {
    Default,
    HashSet,
    List,
    None
  }

  public enum EntityCollectionPropertyType
  {
    Default,
    HashSet,
    ICollection,
    IList,
    ISet,
    List
  }
}
