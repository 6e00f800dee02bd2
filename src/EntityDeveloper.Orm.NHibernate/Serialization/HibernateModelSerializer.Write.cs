using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using EntityDeveloper.Mapping;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.NHibernate.Serialization
{
  // The writing side: the model file (.hbml, the project form of a hibernate-mapping document that
  // LoadModel reads back) and the runtime mapping text the query executor hands to NHibernate.
  public partial class HibernateModelSerializer
  {
    /// <summary>
    /// Elements written below without a namespace inherit this default namespace from the
    /// hibernate-mapping root.
    /// </summary>
    private const string MappingNamespace = "urn:nhibernate-mapping-2.2";

    // The namespace of the designer-only attributes (the same as the relation writers use).
    private const string DesignerNamespace = "http://schemas.example/EntityDeveloper/1.0";

    protected override ModelSettingsSerializer CreateModelSettingsSerializer()
    {
      return new HibernateSettingsSerializer(Model);
    }

    public override void SaveModel(Stream stream)
    {
      // SaveModel leaves serializerMode at XmlConfig afterwards, unlike GetXmlMappingText, which
      // restores it.
      serializerMode = HibernateSerializerMode.XmlConfig;
      // UTF-8 without a byte order mark; CloseOutput false leaves the caller's stream open after
      // the writer is disposed.
      using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false }))
      {
        writer.WriteStartDocument();
        WriteMapping(writer);
        writer.WriteEndDocument();
      }
    }

    // The mapping of the whole model as the runtime reads it (hbm.xml).
    public string GetXmlMappingText(bool indent)
    {
      // The mode is restored in finally, so a failed write does not leave the serializer in
      // mapping mode.
      HibernateSerializerMode oldMode = serializerMode;
      serializerMode = HibernateSerializerMode.XmlMapping;
      try
      {
        StringBuilder text = new StringBuilder();
        // A writer over a StringBuilder would declare UTF-16, so the declaration is left out.
        using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true }))
          WriteMapping(writer);
        return text.ToString();
      }
      finally
      {
        serializerMode = oldMode;
      }
    }

    private void WriteMapping(XmlWriter writer)
    {
      writer.WriteStartElement("hibernate-mapping", MappingNamespace);
      if (serializerMode == HibernateSerializerMode.XmlConfig)
        writer.WriteAttributeString("xmlns", "ed", null, DesignerNamespace);
      // The query executor's mappings name the assembly it compiles (ReplaceAssembly) for all classes.
      string mappingAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? Model.DefaultAssembly : ReplaceAssembly;
      if (!string.IsNullOrEmpty(mappingAssembly))
        writer.WriteAttributeString("assembly", mappingAssembly);
      // The runtime mapping names the namespace the generated classes are in (the model's name when no default namespace is set).
      string mappingNamespace = serializerMode == HibernateSerializerMode.XmlMapping ? Model.GetDefaultNamespace() : Model.DefaultNamespace;
      if (!string.IsNullOrEmpty(mappingNamespace))
        writer.WriteAttributeString("namespace", mappingNamespace);
      if (!string.IsNullOrEmpty(Model.DefaultSchema))
        writer.WriteAttributeString("schema", Model.DefaultSchema);
      // Only false is written; an omitted attribute leaves the reader at its default of true.
      if (!Model.DefaultLazy)
        writer.WriteAttributeString("default-lazy", BoolToText(false));
      // The order typedefs, then classes, then filter-defs follows the sequence the
      // hibernate-mapping schema requires.
      foreach (HibernateTypeDef typeDef in Model.TypeDefs)
        WriteTypeDef(writer, typeDef);
      // The model file keeps the enum types in a class of their own (read by ReadEnumTypes), ahead
      // of the classes whose properties name them.
      if (serializerMode == HibernateSerializerMode.XmlConfig && Model.EnumTypes.Count > 0)
      {
        writer.WriteStartElement("class");
        writer.WriteAttributeString("name", "$EnumTypes");
        foreach (EnumType enumType in Model.EnumTypes)
          SaveEnumType(writer, enumType);
        writer.WriteEndElement();
      }
      // Complex types that no property uses (the others are written as its components) go to a class of their own (read by ReadComplexTypes).
      List<HibernateComplexType> unused = Model.ComplexTypes.OfType<HibernateComplexType>().Where(t => !Model.Classes.Cast<BaseClass>().Concat(Model.ComplexTypes).SelectMany(c => c.Properties).Any(p => p.Type == t)).ToList();
      if (serializerMode == HibernateSerializerMode.XmlConfig && unused.Count > 0)
      {
        writer.WriteStartElement("class");
        writer.WriteAttributeString("name", "$ComplexTypes");
        foreach (HibernateComplexType type in unused)
        {
          writer.WriteStartElement("component");
          writer.WriteAttributeString("class", BaseClass.GetFullName(type.Name, type.Namespace, type.Assembly));
          foreach (HibernateProperty member in type.Properties.OfType<HibernateProperty>())
            WriteProperty(writer, member, new PropertyMappingKey(), true);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      foreach (HibernateClass cls in Model.Classes.OfType<HibernateClass>())
        WriteClass(writer, cls);
      foreach (HibernateFilterDef filterDef in Model.Filters)
        WriteFilterDef(writer, filterDef);
      writer.WriteEndElement();
    }

    private void WriteClass(XmlWriter writer, HibernateClass cls)
    {
      writer.WriteStartElement("class");
      writer.WriteAttributeString("name", cls.Name);
      if (!string.IsNullOrEmpty(cls.Namespace))
        writer.WriteAttributeString("namespace", cls.Namespace);
      // With ReplaceAssembly set, the class names no assembly of its own, so the root's assembly
      // attribute applies.
      string assembly = string.IsNullOrEmpty(ReplaceAssembly) ? cls.Assembly : null;
      if (!string.IsNullOrEmpty(assembly))
        writer.WriteAttributeString("assembly", assembly);
      if (!string.IsNullOrEmpty(cls.Table))
        writer.WriteAttributeString("table", cls.Table);
      if (!string.IsNullOrEmpty(cls.Schema))
        writer.WriteAttributeString("schema", cls.Schema);
      if (!string.IsNullOrEmpty(cls.Catalog))
        writer.WriteAttributeString("catalog", cls.Catalog);
      if (cls.Lazy.HasValue)
        writer.WriteAttributeString("lazy", BoolToText(cls.Lazy.Value));
      if (!cls.Mutable)
        writer.WriteAttributeString("mutable", BoolToText(false));
      if (cls.DynamicUpdate)
        writer.WriteAttributeString("dynamic-update", BoolToText(true));
      if (cls.DynamicInsert)
        writer.WriteAttributeString("dynamic-insert", BoolToText(true));
      if (cls.SelectBeforeUpdate)
        writer.WriteAttributeString("select-before-update", BoolToText(true));
      // A batch size of 0 or 1 is not written.
      if (cls.BatchSize > 1)
        writer.WriteAttributeString("batch-size", cls.BatchSize.ToString());
      // Only non-default values are written: Version and Implicit are omitted.
      if (cls.OptimisticLock != HibernateLockMode.Version)
        writer.WriteAttributeString("optimistic-lock", EnumToDashedName(cls.OptimisticLock));
      if (cls.Polymorphism != HibernatePolymorphism.Implicit)
        writer.WriteAttributeString("polymorphism", EnumToDashedName(cls.Polymorphism));
      if (!string.IsNullOrEmpty(cls.Where))
        writer.WriteAttributeString("where", cls.Where);
      if (!string.IsNullOrEmpty(cls.Proxy))
        writer.WriteAttributeString("proxy", cls.Proxy);
      // The designer Guid goes only into the model file; the runtime mapping carries no designer
      // attributes.
      if (serializerMode == HibernateSerializerMode.XmlConfig)
        writer.WriteAttributeString("Guid", DesignerNamespace, cls.Guid);
      // Written only when Usage has a value, which WriteCache reads without a check.
      if (cls.Cache.Usage.HasValue)
        WriteCache(writer, cls.Cache);

      PropertyMappingKey ownKey = new PropertyMappingKey();
      // One key property gives <id>, two or more give <composite-id> of key-property elements, and
      // none gives no id element.
      List<HibernateProperty> keys = cls.Properties.OfType<HibernateProperty>().Where(p => p.PrimaryKey).ToList();
      if (keys.Count == 1)
        WriteId(writer, keys[0]);
      else if (keys.Count > 1)
      {
        writer.WriteStartElement("composite-id");
        foreach (HibernateProperty key in keys)
          WritePropertyElement(writer, "key-property", key, ownKey, true);
        writer.WriteEndElement();
      }
      // A version property that is also a key is written only in the id, and the loop below skips
      // keys and the version property, so nothing appears twice.
      if (cls.VersionProperty != null && !cls.VersionProperty.PrimaryKey)
        WritePropertyElement(writer, "version", cls.VersionProperty, ownKey, true);
      foreach (HibernateProperty property in cls.Properties.OfType<HibernateProperty>().Where(p => !p.PrimaryKey && p != cls.VersionProperty))
      {
        if (property.IsComplexType)
          WriteComponent(writer, property, new PropertyMappingKey(null, property));
        else
          WriteProperty(writer, property, ownKey, true);
      }
      // Relation properties with Generate off are left out of both outputs.
      foreach (HibernateRelationProperty relationProperty in cls.RelationProperties.OfType<HibernateRelationProperty>().Where(r => r.Generate))
        WriteRelationProperty(writer, relationProperty, ownKey);
      if (cls.Filter != null)
        WriteFilter(writer, cls.Filter);
      writer.WriteEndElement();
    }

    private void WriteId(XmlWriter writer, HibernateProperty property)
    {
      writer.WriteStartElement("id");
      WritePropertyAttributes(writer, property);
      if (!string.IsNullOrEmpty(property.UnsavedValue))
        writer.WriteAttributeString("unsaved-value", property.UnsavedValue);
      WriteColumn(writer, property.Column);
      IdGenerator generator = property.IdGenerator;
      // In the runtime mapping a key without its own generator gets the model's default identity
      // generator; the model file records only an explicit one.
      if (generator == null && serializerMode == HibernateSerializerMode.XmlMapping)
        generator = Model.Settings.DefaultIdentityGenerator;
      if (generator != null)
      {
        writer.WriteStartElement("generator");
        writer.WriteAttributeString("class", generator.Name);
        // Parameters with empty or null values are not written.
        foreach (KeyValuePair<string, string> parameter in generator.Parameters.Where(p => !string.IsNullOrEmpty(p.Value)))
        {
          writer.WriteStartElement("param");
          writer.WriteAttributeString("name", parameter.Key);
          writer.WriteString(parameter.Value);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    // A component (complex typed property): its members mapped under the key of the path to them.
    private void WriteComponent(XmlWriter writer, HibernateProperty property, PropertyMappingKey key)
    {
      HibernateComplexType type = (HibernateComplexType)property.Type;
      writer.WriteStartElement("component");
      writer.WriteAttributeString("name", property.Name);
      // With ReplaceAssembly set, the component class is named without an assembly.
      string assembly = string.IsNullOrEmpty(ReplaceAssembly) ? type.Assembly : "";
      writer.WriteAttributeString("class", BaseClass.GetFullName(type.Name, type.Namespace, assembly));
      foreach (HibernateProperty member in type.Properties.OfType<HibernateProperty>())
      {
        if (member.IsComplexType)
          WriteComponent(writer, member, new PropertyMappingKey(key.PropertyPath, member));
        else
          WriteProperty(writer, member, key, true);
      }
      writer.WriteEndElement();
    }

    private void WriteProperty(XmlWriter writer, HibernateProperty property, PropertyMappingKey key, bool writeDetails)
    {
      WritePropertyElement(writer, "property", property, key, writeDetails);
    }

    private void ExportProperty(XmlWriter writer, HibernateProperty property, PropertyMappingKey key)
    {
      WriteProperty(writer, property, key, true);
    }

    private void WritePropertyElement(XmlWriter writer, string elementName, HibernateProperty property, PropertyMappingKey key, bool writeDetails)
    {
      writer.WriteStartElement(elementName);
      WritePropertyAttributes(writer, property);
      if (elementName == "property")
      {
        if (!property.Insert)
          writer.WriteAttributeString("insert", BoolToText(false));
        if (!property.Update)
          writer.WriteAttributeString("update", BoolToText(false));
        if (property.Lazy)
          writer.WriteAttributeString("lazy", BoolToText(true));
        if (!property.OptimisticLock)
          writer.WriteAttributeString("optimistic-lock", BoolToText(false));
        if (property.Generated != HibernatePropertyGenerated.Never)
          writer.WriteAttributeString("generated", EnumToDashedName(property.Generated));
        if (!string.IsNullOrEmpty(property.Formula))
          writer.WriteAttributeString("formula", property.Formula);
        // The model file keeps a property's Nullable (true unless written), which its column's not-null doesn't set there.
        if (serializerMode == HibernateSerializerMode.XmlConfig && !property.Nullable)
          writer.WriteAttributeString("nullable", DesignerNamespace, BoolToText(false));
      }
      // A formula property has no column in the runtime mapping; the model file keeps its column
      // anyway.
      if (serializerMode == HibernateSerializerMode.XmlConfig || string.IsNullOrEmpty(property.Formula))
        WriteColumn(writer, property.GetColumn(key), key, writeDetails);
      writer.WriteEndElement();
    }

    private void WritePropertyAttributes(XmlWriter writer, HibernateProperty property)
    {
      writer.WriteAttributeString("name", property.Name);
      // The type attribute is omitted when the property has no type.
      if (property.Type != null)
        writer.WriteAttributeString("type", GetColumnTypeName(property.Type, property.EnumStorageMode));
      if (property.Access.HasValue)
        writer.WriteAttributeString("access", AccessModeToText(property.Access.Value));
    }

    private void WriteColumn(XmlWriter writer, HibernateColumn column)
    {
      WriteColumn(writer, column, null, true);
    }

    private void ExportColumn(XmlWriter writer, HibernateColumn column)
    {
      WriteColumn(writer, column, null, true);
    }

    // The key of a collection: the columns of the owner's end, pointing at propertyRef when the
    // collection does not refer to the owner's identifier.
    private void WriteKey(XmlWriter writer, IList<HibernateColumn> columns, HibernateProperty propertyRef, bool writeDetails, HibernateRelationProperty relationProperty)
    {
      writer.WriteStartElement("key");
      if (propertyRef != null)
        writer.WriteAttributeString("property-ref", propertyRef.Name);
      foreach (HibernateColumn column in columns)
        WriteColumn(writer, column, null, writeDetails);
      writer.WriteEndElement();
    }

    private void WriteCache(XmlWriter writer, HibernateCache cache)
    {
      writer.WriteStartElement("cache");
      writer.WriteAttributeString("usage", EnumToDashedName(cache.Usage.Value));
      if (!string.IsNullOrEmpty(cache.Region))
        writer.WriteAttributeString("region", cache.Region);
      // Only the non-default NonLazy is written.
      if (cache.IncludeMode != HibernateCacheInclude.All)
        writer.WriteAttributeString("include", EnumToDashedName(cache.IncludeMode));
      writer.WriteEndElement();
    }

    private void WriteFilter(XmlWriter writer, HibernateFilter filter)
    {
      writer.WriteStartElement("filter");
      writer.WriteAttributeString("name", filter.FilterDef.Name);
      if (!string.IsNullOrEmpty(filter.Condition))
        writer.WriteAttributeString("condition", filter.Condition);
      writer.WriteEndElement();
    }

    private void WriteTypeDef(XmlWriter writer, HibernateTypeDef typeDef)
    {
      writer.WriteStartElement("typedef");
      writer.WriteAttributeString("name", typeDef.Name);
      writer.WriteAttributeString("class", typeDef.FullTypeName);
      foreach (HibernateTypeDefParameterValue parameter in typeDef.DefaultParameterValues)
      {
        writer.WriteStartElement("param");
        writer.WriteAttributeString("name", parameter.Name);
        // A null parameter value is written as an empty param element.
        writer.WriteString(parameter.Value ?? "");
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    private void WriteFilterDef(XmlWriter writer, HibernateFilterDef filterDef)
    {
      writer.WriteStartElement("filter-def");
      writer.WriteAttributeString("name", filterDef.Name);
      if (!string.IsNullOrEmpty(filterDef.Condition))
        writer.WriteAttributeString("condition", filterDef.Condition);
      foreach (HibernateFilterDefParameter parameter in filterDef.Parameters)
      {
        writer.WriteStartElement("filter-param");
        writer.WriteAttributeString("name", parameter.Name);
        writer.WriteAttributeString("type", parameter.Type);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
  }
}
