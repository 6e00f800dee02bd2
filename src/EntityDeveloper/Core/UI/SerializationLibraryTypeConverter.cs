namespace EntityDeveloper
{
  // Shows the SerializationLibrary values by their Description text.
  public class SerializationLibraryTypeConverter : CustomMemberNameEnumConverter<SerializationLibrary>
  {
  }
}
