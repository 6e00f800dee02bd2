namespace EntityDeveloper.EntityFrameworkCore
{
  // Target EF Core version of a model; the number is the major version (code compares "(int)version >= 2").
  // Default is the version the settings serializer leaves unwritten: a file that names no version reads as Version3.
  public enum EntityFrameworkCoreVersion
  {
    Version1 = 1,
    Version2 = 2,
    Version3 = 3,
    Version5 = 5,
    Version6 = 6,
    Version7 = 7,
    Version8 = 8,
    Default = Version3,
    // The spellings the add-item wizard of the VS integration uses.
    V1_1 = Version1,
    V2_2 = Version2,
    V3_1 = Version3,
    V5_0 = Version5,
    V6_0 = Version6,
    V7_0 = Version7,
    V8_0 = Version8
  }

  // What a property of an entity is: a plain property, part of the key, a concurrency token, a complex (component) or enum typed one.
  public enum EntityPropertyKind
  {
    Property,
    Id,
    KeyProperty,
    CompositeId,
    Version,
    Component,
    Enum
  }

  // When the database generates a property's value (EF Core's ValueGenerated).
  public enum EntityValueGenerated
  {
    Never,
    OnAdd,
    OnAddOrUpdate
  }

  // What the database does with dependents when the principal is deleted; the association editor lists the names in this order and stores the selected index.
  public enum EntityDeleteBehavior
  {
    None,
    Cascade,
    Restrict,
    SetNull
  }

  // What a mapped column is used for.
  public enum EntityColumnUsage
  {
    Property,
    Discriminator
  }
}
