/*
 * Writes an Entity Framework Core mapping model to an XML document and reads such a document back
 * into the model. Saving walks the model from the top: root attributes, the enum and complex type
 * holder classes, each root class with its derived classes nested inside it, then associations and
 * methods. Loading reads the root element and then each child through ReadAttributes and
 * ReadNestedNodes, which catch exceptions per attribute and per element and, when ErrorLogEnabled,
 * file them under the current errorObjectsStack path instead of throwing. Links that need more of
 * the document are queued while reading: inheritances are resolved after each top-level class, and
 * join-table keys and default complex-type mappings after the whole document. LoadModel must run
 * PrepareErrorLog, LoadModelInternal and CompeleteConnectionWithErrorLog in that order, because
 * they share the pending lists, the header and the error state.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using EntityDeveloper.Serialization;
using EntityDeveloper.Mapping;
using System.IO;
using System.Linq;
using System.Text;

namespace EntityDeveloper.EntityFrameworkCore.Serialization
{
  /// <summary>
  /// Overrides the settings serializer factory, the enum-type attribute hooks, id generator output
  /// and both the LoadModel and SaveModel entry points of ModelSerializer. Per-load state lives in
  /// instance fields, so two loads, or a load and a save, must not overlap on one instance.
  /// </summary>
  public class EntityModelSerializer : ModelSerializer
  {
    #region Fields

    /// <summary>
    /// Schema and namespace read from the root element of the model.
    /// </summary>
    private class ModelHeader
    {
      /// <summary>
      /// Root 'schema' attribute; compared with the model's DefaultSchema to decide whether classes
      /// and many-to-many join tables that state no schema receive this one.
      /// </summary>
      public string SchemaName;
      /// <summary>
      /// Root 'namespace' attribute; fills empty class and complex type namespaces when it differs
      /// from DefaultNamespace, and qualifies bare names in DeserializeRelevantName.
      /// </summary>
      public string NamespaceName;
    }

    /// <summary>
    /// Encapsulates loaded references. This class is to be explored in next loading pass.
    /// </summary>
    private class PendingInheritance
    {
      /// <summary>
      /// Full name of the enclosing class element, captured from entity.FullName at the moment the
      /// subclass element is met; AddInheritance looks the base class up by this full name.
      /// </summary>
      public string BaseClassName;
      /// <summary>
      /// Set by ReadEntityClass right after the derived entity is created and named, before any of
      /// its attributes are read.
      /// </summary>
      public EntityClass DerivedClass;
      public InheritanceType InheritanceKind;
      /// <summary>
      /// Filled only from a 'key' child of a joined-subclass (TablePerType); SetupInheritances
      /// applies these columns once the inheritance object exists.
      /// </summary>
      public List<EntityColumn> KeyColumns;
      // Error info
      public ErrorObject[] ErrorPath;
      /// <summary>
      /// Value of the InheritanceGuid meta attribute; when present it is copied to the new
      /// inheritance so its identity survives a save and load round trip.
      /// </summary>
      public string Guid;

      public PendingInheritance(InheritanceType inheritanceKind)
      {
        InheritanceKind = inheritanceKind;
        KeyColumns = new List<EntityColumn>();
      }
    }

    /// <summary>
    /// Encapsulates loaded references. This class is to be explored in next loading pass.
    /// </summary>
    private class PendingJoinTable
    {
      /// <summary>
      /// Created up front for the owning class so that properties read inside the join element can
      /// be tagged with it before its key columns are known.
      /// </summary>
      public EntityJoinTable JoinTable;
      /// <summary>
      /// Key columns from the join's 'key' child, applied by SetupJoinColumns only after the whole
      /// document has been read.
      /// </summary>
      public List<EntityColumn> KeyColumns;

      public PendingJoinTable(EntityClass mappingClass)
      {
        JoinTable = new EntityJoinTable(mappingClass);
        KeyColumns = new List<EntityColumn>();
      }
    }

    /// <summary>
    /// Reserved class names: SaveEnumTypes and SaveComplexTypes write a 'class' element with these
    /// names to hold the definitions, and ReadEntityClass diverts such elements to the holder
    /// readers instead of creating an entity.
    /// </summary>
    private const string c_entityComplexTypes_Name = "$ComplexTypes";
    private const string c_entityEnumTypes_Name = "$EnumTypes";
    /// <summary>
    /// Namespace for designer-only attributes such as name, modifier, procedure and the accessor
    /// modifiers; the loader matches these by LocalName, because their qualified Name carries a
    /// prefix.
    /// </summary>
    private const string c_xmlMetaNamespaceUri = "http://schemas.example/EntityDeveloper/1.0";

    /// <summary>
    /// Format strings for EDApplicationException texts and error-log entries; the {0} and {1} slots
    /// are filled by string.Format at each throw or log site.
    /// </summary>
    private const string c_associationInvalidEnd_Message = "Invalid one of the ends for association '{0}'";
    private const string c_attributeInvalidValue_Message = "Invalid value '{0}' for attribute {1}.";
    private const string c_associationDetectClassFailed_Message = "Cannot detect class for association '{0}'.";
    private const string c_propertyDetectClassFailed_Message = "Cannot detect class for property '{0}'.";
    private const string c_queryDetectReturnClassFailed_Message = "Cannot detect return class for query '{0}'.";
    private const string c_relationClassNotFound_Message = "Relation class '{0}' not found for relation property '{1}'.";
    private const string c_propertyClassNotFound_Message = "Class '{0}' not found for property '{1}'.";
    private const string c_relationPropertyNotFound_Message = "Property '{0}' not found for relation property '{1}'.";
    private const string c_inheritanceNullClass_Message = "Base class is not set for '{0}' class.";
    private const string c_inheritanceClassNotFound_Message = "Base class '{0}' not found for '{1}' class.";

    // Schema and namespace of the model being loaded
    private ModelHeader modelHeader;
    // List of subclasses for creating inheritance tree
    List<PendingInheritance> baseClasses = new List<PendingInheritance>();
    // List of belonging join table names for each class
    List<PendingJoinTable> joinClasses = new List<PendingJoinTable>();
    // Error log
    ErrorLog errorLog;
    // Stak of error log objects
    Stack<ErrorObject> errorObjectsStack;
    
    /// <summary>
    /// Shared by both directions: SaveModel replaces it from GetComplexTypes before writing, and on
    /// load SetupNodeComponentDescendantProperty adds each type it creates, so later references by
    /// full name or by name reach the same instance.
    /// </summary>
    private List<EntityComplexType> complexTypes = new List<EntityComplexType>();

    /// <summary>
    /// Overwritten by PrepareErrorLog at the start of every LoadModel, so a value set through
    /// ErrorLogEnabled beforehand does not carry into a load.
    /// </summary>
    private bool errorLogEnabled;

    #endregion

    #region Properties
    /// <summary>
    /// When true, the reader helpers add exception messages to errorLog and carry on with the next
    /// attribute or element; when false they rethrow, ending the load at the first bad attribute or
    /// element.
    /// </summary>
    public bool ErrorLogEnabled
    {
      get { return errorLogEnabled; }
      set { errorLogEnabled = value; }
    }

    /// <summary>
    /// Log tree filled during the last LoadModel; FormatLog turns it into the single text shown
    /// when not running as a console.
    /// </summary>
    public ErrorLog ErrorLog
    {
      get { return errorLog; }
    }

    #endregion

    #region ModelSerializer

    /// <summary>
    /// Supplies the settings serializer for the base ModelSerializer, bound to the current Model.
    /// </summary>
    protected override ModelSettingsSerializer CreateModelSettingsSerializer()
    {
      return new EntityModelSettingsSerializer(Model);
    }

    #endregion

    #region SaveModel

    /// <summary>
    /// Passes only root classes, those with no BaseInheritance, because SaveEntity writes each
    /// derived class nested inside its base element; OfType then keeps the EntityClass instances.
    /// </summary>
    public override void SaveModel(Stream stream)
    {
      SaveModel(stream, Model.Classes.Where(c => c.BaseInheritance == null).OfType<EntityClass>().ToList());
    }

    /// <summary>
    /// Always throws NotSupportedException; callers cannot get a separate XML mapping text from
    /// this serializer.
    /// </summary>
    public string GetXmlMappingText()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Saves model to XML stream.
    /// </summary>
    /// <param name="stream">Output stream.</param>
    private void SaveModel(Stream stream, IList<EntityClass> entities)
    {
      // CloseOutput false leaves the caller's stream open after the writer is disposed; UTF-8
      // without a byte order mark and indentation decide the exact bytes of the file.
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.CloseOutput = false;
      settings.Encoding = new System.Text.UTF8Encoding(false); // UTF-8 without BOM
      settings.Indent = true;

      using (XmlWriter writer = XmlWriter.Create(stream, settings))
      {
        writer.WriteStartDocument();
        //Save main mapping tag
        writer.WriteStartElement("efcore");

        // Model is cast to EntityContextModel; any other model type fails here with
        // InvalidCastException before anything past the root start tag is written.
        EntityContextModel contextModel = (EntityContextModel)Model;
        // Each root attribute is written only when it differs from its default, so on load an
        // absent attribute leaves the model's current value in place.
        if (!string.IsNullOrEmpty(contextModel.ContextNamespace))
        {
          writer.WriteAttributeString("context-namespace", contextModel.ContextNamespace);
        }

        if (!string.IsNullOrEmpty(contextModel.DefaultSchema))
        {
          writer.WriteAttributeString("schema", contextModel.DefaultSchema);
        }

        // NoneAndFinal is the unwritten default; the name written by Enum.GetName is parsed back
        // with a case-sensitive Enum.Parse in LoadModelInternal.
        if (contextModel.InheritanceModifier != ClassInheritanceModifier.NoneAndFinal)
        {
          writer.WriteAttributeString("inheritance-modifier", Enum.GetName(typeof(ClassInheritanceModifier), contextModel.InheritanceModifier));
        }

        string modelNamespace = contextModel.DefaultNamespace;
        if (!string.IsNullOrEmpty(modelNamespace))
        {
          writer.WriteAttributeString("namespace", modelNamespace);
        }

        // Name and modifier go into the meta namespace; LoadModelInternal reaches them through the
        // LocalName branch of its attribute switch because their Name has a prefix.
        if (!contextModel.IsDefaultName)
        {
          writer.WriteAttributeString("name", c_xmlMetaNamespaceUri, contextModel.Name);
        }
        if (contextModel.Modifier != ClassAccess.Public)
        {
          writer.WriteAttributeString("modifier", c_xmlMetaNamespaceUri, contextModel.Modifier.ToString());
        }

        // Extended attributes and then model object attributes follow the fixed root attributes;
        // on load, unknown root attributes go to ReadExtendedAttribute and an 'Attributes' child
        // to LoadModelObjectAttributes.
        WriteExtendedAttributes(writer, contextModel);

        SaveModelObjectAttributes(writer, contextModel);

        // Enum types are written before complex types and classes so that, on load, SetupDataType
        // can resolve enum-typed properties against Model.EnumTypes as soon as it meets them.
        this.SaveEnumTypes(writer);

        // complexTypes must be refreshed before SaveComplexTypes, which writes from this field
        // rather than from the model, so the holder element reflects the current model.
        this.complexTypes = this.GetComplexTypes();

        this.SaveComplexTypes(writer);

        // Classes precede associations because ReadElementEnd looks up the relation classes in
        // Model.Classes, which must already contain them when the associations element is read.
        foreach (EntityClass currentEntity in entities)
          this.SaveEntity(writer, currentEntity);

        SaveAssociations(writer);

        // Methods come last; a 'return' element names its classes, and ReadMethod resolves those
        // names against complex types, classes and enum types already loaded.
        SaveMethods(writer);

        writer.WriteEndElement();
      } // using (XmlWriter 
    }

    /// <summary>
    /// When the model descriptor supports complex types, every complex type of the model is
    /// collected; otherwise only those used as method return types, directly or inside a list of
    /// return types, each once.
    /// </summary>
    private List<EntityComplexType> GetComplexTypes()
    {
      List<EntityComplexType> result = new List<EntityComplexType>();
      if (Services.GetModelDescriptor(this.Model).IsComplexTypeSupported)
      {
        foreach (EntityComplexType complexType in this.Model.ComplexTypes)
          result.Add(complexType);
      }
      else
      {
        foreach (Method method in this.Model.Methods)
        {
          if (method.ReturnType is ComplexType)
          {
            // Contains keeps a type returned by several methods, or listed twice in one list, from
            // being written more than once.
            if (!result.Contains((EntityComplexType)method.ReturnType))
              result.Add((EntityComplexType)method.ReturnType);
          }
          else if (method.ReturnType is System.Collections.IList)
          {
            // A list return type can mix classes and complex types; only the ComplexType items are
            // collected, the rest are passed over.
            foreach (BaseClass item in (System.Collections.IList)method.ReturnType)
            {
              if (item is ComplexType && !result.Contains((EntityComplexType)item))
                result.Add((EntityComplexType)item);
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Writes one class element and, recursively, its derived classes inside it, so the XML nests a
    /// whole inheritance tree under its root class.
    /// </summary>
    private void SaveEntity(XmlWriter writer, EntityClass entity)
    {
      EntityInheritance inheritance = (EntityInheritance)entity.BaseInheritance;
      string typeName;

      // The element name encodes the inheritance kind to the base: TablePerHierarchy gives
      // subclass, TablePerType gives joined-subclass and any other kind gives union-subclass;
      // ReadEntityClass maps each name back to the kind.
      if (inheritance != null)
      {
        switch (inheritance.Type)
        {
          case InheritanceType.TablePerHierarchy:
            typeName = "subclass";
            break;
          case InheritanceType.TablePerType:
            typeName = "joined-subclass";
            break;
          default:
            typeName = "union-subclass";
            break;
        }
      }
      else
        typeName = "class";

      writer.WriteStartElement(typeName);

      // The name attribute holds the full name built from the class name and namespace, which is
      // also what AddInheritance compares against on load.
      writer.WriteAttributeString("name", BaseClass.GetFullName(entity.Name, entity.Namespace, null));

      writer.WriteAttributeString("entity-set", entity.EntitySet);

      // Table and schema are written for root classes, joined subclasses and non-abstract union
      // subclasses; TablePerHierarchy subclasses and abstract union subclasses get neither
      // attribute.
      if (inheritance == null ||
          inheritance.Type == InheritanceType.TablePerType ||
          inheritance.Type == InheritanceType.TablePerConcreteType && !entity.IsAbstract)
      {
        if (!string.IsNullOrEmpty(entity.Table))
          writer.WriteAttributeString("table", entity.Table);
        if (!string.IsNullOrEmpty(entity.Schema))
          writer.WriteAttributeString("schema", entity.Schema);
      }

      // A discriminator value belongs to a TablePerHierarchy tree: a root that has at least one
      // TablePerHierarchy derived class, or a class that is itself derived that way.
      if ((inheritance == null && entity.DerivedInheritances.Any(i => i.Type == InheritanceType.TablePerHierarchy)) ||
        (inheritance != null && inheritance.Type == InheritanceType.TablePerHierarchy))
      {
        if (!string.IsNullOrEmpty(entity.DiscriminatorValue))
          writer.WriteAttributeString("discriminator-value", entity.DiscriminatorValue);
      }

      if (entity.InheritanceModifier != ClassInheritanceModifier.NoneAndFinal)
        writer.WriteAttributeString("inheritance-modifier", entity.InheritanceModifier.ToString());

      // Boolean flags are written only when true, as 'True', which ReadEntityClass converts back
      // with Convert.ToBoolean.
      if (entity.QueryType)
        writer.WriteAttributeString("query-type", entity.QueryType.ToString());

      if (entity.Temporal)
        writer.WriteAttributeString("temporal", entity.Temporal.ToString());

      if (!string.IsNullOrEmpty(entity.TemporalPeriodStart))
        writer.WriteAttributeString("temporal-period-start", entity.TemporalPeriodStart);

      if (!string.IsNullOrEmpty(entity.TemporalPeriodEnd))
        writer.WriteAttributeString("temporal-period-end", entity.TemporalPeriodEnd);

      if (!string.IsNullOrEmpty(entity.TemporalHistoryTable))
        writer.WriteAttributeString("temporal-history-table", entity.TemporalHistoryTable);

      // The inheritance Guid is stored on the derived class's element; the loader copies it into
      // PendingInheritance.Guid of that subclass.
      if (inheritance != null)
        writer.WriteAttributeString("InheritanceGuid", c_xmlMetaNamespaceUri, inheritance.Guid);

      if (entity.Modifier != ClassAccess.Public)
        writer.WriteAttributeString("modifier", c_xmlMetaNamespaceUri, entity.Modifier.ToString());

      WriteExtendedAttributes(writer, entity);
      this.WriteDocumentationIfNeeded(writer, entity.Documentation);
      this.SaveModelObjectAttributes(writer, entity);

      // Keys are written only for root classes and union subclasses; other derived classes share
      // the base key, and joined subclasses write their key columns further below instead.
      if (inheritance == null || inheritance.Type == InheritanceType.TablePerConcreteType)
      {
        IList<EntityProperty> entityKeyProperties = entity.Properties.Where(p => p.PrimaryKey).Cast<EntityProperty>().ToArray();

        // More than one key property, or a single key of complex type, goes to composite-id; one
        // scalar key goes to id; no key writes neither. Example: keys OrderId and LineNo give a
        // composite-id with two key-property children.
        if (entityKeyProperties.Count > 1 ||
            (entityKeyProperties.Count == 1 && entityKeyProperties[0].IsComplexType))
          SaveCompositeKey(writer, entityKeyProperties);
        else if (entityKeyProperties.Count == 1)
          SaveKey(writer, entityKeyProperties[0]);

        // SaveIdGenerator writes nothing for a null generator, so classes without one simply have
        // no generator element.
        SaveIdGenerator(writer, entity.IdGenerator);
      }

      if (inheritance == null)
      {
        // The discriminator element is written on the root only when it uses TablePerHierarchy and
        // has at least one derived class.
        if (entity.InheritanceType == InheritanceType.TablePerHierarchy && entity.DerivedInheritances.Count > 0)
          SaveDiscriminator(writer, entity.Discriminator);

        // The concurrency property is written here because SaveNodeNonPrimaryKeyProperties skips
        // it; SaveProperty turns it into a 'concurrency' element so the loader can restore
        // ConcurrencyProperty.
        if (entity.ConcurrencyProperty != null)
          SaveProperty(writer, entity.ConcurrencyProperty, new PropertyMappingKey((IEnumerable<object>)null), false);
      }
      else if (inheritance.Type == InheritanceType.TablePerType)
      {
        // A joined subclass writes the key columns of its inheritance link, which the loader
        // collects into PendingInheritance.KeyColumns.
        SaveKeyColumns(writer, inheritance.GetKeyColumns());
      }
      
      // A null join table selects the properties stored in the class's own table; properties of
      // join tables are written inside their join elements below.
      SaveNodeNonPrimaryKeyProperties(writer, entity, null);

      if (entity.AllowsJoin())
      {
        foreach (EntityJoinTable joinTable in entity.JoinTables)
          SaveJoin(writer, joinTable);
      }

      SaveTriggers(writer, entity);

      // Recursion writes each derived class inside this element before it is closed, which is what
      // lets ReadEntityClass know each subclass's base from its parent element.
      foreach (EntityInheritance inh in entity.DerivedInheritances)
        SaveEntity(writer, (EntityClass)inh.DerivedClass);
      
      // Raw SQL is written as CDATA so it needs no escaping; ReadEntityClass reads it back with
      // ReadElementString.
      if(!string.IsNullOrEmpty(entity.RawSQLQuery))
      {
        writer.WriteStartElement("raw-sql-query");
        writer.WriteCData(entity.RawSQLQuery);
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Saves method xml element.
    /// </summary>
    private void SaveMethod(XmlWriter writer, EntityMethod method)
    {
      // Writes one method element; procedure and table-valued-function go into the meta namespace
      // and are matched by LocalName in ReadMethod.
      writer.WriteStartElement("method");

      writer.WriteAttributeString("name", method.Name);

      // A procedure name marks a stored-procedure method; without one, the SQL text is written as
      // element content at the very end.
      if (!string.IsNullOrEmpty(method.Procedure))
        writer.WriteAttributeString("procedure", c_xmlMetaNamespaceUri, method.Procedure);

      if (method.TableValuedFunction)
        writer.WriteAttributeString("table-valued-function", c_xmlMetaNamespaceUri, "true");

      WriteExtendedAttributes(writer, method);
      WriteDocumentationIfNeeded(writer, method.Documentation);
      this.SaveModelObjectAttributes(writer, method);

      // Methods of type NoResult write no return element at all.
      if (method.MethodType != MethodType.NoResult)
      {
        // Scalar, enum and plain string return types go to return-scalar with a fixed column name;
        // on load only its type attribute is read, through SetupDataType.
        if (method.ReturnType is EntityDataType || method.ReturnType is EntityEnumType || method.ReturnType is string)
        {
          writer.WriteStartElement("return-scalar");
          writer.WriteAttributeString("column", "return_value");
          writer.WriteAttributeString("type", SerializeDataType(method.ReturnType));
          writer.WriteEndElement();
        }
        else
        {
          writer.WriteStartElement("return");
          string stringClass = "";
          // A list return type is written as names joined by ';', and ReadMethod splits on ';' to
          // rebuild it. Example: Order and Customer give class='Order;Customer'.
          if (method.ReturnType is System.Collections.IList)
          {
            foreach (object value in (System.Collections.IList)method.ReturnType)
            {
              if (!string.IsNullOrEmpty(stringClass))
                stringClass += ";";

              if (value is ICodeElement)
                stringClass += ((ICodeElement)value).Name;
              else
                stringClass += value.ToString();
            }
          }
          else if (method.ReturnType is ICodeElement)
            stringClass = ((ICodeElement)method.ReturnType).Name;
          else
            stringClass = method.ReturnType.ToString();

          writer.WriteAttributeString("class", stringClass);

          // Result mappings are grouped by their top-level property: the first step of the mapping
          // path when there is one, otherwise the mapped property itself, so all mappings inside
          // one complex-type property form a single group.
          if (method.IsResultTypeMappingDetailsEnabled)
          {
            foreach (var group in method.ResultTypeMapping.GetResultPropertyMappings().Select(pm => new { propertyMapping = pm, property = pm.MappingKey.PropertyPath.Count > 0 ? pm.MappingKey.PropertyPath.First() : pm.Property }).GroupBy(x => x.property, x => x.propertyMapping))
            {
              if (group.Count() > 0)
              {
                // A group is written only when its property is of complex type or its first
                // mapping has a custom column, so purely default mappings produce no
                // return-property element.
                if (((Property)group.Key).IsComplexType || !string.IsNullOrEmpty(group.First().GetCustomPropertyMapping()))
                {
                  writer.WriteStartElement("return-property");
                  writer.WriteAttributeString("name", ((Property)group.Key).Name);
                  // Several mappings, as under a complex-type property, become one return-column
                  // per custom mapping, naming the inner property in the meta namespace;
                  // ReadReturnValue matches by that name or, without it, by position.
                  if (group.Count() > 1)
                  {
                    foreach (var propMapping in group)
                    {
                      if (!string.IsNullOrEmpty(propMapping.GetCustomPropertyMapping()))
                      {
                        writer.WriteStartElement("return-column");
                        writer.WriteAttributeString("name", propMapping.Column);
                        writer.WriteAttributeString("property", c_xmlMetaNamespaceUri, propMapping.Property.Name);
                        writer.WriteEndElement();
                      }
                    }
                  }
                  else
                  {
                    // A single mapping is written as a column attribute on return-property itself,
                    // which ReadReturnValue applies to the whole property.
                    writer.WriteAttributeString("column", group.First().Column);
                  }

                  writer.WriteEndElement();
                }
              }
            }
          }
          writer.WriteEndElement();
        }
      }

      foreach (EntityParameter parameter in method.Parameters)
      {
        writer.WriteStartElement("parameter");
        writer.WriteAttributeString("name", parameter.Name);

        // Input is the default direction and is not written; ParameterDirectionConverter gives the
        // text that ReadMethodParameter parses back with the same converter.
        if (parameter.Direction != ParameterDirection.Input)
          writer.WriteAttributeString("parameter-direction", c_xmlMetaNamespaceUri, ParameterDirectionConverter.ToString(parameter.Direction));

        if (parameter.Type != null)
          writer.WriteAttributeString("type", SerializeDataType(parameter.Type));

        if (!string.IsNullOrEmpty(parameter.ServerType))
          writer.WriteAttributeString("sql-type", parameter.ServerType);

        // Zero length or precision counts as unset; scale is written only together with a positive
        // precision, and a zero scale is still written there.
        if (parameter.MaxLength > 0)
          writer.WriteAttributeString("length", parameter.MaxLength.ToString());

        if (parameter.Precision > 0)
        {
          writer.WriteAttributeString("precision", parameter.Precision.ToString());

          if (parameter.Scale >= 0)
            writer.WriteAttributeString("scale", parameter.Scale.ToString());
        }

        writer.WriteEndElement();
      }

      // SQL is written as element text only for methods without a procedure; ReadMethod keeps text
      // or CDATA only while Procedure is empty.
      if (string.IsNullOrEmpty(method.Procedure))
        writer.WriteValue(method.SQL);

      writer.WriteEndElement();
    }

    private void SaveJoin(XmlWriter writer, EntityJoinTable joinTable)
    {
      // Writes a join element with its table, the schema when it is not empty, its key columns and
      // the properties stored in this join table.
      writer.WriteStartElement("join");

      writer.WriteAttributeString("table", joinTable.Table);
      if (joinTable.Schema != "")
        writer.WriteAttributeString("schema", joinTable.Schema);

      SaveKeyColumns(writer, joinTable.GetKeyColumns());

      // The owning class is scanned for properties whose JoinTable is this join table; the loader
      // tags the properties read inside the join the same way.
      SaveNodeNonPrimaryKeyProperties(writer, joinTable.BaseClass, joinTable);

      writer.WriteEndElement();
    }

    private void SaveDiscriminator(XmlWriter writer, EntityDiscriminator discriminator)
    {
      writer.WriteStartElement("discriminator");

      // Int32 is the default discriminator type and is omitted; ReadDiscriminator changes Type
      // only when the text parses as a data type.
      if (discriminator.Type != EntityDataType.Int32)
        writer.WriteAttributeString("type", SerializeDataType(discriminator.Type));

      SaveColumn(writer, discriminator.Column);

      writer.WriteEndElement();
    }

    private void SaveNodeNonPrimaryKeyProperties(XmlWriter writer, EntityClass mappingClass, EntityJoinTable joinTable)
    {
      // An empty mapping key selects each property's own column rather than a per-class override.
      var mappingKey = new PropertyMappingKey((IEnumerable<object>)null);
      foreach (EntityProperty property in mappingClass.Properties)
      {
        // Keys and the concurrency property are written elsewhere by SaveEntity; a property is
        // written here only when its JoinTable equals the join table passed in, null meaning the
        // class's own table.
        if (property.PrimaryKey || property == mappingClass.ConcurrencyProperty || property.JoinTable != joinTable)
          continue;

        // Complex-type properties of a class are written with their per-class child mappings
        // (isPrimaryKey true), unlike the reference-only form used inside a complex type
        // definition.
        if (property.IsComplexType)
          SaveCompositeProperty(writer, property, mappingKey, false, true, true);
        else
          SaveProperty(writer, property, mappingKey);
      }
    }

    /// <summary>
    /// Adds the enum's full class name to its element; LoadEnumTypeAdditonalAttribute reads it back
    /// from the 'class' attribute.
    /// </summary>
    protected override void SaveEnumTypeAdditonalAttributes(XmlWriter writer, EnumType enumType)
    {
      writer.WriteAttributeString("class", BaseClass.GetFullName(enumType.Name, ((EntityEnumType)enumType).Namespace, null));
    }

    /// <summary>
    /// Handles only the 'class' attribute of an enum element and returns true when it did,
    /// returning false so that every other attribute is left to the base serializer.
    /// </summary>
    protected override bool LoadEnumTypeAdditonalAttribute(XmlReader reader, EnumType type)
    {
      if (reader.Name == "class")
      {
        try
        {
          ((EntityEnumType)type).Name = reader.GetAttribute("class");
        }
        catch (EDApplicationException ex)
        {
          // A name the enum rejects is logged under the current error path and still reported as
          // handled; with logging disabled the exception propagates.
          if (this.ErrorLogEnabled)
          {
            this.errorLog[errorObjectsStack].Messages.Add(ex.Message);
            return true;
          }
          else
            throw;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Writes "methods" element into model.
    /// </summary>
    private void SaveMethods(XmlWriter writer)
    {
      // Methods are written straight under the root element with no wrapper, where ReadNestedNodes
      // at root level picks each one up by its element name.
      if (((EntityContextModel)Model).Methods.Count > 0)
      {
        foreach (EntityMethod method in ((EntityContextModel)Model).Methods)
        {
          SaveMethod(writer, method);
        }
      }
    }

    /// <summary>
    /// Writes "complex-types" element into model.
    /// </summary>
    private void SaveComplexTypes(XmlWriter writer)
    {
      // With no complex types nothing is written; otherwise a class element named
      // c_entityComplexTypes_Name wraps one component element per type.
      if (complexTypes.Count > 0)
      {
        writer.WriteStartElement("class");
        writer.WriteAttributeString("name", c_entityComplexTypes_Name);

        foreach (EntityComplexType entityComplexType in complexTypes)
        {
          this.SaveComplexType(writer, entityComplexType);
        }
        
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes "enum-types" element into model.
    /// </summary>
    private void SaveEnumTypes(XmlWriter writer)
    {
      // Enum types are wrapped the same way under c_entityEnumTypes_Name, with each entry written
      // by SaveEnumType; an empty list writes no holder element.
      if (Model.EnumTypes.Count > 0)
      {
        writer.WriteStartElement("class");
        writer.WriteAttributeString("name", c_entityEnumTypes_Name);

        foreach (EntityEnumType entityEnumType in Model.EnumTypes)
        {
          this.SaveEnumType(writer, entityEnumType);
        }

        writer.WriteEndElement();
      }
    }

    private void SaveComplexType(XmlWriter writer, EntityComplexType entityComplexType)
    {
      // Writes one complex type definition as a component element keyed by its full class name;
      // ReadComplexTypeNodeDefinition reads it back.
      writer.WriteStartElement("component");

      writer.WriteAttributeString("class", BaseClass.GetFullName(entityComplexType.Name, entityComplexType.Namespace, null));

      if (entityComplexType.Modifier != ClassAccess.Public)
        writer.WriteAttributeString("modifier", c_xmlMetaNamespaceUri, entityComplexType.Modifier.ToString());

      // IsExternal is written lower-case and only when true; bool.Parse on load accepts either
      // case.
      if (entityComplexType.IsExternal)
        writer.WriteAttributeString("IsExternal", entityComplexType.IsExternal.ToString().ToLowerInvariant());

      WriteExtendedAttributes(writer, entityComplexType);
      this.WriteDocumentationIfNeeded(writer, entityComplexType.Documentation);
      this.SaveModelObjectAttributes(writer, entityComplexType);

      var mappingKey = new PropertyMappingKey((IEnumerable<object>)null);

      // Inside a definition, nested complex-type properties are written as references only
      // (isPrimaryKey false, no child mappings) and scalar properties with full attributes and
      // their default column.
      foreach (EntityProperty property in entityComplexType.Properties)
        if (property.IsComplexType)
          SaveCompositeProperty(writer, property, mappingKey, false, false, false);
        else
          SaveProperty(writer, property, mappingKey, false);
      if (!string.IsNullOrEmpty(entityComplexType.RawSQLQuery))
      {
        writer.WriteStartElement("raw-sql-query");
        writer.WriteCData(entityComplexType.RawSQLQuery);
        writer.WriteEndElement();
      }

      writer.WriteEndElement(); //component
    }

    private void SaveCompositeProperty(XmlWriter writer, EntityProperty property, PropertyMappingKey parentKey, bool inComplex, bool isPrimaryKey, bool isSearchProperty)
    {
      // Writes a component element that references a complex type by its full class name; the type
      // itself is defined once in the complex type holder.
      writer.WriteStartElement("component");
      EntityComplexType complexType = (EntityComplexType)property.Type;
      writer.WriteAttributeString("name", property.Name);
      writer.WriteAttributeString("class", BaseClass.GetFullName(complexType.Name, complexType.Namespace, null));

      // With inComplex true, as for a component nested inside a per-class mapping, only name and
      // class are written, because the property's own attributes come from the complex type
      // definition.
      if (!inComplex)
      {
        if (property.InheritanceModifier != MemberInheritanceModifier.Unchanged)
          writer.WriteAttributeString("inheritance-modifier", c_xmlMetaNamespaceUri, property.InheritanceModifier.ToString());
        if (property.GetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("getter-modifier", c_xmlMetaNamespaceUri, property.GetterModifier.ToString());
        if (property.SetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("setter-modifier", c_xmlMetaNamespaceUri, property.SetterModifier.ToString());
        if (property.ValueGenerated != EntityValueGenerated.Never)
          writer.WriteAttributeString("value-generated", property.ValueGenerated.ToString());
        if (property.Shadow)
          writer.WriteAttributeString("shadow", property.Shadow.ToString());
        if (!string.IsNullOrEmpty(property.Prefix))
          writer.WriteAttributeString("prefix", c_xmlMetaNamespaceUri, property.Prefix);
        if (property.AlternateKey)
          writer.WriteAttributeString("alternate-key", property.AlternateKey.ToString());
        if (!string.IsNullOrEmpty(property.AlternateKeyName))
          writer.WriteAttributeString("alternate-key-name", property.AlternateKeyName);

        WriteAdvancedPropertyAttributes(writer, property);
        WriteExtendedAttributes(writer, property);
        WriteDocumentationIfNeeded(writer, property.Documentation);
        this.SaveModelObjectAttributes(writer, property);
      }


      // When isPrimaryKey is true the children are written with the mapping key extended by this
      // property, giving the column each child has within this class. Example: Customer.Address
      // writes Street and City under key path [Address], and SaveColumn omits columns equal to the
      // type's defaults.
      if (isPrimaryKey)
      {
        parentKey = new PropertyMappingKey(parentKey.PropertyPath, property);
        foreach (EntityProperty childProperty in complexType.Properties)
          if (childProperty.IsComplexType)
            SaveCompositeProperty(writer, childProperty, parentKey, true, true, isSearchProperty);
          else
            SaveProperty(writer, childProperty, parentKey, true);

      }

      writer.WriteEndElement();
    }

    private void SaveProperty(XmlWriter writer, EntityProperty property, PropertyMappingKey mappingKey)
    {
      SaveProperty(writer, property, mappingKey, false);
    }

    private void SaveProperty(XmlWriter writer, EntityProperty property, PropertyMappingKey mappingKey, bool inComplex)
    {
      // The column is looked up for the given mapping key; when there is no column for that key
      // the property is not written at all.
      EntityColumn column = (EntityColumn)property.PropertyMapping.GetSource(mappingKey);
      if (column == null)
        return;

      // The class's concurrency property is written as 'concurrency' so ReadNodeContainingDbObject
      // can set ConcurrencyProperty again on load.
      if (property.ParentClass is EntityClass && ((EntityClass)property.ParentClass).ConcurrencyProperty == property)
        writer.WriteStartElement("concurrency");
      else
        writer.WriteStartElement("property");

      writer.WriteAttributeString("name", property.Name);

      // Inside a per-class component mapping only name and column are needed; type and modifiers
      // live in the complex type definition.
      if (!inComplex)
      {
        if (property.Type != null)
          writer.WriteAttributeString("type", SerializeDataType(property.Type));
        if (property.InheritanceModifier != MemberInheritanceModifier.Unchanged)
          writer.WriteAttributeString("inheritance-modifier", c_xmlMetaNamespaceUri, property.InheritanceModifier.ToString());
        if (property.GetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("getter-modifier", c_xmlMetaNamespaceUri, property.GetterModifier.ToString());
        if (property.SetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("setter-modifier", c_xmlMetaNamespaceUri, property.SetterModifier.ToString());
        // Nullable is written only when true; ReadNodeContainingDbObject starts every new property
        // at false, so the absent attribute reads back correctly.
        if (property.Nullable)
          writer.WriteAttributeString("nullable", c_xmlMetaNamespaceUri, property.Nullable.ToString());
        if (property.ValueGenerated != EntityValueGenerated.Never)
          writer.WriteAttributeString("value-generated", property.ValueGenerated.ToString());
        if (property.Shadow)
          writer.WriteAttributeString("shadow", property.Shadow.ToString());
        if (property.ConstructorParameter)
          writer.WriteAttributeString("constructor-parameter", property.ConstructorParameter.ToString());
        if (property.AlternateKey)
          writer.WriteAttributeString("alternate-key", property.AlternateKey.ToString());
        if (!string.IsNullOrEmpty(property.AlternateKeyName))
          writer.WriteAttributeString("alternate-key-name", property.AlternateKeyName);

        WriteAdvancedPropertyAttributes(writer, property);
        WriteExtendedAttributes(writer, property);
        WriteDocumentationIfNeeded(writer, property.Documentation);
        this.SaveModelObjectAttributes(writer, property);
      }

      // The mapping key decides whether SaveColumn writes full column details or only the
      // differences from the property's default column.
      SaveColumn(writer, column, mappingKey);

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes "id" element enough to define the scope of some object.
    /// </summary>
    private void SaveKey(XmlWriter writer, EntityProperty property)
    {
      // Writes the single scalar key as 'id'; ReadNodeContainingDbObject sets PrimaryKey when it
      // meets this element name.
      writer.WriteStartElement("id");
      writer.WriteAttributeString("name", property.Name);

      if (property.Type != null)
        writer.WriteAttributeString("type", SerializeDataType(property.Type));

      if (property.InheritanceModifier != MemberInheritanceModifier.Unchanged)
        writer.WriteAttributeString("inheritance-modifier", c_xmlMetaNamespaceUri, property.InheritanceModifier.ToString());
      if (property.GetterModifier != MemberAccess.Public)
        writer.WriteAttributeString("getter-modifier", c_xmlMetaNamespaceUri, property.GetterModifier.ToString());
      if (property.SetterModifier != MemberAccess.Public)
        writer.WriteAttributeString("setter-modifier", c_xmlMetaNamespaceUri, property.SetterModifier.ToString());
      if (property.ValueGenerated != EntityValueGenerated.Never)
        writer.WriteAttributeString("value-generated", property.ValueGenerated.ToString());
      if (property.Shadow)
        writer.WriteAttributeString("shadow", property.Shadow.ToString());
      if (property.ConstructorParameter)
        writer.WriteAttributeString("constructor-parameter", property.ConstructorParameter.ToString());

      WriteAdvancedPropertyAttributes(writer, property);
      WriteExtendedAttributes(writer, property);
      WriteDocumentationIfNeeded(writer, property.Documentation);
      this.SaveModelObjectAttributes(writer, property);

      // The key's own column is written in full, with no mapping key.
      SaveColumn(writer, property.Column);

      writer.WriteEndElement();
    }

    protected override void SaveIdGenerator(XmlWriter writer, IdGenerator generator)
    {
      // Null writes nothing. A CustomGenerator is written by its Class and any other generator by
      // its Name, followed by one param element per parameter with the value as element text.
      if (generator != null)
      {
        writer.WriteStartElement("generator");
        string generatorClass;
        if (generator is CustomGenerator)
          generatorClass = ((CustomGenerator)generator).Class;
        else
          generatorClass = generator.Name;
        writer.WriteAttributeString("class", generatorClass);

        foreach (KeyValuePair<string, string> param in generator.Parameters)
        {
          writer.WriteStartElement("param");

          writer.WriteAttributeString("name", param.Key);
          writer.WriteValue(param.Value);

          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes "composite-id" with zero or more "key-property"s in.
    /// </summary>
    private void SaveCompositeKey(XmlWriter writer, IList<EntityProperty> properties)
    {
      writer.WriteStartElement("composite-id");

      // One property here means a single complex-type key, since SaveEntity sends one only in that
      // case; its attributes and class are written and its children become key-property elements.
      if (properties.Count == 1)
      {
        EntityProperty property = properties[0];
        EntityComplexType complexType = (EntityComplexType)property.Type;
        writer.WriteAttributeString("name", property.Name); // Name of property
        writer.WriteAttributeString("class", BaseClass.GetFullName(complexType.Name, complexType.Namespace, null));

        if (property.InheritanceModifier != MemberInheritanceModifier.Unchanged)
          writer.WriteAttributeString("inheritance-modifier", c_xmlMetaNamespaceUri, property.InheritanceModifier.ToString());
        if (property.GetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("getter-modifier", c_xmlMetaNamespaceUri, property.GetterModifier.ToString());
        if (property.SetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("setter-modifier", c_xmlMetaNamespaceUri, property.SetterModifier.ToString());
        if (!string.IsNullOrEmpty(property.Prefix))
          writer.WriteAttributeString("prefix", c_xmlMetaNamespaceUri, property.Prefix);
        if (property.ValueGenerated != EntityValueGenerated.Never)
          writer.WriteAttributeString("value-generated", property.ValueGenerated.ToString());
        if (property.Shadow)
          writer.WriteAttributeString("shadow", property.Shadow.ToString());

        WriteAdvancedPropertyAttributes(writer, property);
        WriteExtendedAttributes(writer, property);
        WriteDocumentationIfNeeded(writer, property.Documentation);
        SaveModelObjectAttributes(writer, property);

        // The key path holds the key property, so SaveNodeKeyProperty writes only name and column
        // details for each child of the complex type.
        PropertyMappingKey mappingKey = new PropertyMappingKey(new object[] { property });
        foreach (EntityProperty childProperty in complexType.Properties)
          SaveNodeKeyProperty(writer, childProperty, mappingKey);
      }
      else
      {
        // Several scalar keys use an empty mapping key, so each key-property carries its full
        // attributes.
        var mappingKey = new PropertyMappingKey((IEnumerable<object>)null);
        foreach (EntityProperty property in properties)
          SaveNodeKeyProperty(writer, property, mappingKey);
      }

      writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes "key-property" element to model.
    /// </summary>
    private void SaveNodeKeyProperty(XmlWriter writer, EntityProperty property, PropertyMappingKey mappingKey)
    {
      // No column for the key under this mapping key means the key-property element is skipped.
      EntityColumn column = (EntityColumn)property.PropertyMapping.GetSource(mappingKey);
      if (column == null)
        return;

      writer.WriteStartElement("key-property");
      writer.WriteAttributeString("name", property.Name);

      // Full attributes only for direct key properties; children of a complex key carry just name
      // and column.
      if (mappingKey.PropertyPath.Count == 0)
      {
        if (property.Type != null)
          writer.WriteAttributeString("type", SerializeDataType(property.Type));

        if (property.InheritanceModifier != MemberInheritanceModifier.Unchanged)
          writer.WriteAttributeString("inheritance-modifier", c_xmlMetaNamespaceUri, property.InheritanceModifier.ToString());
        if (property.GetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("getter-modifier", c_xmlMetaNamespaceUri, property.GetterModifier.ToString());
        if (property.SetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("setter-modifier", c_xmlMetaNamespaceUri, property.SetterModifier.ToString());
        if (property.ValueGenerated != EntityValueGenerated.Never)
          writer.WriteAttributeString("value-generated", property.ValueGenerated.ToString());
        if (property.Shadow)
          writer.WriteAttributeString("shadow", property.Shadow.ToString());
        // primary-key-index is written only when positive, so zero is the unwritten default.
        if (property.PrimaryKeyIndex > 0)
          writer.WriteAttributeString("primary-key-index", property.PrimaryKeyIndex.ToString());

        WriteAdvancedPropertyAttributes(writer, property);
        WriteExtendedAttributes(writer, property);
        WriteDocumentationIfNeeded(writer, property.Documentation);
        this.SaveModelObjectAttributes(writer, property);
      }

      SaveColumn(writer, column, mappingKey);

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes "key" element, if keys exist.
    /// </summary>
    private void SaveKeyColumns(XmlWriter writer, IList<EntityColumn> columns)
    {
      // An empty column list writes no key element, which the loader reads as no key columns.
      if (columns.Count > 0)
      {
        writer.WriteStartElement("key");

        // Key columns are written with full column details and no mapping key.
        foreach (EntityColumn column in columns)
          SaveColumn(writer, column, null, true);

        writer.WriteEndElement();
      }
    }

    private void SaveColumn(XmlWriter writer, EntityColumn column)
    {
      // Writes the column with full details and no mapping key; the two-argument overload below
      // differs only in passing a mapping key on.
      SaveColumn(writer, column, null, true);
    }
    /// <summary>
    /// Writes "column" element to model.
    /// </summary>
    private void SaveColumn(XmlWriter writer, EntityColumn column, PropertyMappingKey parentKey)
    {
      this.SaveColumn(writer, column, parentKey, true);
    }

    /// <summary>
    /// Writes "column" element to model.
    /// </summary>
    private void SaveColumn(XmlWriter writer, EntityColumn column, PropertyMappingKey parentKey, bool inComplex)
    {
      // With a mapping key that has a path, the column is a per-class override; it is compared
      // with the property's default column, reached through column.Owner, and only differing
      // details are written.
      string columnName = column.Name;
      EntityColumn predefinedColumn = null;
      if (parentKey != null && parentKey.PropertyPath.Count > 0)
      {
        predefinedColumn = (EntityColumn)((EntityDeveloper.Mapping.PropertyMappingValue)column.Owner).Property.PropertyMapping.Source;
        // The same instance as the default means the mapping has no override of its own; nothing
        // is written, and on load columnDefined stays false, so the mapping again carries no
        // column of its own.
        if (predefinedColumn == column)
          return;
      }

      writer.WriteStartElement("column");
      writer.WriteAttributeString("name", columnName);

      if (inComplex)
      {
        // Each detail is written when it differs from the default column or, with no default, when
        // it holds a value.
        if (predefinedColumn != null ? predefinedColumn.Default != column.Default : !string.IsNullOrEmpty(column.Default))
          writer.WriteAttributeString("default", column.Default);
        if (predefinedColumn == null || predefinedColumn.NotNull != column.NotNull)
        {
          // The value is written only when NotNull is set. An unset NotNull therefore writes
          // no attribute, and the property's Nullable flag decides on load.
          if (column.NotNull != null)
            writer.WriteAttributeString("not-null", column.NotNull.Value.ToString());
        }
        // Example: default Length 50 and override Length 100 writes length='100'; an override
        // Length 50, or an override with no Length, writes nothing.
        if (predefinedColumn != null && column.Length.HasValue ? predefinedColumn.Length != column.Length : column.Length.HasValue)
          writer.WriteAttributeString("length", column.Length.ToString());
        if (predefinedColumn != null && column.Precision.HasValue ? predefinedColumn.Precision != column.Precision : column.Precision.HasValue)
          writer.WriteAttributeString("precision", column.Precision.ToString());
        if (predefinedColumn != null && column.Scale.HasValue ? predefinedColumn.Scale != column.Scale : column.Scale.HasValue)
          writer.WriteAttributeString("scale", column.Scale.ToString());
        if (predefinedColumn != null ? predefinedColumn.SqlType != column.SqlType : !string.IsNullOrEmpty(column.SqlType))
          writer.WriteAttributeString("sql-type", column.SqlType);
        // Unique and FixedLength are booleans, so without a default column they count as set only
        // when true.
        if (predefinedColumn != null ? predefinedColumn.Unique != column.Unique : column.Unique)
          writer.WriteAttributeString("unique", column.Unique.ToString());
        if (predefinedColumn != null ? predefinedColumn.UniqueKey != column.UniqueKey : !string.IsNullOrEmpty(column.UniqueKey))
          writer.WriteAttributeString("unique-key", column.UniqueKey);
        if (predefinedColumn != null ? predefinedColumn.FixedLength != column.FixedLength : column.FixedLength)
          writer.WriteAttributeString("fixed-length", c_xmlMetaNamespaceUri, column.FixedLength.ToString());
        // Unicode is nullable; an override without a value writes nothing, and a value is written
        // only when it differs from the default or there is no default.
        if (predefinedColumn != null && column.Unicode.HasValue ? predefinedColumn.Unicode != column.Unicode : column.Unicode.HasValue)
          writer.WriteAttributeString("unicode", c_xmlMetaNamespaceUri, column.Unicode.Value.ToString());
      }
      writer.WriteEndElement(); // "column"
    }

    /// <summary>
    /// Writes "associations" element into model.
    /// </summary>
    private void SaveAssociations(XmlWriter writer)
    {
      // All associations go inside one associations element, which is omitted when there are none.
      if (Model.Associations.Count > 0)
      {
        writer.WriteStartElement("associations");

        foreach (EntityAssociation assoc in Model.Associations)
        {
          SaveNodeAssociation(writer, assoc);
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes one association to model.
    /// </summary>
    private void SaveNodeAssociation(XmlWriter writer, EntityAssociation association)
    {
      writer.WriteStartElement("association");

      writer.WriteAttributeString("name", association.Name);
      // Cardinality is written by its enum name; ReadElementAssociation parses it with ParseEnum,
      // which ignores case and hyphens.
      writer.WriteAttributeString("cardinality", association.GetCardinality().ToString());

      if (association.OnDelete != EntityDeleteBehavior.None)
        writer.WriteAttributeString("on-delete", association.OnDelete.ToString());

      // Join table and schema are written only for many-to-many; for other cardinalities they are
      // left out even when set.
      if (association.GetCardinality() == Cardinality.ManyToMany)
      {
        if (!string.IsNullOrEmpty(association.JoinTable))
          writer.WriteAttributeString("table", association.JoinTable);
        if (!string.IsNullOrEmpty(association.JoinTableSchema))
          writer.WriteAttributeString("schema", association.JoinTableSchema);
      }

      WriteExtendedAttributes(writer, association);

      // Parent is written as end1 and Child as end2; ReadElementAssociation fills them back in the
      // same pairing.
      SaveEnd(writer, association.Parent, "end1");
      SaveEnd(writer, association.Child, "end2");

      writer.WriteEndElement();
    }

    /// <summary>
    /// Write one association end to model.
    /// </summary>
    private void SaveEnd(XmlWriter writer, EntityRelationProperty relationProperty, string endName)
    {
      // Cardinality is taken once from the association, so every property of this end is handled
      // the same way.
      EntityAssociation association = (EntityAssociation)relationProperty.Association;
      Cardinality cardinality = association.GetCardinality();

      writer.WriteStartElement(endName);

      writer.WriteAttributeString("multiplicity", relationProperty.Multiplicity.ToString());
      writer.WriteAttributeString("name", relationProperty.Name);
      // Simple class names, not full names, are written; ReadElementEnd matches relation-class
      // against each loaded class's Name.
      writer.WriteAttributeString("class", relationProperty.ParentClass.Name);
      writer.WriteAttributeString("relation-class", relationProperty.RelationClass.Name);
      // Generate defaults to true and is written only when false.
      if (!relationProperty.Generate)
        writer.WriteAttributeString("generate", relationProperty.Generate.ToString());
      // Constrained is written only for a single-valued end; for Many it is left out.
      if (relationProperty.Multiplicity != Multiplicity.Many)
        writer.WriteAttributeString("constrained", relationProperty.Constrained.ToString());
      writer.WriteAttributeString("lazy", relationProperty.Lazy.ToString());
      // Virtual is the unwritten default for relation properties, unlike Unchanged for ordinary
      // properties.
      if (relationProperty.InheritanceModifier != MemberInheritanceModifier.Virtual)
        writer.WriteAttributeString("inheritance-modifier", c_xmlMetaNamespaceUri, relationProperty.InheritanceModifier.ToString());
      if (relationProperty.GetterModifier != MemberAccess.Public)
        writer.WriteAttributeString("getter-modifier", c_xmlMetaNamespaceUri, relationProperty.GetterModifier.ToString());
      if (relationProperty.SetterModifier != MemberAccess.Public)
        writer.WriteAttributeString("setter-modifier", c_xmlMetaNamespaceUri, relationProperty.SetterModifier.ToString());
      if (!string.IsNullOrEmpty(relationProperty.DisplayName))
        writer.WriteAttributeString("DisplayName", c_xmlMetaNamespaceUri, relationProperty.DisplayName);

      WriteExtendedAttributes(writer, relationProperty);
      WriteDocumentationIfNeeded(writer, relationProperty.Documentation);
      SaveModelObjectAttributes(writer, relationProperty);

      foreach (EntityProperty property in relationProperty.Properties)
      {
        writer.WriteStartElement("property");
        writer.WriteAttributeString("name", property.Name);

        // For many-to-many, each property's column under this relation property is written;
        // ReadElementEnd rebuilds it with SetColumn, using an unnamed column when the attribute is
        // missing.
        if (cardinality == Cardinality.ManyToMany)
        {
          string columnName = property.GetColumn(new PropertyMappingKey(null, relationProperty)).Name;
          if (!string.IsNullOrEmpty(columnName))
            writer.WriteAttributeString("column", columnName);
        }
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes "triggers" element into entity model.
    /// </summary>
    private void SaveTriggers(XmlWriter writer, EntityClass entity)
    {
      // Only trigger names are stored; ReadEntityTriggers recreates triggers that hold just their
      // names.
      if (entity.Triggers.Count > 0)
      {
        writer.WriteStartElement("triggers");

        foreach (EntityTrigger trigger in entity.Triggers)
        {
          writer.WriteStartElement("trigger");
          writer.WriteAttributeString("name", trigger.Name);
          writer.WriteEndElement();
        }

        writer.WriteEndElement();
      }
    }

    private string SerializeDataType(object type)
    {
      // Binary is written as 'Byte[]', enum types as their full name using NamespaceUsed, and
      // anything else through ToString, which for an unresolved type is the raw name SetupDataType
      // kept.
      if (type is EntityDataType && (EntityDataType)type == EntityDataType.Binary)
        return "Byte[]";
      if (type is EntityEnumType)
        return BaseClass.GetFullName(((EntityEnumType)type).Name, ((EntityEnumType)type).NamespaceUsed, null);

      return type.ToString();
    }

    #endregion SaveModel

    #region LoadModel

    protected override void LoadModel(string fileName)
    {
      // The file is opened read-only and closed before FullFileName is set, so a load that throws
      // leaves FullFileName unchanged.
      using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        LoadModel(stream);

      Model.FullFileName = fileName;
    }

    public override void LoadModel(Stream stream)
    {
      // Resets log, error stack and pending lists; it must come first because the readers push
      // onto errorObjectsStack and fill the pending lists.
      PrepareErrorLog();

      LoadModelInternal(stream, true);

      // Shows the collected errors, then resolves the complex-type mappings and join keys that
      // needed the whole document.
      CompeleteConnectionWithErrorLog();
    }

    private void PrepareErrorLog()
    {
      // Errors are collected only outside console mode; in console mode every reader helper
      // rethrows instead.
      ErrorLogEnabled = !StartupInfo.IsConsole;

      // A fresh stack and log for each load, so messages from an earlier load are not shown again.
      errorObjectsStack = new Stack<ErrorObject>();
      errorLog = new ErrorLog(null, null);

      this.baseClasses.Clear();
      this.joinClasses.Clear();
    }

    private void CompeleteConnectionWithErrorLog()
    {
      // Show errors
      if (!StartupInfo.IsConsole)
      {
        // The dialog is shown only when something was logged; messages from the whole log tree are
        // joined into one text.
        if (ErrorLogEnabled)
        {
          // Show generated report
          if (ErrorLog.Childs.Count > 0 || ErrorLog.Messages.Count > 0)
          {
            // The initial capacity assumes about 50 characters per entry; the builder grows past
            // it as needed.
            StringBuilder message = new StringBuilder(ErrorLog.Childs.Count * 50 + ErrorLog.Messages.Count * 50);
            FormatLog(ErrorLog, message, null);
            // Shown as an error through the shell's message service, owned by its dialog owner
            // window.
            Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, message.ToString());
          }
        }
      }

      // Set up mappings of complex type properties
      SetupComplexTypeMappings();

      // These two steps run after the dialog and log nothing themselves; any exception they raise
      // propagates to the caller of LoadModel.
      SetupJoinColumns();
    }

    private static void FormatLog(ErrorLog currentLog, StringBuilder sb, string parentName)
    {
      // Output details
      string currentName = string.Empty;
      // Each node is labeled '<Type>' or '<Type 'Name'>'; a node without an object but with
      // messages is labeled '<...>', and other nodes add no label.
      if (currentLog.Object != null)
      {
        if (string.IsNullOrEmpty(currentLog.Object.Name))
          currentName = string.Format("<{0}>", currentLog.Object.Type);
        else
          currentName = string.Format("<{0} '{1}'>", currentLog.Object.Type, currentLog.Object.Name);
      }
      else if (currentLog.Messages.Count > 0)
        currentName = "<...>";

      // Labels are concatenated down the tree, so every message carries its full path. Example:
      // parent path '<class 'Order'>' and node '<property 'Id'>' give '<class 'Order'><property
      // 'Id'>' in brackets after each message.
      string fullObjectName = string.IsNullOrEmpty(parentName) ? currentName : parentName + currentName;

      if (currentLog.Messages.Count > 0)
      {
        for (int i = 0; i < currentLog.Messages.Count; i++)
        {
          // A line break goes before every message except the first in the builder, so the text
          // has no leading blank line.
          if (sb.Length > 0)
            sb.AppendLine();
          sb.Append(currentLog.Messages[i]);
          sb.Append(" (");
          sb.Append(fullObjectName);
          sb.Append(")");
        }
      }

      // Output childs
      foreach (ErrorLog log in currentLog.Childs)
        FormatLog(log, sb, fullObjectName);
    }


    /// <summary>
    /// Loads mapping scheme (model) from the stream.
    /// </summary>
    /// <param name="stream">Stream with the mapping scheme.</param>
    /// <param name="applyDefaults">Whether the model default schema and namespace are taken from the file.</param>
    private void LoadModelInternal(Stream stream, bool applyDefaults)
    {
      EntityContextModel contextModel = (EntityContextModel)Model;
      using (XmlTextReader reader = new XmlTextReader(stream))
      {
        // The reader ignores DTDs and has no XmlResolver, so it fetches no external resources
        // while reading.
        reader.DtdProcessing = DtdProcessing.Ignore;
        reader.XmlResolver = null;

        // Skips declarations and anything before the root; the loop stops with the reader on the
        // efcore element, or at the end of the stream when there is none.
        while (reader.Read())
        {
          if (reader.Name == "efcore")
            break;
        }

        // Read supplementary data        
        this.modelHeader = new ModelHeader();
        // Root attribute errors are filed under an 'efcore' entry; it is popped before the
        // children are read, so their error paths start at their own element.
        this.errorObjectsStack.Push(new ErrorObject("efcore"));
        try
        {
          ReadAttributes(reader, () =>
          {
            switch (reader.Name)
            {
              case "context-namespace":
                contextModel.ContextNamespace = reader.Value;
                break;
              // Header values are always recorded; they replace the model defaults only when
              // applyDefaults is true.
              case "schema":
                modelHeader.SchemaName = reader.Value;
                if (applyDefaults)
                  contextModel.DefaultSchema = reader.Value;
                break;
              case "inheritance-modifier":
                // Enum.Parse here is case-sensitive and keeps hyphens, unlike ParseEnum; SaveModel
                // writes the exact enum name, so the round trip still works.
                contextModel.InheritanceModifier = (ClassInheritanceModifier)Enum.Parse(typeof(ClassInheritanceModifier), reader.Value);
                break;
              case "namespace":
                modelHeader.NamespaceName = reader.Value;
                if (applyDefaults)
                  contextModel.DefaultNamespace = reader.Value;
                break;
              // Prefixed meta attributes have a qualified Name, so they are matched by LocalName
              // here; a default 'xmlns' declaration is skipped and anything else becomes an
              // extended attribute.
              default:
                switch (reader.LocalName)
                {
                  case "name":
                    contextModel.Name = reader.Value;
                    break;
                  case "xmlns":
                    break;
                  case "modifier":
                    contextModel.Modifier = ParseEnum<ClassAccess>(reader.Value);
                    break;
                  default:
                    ReadExtendedAttribute(reader, contextModel);
                    break;
                }
                break;
            }
          });
        }
        finally
        {
          this.errorObjectsStack.Pop();
        }

        ReadNestedNodes(reader, () =>
        {
          switch (reader.Name)
          {
            // Each top-level class is read with all its nested subclasses and then its
            // inheritances are linked; the finally clears the pending list so a failed class
            // leaves nothing for the next one.
            case "class":
              try
              {
                ReadEntityClass(reader, null);
                // Linking waits until the whole tree is read because ReadEntityClass adds an
                // entity to the model only after its nested subclasses, so a base class is in
                // Model.Classes only once its element is finished.
                SetupInheritances();
              }
              finally
              {
                baseClasses.Clear();
              }
              break;
            case "method":
              // ReadMethod returns a method even when some of its children failed; their errors
              // are already in the log.
              Model.AddMethod(ReadMethod(reader));
              break;
            case "associations":
              ReadAssociations(reader);
              break;
            default:
              // Other root children are ignored, apart from the model object attributes element.
              if (reader.LocalName == "Attributes")
                LoadModelObjectAttributes(reader, contextModel);
              break;
          }
        });
      }
    }

    /// <summary>
    /// Reads "class" element from mapping scheme and creates a class.
    /// </summary>
    private void ReadEntityClass(XmlReader reader, PendingInheritance classInfo)
    {
      // entity-name, when present, wins over name; only a name attribute can select the enum or
      // complex type holder elements.
      string entityName = reader.GetAttribute("entity-name");
      if (string.IsNullOrEmpty(entityName))
      {
        // GetRelevantName removes '+', so a nested-type name is compared without its separator.
        entityName = this.GetRelevantName(reader.GetAttribute("name"));
        if (entityName == c_entityComplexTypes_Name)
        {
          ReadComplexTypeHolderEntityNode(reader);
          return;
        }
        else if (entityName == c_entityEnumTypes_Name)
        {
          ReadEnumTypeHolderEntityNode(reader);
          return;
        }
      }

      // A class with no usable name gets a generated unique name from NamesValidator rather than
      // being skipped.
      if (string.IsNullOrEmpty(entityName))
        entityName = NamesValidator.GetValidClassName(Model, "Class");

      // Pushed before any setter runs, so every error in this class lands under its path; the
      // finally pops it even on an early return.
      errorObjectsStack.Push(new ErrorObject(reader.Name, entityName));

      try
      {
        EntityClass entity = new EntityClass();
        entity.IntitializeModel(Model);

        try
        {
          entity.Name = entityName;
        }
        catch (EDApplicationException ex)
        {
          // A rejected name drops the class: with logging on, the message is filed and the method
          // returns before the entity is added to the model, and its child elements are never
          // read.
          if (ErrorLogEnabled)
          {
            this.errorLog[this.errorObjectsStack].Messages.Add(ex.Message);
            return;
          }
          else
            throw;
        }

        // Fill base class info node
        if (classInfo != null)
        {
          // Registers the pending inheritance before reading attributes; ErrorPath copies the
          // stack now because SetupInheritances runs after this entry has been popped.
          classInfo.DerivedClass = entity;
          classInfo.ErrorPath = errorObjectsStack.ToArray();
          this.baseClasses.Add(classInfo);
        }

        ReadAttributes(reader, () =>
        {
          switch (reader.Name)
          {
            case "table":
              entity.Table = reader.Value;
              break;
            case "entity-set":
              if (entity.EntitySet != reader.Value)
                entity.EntitySet = reader.Value;
              break;
            case "query-type":
              // Convert.ToBoolean accepts 'True' and 'False' as written by SaveEntity; other text
              // throws and is logged by ReadAttributes.
              entity.QueryType = Convert.ToBoolean(reader.Value);
              break;
            case "discriminator-value":
              entity.DiscriminatorValue = reader.Value;
              break;
            case "schema":
              entity.Schema = reader.Value;
              break;
            case "temporal":
              entity.Temporal = Convert.ToBoolean(reader.Value);
              break;
            case "temporal-period-start":
              entity.TemporalPeriodStart = reader.Value;
              break;
            case "temporal-period-end":
              entity.TemporalPeriodEnd = reader.Value;
              break;
            case "temporal-history-table":
              entity.TemporalHistoryTable = reader.Value;
              break;
            // name was already applied above through entity.Name and is skipped here.
            case "name":
              break;
            default:
              switch (reader.LocalName)
              {
                case "modifier":
                  entity.Modifier = ParseEnum<ClassAccess>(reader.Value);
                  break;
                case "inheritance-modifier":
                  entity.InheritanceModifier = ParseEnum<ClassInheritanceModifier>(reader.Value);
                  break;
                case "InheritanceGuid":
                  // InheritanceGuid is accepted with no namespace or the meta namespace, compared
                  // ignoring case, and only for a class read as a subclass.
                  if ((string.IsNullOrEmpty(reader.NamespaceURI) || string.Equals(reader.NamespaceURI, c_xmlMetaNamespaceUri, StringComparison.InvariantCultureIgnoreCase)) && classInfo != null)
                    classInfo.Guid = reader.Value;
                  break;
                default:
                  ReadExtendedAttribute(reader, entity);
                  break;
              }
              break;
          }
        });

        EntityContextModel contextModel = (EntityContextModel)Model;
        // A header namespace that differs from the model default is stamped on classes that state
        // none; when the root has a namespace attribute and applyDefaults is true the two are
        // equal, so nothing changes.
        if (modelHeader.NamespaceName != contextModel.DefaultNamespace && string.IsNullOrEmpty(entity.Namespace))
          entity.Namespace = modelHeader.NamespaceName;

        if (modelHeader.SchemaName != contextModel.DefaultSchema && string.IsNullOrEmpty(entity.Schema))
          entity.Schema = modelHeader.SchemaName;

        // Children are read only after namespace and schema are final, because a nested subclass
        // captures entity.FullName as its base class name.
        ReadNestedNodes(reader, () =>
        {
          switch (reader.Name)
          {
            case "raw-sql-query":
              entity.RawSQLQuery = reader.ReadElementString();
              break;
            case "discriminator":
              ReadDiscriminator(reader, entity.Discriminator);
              break;
            case "id":
            case "property":
            case "concurrency":
              // An empty mapping key makes these the class's own properties with their own
              // columns.
              ReadNodeContainingDbObject(reader, entity, entity, new PropertyMappingKey((IEnumerable<object>)null));
              break;
            case "properties":
              ReadClassMembers(reader, entity);
              break;
            case "composite-id":
              ReadCompositeId(reader, entity);
              break;
            case "component":
              ReadCompositeProperty(reader, entity, entity, new PropertyMappingKey((IEnumerable<object>)null));
              break;
            case "subclass":
            case "joined-subclass":
            case "union-subclass":
              // The element name gives the inheritance kind, the reverse of the choice made in
              // SaveEntity.
              PendingInheritance subclassInfo = new PendingInheritance(
                reader.Name == "joined-subclass" ? InheritanceType.TablePerType :
                reader.Name == "union-subclass" ? InheritanceType.TablePerConcreteType :
                InheritanceType.TablePerHierarchy);
              subclassInfo.BaseClassName = entity.FullName;
              ReadEntityClass(reader, subclassInfo);
              break;
            // Key columns are kept only inside a joined subclass; a key element anywhere else is
            // ignored.
            case "key":
              if (classInfo != null && classInfo.InheritanceKind == InheritanceType.TablePerType)
                ReadListColumns(reader, classInfo.KeyColumns);
              break;
            case "join":
              ReadElementJoin(reader, entity);
              break;
            case "generator":
              entity.IdGenerator = LoadIdGenerator(reader);
              break;
            case "triggers":
              ReadEntityTriggers(reader, entity);
              break;
            default:
              if (reader.LocalName == "Documentation")
                ReadDocumentation(reader, entity.Documentation);
              else if (reader.LocalName == "Attributes")
                LoadModelObjectAttributes(reader, entity);
              break;
          }
        });

        // Added last, after all children, so nested subclasses enter the model before their base
        // class.
        Model.AddClass(entity);
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    /// <summary>
    /// Reads "join" element from mapping scheme.
    /// </summary>
    private void ReadElementJoin(XmlReader reader, EntityClass entity)
    {
      //Create join table
      PendingJoinTable joinInfo = new PendingJoinTable(entity);
      EntityJoinTable joinTable = joinInfo.JoinTable;
      // The table is read before the join's error entry is pushed, so a failure here is recorded
      // under the class.
      joinTable.Table = GetRequiredAttribute(reader, "table");

      errorObjectsStack.Push(new ErrorObject(reader.Name, joinTable.Table));

      try
      {
        ReadAttributes(reader, () =>
        {
          if (reader.Name == "schema")
            joinTable.Schema = reader.Value;
        });

        // Keys are collected into joinInfo and applied at the end of the load; properties and
        // components read here are ordinary class properties tagged with this join table.
        ReadNestedNodes(reader, () =>
        {
          switch (reader.Name)
          {
            case "key":
              errorObjectsStack.Push(new ErrorObject(reader.Name));
              try
              {
                ReadListColumns(reader, joinInfo.KeyColumns);
              }
              finally
              {
                errorObjectsStack.Pop();
              }
              break;
            case "property":
              // The returned property is tagged with the join table, which
              // SaveNodeNonPrimaryKeyProperties uses to write it inside the join again.
              ReadNodeContainingDbObject(reader, entity, entity, new PropertyMappingKey((IEnumerable<object>)null)).JoinTable = joinTable;
              break;
            case "component":
              ReadCompositeProperty(reader, entity, entity, new PropertyMappingKey((IEnumerable<object>)null)).JoinTable = joinTable;
              break;
          }
        });
      }
      finally
      {
        errorObjectsStack.Pop();
      }

      // The join is added to the class only after its children are read, and queued in joinClasses
      // for SetupJoinColumns; an exception thrown earlier leaves the join off the class.
      entity.JoinTables.Add(joinTable);

      joinClasses.Add(joinInfo);
    }

    /// <summary>
    /// Reads "discriminator" element from mapping scheme.
    /// </summary>
    private void ReadDiscriminator(XmlReader reader, EntityDiscriminator discriminator)
    {
      errorObjectsStack.Push(new ErrorObject("discriminator"));
      try
      {
        // The column may be described by attributes on the discriminator element itself or by a
        // nested column element, the form SaveDiscriminator writes; both fill
        // discriminator.Column.
        ReadAttributes(reader, () =>
        {
          switch (reader.Name)
          {
            case "type":
              EntityDataType dataType;
              // An unknown type name keeps the current Type instead of raising an error.
              if (EntityDataTypeUtils.TryParse(reader.Value, out dataType))
                discriminator.Type = dataType;
              break;
            case "column":
              discriminator.Column.Name = reader.Value;
              break;
            case "length":
              discriminator.Column.Length = int.Parse(reader.Value);
              break;
            case "not-null":
              discriminator.Column.NotNull = bool.Parse(reader.Value);
              break;
          }
        });
        ReadNestedNodes(reader, () =>
        {
          if (reader.Name == "column")
            ReadSpecifiedColumnAttributtes(reader, discriminator.Column);
        });
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    /// <summary>
    /// Reads "properties" element from mapping scheme.
    /// </summary>
    private void ReadClassMembers(XmlReader reader, EntityClass entity)
    {
      errorObjectsStack.Push(new ErrorObject(reader.Name));
      try
      {
        // Reads a 'properties' wrapper; its property and component children are read exactly as
        // direct class children.
        ReadNestedNodes(reader, () =>
        {
          switch (reader.Name)
          {
            case "property":
              ReadNodeContainingDbObject(reader, entity, entity, new PropertyMappingKey((IEnumerable<object>)null));
              break;
            case "component":
              ReadCompositeProperty(reader, entity, entity, new PropertyMappingKey((IEnumerable<object>)null));
              break;
          }
        });
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    /// <summary>
    /// Reads "id", "property" or "concurrency" element from mapping scheme.
    /// </summary>
    private EntityProperty ReadNodeContainingDbObject(XmlReader reader, BaseClass propertyHolderClass, Class entity, PropertyMappingKey mappingKey)
    {
      string propertyName;

      // An id element may omit name and then defaults to 'Id'; other elements must carry one.
      if (reader.Name == "id")
      {
        propertyName = reader.GetAttribute("name");
        if (propertyName == null)
          propertyName = "Id";
      }
      else
      {
        propertyName = GetRequiredAttribute(reader, "name");
      }
      errorObjectsStack.Push(new ErrorObject(reader.Name, propertyName));

      try
      {
        // An existing property with this name is reused and its attributes are not read again;
        // this happens when a component mapping inside a class refers to a member already defined
        // by the complex type.
        EntityProperty entityProperty = (EntityProperty)propertyHolderClass.Properties.FirstOrDefault(m => m.Name == propertyName);

        if (entityProperty == null)
        {
          entityProperty = new EntityProperty();
          entityProperty.ParentClass = propertyHolderClass;
          entityProperty.Name = propertyName;
          // "nullable" is written only when true.
          entityProperty.Nullable = false;

          // Added before its attributes are read, so the property exists even when some attributes
          // fail.
          propertyHolderClass.AddProperty(entityProperty);

          // PatchEntityProperty runs before the attributes, so an explicit inheritance-modifier
          // still overrides what it sets.
          this.PatchEntityProperty(entityProperty);

          // PrimaryKey and ConcurrencyProperty are set only for class members, never for complex
          // type members.
          if (propertyHolderClass is EntityClass)
          {
            switch (reader.Name)
            {
              case "id":
                entityProperty.PrimaryKey = true;
                break;
              case "concurrency":
                ((EntityClass)propertyHolderClass).ConcurrencyProperty = entityProperty;
                break;
              default:
                break;
            }
          }

          ReadAttributes(reader, () =>
          {
            switch (reader.Name)
            {
              case "name":
                break;
              case "type":
                entityProperty.Type = this.SetupDataType(reader.Value);
                break;
              default:
                switch (reader.LocalName)
                {
                  case "modifier":
                    // 'modifier' sets both accessors, while getter-modifier and setter-modifier
                    // set one each, so the attribute read last wins for each side.
                    entityProperty.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    entityProperty.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    break;
                  case "inheritance-modifier":
                    entityProperty.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
                    break;
                  case "getter-modifier":
                    entityProperty.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    break;
                  case "setter-modifier":
                    entityProperty.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    break;
                  case "nullable":
                    entityProperty.Nullable = bool.Parse(reader.Value);
                    // An explicit false nullable also turns on ValidateRequired.
                    if (!entityProperty.Nullable)
                      entityProperty.ValidateRequired = true;
                    break;
                  case "shadow":
                    entityProperty.Shadow = bool.Parse(reader.Value);
                    break;
                  case "constructor-parameter":
                    entityProperty.ConstructorParameter = bool.Parse(reader.Value);
                    break;
                  case "alternate-key":
                    entityProperty.AlternateKey = bool.Parse(reader.Value);
                    break;
                  case "alternate-key-name":
                    entityProperty.AlternateKeyName = reader.Value;
                    break;
                  case "value-generated":
                    entityProperty.ValueGenerated = ParseEnum<EntityValueGenerated>(reader.Value);
                    break;
                  default:
                    if (!ReadAdvancedPropertyAttribute(reader, entityProperty))
                      ReadExtendedAttribute(reader, entityProperty);
                    break;
                }
                break;
            }
          });
        }

        bool columnDefined = false;
        EntityColumn column;
        // With a mapping path, the column is a copy of the property's default column, so an
        // override starts from the defaults and changes only what the element states; without a
        // path the property's own column is edited in place.
        if (mappingKey.PropertyPath.Count > 0)
          column = (EntityColumn)entityProperty.PropertyMapping.Source.Clone();
        else
          column = entityProperty.Column;

        reader.MoveToElement(); // for empty element
        // Column details may be shorthand attributes on the property element itself; any of them
        // marks the column as defined.
        ReadAttributes(reader, () =>
        {
          switch (reader.Name)
          {
            case "column":
              column.Name = reader.Value;
              columnDefined = true;
              break;
            case "length":
              column.Length = int.Parse(reader.Value);
              columnDefined = true;
              break;
            case "precision":
              column.Precision = int.Parse(reader.Value);
              columnDefined = true;
              break;
            case "scale":
              column.Scale = int.Parse(reader.Value);
              columnDefined = true;
              break;
            case "not-null":
              column.NotNull = bool.Parse(reader.Value);
              columnDefined = true;
              break;
            case "unique":
              column.Unique = bool.Parse(reader.Value);
              columnDefined = true;
              break;
            case "unique-key":
              column.UniqueKey = reader.Value;
              columnDefined = true;
              break;
          }
        });

        // A nested column element, the form SaveColumn writes, also marks the column as defined.
        ReadNestedNodes(reader, () =>
        {
          if (reader.Name == "column")
          {
            ReadSpecifiedColumnAttributtes(reader, column);
            columnDefined = true;
          }
          else if (reader.LocalName == "Documentation")
            ReadDocumentation(reader, entityProperty.Documentation);
          else if (reader.LocalName == "Attributes")
            LoadModelObjectAttributes(reader, entityProperty);
        });

        // Under a mapping path the result is stored as a per-class mapping value; when no column
        // detail was given the value carries no column, matching SaveColumn skipping an unchanged
        // column.
        if (mappingKey.PropertyPath.Count > 0)
        {
          PropertyMappingValue mappingValue;
          if (columnDefined)
            mappingValue = new PropertyMappingValue(mappingKey, entity, entityProperty, column);
          else
            mappingValue = new PropertyMappingValue(mappingKey, entity, entityProperty);

          entityProperty.PropertyMapping.SpecificSource.Add(mappingValue);
        }

        return entityProperty;
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    private void PatchEntityProperty(EntityProperty entityProperty)
    {
      // Properties read from files whose settings record no version, a major below 7, or 7.0 with
      // build at most 17 are made Virtual; other files keep the property's own default unless the
      // element states one.
      if (Model.Settings.EntityDeveloperVersion == null ||
        Model.Settings.EntityDeveloperVersion.Major < 7 ||
        (Model.Settings.EntityDeveloperVersion.Major == 7 && Model.Settings.EntityDeveloperVersion.Minor == 0 && Model.Settings.EntityDeveloperVersion.Build <= 17))
      {
        entityProperty.InheritanceModifier = MemberInheritanceModifier.Virtual;
      }
    }

    private void ReadComplexTypeHolderEntityNode(XmlReader reader)
    {
      // Each component child of the holder class defines one complex type; other children are
      // ignored.
      ReadNestedNodes(reader, delegate
      {
        if (reader.Name == "component")
          ReadComplexTypeNodeDefinition(reader);
      });
    }

    private void ReadEnumTypeHolderEntityNode(XmlReader reader)
    {
      // Each EnumType child is read by LoadEnumType and added to the model; other children are
      // ignored.
      ReadNestedNodes(reader, delegate
      {
        if (reader.Name == "EnumType")
          Model.AddEnumType(this.LoadEnumType(reader));
      });
    }

    /// <summary>
    /// Reads "component" element that defines a complex type.
    /// </summary>
    private EntityComplexType ReadComplexTypeNodeDefinition(XmlReader reader)
    {
      // Empty name and type name make the class attribute mandatory, since
      // SetupNodeComponentDescendantProperty throws without it; an earlier reference may already
      // have created the type, which is then filled in here.
      EntityComplexType entityComplex = this.SetupNodeComponentDescendantProperty(reader, "", "");

      // Attributes are read directly, not through ReadAttributes, so a bad value propagates to the
      // holder's ReadNestedNodes and the rest of this definition is not read.
      while (reader.MoveToNextAttribute())
      {
        switch (reader.LocalName)
        {
          case "modifier":
            entityComplex.Modifier = ParseEnum<ClassAccess>(reader.Value);
            break;
          case "IsExternal":
            entityComplex.IsExternal = bool.Parse(reader.Value);
            break;
          case "name":
          case "class":
            break;
          default:
            ReadExtendedAttribute(reader, entityComplex);
            break;
        }
      }

      // Members of the definition use an empty mapping key, so they get their default columns, and
      // entity is null because no class is involved.
      PropertyMappingKey mappingKey = new PropertyMappingKey((IEnumerable<object>)null);

      ReadNestedNodes(reader, () =>
      {
        switch (reader.Name)
        {
          case "raw-sql-query":
            entityComplex.RawSQLQuery = reader.ReadElementString();
            break;
          case "property":
            this.ReadNodeContainingDbObject(reader, entityComplex, null, mappingKey);
            break;
          case "component":
            this.ReadCompositeProperty(reader, entityComplex, null, mappingKey);
            break;
          default:
            if (reader.LocalName == "Documentation")
              ReadDocumentation(reader, entityComplex.Documentation);
            else if (reader.LocalName == "Attributes")
              LoadModelObjectAttributes(reader, entityComplex);
            break;
        }
      });

      return entityComplex;
    }

    private EntityComplexType SetupNodeComponentDescendantProperty(XmlReader reader, string name, string typeName)
    {
      // The class attribute names the type; without it the property name is used, but only when
      // both name and typeName are given.
      string nameRelevantType = this.GetRelevantName(reader.GetAttribute("class"));

      if (string.IsNullOrEmpty(nameRelevantType) && !string.IsNullOrEmpty(typeName) && !string.IsNullOrEmpty(name) && string.IsNullOrEmpty(nameRelevantType))
        nameRelevantType = name;

      if (string.IsNullOrEmpty(nameRelevantType))
        throw new EDApplicationException(string.Format(c_propertyDetectClassFailed_Message, name));

      // The name is qualified with the header namespace when it has none, then matched by full
      // name against complexTypes. Example: class='Address' under header namespace 'Shop' looks
      // for the full name built from 'Shop' and 'Address'.
      string fullName = this.DeserializeRelevantName(nameRelevantType);
      EntityContextModel contextModel = (EntityContextModel)Model;
      var complexType = this.complexTypes.FirstOrDefault(p => string.Equals(p.FullName, fullName));
      // A missing type is created on first reference, named, given the header namespace as classes
      // are, and added to both the model and complexTypes, so a later definition or reference
      // finds this instance.
      if (complexType == null)
      {
        complexType = new EntityComplexType();
        complexType.IntitializeModel(Model);
        complexType.Name = nameRelevantType;

        if (!string.Equals(modelHeader.NamespaceName, contextModel.DefaultNamespace) &&
            string.IsNullOrEmpty(complexType.Namespace))
        {
          complexType.Namespace = modelHeader.NamespaceName;
        }
        Model.AddComplexType(complexType);
        this.complexTypes.Add(complexType);
      }
      return complexType;
    }

    /// <summary>
    /// Reads "component" element that defines a property of complex type.
    /// </summary>
    private EntityProperty ReadCompositeProperty(XmlReader reader, BaseClass propertyHolderClass, Class entity, PropertyMappingKey mappingKey)
    {
      // name is required, and the error entry is pushed only after it has been read.
      string propertyName = GetRequiredAttribute(reader, "name");
      errorObjectsStack.Push(new ErrorObject(reader.Name, propertyName));
      try
      {
        EntityProperty entityProperty = (EntityProperty)propertyHolderClass.Properties.FirstOrDefault(m => m.Name == propertyName);
        EntityComplexType complexType;

        // The holder's namespace, or the model default, builds the value passed as typeName;
        // SetupNodeComponentDescendantProperty only checks that it is not empty.
        string containerNamespace = propertyHolderClass is EntityClass ? ((EntityClass)propertyHolderClass).Namespace : ((EntityComplexType)propertyHolderClass).Namespace;
        if (string.IsNullOrEmpty(containerNamespace))
          containerNamespace = ((EntityContextModel)Model).GetDefaultNamespace();

        complexType = this.SetupNodeComponentDescendantProperty(reader, propertyName, containerNamespace + "." + propertyHolderClass.Name);

        // A new property is typed with the complex type and its attributes are read; an existing
        // one of the same type is reused without reading attributes again.
        if (entityProperty == null)
        {
          entityProperty = new EntityProperty();
          entityProperty.ParentClass = propertyHolderClass;
          entityProperty.Name = propertyName;
          propertyHolderClass.AddProperty(entityProperty);
          entityProperty.Type = complexType;

          this.PatchEntityProperty(entityProperty);

          ReadAttributes(reader, () => this.ReadComplexTypeReferenceNodeDefinition(reader, entityProperty));
        }
        else if (entityProperty.Type != complexType)
        {
          // An existing property of a different type is returned unchanged and the element's
          // children are not read.
          return entityProperty;
        }

        // The key path is extended by this property, so nested members record mappings for this
        // class under paths such as [Address] or [Address, Geo].
        mappingKey = new PropertyMappingKey(mappingKey.PropertyPath, entityProperty);
        ReadNestedNodes(reader, () =>
        {
          switch (reader.Name)
          {
            case "property":
              // Children are looked up in the complex type, not the class;
              // ReadNodeContainingDbObject finds the existing member there and adds only the
              // column mapping.
              this.ReadNodeContainingDbObject(reader, complexType, entity, mappingKey);
              break;
            case "component":
              this.ReadCompositeProperty(reader, complexType, entity, mappingKey);
              break;
            default:
              if (reader.LocalName == "Documentation")
                ReadDocumentation(reader, entityProperty.Documentation);
              else if (reader.LocalName == "Attributes")
                LoadModelObjectAttributes(reader, entityProperty);
              break;
          }
        });

        return entityProperty;
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    /// <summary>
    /// Reads "key-property" element from mapping scheme.
    /// </summary>
    private void ReadNodeCompositeKeyProperty(XmlReader reader, BaseClass propertyHolderClass, Class entity, PropertyMappingKey mappingKey)
    {
      string propertyName = GetRequiredAttribute(reader, "name");

      errorObjectsStack.Push(new ErrorObject(reader.Name, propertyName));

      try
      {
        // Same lookup-or-create flow as ReadNodeContainingDbObject, limited to the attributes a
        // key property can have.
        EntityProperty entityProperty = (EntityProperty)propertyHolderClass.Properties.FirstOrDefault(m => m.Name == propertyName);
        if (entityProperty == null)
        {
          entityProperty = new EntityProperty();
          propertyHolderClass.AddProperty(entityProperty);
          entityProperty.Name = propertyName;

          // Only direct key properties are marked PrimaryKey; children of a complex key are not,
          // because the complex property itself is the key.
          if (mappingKey.PropertyPath.Count == 0)
            entityProperty.PrimaryKey = true;

          this.PatchEntityProperty(entityProperty);

          ReadAttributes(reader, () =>
          {
            switch (reader.Name)
            {
              case "type":
                entityProperty.Type = this.SetupDataType(reader.Value);
                break;
              case "shadow":
                entityProperty.Shadow = bool.Parse(reader.Value);
                break;
              case "primary-key-index":
                entityProperty.PrimaryKeyIndex = int.Parse(reader.Value);
                break;
              case "value-generated":
                entityProperty.ValueGenerated = ParseEnum<EntityValueGenerated>(reader.Value);
                break;
              case "name":
                break;
              default:
                switch (reader.LocalName)
                {
                  case "modifier":
                    entityProperty.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    entityProperty.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    break;
                  case "inheritance-modifier":
                    entityProperty.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
                    break;
                  case "getter-modifier":
                    entityProperty.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    break;
                  case "setter-modifier":
                    entityProperty.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
                    break;
                  default:
                    if (!ReadAdvancedPropertyAttribute(reader, entityProperty))
                      ReadExtendedAttribute(reader, entityProperty);
                    break;
                }
                break;
            }
          });
        }

        bool columnDefined = false;
        EntityColumn column;
        if (mappingKey.PropertyPath.Count > 0)
          column = (EntityColumn)entityProperty.PropertyMapping.Source.Clone();
        else
          column = entityProperty.Column;

        reader.MoveToElement();  // for empty element
        // Only column and length are accepted as shorthand here; other column details need a
        // nested column element.
        ReadAttributes(reader, () =>
        {
          switch (reader.Name)
          {
            case "column":
              column.Name = reader.Value;
              columnDefined = true;
              break;
            case "length":
              column.Length = int.Parse(reader.Value);
              columnDefined = true;
              break;
          }
        });

        ReadNestedNodes(reader, () =>
        {
          if (reader.Name == "column")
          {
            ReadSpecifiedColumnAttributtes(reader, column);
            columnDefined = true;
          }
          else if (reader.LocalName == "Documentation")
            ReadDocumentation(reader, entityProperty.Documentation);
          else if (reader.LocalName == "Attributes")
            LoadModelObjectAttributes(reader, entityProperty);
        });

        if (mappingKey.PropertyPath.Count > 0)
        {
          PropertyMappingValue mappingValue;
          if (columnDefined)
            mappingValue = new PropertyMappingValue(mappingKey, entity, entityProperty, column);
          else
            mappingValue = new PropertyMappingValue(mappingKey, entity, entityProperty);

          entityProperty.PropertyMapping.SpecificSource.Add(mappingValue);
        }
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    /// <summary>
    /// Reads "composite-id" element from mapping scheme.
    /// </summary>
    private void ReadCompositeId(XmlReader reader, EntityClass entity)
    {
      // A name attribute means a single complex-type key property; without it the key-property
      // children are scalar keys of the class itself.
      var classTypeName = reader.GetAttribute("name");
      if (!string.IsNullOrEmpty(classTypeName))
      {
        // The error entry is pushed only with a name, and the finally pops under the same
        // condition so the stack stays balanced.
        errorObjectsStack.Push(new ErrorObject(reader.Name, classTypeName));
      }

      try
      {
        BaseClass holder = entity;
        EntityProperty entityProperty = null;
        PropertyMappingKey mappingKey = new PropertyMappingKey((IEnumerable<object>)null);
        if (!string.IsNullOrEmpty(classTypeName))
        {
          // A new key property is created here without looking for an existing one of the same
          // name, and marked as the primary key.
          entityProperty = new EntityProperty();
          entityProperty.ParentClass = entity;
          entityProperty.Name = classTypeName;
          entity.AddProperty(entityProperty);
          entityProperty.PrimaryKey = true;

          string containerNamespace = entity.Namespace;
          if (string.IsNullOrEmpty(containerNamespace))
            containerNamespace = ((EntityContextModel)Model).GetDefaultNamespace();
          EntityComplexType entityComplex = this.SetupNodeComponentDescendantProperty(reader, classTypeName, containerNamespace + "." + entity.Name);
          entityProperty.Type = entityComplex;

          this.PatchEntityProperty(entityProperty);

          EntityProperty keyProperty = entityProperty;
          ReadAttributes(reader, () => this.ReadComplexTypeReferenceNodeDefinition(reader, keyProperty));

          // Key-property children are then read into the complex type with key path [property], so
          // each records this class's column.
          holder = entityComplex;
          mappingKey = new PropertyMappingKey(null, entityProperty);
        }

        ReadNestedNodes(reader, () =>
        {
          if (reader.Name == "key-property")
          {
            this.ReadNodeCompositeKeyProperty(reader, holder, entity, mappingKey);
          }
          else if (entityProperty != null)
          {
            // Documentation and Attributes apply only to the named key property; for an unnamed
            // composite-id they are ignored.
            if (reader.LocalName == "Documentation")
              ReadDocumentation(reader, entityProperty.Documentation);
            else if (reader.LocalName == "Attributes")
              LoadModelObjectAttributes(reader, entityProperty);
          }
        });
      }
      finally
      {
        if (!string.IsNullOrEmpty(classTypeName))
        {
          errorObjectsStack.Pop();
        }
      }
    }

    private EntityMethod ReadMethod(XmlReader reader)
    {
      EntityMethod method = new EntityMethod();
      method.IntitializeModel(Model);

      // Method attributes are matched by LocalName, so meta-namespace attributes such as procedure
      // are found without their prefix.
      ReadAttributes(reader, () =>
      {
        switch (reader.LocalName)
        {
          case "name":
            try
            {
              // A name the setter rejects falls back to NamesValidator.GetValidIdentifier instead
              // of being logged as an error.
              method.Name = reader.Value;
            }
            catch
            {
              method.Name = NamesValidator.GetValidIdentifier(reader.Value);
            }
            break;
          case "schema":
            // schema and procedure combine in either attribute order. Example: schema='dbo' then
            // procedure='Get' gives 'dbo.' then 'dbo.Get'; the reverse order gives 'Get' then
            // 'dbo.Get'.
            method.Procedure = string.Concat(reader.Value, ".", method.Procedure);
            break;
          case "procedure":
            method.Procedure += reader.Value;
            break;
          case "table-valued-function":
            method.TableValuedFunction = bool.Parse(reader.Value);
            break;
          default:
            ReadExtendedAttribute(reader, method);
            break;
        }
      });

      // An empty method element has no text or children; the reader is on the element here, so
      // IsEmptyElement is reliable.
      if (reader.IsEmptyElement)
        return method;

      reader.MoveToElement();
      // Text and children are read by hand instead of through ReadNestedNodes, because the SQL
      // body is text content; the loop ends at the method end tag.
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.CDATA:
          case XmlNodeType.Text:
            // Text is kept as SQL only while no procedure is set, trimmed of surrounding
            // whitespace.
            if (string.IsNullOrEmpty(method.Procedure))
              method.SQL = reader.Value.Trim();
            break;
          case XmlNodeType.Element:
            {
              // An error in any child element is logged under the current path and the loop goes
              // on with the next node.
              try
              {
                switch (reader.Name)
                {
                  case "parameter":
                    EntityParameter parameter = ReadMethodParameter(reader);
                    parameter.ParentMethod = method;
                    method.Parameters.Add(parameter);
                    break;
                  case "return-scalar":
                    method.ReturnType = this.SetupDataType(reader.GetAttribute("type"));
                    break;
                  case "return":
                    String classAttribute = this.GetRelevantName(reader.GetAttribute("class"));
                    // An empty or missing class attribute stores the string '(None)' as the return
                    // type.
                    if (string.IsNullOrEmpty(classAttribute))
                      method.ReturnType = "(None)";
                    else
                    {
                      List<ICodeElement> returnTypeList = new List<ICodeElement>();
                      // Each ';'-separated name is looked up in complexTypes, then classes, then
                      // enum types, by simple Name; names found nowhere are dropped. Example:
                      // 'Order;Gone' with only Order known gives Order alone, not a list.
                      string[] names = classAttribute.Split(';');
                      for (int i = 0; i < names.Length; i++)
                      {
                        var name = names[i];
                        ICodeElement returnElement = this.complexTypes.FirstOrDefault(p => string.Equals(p.Name, name));
                        if (returnElement == null)
                        {
                          returnElement = Model.Classes.FirstOrDefault(p => string.Equals(p.Name, name));
                        }
                        if (returnElement == null)
                        {
                          returnElement = Model.EnumTypes.FirstOrDefault(p => string.Equals(p.Name, name));
                        }
                        if (returnElement != null)
                        {
                          returnTypeList.Add(returnElement);
                        }
                      }
                      // If no name was found, ReturnType keeps its previous value.
                      if (returnTypeList.Count > 0)
                      {
                        if (returnTypeList.Count == 1)
                        {
                          method.ReturnType = returnTypeList[0];
                        }
                        else
                        {
                          method.ReturnType = returnTypeList;
                        }
                      }
                    }

                    // Return mapping details are read only when enabled; otherwise the return
                    // element's children reach the default case of this switch and are ignored.
                    if (method.IsResultTypeMappingDetailsEnabled)
                      this.ReadReturnValue(reader, method);
                    break;
                  default:
                    if (reader.LocalName == "Documentation")
                      ReadDocumentation(reader, method.Documentation);
                    else if (reader.LocalName == "Attributes")
                      LoadModelObjectAttributes(reader, method);
                    break;
                }
              }
              catch (Exception ex)
              {
                if (ErrorLogEnabled)
                  errorLog[errorObjectsStack].Messages.Add(ex.Message);
                else
                  throw;
              }
              break;
            }
          case XmlNodeType.EndElement:
            // The method end tag is matched by local name ignoring case; reaching the end of the
            // stream also returns the method.
            if (string.Equals(reader.LocalName, "method", StringComparison.InvariantCultureIgnoreCase))
              return method;
            break;
          case XmlNodeType.Attribute:
            break;
        }
      }
      return method;
    }

    private EntityParameter ReadMethodParameter(XmlReader reader)
    {
      EntityParameter parameter = new EntityParameter();

      // Parameter attributes are matched by LocalName; a bad value is logged under a 'parameter'
      // entry and the remaining attributes are still read.
      errorObjectsStack.Push(new ErrorObject(reader.Name));
      try
      {
        ReadAttributes(reader, () =>
        {
          switch (reader.LocalName)
          {
            case "name":
              parameter.Name = reader.Value;
              break;
            case "parameter-direction":
              parameter.Direction = ParameterDirectionConverter.Parse(reader.Value);
              break;
            case "sql-type":
              parameter.ServerType = reader.Value;
              break;
            case "length":
              parameter.MaxLength = int.Parse(reader.Value);
              break;
            case "precision":
              parameter.Precision = int.Parse(reader.Value);
              break;
            case "scale":
              parameter.Scale = int.Parse(reader.Value);
              break;
            case "type":
              parameter.Type = this.SetupDataType(reader.GetAttribute("type"));
              break;
          }
        });
      }
      finally
      {
        errorObjectsStack.Pop();
      }
      return parameter;
    }

    private void ReadReturnValue(XmlReader reader, Method result)
    {
      // An empty return element holds no mappings to read.
      if (!reader.IsEmptyElement)
      {
        // Precondition: ReturnType is a single BaseClass, a class or complex type, not a list.
        BaseClass resultClass = (BaseClass)result.ReturnType;
        Property returnProperty = null;
        // returnProperty and columnIndex track the current return-property, so each return-column
        // knows its property and its position.
        int columnIndex = -1;
        while (reader.Read())
        {
          string nodeName = reader.Name;
          switch (reader.NodeType)
          {
            case XmlNodeType.Element:
              if (nodeName == "return-property")
              {
                string propertyName = reader.GetAttribute("name");
                // An unnamed or unknown property leaves returnProperty null, as reset at the
                // previous end tag, so its return-column children are skipped.
                if (string.IsNullOrEmpty(propertyName))
                  break;

                // Complex-type results search only the type's Properties; class results search
                // AllProperties.
                Property foundProperty = result.MethodType == MethodType.ComplexType ?
                  resultClass.Properties.FirstOrDefault(p => p.Name == propertyName) :
                  ((Class)resultClass).AllProperties.FirstOrDefault(p => p.Name == propertyName);

                if (foundProperty == null)
                  break;

                returnProperty = foundProperty;
                columnIndex = -1;
                
                // A column attribute maps the whole property: a scalar's own mapping, or for a
                // complex-type property the first mapping whose path starts with it.
                string column = reader.GetAttribute("column");
                if (string.IsNullOrEmpty(column))
                    break;

                if (!foundProperty.IsComplexType)
                  result.ResultTypeMapping.ResultPropertyMappings.First(pm => pm.Property == foundProperty).SetCustomPropertyMapping(column);
                else
                  result.ResultTypeMapping.ResultPropertyMappings.First(pm => pm.MappingKey.PropertyPath.Count > 0 && pm.MappingKey.PropertyPath[0] == foundProperty).SetCustomPropertyMapping(column);
              }

              if (nodeName == "return-column" && returnProperty != null)
              {
                // columnIndex counts return-column elements under the current property from 0.
                // Example: the third return-column without a property attribute maps to the
                // complex type's property at index 2.
                columnIndex++;
                string column = reader.GetAttribute("name");
                if (string.IsNullOrEmpty(column))
                  break;

                if (!returnProperty.IsComplexType)
                  result.ResultTypeMapping.ResultPropertyMappings.First(pm => pm.Property == returnProperty).SetCustomPropertyMapping(column);
                else
                {
                  var complexTypeProperties = ((ComplexType)returnProperty.Type).Properties;
                  // The meta property attribute written by SaveMethod wins over position.
                  string propertyName = reader.GetAttribute("property", c_xmlMetaNamespaceUri);
                  Property property = null;
                  if (!string.IsNullOrEmpty(propertyName))
                    property = complexTypeProperties.FirstOrDefault(p => p.Name == propertyName);
                  else if (columnIndex >= 0 && columnIndex < complexTypeProperties.Count)
                    property = complexTypeProperties[columnIndex];

                  // Nested complex members are not mapped here, and a missing mapping is skipped
                  // rather than treated as an error.
                  if (property != null && !property.IsComplexType)
                  {
                    var mapping = result.ResultTypeMapping.ResultPropertyMappings.FirstOrDefault(pm => pm.MappingKey.PropertyPath.Count > 0 && pm.MappingKey.PropertyPath[0] == returnProperty && pm.Property == property);
                    if (mapping != null)
                      mapping.SetCustomPropertyMapping(column);
                  }
                }
              }
              break;
            case XmlNodeType.EndElement:
              // Leaving a return-property clears the state, so later columns are not attached to
              // it.
              if (nodeName == "return-property")
              {
                returnProperty = null;
                columnIndex = -1;
              }

              // The return end tag ends the scan; the caller's loop then continues after it.
              if (nodeName == "return")
                return;
              break;
          }
        }
      }
    }


    /// <summary>
    /// Reads one attribute of the element that defines a property of complex type.
    /// </summary>
    private void ReadComplexTypeReferenceNodeDefinition(XmlReader r, EntityProperty entityProperty)
    {
      // name and class were consumed by the caller; each call handles one remaining attribute of a
      // component reference or named composite-id.
      if (r.Name == "name" || r.Name == "class")
        return;

      switch (r.LocalName)
      {
        case "inheritance-modifier":
          entityProperty.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(r.Value);
          break;
        case "modifier":
          // 'modifier' sets both accessors at once; getter-modifier and setter-modifier set one
          // side.
          entityProperty.GetterModifier = ParseEnum<MemberAccess>(r.Value);
          entityProperty.SetterModifier = ParseEnum<MemberAccess>(r.Value);
          break;
        case "getter-modifier":
          entityProperty.GetterModifier = ParseEnum<MemberAccess>(r.Value);
          break;
        case "setter-modifier":
          entityProperty.SetterModifier = ParseEnum<MemberAccess>(r.Value);
          break;
        case "prefix":
          entityProperty.Prefix = r.Value;
          break;
        default:
          // Unknown attributes go first to the advanced property attributes and, if not taken
          // there, become extended attributes.
          if (!ReadAdvancedPropertyAttribute(r, entityProperty))
            ReadExtendedAttribute(r, entityProperty);
          break;
      }
    }

    /// <summary>
    /// Reads "associations" element from mapping scheme.
    /// </summary>
    private void ReadAssociations(XmlReader reader)
    {
      ReadNestedNodes(reader, () =>
      {
        if (reader.Name == "association")
          ReadElementAssociation(reader);
      });
    }

    /// <summary>
    /// Reads "association" element in node from mapping scheme.
    /// </summary>
    private void ReadElementAssociation(XmlReader reader)
    {      
      EntityAssociation assoc = new EntityAssociation();

      string associationName = null;

      // The error entry starts without a name and receives it once the name attribute is seen, so
      // later errors show which association failed.
      errorObjectsStack.Push(new ErrorObject(reader.Name, associationName));
      try
      {
        // Cardinality defaults to OneToOne when the attribute is absent.
        Cardinality cardinality = Cardinality.OneToOne;
        // Attributes are read directly rather than through ReadAttributes, so one bad value
        // propagates and the caller's ReadNestedNodes drops the whole association.
        while (reader.MoveToNextAttribute())
        {
          switch (reader.LocalName)
          {
            case "name":
              associationName = reader.GetAttribute("name");
              if (!string.IsNullOrEmpty(associationName))
                errorObjectsStack.Peek().Name = associationName;
              break;
            case "table":
              assoc.JoinTable = reader.GetAttribute("table");
              break;
            case "schema":
              assoc.JoinTableSchema = reader.GetAttribute("schema");
              break;
            case "on-delete":
              assoc.OnDelete = ParseEnum<EntityDeleteBehavior>(reader.Value);
              break;
            case "cardinality":
              cardinality = ParseEnum<Cardinality>(reader.Value);
              break;
            default:
              ReadExtendedAttribute(reader, assoc);
              break;
          }
        }

        // For many-to-many, the header schema is applied to a join table with none when it differs
        // from the model default, and both ends start as Many before their own multiplicity
        // attributes are read.
        if (cardinality == Cardinality.ManyToMany)
        {
          EntityContextModel entityContextModel = (EntityContextModel)Model;
          if (modelHeader.SchemaName != entityContextModel.DefaultSchema && string.IsNullOrEmpty(assoc.JoinTableSchema))
            assoc.JoinTableSchema = modelHeader.SchemaName;
          assoc.Parent.Multiplicity = Multiplicity.Many;
          assoc.Child.Multiplicity = Multiplicity.Many;
        }

        // end1 fills Parent and end2 fills Child, matching SaveNodeAssociation.
        ReadNestedNodes(reader, delegate
        {
          if (reader.Name == "end1")
            ReadElementEnd(reader, assoc.Parent, cardinality);
          else if (reader.Name == "end2")
            ReadElementEnd(reader, assoc.Child, cardinality);
        });

        // A failed end is logged by the ReadNestedNodes above and leaves RelationClass null, so
        // this check rejects the whole association.
        if (assoc.Parent.RelationClass == null || assoc.Child.RelationClass == null)
          throw new EDApplicationException(string.Format(c_associationInvalidEnd_Message, associationName));

        // The name is set only after both ends are read.
        if (!string.IsNullOrEmpty(associationName))
          assoc.Name = associationName;

        Model.AddAssociation(assoc, false);
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }


    /// <summary>
    /// Reads one source or target column in the association element and fills the relationProperty.
    /// The element can be "end1" or "end2".
    /// </summary>
    private void ReadElementEnd(XmlReader reader, EntityRelationProperty relationProperty, Cardinality cardinality)
    {
      // name is required; an empty value is rejected with an exception.
      string relPropertyName = GetRequiredAttribute(reader, "name");
      if (string.IsNullOrEmpty(relPropertyName))
        throw new EDApplicationException(string.Format(c_attributeInvalidValue_Message, string.Empty, "name"));

      // relation-class is matched against the simple Name of classes already in the model; classes
      // are saved before associations, so they are loaded by now.
      string relationClassName = reader.GetAttribute("relation-class");
      if (string.IsNullOrEmpty(relationClassName))
        throw new EDApplicationException(string.Format(c_associationDetectClassFailed_Message, relationClassName));

      EntityClass relationClass = Model.Classes.FirstOrDefault(p => string.Equals(p.Name, relationClassName)) as EntityClass;
      if (relationClass == null)
        throw new EDApplicationException(string.Format(c_relationClassNotFound_Message, relationClassName, relPropertyName));

      // Relation class and name are set before the error entry is pushed, so failures above are
      // logged under the association.
      relationProperty.RelationClass = relationClass;
      relationProperty.Name = relPropertyName;

      errorObjectsStack.Push(new ErrorObject(reader.Name, relPropertyName));

      try
      {
        ReadAttributes(reader, () =>
        {
          // class, relation-class and name were handled above and are skipped here.
          switch (reader.Name)
          {
            case "multiplicity":
              relationProperty.Multiplicity = ParseEnum<Multiplicity>(reader.Value);
              break;
            case "generate":
              relationProperty.Generate = bool.Parse(reader.Value);
              break;
            case "constrained":
              relationProperty.Constrained = bool.Parse(reader.Value);
              break;
            case "lazy":
              relationProperty.Lazy = bool.Parse(reader.Value);
              break;
            case "class":
            case "relation-class":
            case "name":
              break;
            default:
              switch (reader.LocalName)
              {
                case "modifier":
                  relationProperty.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
                  relationProperty.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
                  break;
                case "inheritance-modifier":
                  relationProperty.InheritanceModifier = ParseEnum<MemberInheritanceModifier>(reader.Value);
                  break;
                case "getter-modifier":
                  relationProperty.GetterModifier = ParseEnum<MemberAccess>(reader.Value);
                  break;
                case "setter-modifier":
                  relationProperty.SetterModifier = ParseEnum<MemberAccess>(reader.Value);
                  break;
                case "DisplayName":
                  relationProperty.DisplayName = reader.Value;
                  break;
                default:
                  ReadExtendedAttribute(reader, relationProperty);
                  break;
              }
              break;
          }
        });

        ReadNestedNodes(reader, () =>
        {
          if (reader.Name == "property")
          {
            errorObjectsStack.Push(new ErrorObject(reader.Name));
            try
            {
              // A missing or unknown property is reported through OutputResultError and skipped;
              // the end's other properties are still read.
              string propertyName = GetRequiredAttribute(reader, "name");
              if (string.IsNullOrEmpty(propertyName))
              {
                OutputResultError(string.Format(c_attributeInvalidValue_Message, string.Empty, "name"));
                return;
              }

              // The property is looked up in AllProperties of the relation class and must be an
              // EntityProperty.
              EntityProperty property = relationClass.AllProperties.FirstOrDefault(p => string.Equals(p.Name, propertyName)) as EntityProperty;
              if (property == null)
              {
                OutputResultError(string.Format(c_relationPropertyNotFound_Message, propertyName, relPropertyName));
                return;
              }

              relationProperty.Properties.Add(property);

              // For many-to-many each property gets a column under a key holding this relation
              // property, named when a column attribute is given and unnamed otherwise.
              if (cardinality == Cardinality.ManyToMany)
              {
                string columnName = reader.GetAttribute("column");
                if (!string.IsNullOrEmpty(columnName))
                {
                  property.SetColumn(new EntityColumn { Name = columnName }, new PropertyMappingKey(new object[] { relationProperty }), relationClass);
                  return;
                }
                property.SetColumn(new EntityColumn(), new PropertyMappingKey(new object[] { relationProperty }), relationClass);
              }
            }
            finally
            {
              errorObjectsStack.Pop();
            }
          }
          else if (reader.LocalName == "Documentation")
            ReadDocumentation(reader, relationProperty.Documentation);
          else if (reader.LocalName == "Attributes")
            LoadModelObjectAttributes(reader, relationProperty);
        });
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    private void ReadListColumns(XmlReader reader, IList<EntityColumn> columns)
    {
      // A column attribute is shorthand for one key column; otherwise each nested column element
      // adds one, in document order.
      string columnName = reader.GetAttribute("column");
      if (!string.IsNullOrEmpty(columnName))
      {
        EntityColumn column = new EntityColumn();
        column.Name = columnName;
        columns.Add(column);
        return;
      }

      ReadNestedNodes(reader, delegate { ReadColumnFromKey(reader, columns); });
    }

    private void ReadColumnFromKey(XmlReader reader, IList<EntityColumn> columns)
    {
      if (reader.Name == "column")
      {
        EntityColumn newColumn = new EntityColumn();
        this.ReadSpecifiedColumnAttributtes(reader, newColumn);
        columns.Add(newColumn);
      }
    }

    private void ReadSpecifiedColumnAttributtes(XmlReader reader, EntityColumn column)
    {
      // The name is taken first so it appears in the error path; the name case in the switch is
      // then skipped.
      column.Name = reader.GetAttribute("name");

      errorObjectsStack.Push(new ErrorObject(reader.Name, column.Name));
      try
      {
        ReadAttributes(reader, () =>
        {
          switch (reader.Name)
          {
            case "default":
              column.Default = reader.Value;
              break;
            case "length":
              column.Length = int.Parse(reader.Value);
              break;
            case "not-null":
              column.NotNull = bool.Parse(reader.Value);
              break;
            case "precision":
              column.Precision = int.Parse(reader.Value);
              break;
            case "scale":
              column.Scale = int.Parse(reader.Value);
              break;
            case "sql-type":
              column.SqlType = reader.Value;
              break;
            case "unique":
              column.Unique = bool.Parse(reader.Value);
              break;
            case "unique-key":
              column.UniqueKey = reader.Value;
              break;
            case "name":
              break;
            default:
              // fixed-length and unicode are meta-namespace attributes, so they are matched by
              // LocalName.
              if (reader.LocalName == "fixed-length")
                column.FixedLength = bool.Parse(reader.Value);
              else if (reader.LocalName == "unicode")
                column.Unicode = bool.Parse(reader.Value);
              break;
          }
        });
      }
      finally
      {
        errorObjectsStack.Pop();
      }
    }

    /// <summary>
    /// Reads "triggers" element and corresponding triggers in model.
    /// </summary>
    private void ReadEntityTriggers(XmlReader reader, EntityClass entity)
    {
      ReadNestedNodes(reader, () =>
      {
        if (reader.Name == "trigger")
        {
          // Each trigger receives only its name.
          EntityTrigger trigger = new EntityTrigger();
          trigger.Name = reader.GetAttribute("name");
          entity.Triggers.Add(trigger);
        }
      });
    }

    /// <summary>
    /// Reads attributes of node with error log object handling.
    /// </summary>
    protected void ReadAttributes(XmlReader reader, ModelSerializerBase.ReadAttributesAction action)
    {
      // An element without attributes is left untouched.
      if (!reader.HasAttributes)
        return;

      while (reader.MoveToNextAttribute())
      {
        // Each attribute is handled on its own: a failed one adds 'Invalid value ... for attribute
        // ...' with its value and name to the log, and reading goes on with the next.
        try
        {
          action();
        }
        catch (Exception)
        {
          if (ErrorLogEnabled)
            errorLog[errorObjectsStack].Messages.Add(String.Format(c_attributeInvalidValue_Message, reader.Value, reader.Name));
          else
            throw;
        }
      }
      // Leaves the reader on the owning element, which callers rely on before GetAttribute,
      // IsEmptyElement or ReadNestedNodes.
      reader.MoveToElement();
    }

    /// <summary>
    /// Reads child nodes of node with error log object handling.
    /// </summary>
    protected void ReadNestedNodes(XmlReader reader, ModelSerializerBase.ReadAttributesAction action)
    {
      reader.MoveToElement(); // for empty element

      // An empty element, or a reader not on an element, has no children; returning here keeps the
      // caller from reading past its own element.
      if (reader.IsEmptyElement || reader.NodeType != XmlNodeType.Element)
        return;

      // Only direct children, one level below the element, run the action; deeper nodes are passed
      // over unless the action reads them itself.
      int baseDepth = reader.Depth + 1;

      string localName = reader.Name;

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            if (reader.Depth == baseDepth)
            {
              try
              {
                // A failing child is logged under the current path and the loop goes on with its
                // next sibling; with logging off the exception ends the load.
                action();
              }
              catch (Exception ex)
              {
                if (ErrorLogEnabled)
                  errorLog[errorObjectsStack].Messages.Add(ex.Message);
                else
                  throw;
              }
            }
            break;
          case XmlNodeType.EndElement:
            // The scan ends at the first end tag carrying the element's name, so actions must
            // consume any child that has the same name.
            if (reader.Name == localName)
              return; // Exit from method
            break;
        }
      }
    }

    /// <summary>
    /// Logs the error message or throws it when the error log is disabled.
    /// </summary>
    private void OutputResultError(string message)
    {
      if (ErrorLogEnabled)
        errorLog[errorObjectsStack].Messages.Add(message);
      else
        throw new EDApplicationException(message);
    }

    private void WriteNodeProperty(XmlWriter writer, string name, string value)
    {
      writer.WriteStartElement("property");
      writer.WriteAttributeString("name", name);
      writer.WriteValue(value);
      writer.WriteEndElement();
    }

    #endregion LoadModel

    /// <summary>
    /// Takes the name (classFullName) and validate it for serialization (with .NET features)
    /// </summary>
    /// <param name="className">to be validated entity name</param>
    /// <returns>purified name from incorrect characters</returns>
    private string GetRelevantName(string className)
    {
      // Null stays null. Example: 'Outer+Inner' becomes 'OuterInner'; '+' separates nested types
      // in .NET type names.
      if (className == null)
        return null;

      return className.Replace("+", "");
    }

    /// <summary>
    /// Takes the class name and qualifies it with the model namespace when it has no namespace.
    /// </summary>
    /// <param name="className">class name to be qualified</param>
    /// <returns>full class name</returns>
    private string DeserializeRelevantName(string className)
    {
      if (string.IsNullOrEmpty(className))
        return null;

      string name;
      string nspace;
      string incrementer;
      // ParseClassName splits name, namespace and incrementer; a name with no namespace gets the
      // header namespace, which requires LoadModelInternal to have set modelHeader.
      BaseClass.ParseClassName(className, out name, out nspace, out incrementer);
      if (string.IsNullOrEmpty(nspace))
        nspace = modelHeader.NamespaceName;

      return BaseClass.GetFullName(name, nspace, incrementer);
    }

    private string SerializeSchema(string schemaName)
    {
      if (string.IsNullOrEmpty(schemaName))
        return ((EntityContextModel)Model).DefaultSchema;

      return schemaName;
    }

    private static T ParseEnum<T>(string value)
    {
      // Hyphens are removed and case is ignored. Example: 'many-to-many' becomes 'manytomany',
      // which parses as Cardinality.ManyToMany. A null value throws.
      value = value.Replace("-", "");

      return (T)Enum.Parse(typeof(T), value, true);
    }
    #region dtTypeDefinitions

    /// <summary>
    /// Extracts native type from datatype by name. If type is not native, returns just string for not deciding must be taken by notified program step.
    /// </summary>
    /// <param name="type">name of datatype to be converted to native type</param>
    private object SetupDataType(string type)
    {
      // Enum types are tried first by full name, after removing '+' and adding the header
      // namespace; then the built-in data types; anything else is returned as the raw string,
      // which SerializeDataType writes back unchanged.
      if (!string.IsNullOrEmpty(type))
      {
        string relevantName = this.DeserializeRelevantName(this.GetRelevantName(type));
        EnumType enumType = Model.EnumTypes.FirstOrDefault(p => string.Equals(p.FullName, relevantName));

        if (enumType != null)
          return enumType;
      }

      EntityDataType dt;
      if (EntityDataTypeUtils.TryParse(type, out dt))
        return dt;

      return type;
    }
    #endregion

    /// <summary>
    /// Creates default mappings for the properties of complex types used in classes.
    /// </summary>
    private void SetupComplexTypeMappings()
    {
      // Runs once after the whole document, so every per-class override read from component
      // elements is in place and only the gaps are filled.
      PropertyMappingKey mappingKey = new PropertyMappingKey((IEnumerable<object>)null);
      // Only each class's direct Properties are scanned; complex members are walked recursively
      // below.
      foreach (EntityClass entity in Model.Classes)
      {
        foreach (EntityProperty property in entity.Properties)
        {
          if (property.IsComplexType)
            SetupComplexPropertyMapping(property, entity, mappingKey);
        }
      }
    }

    private void SetupComplexPropertyMapping(EntityProperty property, EntityClass entity, PropertyMappingKey mappingKey)
    {
      // A complex-type member extends the key path and recurses into its type's properties; a
      // scalar leaf gets a NotMapped mapping value when none exists for the path. Example:
      // Customer.Address.Street with no override gets a NotMapped value under [Address].
      EntityComplexType complexType = property.Type as EntityComplexType;
      if (complexType != null)
      {
        mappingKey = new PropertyMappingKey(mappingKey.PropertyPath, property);
        foreach (EntityProperty childProperty in complexType.Properties)
          SetupComplexPropertyMapping(childProperty, entity, mappingKey);
      }
      else
      {
        // A null lookup is treated as no mapping value for this key yet.
        PropertyMappingValue mappingValue = property.PropertyMapping.SpecificSource[mappingKey];
        if (mappingValue == null)
        {
          mappingValue = new PropertyMappingValue(mappingKey, entity, property);
          mappingValue.MappingState = ColumnMappingState.NotMapped;
          property.PropertyMapping.SpecificSource.Add(mappingValue);
        }
      }
    }

    /// <summary>
    /// Set the references to the inheritance instances, when all of them are loaded.
    /// </summary>
    private void SetupInheritances()
    {
      // Two passes: all inheritances are created first, then TablePerType ones receive their key
      // columns, so SetKeyColumns runs only on links that were actually added.
      Dictionary<EntityInheritance, PendingInheritance> inheritances = new Dictionary<EntityInheritance, PendingInheritance>();

      foreach (PendingInheritance info in baseClasses)
      {
        try
        {
          EntityInheritance ei = AddInheritance(info);
          inheritances.Add(ei, info);
        }
        catch (EDApplicationException ex)
        {
          // Errors are filed under the ErrorPath saved while the derived class was read, since the
          // error stack no longer holds it.
          if (ErrorLogEnabled)
            errorLog[info.ErrorPath].Messages.Add(ex.Message);
          else
            throw;
        }
      }

      foreach (KeyValuePair<EntityInheritance, PendingInheritance> ii in inheritances)
      {
        EntityInheritance ei = ii.Key;
        PendingInheritance info = ii.Value;

        if (ei.Type == InheritanceType.TablePerType)
        {
          ei.SetKeyColumns(info.KeyColumns);
        }
      }

      // The list is cleared here and again by the caller's finally.
      baseClasses.Clear();
    }

    private EntityInheritance AddInheritance(PendingInheritance info)
    {
      // An empty base class name is rejected, naming the derived class in the message.
      if (string.IsNullOrEmpty(info.BaseClassName))
        throw new EDApplicationException(string.Format(c_inheritanceNullClass_Message, info.DerivedClass.Name));

      EntityClass baseClassObject;
      EntityClass derivedClassObject;

      // The base class is found by full name, the same form captured from entity.FullName, and
      // cast to EntityClass.
      baseClassObject = (EntityClass)Model.Classes.FirstOrDefault(n => n.FullName == info.BaseClassName);
      if (baseClassObject == null)
        throw new EDApplicationException(string.Format(c_inheritanceClassNotFound_Message, info.BaseClassName, info.DerivedClass.Name));

      derivedClassObject = info.DerivedClass;

      EntityInheritance newInh = new EntityInheritance();
      newInh.BaseClass = baseClassObject;
      newInh.DerivedClass = derivedClassObject;
      newInh.Type = info.InheritanceKind;
      // A stored Guid replaces the new inheritance's own, so InheritanceGuid survives a round
      // trip.
      if (!string.IsNullOrEmpty(info.Guid))
        newInh.Guid = info.Guid;

      Model.AddInheritance(newInh);

      return newInh;
    }

    /// <summary>
    /// Set the references to the join column instances, when all of them are loaded.
    /// </summary>
    private void SetupJoinColumns()
    {
      // Add keys to the join columns
      foreach (PendingJoinTable info in joinClasses)
      {
        // Applies the queued key columns to each join table after the whole document is read, then
        // empties the queue for the next load.
        info.JoinTable.SetKeyColumns(info.KeyColumns);
      }
      joinClasses.Clear();
    }
  }
}
