/*
 * Enums and a struct shared by serialization: mapping strategy, attribute kinds, EDMX parts and a
 * seven-string holder.
 */
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;

namespace EntityDeveloper.EntityFramework
{
  enum MappingStrategy
  {
    Name,
    AppendedName,
    PartialName,
    Ordinal
  }
}

namespace EntityDeveloper.EntityFramework.Serialization
{
  enum AttributeType
  {
    CodeGeneration,
    IdeaBlade,
    WCFDataServices,
    User
  }

  /// <summary>
  /// The values after None are distinct powers of two, so parts can be combined with OR through
  /// casts, even though the enum has no Flags attribute.
  /// </summary>
  enum EdmxPart
  {
    None = 0,
    Edmx = 1,
    Runtime = 2,
    Ssdl = 4,
    Csdl = 8,
    Msl = 16,
    Designer = 32,
  }

  struct ArtifactInfo
  {
    public string FirstText;
    public string SecondText;
    public string ThirdText;
    public string FourthText;
    public string FifthText;
    public string SixthText;
    public string SeventhText;
  }
}
