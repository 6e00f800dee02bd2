/*
 * Adds Entity Framework settings to the model settings element: they are written as attributes
 * after the base ones and read back in the same order. Some attributes are written only for
 * certain versions or values. Reading leaves a setting unchanged when its attribute is absent, so
 * an omitted attribute keeps the current value.
 */
using System;
using System.Xml;

using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityFramework.Serialization
{
  class EntityModelSettingsSerializer : ModelSettingsSerializer
  {
    public EntityModelSettingsSerializer(EntityContextModel model) : base(model)
    {
    }

    protected override void WriteModelSettingsOptions(XmlTextWriter writer)
    {
      base.WriteModelSettingsOptions(writer);

      // The version is stored by member name, such as Version6, not by its number.
      writer.WriteAttributeString(SettingNames.EntityFrameworkVersion, Context.Settings.EntityFrameworkVersion.ToString());

      // Foreign-key inclusion is written for every version except Version1, and always when
      // isConsole is set. Booleans are lowercased to "true" or "false".
      if ((Context.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1) || isConsole)
        writer.WriteAttributeString(SettingNames.IncludeForeignKeysInModel, Context.Settings.IncludeForeignKeysInModel.ToString().ToLower());

      writer.WriteAttributeString(SettingNames.DetectFunctionBasedColumnDefault, Context.Settings.DetectFunctionBasedColumnDefault.ToString().ToLower());
      // Each provider configuration flag is written only when it is false (the services flag only
      // for Version6), or when isConsole is set. A true value is therefore omitted and is left
      // unchanged on read.
      if ((Context.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version6 && !Context.Settings.WriteProviderServicesConfiguration) || isConsole)
        writer.WriteAttributeString(SettingNames.WriteProviderServicesConfiguration, Context.Settings.WriteProviderServicesConfiguration.ToString().ToLower());
      if (!Context.Settings.WriteProviderFactoryConfiguration || isConsole)
        writer.WriteAttributeString(SettingNames.WriteProviderFactoryConfiguration, Context.Settings.WriteProviderFactoryConfiguration.ToString().ToLower());
    }

    protected override void ReadModelSettingsOptions(XmlTextReader reader)
    {
      base.ReadModelSettingsOptions(reader);

      // The version must be read first, because the foreign-key and services reads below depend on
      // it.
      string attribute = reader.GetAttribute(SettingNames.EntityFrameworkVersion);
      if (!string.IsNullOrEmpty(attribute))
      {
        // Version45 and Version42, compared ignoring case, map to Version5. Any other text goes to
        // Enum.Parse, which is case-sensitive here, also accepts numeric text such as "6", and
        // throws on an unknown name.
        if (string.Equals(attribute, "Version45", StringComparison.InvariantCultureIgnoreCase) || string.Equals(attribute, "Version42", StringComparison.InvariantCultureIgnoreCase))
          Context.Settings.EntityFrameworkVersion = EntityFrameworkVersion.Version5;
        else
          Context.Settings.EntityFrameworkVersion = (EntityFrameworkVersion)Enum.Parse(typeof(EntityFrameworkVersion), attribute);
      }

      if (Context.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
      {
        attribute = reader.GetAttribute(SettingNames.IncludeForeignKeysInModel);
        if (!string.IsNullOrEmpty(attribute))
          Context.Settings.IncludeForeignKeysInModel = bool.Parse(attribute);
      }

      attribute = reader.GetAttribute(SettingNames.DetectFunctionBasedColumnDefault);
      if (!string.IsNullOrEmpty(attribute))
        Context.Settings.DetectFunctionBasedColumnDefault = bool.Parse(attribute);

      if (Context.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version6)
      {
        attribute = reader.GetAttribute(SettingNames.WriteProviderServicesConfiguration);
        if (!string.IsNullOrEmpty(attribute))
          Context.Settings.WriteProviderServicesConfiguration = bool.Parse(attribute);
      }

      attribute = reader.GetAttribute(SettingNames.WriteProviderFactoryConfiguration);
      if (!string.IsNullOrEmpty(attribute))
        Context.Settings.WriteProviderFactoryConfiguration = bool.Parse(attribute);
    }

    public EntityContextModel Context
    {
      get { return (EntityContextModel)base.Model; }
    }
  }
}
