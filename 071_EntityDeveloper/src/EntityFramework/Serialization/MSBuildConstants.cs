/*
 * Setting and artifact option names. SettingNames supplies the attribute names that
 * EntityModelSettingsSerializer writes and reads.
 */
namespace EntityDeveloper.EntityFramework.Serialization
{
  static class SettingNames
  {
    public const string EntityFrameworkVersion = "EntityFrameworkVersion";
    public const string IncludeForeignKeysInModel = "IncludeForeignKeysInModel";
    public const string DetectFunctionBasedColumnDefault = "DetectFunctionBasedColumnDefault";
    public const string WriteProviderServicesConfiguration = "WriteProviderServicesConfiguration";
    public const string WriteProviderFactoryConfiguration = "WriteProviderFactoryConfiguration";
  }

  /// <summary>
  /// Holds only constants. IncludeForeignKeysInModel has the same text here as in SettingNames, and
  /// the two stay interchangeable only while they match.
  /// </summary>
  struct ArtifactOptionNames
  {
    public const string MetadataArtifactProcessing = "MetadataArtifactProcessing";
    public const string ValidateOnBuild = "ValidateOnBuild";
    public const string EnablePluralization = "EnablePluralization";
    public const string IncludeForeignKeysInModel = "IncludeForeignKeysInModel";
  }
}
