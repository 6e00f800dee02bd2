/*
 * Builds an Entity Framework connection string. Its metadata part names the model's .csdl, .ssdl
 * and .msl files under one location, and it also carries the provider name and the saved provider
 * connection string.
 */
using System.ComponentModel.Design;
using System.Data.Metadata.Edm;
using System.Data.Mapping;
using EntityDeveloper.EntityFramework.Serialization;
using Microsoft.Win32;
using System.Windows.Forms;

namespace EntityDeveloper.EntityFramework
{
  static class ConnectionStringBuilder
  {
    internal static string BuildConnectionString(ContextModel model, string metadataArtifactsLocation)
    {
      return BuildConnectionString(model, metadataArtifactsLocation, false);
    }

    internal static string BuildConnectionString(ContextModel model, string metadataArtifactsLocation, bool isEntityConnectionStringSetting)
    {
        // The saved connection string always goes through ModelUtils.GetQuotedString once before
        // either format is applied.
        string usersConnectionString = ModelUtils.GetQuotedString(model.Connection.GetSavedUsersConnectionString());

        if (isEntityConnectionStringSetting)
        {
            // For the entity connection string setting, the text is wrapped in double quotes and
            // passed through GetQuotedString a second time. The format below then adds no quotes
            // of its own.
            usersConnectionString = "\"" + usersConnectionString + "\"";
            usersConnectionString = ModelUtils.GetQuotedString(usersConnectionString);

            return string.Format(
                "metadata={0}{1}.csdl|{0}{1}.ssdl|{0}{1}.msl;provider={2};provider connection string={3}",
                metadataArtifactsLocation,
                model.FileName,
                model.Connection.ProviderName,
                usersConnectionString);
        }

        // In this case the format string itself puts the double quotes around the provider
        // connection string.
        return string.Format("metadata={0}{1}.csdl|{0}{1}.ssdl|{0}{1}.msl;provider={2};provider connection string=\"{3}\"",
            metadataArtifactsLocation,
            model.FileName,
            model.Connection.ProviderName,
            usersConnectionString);
    }
  }
}
