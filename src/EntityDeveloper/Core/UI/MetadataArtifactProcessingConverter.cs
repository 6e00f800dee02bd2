namespace EntityDeveloper
{
  // Shows the MetadataArtifactProcessing values by their Description text.
  public class MetadataArtifactProcessingConverter : CustomMemberNameEnumConverter<MetadataArtifactProcessing>
  {
  }
}
