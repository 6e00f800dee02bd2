/*
 * Extends the base settings serializer with LINQ-specific attributes. ReadOnlyComputedColumns is
 * added to the model options and MappingMode to the generation options, and each is written only
 * when needed and read back only when present. Connection string reading and writing are
 * overridden with empty bodies, so no connection string is stored.
 */
namespace EntityDeveloper.Linq.Serialization
{
  using System.Xml;

  using EntityDeveloper.Linq;
  using EntityDeveloper.Serialization;

  internal class LinqModelSettingsSerializer : ModelSettingsSerializer
  {
    public LinqModelSettingsSerializer(LinqContextModel model)
      : base(model)
    {
    }

    public LinqContextModel GetLinqModel()
    {
      return (LinqContextModel)base.Model;
    }

    protected override void WriteConnectionString(XmlTextWriter writer)
    {
    }

    protected override void WriteModelSettingsOptions(XmlTextWriter writer)
    {
      base.WriteModelSettingsOptions(writer);
      var linqModel = this.GetLinqModel();
      // The attribute is written when the setting is true or when isConsole is set. Otherwise it
      // is omitted, and reading then leaves the setting unchanged.
      if (linqModel.Settings.ReadOnlyComputedColumns || isConsole)
      {
        writer.WriteAttributeString("ReadOnlyComputedColumns", linqModel.Settings.ReadOnlyComputedColumns.ToString());
      }
    }

    protected override void WriteAdditionalGenerationOptions(XmlTextWriter writer)
    {
      var linqModel = this.GetLinqModel();
      // Attributes is treated as the default, so only other mapping modes are written.
      if (linqModel.Settings.MappingMode != LinqModelMappingMode.Attributes)
      {
        writer.WriteAttributeString("MappingMode", linqModel.Settings.MappingMode.ToString());
      }
    }

    protected override void ReadModelSettingsOptions(XmlTextReader reader)
    {
      base.ReadModelSettingsOptions(reader);
      var attributeValue = reader.GetAttribute("ReadOnlyComputedColumns");
      if (attributeValue != null)
        this.GetLinqModel().Settings.ReadOnlyComputedColumns = bool.Parse(attributeValue);
    }

    protected override void ReadAdditionalGenerationOptions(XmlTextReader reader)
    {
      var attributeValue = reader.GetAttribute("MappingMode");
      if (attributeValue != null)
        this.GetLinqModel().Settings.MappingMode = (LinqModelMappingMode)System.Enum.Parse(typeof(LinqModelMappingMode), attributeValue);
    }

    protected override void ReadConnectionString(XmlTextReader reader)
    {
    }
  }
}
