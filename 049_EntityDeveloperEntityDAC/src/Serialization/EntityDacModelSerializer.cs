/*
 * Writes an entity model to an XML mapping document and reads one back into the model. Saving
 * walks the model once and emits elements in a fixed order. Each root class becomes a Table
 * element, with its derived classes nested as Type elements inside it. Complex types, enum types,
 * model attributes and Function elements follow. A mode field chooses between the full model
 * output and a reduced mapping text that leaves out the connection, member access details and
 * server types. Loading makes one forward pass over an XmlTextReader and queues every name it
 * cannot resolve yet in fix-up lists. After the reader is disposed, those lists are resolved
 * against the finished model in an order where each step relies on the one before it.
 */
namespace EntityDeveloper.EntityDAC.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.IO;
    using System.Xml;
    using EntityDeveloper.Common;
    using EntityDeveloper.EntityDAC.Mapping.Columns;
    using EntityDeveloper.Serialization;

    using Mapper = EntityDeveloper.Mapping.PropertyMappingBase;
    using MapperKey = EntityDeveloper.Mapping.PropertyMappingKey;
    using MapperValue = EntityDeveloper.Mapping.PropertyMappingValue;

    /// <summary>
    /// Serializer for the entity context model. It overrides whole-model save and load and also
    /// supplies the settings serializer, the extra enum type attribute, the custom generator
    /// attributes and generator loading. The save and load methods mirror each other: each
    /// attribute written by a Save method is read by the matching Load method, and attributes left
    /// at their default value are omitted on save and left unchanged on load.
    /// </summary>
    public class EntityDacModelSerializer : ModelSerializer
    {
        #region Fields
        /// <summary>
        /// Shared state read by SaveModelInternal and SaveProperty while one save runs. It is Model
        /// after construction, after SaveModel starts and after GetXmlMappingText finishes, so it
        /// is only XmlMapping during a GetXmlMappingText call.
        /// </summary>
        private EntityDacModelSerializerMode serializeMode;
        /// <summary>
        /// Model writes every attribute. XmlMapping skips the Connection element, property access
        /// and modifier attributes, and the DbType attribute of columns.
        /// </summary>
        internal enum EntityDacModelSerializerMode
        {
            Model,
            XmlMapping
        }
        #endregion

        public EntityDacModelSerializer()
        {
            this.serializeMode = EntityDacModelSerializerMode.Model;
        }

        /// <summary>
        /// The settings serializer is built over the model this serializer currently holds, so it
        /// sees the same object that SaveModel and LoadModel work on.
        /// </summary>
        protected override ModelSettingsSerializer CreateModelSettingsSerializer()
        {
            return new EntityDacModelSettingsSerializer(this.Model);
        }

        public override void SaveModel(Stream stream)
        {
            // The mode is set explicitly so that a save always produces the full output, whatever
            // state the field was left in.
            this.serializeMode = EntityDacModelSerializerMode.Model;
            this.SaveModelInternal(stream);
        }

        /// <summary>
        /// Produces the reduced mapping document as a string by running the normal save into memory
        /// with the mode switched to XmlMapping. Example: a model with one class gives a Database
        /// root, a Table with its Type and Columns, and no Connection element.
        /// </summary>
        public string GetXmlMappingText()
        {
            try
            {
                this.serializeMode = EntityDacModelSerializerMode.XmlMapping;

                StringWriter writer = new StringWriter();
                using (MemoryStream stream = new MemoryStream())
                {
                    // SaveModelInternal flushes its writer but never closes it, so the memory
                    // stream is still open here and holds every byte written.
                    this.SaveModelInternal(stream);
                    // GetBuffer returns the whole internal buffer, whose capacity can exceed the
                    // bytes written. Only stream.Length bytes are copied so that no trailing zero
                    // bytes end up in the string.
                    byte[] buf = new byte[stream.Length];
                    Array.Copy(stream.GetBuffer(), buf, stream.Length);
                    // The writer was created with UTF8Encoding(false), so no byte order mark
                    // precedes the XML declaration and the decoded text starts cleanly.
                    return System.Text.Encoding.UTF8.GetString(buf);
                }
            }
            finally
            {
                // Restoring Model in finally means a later SaveModel or property save cannot pick
                // up the reduced mode, even when the save above throws.
                this.serializeMode = EntityDacModelSerializerMode.Model;
            }
        }
        #region SaveModel
        /// <summary>
        /// Writes the whole document. Class IDs, the ed prefix and the element order set up here
        /// are what the loader and the method return types depend on.
        /// </summary>
        private void SaveModelInternal(Stream stream)
        {
            // UTF-8 without a byte order mark. GetXmlMappingText relies on this when it decodes
            // the bytes directly.
            XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            // The root element sets the mapping namespace as the default namespace, so every
            // unprefixed element written later belongs to it.
            writer.WriteStartElement("Database", this.Namespace);
            writer.WriteAttributeString("Database", this.Model.Database);
            writer.WriteAttributeString("Name", this.Model.Name);
            writer.WriteAttributeString("EntityContextName", this.Model.ContextName);

            // Declaring the ed prefix on the root lets the later attributes written in that
            // namespace (Namespace, InheritanceGuid, AssociationGuid, DisplayName) reuse this
            // prefix instead of the writer declaring a new one on each element.
            writer.WriteAttributeString("xmlns", "ed", null, "http://devart.com/schemas/EntityDeveloper/1.0");
            // Model extended attributes must be written while the root start tag is still open,
            // that is, before the first child element below.
            WriteExtendedAttributes(writer, this.Model);


            // Connection data belongs only to the full model file. The reduced mapping text leaves
            // out the connection string and the provider.
            if (this.serializeMode == EntityDacModelSerializerMode.Model)
            {
                writer.WriteStartElement("Connection");
                writer.WriteAttributeString("Mode", "ConnectionString");
                // If getting the saved connection string throws, no ConnectionString attribute is
                // written. Provider is still written and the Connection element is still closed.
                try
                {
                    writer.WriteAttributeString("ConnectionString", this.Model.Connection.GetSavedUsersConnectionString());
                }
                catch
                {
                }
                writer.WriteAttributeString("Provider", this.Model.Connection.ProviderName);
                writer.WriteEndElement();
            }
            // Passed by ref through every SaveClass call, including the nested ones, so IDs are
            // unique across the whole document: the first class that needs one gets ID1, the next
            // ID2, and so on.
            int iterId = 1;
            foreach (EntityClass clsObj in this.Model.Classes)
            {
                // Only hierarchy roots open a Table. Derived classes are written inside their base
                // class's Type element by SaveClass's recursion.
                if (clsObj.BaseInheritance == null)
                {
                    writer.WriteStartElement("Table");
                    writer.WriteAttributeString("Name", clsObj.Source);
                    writer.WriteAttributeString("Member", clsObj.EntitySet);

                    if (clsObj.Access != ClassAccess.Public)
                    {
                        writer.WriteAttributeString("AccessModifier", "Internal");
                    }
                    // Collects the inheritances that have this class as their base, i.e. its
                    // direct derived classes. They are passed down so that SaveClass can nest them
                    // and mark the discriminator column.
                    List<EntityInheritance> inheritances = new List<EntityInheritance>();
                    foreach (EntityInheritance inheritance in this.Model.Inheritances)
                    {
                        if (inheritance.BaseClass == clsObj)
                            inheritances.Add(inheritance);
                    }
                    // The first inheritance decides the hierarchy kind. For table-per-hierarchy,
                    // the root is flagged as default when it is the hierarchy's InheritanceDefault
                    // and carries BaseClassDiscriminatorValue as its code. For any other kind, it
                    // gets false and no code.
                    if (inheritances.Count > 0)
                        this.SaveClass(writer, clsObj, inheritances,
                                    (inheritances[0].Type == InheritanceType.TablePerHierarchy) ? (inheritances[0].InheritanceDefault == clsObj) : false,
                                    (inheritances[0].Type == InheritanceType.TablePerHierarchy) ? inheritances[0].BaseClassDiscriminatorValue : null,
                                    ref iterId, false);
                    else
                        this.SaveClass(writer, clsObj, null, false, null, ref iterId, false);

                    // Insert, update and delete mappings are written after the Type element and
                    // inside the Table. The loader throws when it meets one of these before a Type
                    // in the same Table.
                    if (EntityClassMethodMapping.MappingExists(clsObj))
                    {
                        this.SaveMethodMapping(writer, clsObj.InsertMethodMapping);
                        this.SaveMethodMapping(writer, clsObj.UpdateMethodMapping);
                        this.SaveMethodMapping(writer, clsObj.DeleteMethodMapping);
                    }

                    writer.WriteEndElement();
                }
            }

            // Complex types go after all Tables as top-level Type elements. The loader reads a
            // Type outside a Table as a complex type and a Type inside a Table as a class.
            foreach (EntityComplexType complexType in this.Model.ComplexTypes)
            {
                this.SaveComplexType(writer, complexType);
            }

            foreach (EntityEnumType type in this.Model.EnumTypes)
            {
                this.SaveEnumType(writer, type);
            }
            // Model-level attribute elements come after the types, still inside the root element.
            this.SaveModelObjectAttributes(writer, this.Model);

            // Functions are written last. SaveClassReturnTypeMethod needs the XmlID values
            // assigned while classes were written above, and the loader resolves IdRef against
            // classes already read from the earlier Tables.
            foreach (EntityMethod method in this.Model.Methods)
            {
                this.SaveMethod(writer, method);
            }

            writer.WriteEndElement();
            // The writer is flushed but not closed, which leaves the caller's stream open.
            writer.Flush();
        }

        /// <summary>
        /// Writes the enum's name and namespace combined into one full name.
        /// LoadEnumTypeAdditonalAttribute sets that full name as the enum's name when it reads the
        /// file.
        /// </summary>
        protected override void SaveEnumTypeAdditonalAttributes(XmlWriter writer, EnumType enumType)
        {
            writer.WriteAttributeString("Type", BaseClass.GetFullName(enumType.Name, enumType.Namespace, string.Empty));
        }

        /// <summary>
        /// Default namespace of every mapping element. Extension attributes use the separate
        /// namespace bound to the ed prefix instead.
        /// </summary>
        protected string Namespace
        {
            get { return "http://schemas.devart.com/entitydac/mapping"; }
        }
        /// <summary>
        /// Writes one class as a Type element and then, recursively, each class derived from it
        /// nested inside that element. inheritances lists the inheritances whose base is this
        /// class, or is null. iterId numbers IDs across the whole save. alwaysId forces an ID once
        /// any ancestor was given one.
        /// </summary>
        private void SaveClass(XmlTextWriter writer, EntityClass classObj, List<EntityInheritance> inheritances, bool isInheritanceDefault, object inheritanceCode, ref int iterId, bool alwaysId)
        {
            writer.WriteStartElement("Type");
            writer.WriteAttributeString("Name", classObj.Name);
            if (!string.IsNullOrEmpty(classObj.Namespace))
            {
                // Written in the ed namespace and only when non-empty. The loader keeps its
                // current namespace when the value is missing or empty.
                writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", classObj.Namespace);
            }

            // The discriminator value of this class in a table-per-hierarchy hierarchy, written as
            // text. Table-per-type callers pass null.
            if (inheritanceCode != null)
            {
                writer.WriteAttributeString("InheritanceCode", inheritanceCode.ToString());
            }
            if (isInheritanceDefault)
            {
                writer.WriteAttributeString("IsInheritanceDefault", "true");
            }
            if (classObj.Access != ClassAccess.Public)
            {
                writer.WriteAttributeString("AccessModifier", "Internal");
            }
            if (classObj.InheritanceModifier != ClassInheritanceModifier.None)
            {
                // Enum.GetName writes the member name, which LoadClass turns back into the value
                // with Enum.Parse.
                writer.WriteAttributeString("Modifier", Enum.GetName(typeof(ClassInheritanceModifier), classObj.InheritanceModifier));
            }
            if (!string.IsNullOrEmpty(classObj.BaseType))
            {
                writer.WriteAttributeString("BaseType", classObj.BaseType);
            }
            // Method return type classes get an Id so that Functions can point at them with IdRef.
            // Setting alwaysId makes every class nested below this one get an Id as well. Example:
            // if the root is a return type and has two derived classes, they get ID1, ID2 and ID3
            // in writing order.
            if (classObj.IsMethodReturnType || alwaysId)
            {
                // XmlID stays on the class object after the save. SaveClassReturnTypeMethod reads
                // it later in the same pass, so it must be assigned before the Function elements
                // are written.
                classObj.XmlID = "ID" + iterId;
                iterId++;
                writer.WriteAttributeString("Id", classObj.XmlID);
                alwaysId = true;
            }

            // All attributes must be written before the first child element. Extended attributes
            // therefore come here, ahead of documentation, columns and nested types.
            WriteExtendedAttributes(writer, classObj);

            // Derived classes carry the Guid of their inheritance so that the loader can give it
            // back to the inheritance it rebuilds from the nesting.
            if (classObj.BaseInheritance != null)
            {
                writer.WriteAttributeString("InheritanceGuid", "http://devart.com/schemas/EntityDeveloper/1.0", classObj.BaseInheritance.Guid);

                // The base class's inheritance type decides the kind. Table-per-type classes also
                // get their own table name and join columns.
                if (classObj.BaseClass.InheritanceType == InheritanceType.TablePerType)
                {
                    // This writes the TableName attribute and then opens InheritanceColumn child
                    // elements, so it has to run after every other attribute of the Type. The
                    // loader treats the presence of TableName as the sign of table-per-type.
                    SaveDerivedTypeAttrebuteTPT(writer, classObj);
                }
            }

            WriteDocumentationIfNeeded(writer, classObj.Documentation);
            SaveModelObjectAttributes(writer, classObj);

            // Only the class's own properties are written. Inherited ones appear once, under the
            // class that declares them.
            foreach (EntityProperty property in classObj.Properties)
            {
                this.SaveProperty(writer, property, inheritances);
            }

            this.SaveAssociations(writer, classObj);

            // Each direct derived class is written inside this Type before it closes. The loader
            // rebuilds the inheritances from this nesting.
            if (inheritances != null && inheritances.Count > 0)
            {
                foreach (EntityInheritance inheritance in inheritances)
                {
                    // The derived class's own derived inheritances are gathered the same way as at
                    // the root, so the recursion can go down any number of levels.
                    var derevedInheritance = new List<EntityInheritance>();
                    foreach (EntityInheritance inher in this.Model.Inheritances)
                    {
                        if (inher.BaseClass == inheritance.DerivedClass)
                            derevedInheritance.Add(inher);
                    }

                    // For a table-per-hierarchy child that has children of its own, the default
                    // flag needs both a non-null InheritanceDefault on its first child inheritance
                    // and the parent inheritance naming this derived class as default. A leaf only
                    // needs the second condition. Either way the code is
                    // DerivedClassDiscriminatorValue.
                    if (derevedInheritance.Count != 0)
                        this.SaveClass(writer, inheritance.DerivedClass as EntityClass, derevedInheritance, (inheritance.Type == InheritanceType.TablePerHierarchy) ?
                                        (derevedInheritance[0].InheritanceDefault != null && inheritance.InheritanceDefault == inheritance.DerivedClass) : false, (inheritance.Type == InheritanceType.TablePerHierarchy) ?
                                        inheritance.DerivedClassDiscriminatorValue : null,
                                        ref iterId, alwaysId);
                    else
                        this.SaveClass(writer, inheritance.DerivedClass as EntityClass, null, (inheritance.Type == InheritanceType.TablePerHierarchy) ? (inheritance.InheritanceDefault == inheritance.DerivedClass) : false, (inheritance.Type == InheritanceType.TablePerHierarchy) ? inheritance.DerivedClassDiscriminatorValue : null, ref iterId, alwaysId);

                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Table-per-type part of a derived class. It writes the derived class's table name and one
        /// InheritanceColumn per join column mapping, in list order.
        /// </summary>
        private void SaveDerivedTypeAttrebuteTPT(XmlTextWriter writer, EntityClass cls)
        {
            writer.WriteAttributeString("TableName", cls.Source);
            EntityInheritance inheritance = cls.BaseInheritance;
            for (int i = 0; i < inheritance.TPTColumnMappings.Count; i++)
                this.SaveInheritanceColumn(writer, inheritance.TPTColumnMappings[i]);
        }

        /// <summary>
        /// ThisName is the join column in the derived table. BaseName is the Source column of the
        /// base property, which ReadInheritanceColumn later matches against the base class's
        /// property Source values.
        /// </summary>
        private void SaveInheritanceColumn(XmlTextWriter writer, EntityInheritanceColumnMapping inheritanceColumnMapping)
        {
            writer.WriteStartElement("InheritanceColumn");
            writer.WriteAttributeString("ThisName", inheritanceColumnMapping.ThisJoinColumn);
            writer.WriteAttributeString("BaseName", inheritanceColumnMapping.BaseJoinProperty.Source);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one property as a Column element. Scalar properties get their full set of
        /// database attributes. Complex-typed properties are marked IsValueType and may carry a
        /// TypeMapping of column overrides for their inner properties. inheritances is only used to
        /// decide whether this column is the discriminator.
        /// </summary>
        protected virtual void SaveProperty(XmlTextWriter writer, EntityProperty property, List<EntityInheritance> inheritances)
        {
            writer.WriteStartElement("Column");
            // Complex-typed properties never get a Name, because their columns are described
            // through their inner properties.
            if (property.Source != string.Empty && !property.IsComplexType)
            {
                writer.WriteAttributeString("Name", property.Source);
            }
            // Member is written only when it adds information. Example: Source "CUST_ID" with Name
            // "CustomerId" writes both. Source "Id" with Name "Id" writes only Name, and
            // LoadProperty falls back to Source for the name.
            if (property.IsComplexType || property.Name != property.Source)
            {
                writer.WriteAttributeString("Member", property.Name);
            }
            // For enum and complex types this is the type's ToString text. The loader matches it
            // against ToString of the model's enum or complex types during fix-up.
            writer.WriteAttributeString("Type", property.Type.ToString());

            // Access and modifier details are part of the full model only, and the reduced mapping
            // text leaves them out.
            if (this.serializeMode == EntityDacModelSerializerMode.Model)
            {
                if (property.Access != MemberAccess.Public)
                {
                    writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(MemberAccess), property.Access));
                }
                // Default getter or setter access is the implied value and is not written.
                if (property.GetterAccess != MemberAccess.Default)
                {
                    writer.WriteAttributeString("GetterAccess", Enum.GetName(typeof(MemberAccess), property.GetterAccess));
                }
                if (property.SetterAccess != MemberAccess.Default)
                {
                    writer.WriteAttributeString("SetterAccess", Enum.GetName(typeof(MemberAccess), property.SetterAccess));
                }
                if (property.InheritanceModifier != MemberInheritanceModifier.None)
                {
                    writer.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), property.InheritanceModifier));
                }
            }

            if (!property.IsComplexType)
            {
                // Scalar is the implied default type and is not written. Any other kind is written
                // by enum member name.
                if (property.Default.Type != EntityPropertyDefaultType.Scalar)
                {
                    writer.WriteAttributeString("DefaultValueType", Enum.GetName(typeof(EntityPropertyDefaultType), property.Default.Type));
                }

                if (property.AutoSync != EntityPropertyAutoSync.Never)
                {
                    writer.WriteAttributeString("AutoSync", Enum.GetName(typeof(EntityPropertyAutoSync), property.AutoSync));
                }

                // The server data type is written only in the full model. SaveSpecificMapping
                // still writes a DbType for column overrides in both modes.
                if (this.serializeMode == EntityDacModelSerializerMode.Model && !string.IsNullOrEmpty(property.ServerDataType))
                {
                    writer.WriteAttributeString("DbType", property.ServerDataType);
                }

                if (property.ReadOnly)
                {
                    // ToLower turns "True" into "true". Only true is written, because false is the
                    // implied value.
                    writer.WriteAttributeString("IsReadOnly", property.ReadOnly.ToString().ToLower());
                }

                // Properties marked IsComplexParent never claim primary key status, and
                // LoadProperty ignores IsPrimaryKey for them too.
                if (property.PrimaryKey && !property.IsComplexParent)
                {
                    writer.WriteAttributeString("IsPrimaryKey", property.PrimaryKey.ToString().ToLower());
                }

                // An informational flag only. LoadProperty skips IsDbGenerated on a Column and
                // rebuilds the generator from the Generator child element.
                if (property.IdGenerator is IdentityGenerator)
                    writer.WriteAttributeString("IsDbGenerated", "true");

                // CanBeNull is always written, whatever its value. The loader sets
                // ValidateRequired when it reads false.
                writer.WriteAttributeString("CanBeNull", property.Nullable.ToString().ToLower());

                if (property.IsVersion)
                {
                    writer.WriteAttributeString("IsVersion", property.IsVersion.ToString().ToLower());
                }

                if (property.Unique)
                {
                    writer.WriteAttributeString("Unique", property.Unique.ToString().ToLower());
                }

                // Always is the implied update check and is not written.
                if (property.UpdateCheck != EntityUpdateCheck.Always)
                {
                    writer.WriteAttributeString("UpdateCheck", Enum.GetName(typeof(EntityUpdateCheck), property.UpdateCheck));
                }

                SavePropertyModelFirstAttributes(writer, property);

                // Only a class that is the base of a table-per-hierarchy level receives
                // inheritances, so only its own discriminator column is flagged. A derived class
                // is called with null and never marks a column.
                if (inheritances != null && inheritances.Count > 0 && (inheritances[0].Type == InheritanceType.TablePerHierarchy &&
                    inheritances[0].DiscriminatorProperty == property))
                    writer.WriteAttributeString("IsDiscriminator", "true");

                WriteAdvancedPropertyAttributes(writer, property);
                WriteExtendedAttributes(writer, property);
            }
            else
            {
                // Capitalised "True". bool.Parse in the loader ignores case, so it reads the same
                // as "true".
                writer.WriteAttributeString("IsValueType", "True");
                this.WriteAdvancedPropertyAttributes(writer, property);
                this.WriteExtendedAttributes(writer, property);
                // TypeMapping is written only for a non-parent complex property that has
                // overrides. Each inner property is then visited with the path [this property],
                // and the owner is the class that declares the property.
                if (!property.IsComplexParent)
                {
                    List<MapperValue> specificSources = property.PropertyMapping.GetSpecificSources();
                    if (specificSources.Count > 0)
                    {
                        writer.WriteStartElement("TypeMapping");
                        foreach (EntityProperty innerProp in ((ComplexType)property.Type).Properties)
                        {
                            this.SavePropertySpecificMapping(writer, innerProp, (Class)property.ParentClass, new List<Property> { property });
                        }
                        writer.WriteEndElement();
                    }
                }
            }

            // The generator element comes after all attributes. It is written through the base
            // serializer and read back by LoadIdGenerator.
            this.SaveIdGenerator(writer, property.IdGenerator);

            WriteDocumentationIfNeeded(writer, property.Documentation);
            this.SaveModelObjectAttributes(writer, property);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the column override of one inner property of a complex type, for owner.
        /// parentProperties is the chain of complex properties leading to it, starting at the
        /// class. Nested complex properties open their own Column and TypeMapping and recurse.
        /// Complex properties with no overrides for owner write nothing. Scalar ones look up their
        /// override by path. Example: Customer.Address.City uses key [Address], and
        /// Customer.Address.Geo.Lat uses [Address, Geo].
        /// </summary>
        protected virtual void SavePropertySpecificMapping(XmlTextWriter writer, EntityProperty property, Class owner, List<Property> parentProperties)
        {
            if (property.IsComplexType)
            {
                List<MapperValue> specificSources = property.PropertyMapping.GetSpecificSources(owner);
                if (specificSources.Count > 0)
                {
                    writer.WriteStartElement("Column");
                    writer.WriteAttributeString("Member", property.Name);
                    writer.WriteAttributeString("IsValueType", "True");
                    writer.WriteStartElement("TypeMapping");
                    // A copy is made so that sibling properties at this level do not see each
                    // other's path segment.
                    var parentPropertiesWithThis = new List<Property>(parentProperties);
                    parentPropertiesWithThis.Add(property);
                    foreach (EntityProperty innerProp in ((ComplexType)property.Type).Properties)
                    {
                        this.SavePropertySpecificMapping(writer, innerProp, owner, parentPropertiesWithThis);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    return;
                }
            }
            else
            {
                // The path is turned into a plain object list because that is the form
                // PropertyMappingKey is built from. The same shape is used by SpecificMappingFixUp
                // when it rebuilds the key.
                List<object> pathList = new List<object>();
                foreach (Property parentProp in parentProperties)
                    pathList.Add(parentProp);

                MapperKey mapKey = new MapperKey(pathList);
                this.SaveSpecificMapping(writer, property, property.PropertyMapping.SpecificSource[mapKey]);
            }
        }

        /// <summary>
        /// Writes one column override as Column with Name, Member and DbType. When no override
        /// exists for the path, nothing is written. The table name is not written, so on load
        /// SpecificMappingFixUp takes it from the property's own column mapping.
        /// </summary>
        protected virtual void SaveSpecificMapping(XmlTextWriter writer, EntityProperty property, MapperValue specificMapping)
        {
            if (specificMapping == null)
            {
                return;
            }
            writer.WriteStartElement("Column");
            writer.WriteAttributeString("Name", specificMapping.Column.Name);
            writer.WriteAttributeString("Member", property.Name);

            writer.WriteAttributeString("DbType", ((EntityMappingColumnObject)specificMapping.Column).DbType);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a complex type as a top-level Type element with its properties. Passing null
        /// inheritances means none of its columns are flagged as discriminator. LoadComplexType
        /// reads the same layout back.
        /// </summary>
        private void SaveComplexType(XmlTextWriter writer, EntityComplexType typeObj)
        {
            writer.WriteStartElement("Type");
            writer.WriteAttributeString("Name", typeObj.Name);
            if (!string.IsNullOrEmpty(typeObj.Namespace))
            {
                writer.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", typeObj.Namespace);
            }
            if (typeObj.Access != ClassAccess.Public)
            {
                writer.WriteAttributeString("AccessModifier", "Internal");
            }

            WriteExtendedAttributes(writer, typeObj);
            WriteDocumentationIfNeeded(writer, typeObj.Documentation);
            SaveModelObjectAttributes(writer, typeObj);

            foreach (EntityProperty property in typeObj.Properties)
            {
                this.SaveProperty(writer, property, null);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the association members of this class. A parent-side element names the Child
        /// member and has no IsForeignKey. A foreign-key-side element names the Parent member and
        /// has IsForeignKey="true". Each is written only when the member is generated. A
        /// self-referencing association can produce both in the same class. The loader merges the
        /// two by association Name.
        /// </summary>
        private void SaveAssociations(XmlTextWriter writer, EntityClass classObj)
        {
            List<string> names = new List<string>();
            foreach (EntityAssociation entityAssociation in this.Model.Associations.Where(a => a.Parent.RelationClass == classObj || a.Child.RelationClass == classObj))
            {
                // This class is the parent end, so the element describes the collection-side
                // member (Child) that points at the related class.
                if (entityAssociation.Parent.RelationClass == classObj && entityAssociation.Child.Generate)
                {
                    writer.WriteStartElement("Association");
                    writer.WriteAttributeString("Name", entityAssociation.Name);
                    // The Guid goes in the ed namespace. LoadAssociation accepts it in that
                    // namespace or without one.
                    writer.WriteAttributeString("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0", entityAssociation.Guid);
                    writer.WriteAttributeString("Member", entityAssociation.Child.Name);
                    if (!string.IsNullOrEmpty(entityAssociation.Child.DisplayName))
                    {
                        writer.WriteAttributeString("DisplayName", "http://devart.com/schemas/EntityDeveloper/1.0", entityAssociation.Child.DisplayName);
                    }

                    WriteExtendedAttributes(writer, entityAssociation.Child);

                    if (entityAssociation.Child.Access != MemberAccess.Public)
                    {
                        writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(MemberAccess), entityAssociation.Child.Access));
                    }
                    // DelayLoaded is written only when false, as bool.ToString ("False").
                    // bool.Parse in the loader reads it without regard to case.
                    if (!entityAssociation.Child.DelayLoaded)
                    {
                        writer.WriteAttributeString("DelayLoaded", entityAssociation.Child.DelayLoaded.ToString());
                    }
                    if (entityAssociation.Child.InheritanceModifier != MemberInheritanceModifier.None)
                    {
                        writer.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), entityAssociation.Child.InheritanceModifier));
                    }

                    // Key property names joined by commas in list order. Example: parent keys
                    // OrderId and LineNo give ThisKey "OrderId,LineNo". The loader splits on
                    // commas and looks each name up in the related class.
                    string thisKey = string.Empty;
                    for (int i = 0; i < entityAssociation.Parent.Properties.Count; i++)
                    {
                        if (i > 0)
                            thisKey += ",";
                        thisKey += entityAssociation.Parent.Properties[i].Name;
                    }
                    writer.WriteAttributeString("ThisKey", thisKey);

                    string otherKey = string.Empty;
                    for (int i = 0; i < entityAssociation.Child.Properties.Count; i++)
                    {
                        if (i > 0)
                            otherKey += ",";
                        otherKey += entityAssociation.Child.Properties[i].Name;
                    }
                    writer.WriteAttributeString("OtherKey", otherKey);

                    // The related class is written by its simple name. The loader resolves it by
                    // name after all classes are read.
                    writer.WriteAttributeString("Type", entityAssociation.Child.RelationClass.Name);

                    if (entityAssociation.Cardinality == AssociationCardinality.ManyToMany)
                    {
                        this.WriteManyToManyAssociationAttributes(writer, entityAssociation.Parent);
                    }

                    // Only one-to-one and many-to-many write a Cardinality. For any other value
                    // the attribute is left out and the loader keeps the association's cardinality
                    // as created.
                    switch (entityAssociation.Cardinality)
                    {
                        case AssociationCardinality.OneToOne:
                            writer.WriteAttributeString("Cardinality", "One");
                            break;
                        case AssociationCardinality.ManyToMany:
                            writer.WriteAttributeString("Cardinality", "Many");
                            break;
                    }

                    WriteDocumentationIfNeeded(writer, entityAssociation.Child.Documentation);

                    SaveModelObjectAttributes(writer, entityAssociation.Child);
                    writer.WriteEndElement();
                }

                // This class is the child end holding the foreign key, so the element describes
                // the reference member (Parent) and marks itself with IsForeignKey.
                if (entityAssociation.Child.RelationClass == classObj && entityAssociation.Parent.Generate)
                {
                    writer.WriteStartElement("Association");
                    writer.WriteAttributeString("Name", entityAssociation.Name);
                    writer.WriteAttributeString("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0", entityAssociation.Guid);
                    writer.WriteAttributeString("Member", entityAssociation.Parent.Name);
                    if (!string.IsNullOrEmpty(entityAssociation.Parent.DisplayName))
                    {
                        writer.WriteAttributeString("DisplayName", "http://devart.com/schemas/EntityDeveloper/1.0", entityAssociation.Parent.DisplayName);
                    }

                    WriteExtendedAttributes(writer, entityAssociation.Parent);

                    string baseString = entityAssociation.Parent.RelationClass.Name;
                    string replaceString = baseString;
                    int i = 1;
                    while (names.Contains(baseString))
                    {
                        baseString = replaceString + i;
                        i++;
                    }
                    names.Add(baseString);
                    if (entityAssociation.Parent.Access != MemberAccess.Public)
                    {
                        writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(MemberAccess), entityAssociation.Parent.Access));
                    }
                    if (!entityAssociation.Parent.DelayLoaded)
                    {
                        writer.WriteAttributeString("DelayLoaded", entityAssociation.Parent.DelayLoaded.ToString());
                    }
                    if (entityAssociation.Parent.InheritanceModifier != MemberInheritanceModifier.None)
                    {
                        writer.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), entityAssociation.Parent.InheritanceModifier));
                    }

                    // Keys are swapped compared with the parent side. ThisKey lists the child's
                    // properties and OtherKey the parent's, so each element names its own side
                    // first.
                    string thisKey = string.Empty;
                    for (i = 0; i < entityAssociation.Child.Properties.Count; i++)
                    {
                        if (i > 0)
                            thisKey += ",";
                        thisKey += entityAssociation.Child.Properties[i].Name;
                    }
                    writer.WriteAttributeString("ThisKey", thisKey);

                    string otherKey = string.Empty;
                    for (i = 0; i < entityAssociation.Parent.Properties.Count; i++)
                    {
                        if (i > 0)
                            otherKey += ",";
                        otherKey += entityAssociation.Parent.Properties[i].Name;
                    }
                    writer.WriteAttributeString("OtherKey", otherKey);

                    writer.WriteAttributeString("Type", entityAssociation.Parent.RelationClass.Name);

                    // Delete behaviour is written only when the association is not many-to-many,
                    // and the loader also ignores these attributes for many-to-many.
                    if (entityAssociation.Cardinality == AssociationCardinality.ManyToMany)
                    {
                        this.WriteManyToManyAssociationAttributes(writer, entityAssociation.Child);
                    }
                    else
                    {
                        if (entityAssociation.DeleteRule != AssociationDeleteAction.None)
                        {
                            // The enum member name is written, and LoadAssociation parses it back
                            // with Enum.Parse.
                            writer.WriteAttributeString("DeleteRule", entityAssociation.DeleteRule.ToString());
                        }
                        if (entityAssociation.Cascade)
                        {
                            writer.WriteAttributeString("Cascade", "true");
                        }
                        if (entityAssociation.DeleteOnNull)
                        {
                            writer.WriteAttributeString("DeleteOnNull", "true");
                        }
                    }

                    // This flag tells LoadAssociation which end the element describes and
                    // therefore which relation property the attributes belong to.
                    writer.WriteAttributeString("IsForeignKey", "true");
                    switch (entityAssociation.Cardinality)
                    {
                        case AssociationCardinality.OneToOne:
                            writer.WriteAttributeString("Cardinality", "One");
                            break;
                        case AssociationCardinality.ManyToMany:
                            writer.WriteAttributeString("Cardinality", "Many");
                            break;
                    }
                    WriteDocumentationIfNeeded(writer, entityAssociation.Parent.Documentation);
                    SaveModelObjectAttributes(writer, entityAssociation.Parent);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the link table and the link columns of a many-to-many member. LinkThisKey comes
        /// from this relation property and LinkOtherKey from the opposite one. Example: link
        /// columns [OrderId] and [ProductId, Variant] give "OrderId" and "ProductId,Variant".
        /// LoadManyToManyAssociationAttribute splits them back on commas.
        /// </summary>
        private void WriteManyToManyAssociationAttributes(XmlTextWriter writer, EntityRelationProperty relationProperty)
        {
            EntityAssociation entityAssociation = (EntityAssociation)relationProperty.Association;

            writer.WriteAttributeString("LinkTableName", entityAssociation.JoinTable);

            string thisKey = string.Empty;
            for (int i = 0; i < relationProperty.LinkColumns.Count; i++)
            {
                if (i > 0)
                    thisKey += ",";
                thisKey += relationProperty.LinkColumns[i];
            }
            writer.WriteAttributeString("LinkThisKey", thisKey);

            string otherKey = string.Empty;
            for (int i = 0; i < ((EntityRelationProperty)relationProperty.OppositeRelationProperty).LinkColumns.Count; i++)
            {
                if (i > 0)
                    otherKey += ",";
                otherKey += ((EntityRelationProperty)relationProperty.OppositeRelationProperty).LinkColumns[i];
            }
            writer.WriteAttributeString("LinkOtherKey", otherKey);
        }

        /// <summary>
        /// Adds IsDbGenerated as "True" or "False" to the base attributes. The custom branch of
        /// LoadIdGenerator parses it back.
        /// </summary>
        protected override void SaveCutomIdGeneratorAttributes(XmlWriter writer, IdGenerator generator)
        {
            base.SaveCutomIdGeneratorAttributes(writer, generator);
            writer.WriteAttributeString("IsDbGenerated", ((EntityCustomGenerator)generator).IsDbGenerated.ToString());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes one method as a Function element. It contains the method's attributes, parameters
        /// and then its return description, whose shape depends on MethodType.
        /// </summary>
        private void SaveMethod(XmlTextWriter writer, EntityMethod method)
        {
            writer.WriteStartElement("Function");
            writer.WriteAttributeString("Name", method.Source);
            writer.WriteAttributeString("Method", method.Name);
            // IsComposable marks pipelined methods and functions. When loading, its presence lets
            // LoadMethod read a scalar Return type and marks the method pipelined if an
            // ElementType follows.
            if (method.Pipelined || method.MethodType == MethodType.Function)
            {
                writer.WriteAttributeString("IsComposable", "true");
            }
            if (method.Access != MemberAccess.Public)
            {
                writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(MemberAccess), method.Access));
            }
            if (method.InheritanceModifier != MemberInheritanceModifier.None)
            {
                writer.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), method.InheritanceModifier));
            }

            WriteExtendedAttributes(writer, method);
            WriteDocumentationIfNeeded(writer, method.Documentation);
            SaveModelObjectAttributes(writer, method);

            foreach (EntityMethodParameter parameter in method.Parameters)
            {
                writer.WriteStartElement("Parameter");
                // Name holds the database parameter name and Parameter the member name. When they
                // are the same, or Source is empty, only Name is written and the loader uses it
                // for both.
                if (!string.IsNullOrEmpty(parameter.Source) && parameter.Name != parameter.Source)
                {
                    writer.WriteAttributeString("Name", parameter.Source);
                    writer.WriteAttributeString("Parameter", parameter.Name);
                }
                else
                {
                    writer.WriteAttributeString("Name", parameter.Name);
                }
                writer.WriteAttributeString("Type", parameter.Type.ToString());
                writer.WriteAttributeString("DbType", parameter.DbType);

                // Input is the implied direction and writes nothing. LoadMethod starts every
                // parameter as Input.
                switch (parameter.Direction)
                {
                    case ParameterDirection.InputOutput:
                        writer.WriteAttributeString("Direction", "InOut");
                        break;
                    case ParameterDirection.Output:
                        writer.WriteAttributeString("Direction", "Out");
                        break;
                }

                SaveParameterModelFirstAttributes(writer, parameter);

                // A position of -1 means the parameter has none, and no attribute is written.
                if (parameter.ProcedurePosition != -1)
                {
                    writer.WriteAttributeString("ProcedurePosition", parameter.ProcedurePosition.ToString());
                }

                writer.WriteEndElement();
            }

            // Table-valued functions return one complex type, written as ElementType Type. Store
            // functions return one class, referenced by its XmlID. Stored procedures may return
            // several result types, each written in turn. Any other method writes a scalar Return.
            if (method.MethodType == MethodType.UserDefinedTableFunction)
            {
                this.SaveComplexTypeReturnTypeMethod(writer, (EntityComplexType)method.ReturnType);
            }
            else if (method.MethodType == MethodType.StoreFunction)
            {
                this.SaveClassReturnTypeMethod(writer, (EntityClass)method.ReturnType);
            }
            else if (method.MethodType == MethodType.StoredProcedure)
            {
                // For stored procedures ReturnType holds a list of result types. Classes are
                // referenced by XmlID and complex types by name.
                foreach (BaseClass retType in (IList<BaseClass>)method.ReturnType)
                {
                    if (retType is Class)
                    {
                        this.SaveClassReturnTypeMethod(writer, (EntityClass)retType);
                    }
                    else
                    {
                        this.SaveComplexTypeReturnTypeMethod(writer, (EntityComplexType)retType);
                    }
                }
            }
            else
            {
                writer.WriteStartElement("Return");
                writer.WriteAttributeString("Type", method.ReturnType.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Refers to a complex return type by its ToString text. ReadElementType matches it against
        /// ToString of the model's complex types.
        /// </summary>
        private void SaveComplexTypeReturnTypeMethod(XmlTextWriter writer, EntityComplexType complexType)
        {
            writer.WriteStartElement("ElementType");
            writer.WriteAttributeString("Type", complexType.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Refers to a class return type by the XmlID set in SaveClass earlier in the same save.
        /// When the class has no XmlID, no ElementType is written for it.
        /// </summary>
        protected virtual void SaveClassReturnTypeMethod(XmlTextWriter writer, EntityClass cls)
        {
            if (!string.IsNullOrEmpty(cls.XmlID))
            {
                writer.WriteStartElement("ElementType");
                writer.WriteAttributeString("IdRef", cls.XmlID);
                writer.WriteEndElement();
            }
        }

        private void SaveMethodMapping(XmlTextWriter writer, EntityClassMethodMapping methodMapping)
        {
            if (methodMapping.Method != null)
            {
                switch (methodMapping.Behavior)
                {
                    case ClassMethodMappingBehavior.Insert:
                        writer.WriteStartElement("InsertFunction");
                        break;
                    case ClassMethodMappingBehavior.Update:
                        writer.WriteStartElement("UpdateFunction");
                        break;
                    case ClassMethodMappingBehavior.Delete:
                        writer.WriteStartElement("DeleteFunction");
                        break;
                }
                writer.WriteAttributeString("FunctionId", methodMapping.Method.Name);

                foreach (EntityClassMethodMappingArgument argumentMapping in methodMapping.ArgumentMappings)
                {
                    if (argumentMapping.Property != null)
                    {
                        writer.WriteStartElement("Argument");
                        writer.WriteAttributeString("Parameter", argumentMapping.Parameter.Name);
                        writer.WriteAttributeString("Member", argumentMapping.Property.Name);
                        if (argumentMapping.RowVersion != RowVersion.None)
                        {
                            writer.WriteAttributeString("Version", argumentMapping.RowVersion.ToString());
                        }
                        writer.WriteEndElement();
                    }
                }

                if (methodMapping.ReturnProperty != null)
                {
                    writer.WriteStartElement("Return");
                    writer.WriteAttributeString("Member", methodMapping.ReturnProperty.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        #endregion
        #region LoadModel
        /// <summary>
        /// Loads the document in two phases. Phase one reads every element, creating objects and
        /// recording unresolved names. Phase two resolves those names in a fixed order: association
        /// classes, association keys, missing keys from primary keys, method mappings, complex and
        /// enum types, and finally column overrides. The last step relies on the complex types
        /// being resolved already.
        /// </summary>
        public override void LoadModel(Stream stream)
        {
            // Each entry pairs the related class name from an Association Type attribute with the
            // relation property that must point to that class.
            var assotiationClassFixUp = new List<KeyValuePair<string, EntityRelationProperty>>();
            // Each entry pairs a comma-separated list of key names from ThisKey or OtherKey with
            // the relation property that receives those properties.
            var associationPropertyFixUp = new List<KeyValuePair<string, EntityRelationProperty>>();
            // Pairs complex type names with properties. The three lists below hold enum type names
            // for properties, method returns and method parameters whose Type is not a built-in
            // data type name.
            var complexTypePropertyFixUp = new List<KeyValuePair<string, EntityProperty>>();
            var methodReturnFixUp = new List<KeyValuePair<string, EntityMethod>>();
            var enumTypePropertyFixUp = new List<KeyValuePair<string, EntityProperty>>();
            var methodParameterFixUp = new List<KeyValuePair<string, EntityMethodParameter>>();
            // Column overrides read from TypeMapping elements. They can only be attached once the
            // complex property types they pass through are resolved.
            var specificMappingFixUp = new List<EntityDacPropertyDeserializerSpecificMapping>();

            using (XmlTextReader rdr = new XmlTextReader(stream))
            {
                if (rdr != null)
                {
                    // A null XmlResolver stops the reader from fetching external entities or DTDs
                    // that the document refers to.
                    rdr.XmlResolver = null;
                    // This loop only sees elements that the handlers below do not consume. The
                    // Table, Type and Function handlers read ahead to their own end tags.
                    while (rdr.Read())
                    {
                        XmlNodeType nType = rdr.NodeType;
                        if (nType == XmlNodeType.Element)
                        {
                            // The lambda reads the current attribute's name and value and routes
                            // them to the model.
                            if (rdr.Name == "Database")
                                base.ReadAttributes(rdr, () => 
                                    {
                                        switch (rdr.Name)
                                        {
                                            // The provider on the root element is ignored. The
                                            // Connection element is where it is read.
                                            case "Provider":
                                                break;
                                            case "Database":
                                                this.Model.Database = rdr.Value;
                                                break;
                                            case "Name":
                                                this.Model.SetInternalName(rdr.Value);
                                                break;
                                            case "EntityContextName":
                                                // A model saved with no context name writes it empty.
                                                if (rdr.Value.Length > 0)
                                                    this.Model.ContextName = rdr.Value;
                                                break;
                                            // Only a true value changes anything. It sets the
                                            // FilePerClass property of the model's first template,
                                            // and when there is no template or no such property
                                            // the attribute is ignored.
                                            case "FilePerClass":
                                                bool value = bool.Parse(rdr.Value);
                                                if (value)
                                                {
                                                    var modelTemplate = this.Model.Settings.Templates.FirstOrDefault();
                                                    if (modelTemplate == null)
                                                        break;
                                                    var objPropVal = modelTemplate.Properties.FirstOrDefault(p => p.Property.Name == "FilePerClass");
                                                    if (objPropVal == null)
                                                        break;
                                                    objPropVal.Value = true;
                                                }
                                                break;
                                            default:
                                                // The xmlns:ed and default xmlns declarations are
                                                // not model data. Every other unknown root attribute
                                                // becomes an extended attribute of the model.
                                                if (rdr.LocalName == "ed" || rdr.LocalName == "xmlns")
                                                    break;

                                                ReadExtendedAttribute(rdr, this.Model);
                                                break;
                                        }
                                    }
                                );

                            // Provider and connection string are each applied only when present.
                            // An exception while assigning the connection string is swallowed, and
                            // the provider has already been set by then.
                            if (rdr.Name == "Connection")
                            {
                                if (rdr.GetAttribute("Provider") != null)
                                {
                                    this.Model.Connection.ProviderName = rdr.GetAttribute("Provider");
                                }
                                try
                                {
                                    if (rdr.GetAttribute("ConnectionString") != null)
                                    {
                                        this.Model.Connection.ConnectionString = rdr.GetAttribute("ConnectionString");
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // Name is the class's table and Member its entity set. Both are passed
                            // to LoadClass for the root Type of this Table.
                            if (rdr.Name == "Table")
                            {

                                string source = string.Empty;
                                if (rdr.GetAttribute("Name") != null)
                                {
                                    source = rdr.GetAttribute("Name");
                                }
                                string entitySet = rdr.GetAttribute("Member");

                                EntityClass cls = null;
                                // Reads the Table's children up to its end tag. Nested Type
                                // elements for derived classes are consumed inside LoadClass, so
                                // only the root Type and the function mappings show up here.
                                while (rdr.Read())
                                {
                                    XmlNodeType nType2 = rdr.NodeType;
                                    if (nType2 == XmlNodeType.Element)
                                    {
                                        if (rdr.Name == "Type")
                                        {
                                            List<EntityInheritance> inheritances = new List<EntityInheritance>();
                                            EntityClass defaultInheritance = null;
                                            // Each Table starts a fresh inheritances list and
                                            // default for its hierarchy. LoadClass adds derived
                                            // classes to the model itself, so they are in the
                                            // model before the root is added on the next line.
                                            cls = this.LoadClass(rdr, source, entitySet, null, inheritances, assotiationClassFixUp,
                                                associationPropertyFixUp, complexTypePropertyFixUp, enumTypePropertyFixUp, specificMappingFixUp, ref defaultInheritance);
                                            this.Model.AddClass(cls);
                                        }
                                        else if (rdr.Name == "InsertFunction" ||
                                                 rdr.Name == "UpdateFunction" ||
                                                 rdr.Name == "DeleteFunction")
                                        {
                                            // A function mapping attaches to the class read before
                                            // it, so a Table whose mapping precedes its Type is
                                            // rejected with the line number.
                                            if (cls == null)
                                                throw new ParseModelException(string.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.", "Type", rdr.Name, rdr.LineNumber));

                                            if (rdr.Name == "InsertFunction")
                                                this.LoadMethodMapping(rdr, cls.InsertMethodMapping);
                                            else if (rdr.Name == "UpdateFunction")
                                                this.LoadMethodMapping(rdr, cls.UpdateMethodMapping);
                                            else if (rdr.Name == "DeleteFunction")
                                                this.LoadMethodMapping(rdr, cls.DeleteMethodMapping);
                                        }
                                    }
                                    if (rdr.NodeType == XmlNodeType.EndElement && rdr.Name == "Table")
                                    {
                                        break;
                                    }
                                }
                            }

                            // Reached for Type elements outside any Table, because the Table
                            // handler has moved the reader past its own Type elements. Such a Type
                            // is a complex type.
                            if (rdr.Name == "Type")
                            {
                                EntityComplexType complexType = this.LoadComplexType(rdr, complexTypePropertyFixUp,
                                                                                     enumTypePropertyFixUp);

                                if (complexType != null)
                                {
                                    this.Model.AddComplexType(complexType);
                                }
                            }

                            if (rdr.Name == "EnumType")
                            {
                                EnumType type = this.LoadEnumType(rdr);
                                if (type != null)
                                {
                                    this.Model.AddEnumType(type);
                                }
                            }

                            // Functions come after Tables in saved files, which lets LoadMethod
                            // resolve ElementType IdRef against classes that are already loaded.
                            if (rdr.Name == "Function")
                            {
                                EntityMethod method = this.LoadMethod(rdr, methodReturnFixUp, methodParameterFixUp);
                                this.Model.AddMethod(method);
                            }

                            else if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Model-level attribute elements in the ed namespace.
                                base.LoadModelObjectAttribute(rdr, this.Model);
                            }
                        }
                    }
                }
            }

            // Resolves the related class of relation properties whose class is still null. A null
            // class means the element for the opposite end was never read. That opposite end was
            // only named by the single element that was read, so it is marked as not generated.
            // Lookup tries classes by name, then the base and derived classes of inheritances, and
            // throws if nothing matches.
            foreach (KeyValuePair<string, EntityRelationProperty> item in assotiationClassFixUp)
            {
                string type = item.Key;
                var prop = item.Value;
                if(prop.RelationClass == null)
                {
                    prop.OppositeRelationProperty.Generate = false;
                    foreach (EntityClass cls in this.Model.Classes)
                    {
                        if (cls.Name == type)
                        {
                            prop.RelationClass = cls;
                            break;
                        }
                    }
                    if (prop.RelationClass == null)
                    {
                        foreach (EntityInheritance inher in this.Model.Inheritances)
                        {
                            if (inher.BaseClass.Name == type)
                            {
                                prop.RelationClass = (inher.BaseClass as EntityClass);
                                break;
                            }
                            if (inher.DerivedClass.Name == type)
                            {
                                prop.RelationClass = (inher.DerivedClass as EntityClass);
                                break;
                            }
                        }
                        if(prop.RelationClass == null)
                            throw new Exception("Can't load assotiation class.");
                    }
                }
            }

            // Fills key properties from the comma-separated names, looking in both own and
            // inherited properties. A relation property that already has properties is skipped,
            // because both halves of an association queue keys for both ends. Names that match no
            // property are dropped.
            foreach (KeyValuePair<string, EntityRelationProperty> item in associationPropertyFixUp)
            {
                string names = item.Key;
                var prop = item.Value;

                if (prop.RelationClass != null)
                {
                    if (prop.Properties.Count == 0)
                    {
                        string[] propertyNames = names.Split(',');
                        foreach (string propName in propertyNames)
                        {
                            EntityProperty property = prop.RelationClass.Properties.Union(prop.RelationClass.BaseProperties).FirstOrDefault(pr => pr.Name == propName) as EntityProperty;
                            if (property != null)
                            {
                                prop.Properties.Add(property);
                            }
                        }
                    }
                }
                else
                    throw new Exception("Can't load assotiation property.");
            }
            // When only one end has keys, the other end is given primary key properties of its own
            // class, up to the same count. Example: Child has [CustomerId] and Parent none, so
            // Parent gets the first primary key property of its class.
            foreach (EntityAssociation association in this.Model.Associations)
            {
                if (association.Parent.Properties.Count == 0 && association.Child.Properties.Count != 0)
                {
                    this.AddAssociationPropertyWithPrimaryKey(association.Parent, association.Child.Properties.Count);
                }
                else if (association.Parent.Properties.Count != 0 && association.Child.Properties.Count == 0)
                {
                    this.AddAssociationPropertyWithPrimaryKey(association.Child, association.Parent.Properties.Count);
                }
            }
            // Method mappings were read with placeholder methods that carry only a name. All
            // Functions are loaded by now, so the real methods can be found.
            foreach (EntityClass classObj in this.Model.Classes)
            {
                if (EntityClassMethodMapping.MappingExists(classObj))
                {
                    this.FixMethodMapping(classObj.InsertMethodMapping);
                    this.FixMethodMapping(classObj.UpdateMethodMapping);
                    this.FixMethodMapping(classObj.DeleteMethodMapping);
                }
            }

            // Complex property types are matched by ToString. An unmatched name leaves the
            // property's type unchanged.
            foreach (KeyValuePair<string, EntityProperty> item in complexTypePropertyFixUp)
            {
                string type = item.Key;
                var prop = item.Value;
                ComplexType propType = this.Model.ComplexTypes.FirstOrDefault(t => t.ToString() == type);

                if (propType != null)
                {
                    prop.Type = propType;
                }
            }

            // Properties whose Type was not a built-in data type name are matched against enum
            // types by ToString. An unmatched name leaves the type unchanged.
            foreach (KeyValuePair<string, EntityProperty> item in enumTypePropertyFixUp)
            {
                string type = item.Key;
                var prop = item.Value;
                EnumType propType = this.Model.EnumTypes.FirstOrDefault(t => t.ToString() == type);

                if (propType != null)
                {
                    prop.Type = propType;
                }
            }

            // Method parameters with a non-built-in Type are resolved against enum types the same
            // way.
            foreach (KeyValuePair<string, EntityMethodParameter> item in methodParameterFixUp)
            {
                string type = item.Key;
                var param = item.Value;
                EnumType propType = this.Model.EnumTypes.FirstOrDefault(t => t.ToString() == type);

                if (propType != null)
                {
                    param.Type = propType;
                }
            }

            // Scalar method return types that are not built-in data type names are resolved
            // against enum types.
            foreach (KeyValuePair<string, EntityMethod> item in methodReturnFixUp)
            {
                string type = item.Key;
                var method = item.Value;

                EnumType propType = this.Model.EnumTypes.FirstOrDefault(t => t.ToString() == type);

                if (propType != null)
                {
                    method.ReturnType = propType;
                }
            }

            // Runs last because walking the override paths casts each property's Type to a class,
            // which needs the complex types resolved above.
            this.SpecificMappingFixUp(specificMappingFixUp);
        }

        /// <summary>
        /// Attaches each column override read from a TypeMapping. It walks the property path from
        /// the owner, going into each property's type and collecting the properties as the key. It
        /// then finds the target property in the last type. Missing table, column or DbType values
        /// are taken from the property's own column mapping. Example: owner Customer, path
        /// [Address], property City, column "BILL_CITY" with no DbType gives key [Address] and
        /// takes table and DbType from City's mapping. A path that breaks anywhere is dropped.
        /// </summary>
        private void SpecificMappingFixUp(List<EntityDacPropertyDeserializerSpecificMapping> specificMappingFixUp)
        {
            foreach (EntityDacPropertyDeserializerSpecificMapping specificMapping in specificMappingFixUp)
            {
                Collection<object> propList = new Collection<object>();
                bool find = true;
                BaseClass parent = specificMapping.Owner;

                foreach (string partPath in specificMapping.PropertyPath)
                {
                    var prop = parent.Properties.FirstOrDefault(p => p.Name == partPath);
                    if (prop != null)
                    {
                        // Each path segment must be a complex property, because its type becomes
                        // the class searched for the next segment.
                        parent = (BaseClass)prop.Type;
                        propList.Add(prop);
                    }
                    else
                    {
                        find = false;
                        break;
                    }
                }

                if (find)
                {
                    EntityProperty mapedProperty = parent.Properties.FirstOrDefault(p => p.Name == specificMapping.Property)
                        as EntityProperty;

                    if (mapedProperty != null)
                    {
                        EntityMappingColumnObject columnInfo = specificMapping.Column;
                        EntityMappingColumnObject originColumn = (EntityMappingColumnObject)mapedProperty.PropertyMapping.Source;
                        string tableName = !string.IsNullOrEmpty(columnInfo.Table) ? columnInfo.Table : originColumn.Table;
                        string columnName = !string.IsNullOrEmpty(columnInfo.Name) ? columnInfo.Name : originColumn.Name;
                        string dbType = !string.IsNullOrEmpty(columnInfo.DbType) ? columnInfo.DbType : originColumn.DbType;
                        mapedProperty.PropertyMapping.SpecificSource.Add(new MapperValue(new MapperKey(propList), specificMapping.Owner,
                            mapedProperty, new EntityMappingColumnObject(tableName, columnName, dbType)));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one class from a Type element, recursing into nested Type elements as derived
        /// classes. inheritance links this class to its base and is null for a Table root.
        /// inheritances collects every inheritance made in this hierarchy, so flags set lower down
        /// can reach them. defaultInheritance is shared by ref through the recursion.
        /// </summary>
        protected virtual EntityClass LoadClass(XmlTextReader rdr, string source, string entitySet, EntityInheritance inheritance,
                                                List<EntityInheritance> inheritances, List<KeyValuePair<string, EntityRelationProperty>> assotiationClassFixUp,
                                                List<KeyValuePair<string, EntityRelationProperty>> associationPropertyFixUp, 
                                                List<KeyValuePair<string, EntityProperty>> complexTypePropertyFixUp,
                                                List<KeyValuePair<string, EntityProperty>> enumTypePropertyFixUp,
                                                List<EntityDacPropertyDeserializerSpecificMapping> specificMappingFixUp,
                                                ref EntityClass defaultInheritance)
        {
            EntityClass classObj = new EntityClass();
            classObj.IntitializeModel(this.Model);
            if (!string.IsNullOrEmpty(source))
            {
                classObj.Source = source;
            }
            object inheritanceCode = null;
            EntityProperty discriminatorProperty = null;
            // The derived end is set before attributes are read, so a TableName attribute can set
            // this class's source through the inheritance.
            if (inheritance != null)
                inheritance.DerivedClass = classObj;
            if (rdr.Name == "Type")
            {
                bool isInheritanceDefault = false;
                // Table-per-type is detected before the attributes are read, because
                // InheritanceCode or IsInheritanceDefault may come before TableName and must be
                // ignored for table-per-type.
                bool isTPTInheritance = rdr.GetAttribute("TableName") != null;

                this.ReadAttributes(rdr, () =>
                {
                    string localName = rdr.LocalName;
                    switch (localName)
                    {
                        case "Name":
                            classObj.SetInternalName(rdr.Value);
                            break;
                        case "BaseType":
                            classObj.BaseType = rdr.Value;
                            break;
                        case "AccessModifier":
                            classObj.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), rdr.Value);
                            break;
                        case "Modifier":
                            classObj.InheritanceModifier = (ClassInheritanceModifier)Enum.Parse(typeof(ClassInheritanceModifier), rdr.Value);
                            break;
                        case "InheritanceGuid":
                            // The Guid is accepted without a namespace or in the ed namespace. It
                            // only applies to derived classes, since a root has no inheritance.
                            if ((string.IsNullOrEmpty(rdr.NamespaceURI) || string.Equals(rdr.NamespaceURI, "http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                && inheritance != null)
                            {
                                inheritance.Guid = rdr.Value;
                            }
                            break;
                        case "TableName":
                            // A TableName turns the inheritance into table-per-type and gives the
                            // derived class its own table.
                            if (isTPTInheritance && inheritance != null)
                            {
                                inheritance.Type = InheritanceType.TablePerType;
                                ((EntityClass)inheritance.DerivedClass).Source = rdr.Value;
                            }
                            break;
                        case "InheritanceCode":
                            // The code is kept locally so that child inheritances created below
                            // can inherit it as their base discriminator value. On a derived class
                            // it also becomes the inheritance's derived value.
                            if (!isTPTInheritance)
                            {
                                inheritanceCode = rdr.Value;
                                if (inheritance != null)
                                {
                                    inheritance.DerivedClassDiscriminatorValueInternal = inheritanceCode;
                                }
                            }
                            break;
                        case "IsInheritanceDefault":
                            if (!isTPTInheritance)
                            {
                                // A value is set on this inheritance and on every
                                // table-per-hierarchy inheritance gathered so far. True points
                                // them all at this class, and false clears them. Saved files only
                                // ever write true.
                                isInheritanceDefault = bool.Parse(rdr.Value);
                                if (inheritance != null)
                                {
                                    inheritance.InheritanceDefault = isInheritanceDefault ? classObj : null;
                                }
                                foreach (EntityInheritance inher in inheritances)
                                {
                                    if (inher.Type == InheritanceType.TablePerHierarchy)
                                        inher.InheritanceDefault = isInheritanceDefault ? classObj : null;
                                }
                            }
                            break;
                        case "Id":
                            classObj.XmlID = rdr.Value;
                            break;
                        default:
                            // A namespace in the ed namespace is applied only when non-empty.
                            // Every other unknown attribute becomes an extended attribute of the
                            // class.
                            if (rdr.LocalName == "Namespace" && rdr.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
                            {
                                if (!string.IsNullOrEmpty(rdr.Value))
                                {
                                    classObj.Namespace = rdr.Value;
                                }
                            }
                            else
                            {
                                ReadExtendedAttribute(rdr, classObj);
                            }
                            break;
                    }
                }
            );
                // Passed by ref, so each nested LoadClass call replaces it with its own result. A
                // sibling created later sees the value left by the last class read.
                defaultInheritance = isInheritanceDefault ? classObj : null;

                if (!rdr.IsEmptyElement)
                {
                    while (rdr.Read())
                    {
                        switch (rdr.NodeType)
                        {
                            case XmlNodeType.Element:
                                // Only derived classes have a base to join to, so only they
                                // process InheritanceColumn elements.
                                if(inheritance != null)
                                {
                                    ProcessTPTInheritanceTags(rdr, inheritance, inheritances);
                                }
                                if (rdr.Name == "Documentation")
                                {
                                    ReadDocumentation(rdr, classObj.Documentation);
                                }
                                if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    base.LoadModelObjectAttribute(rdr, classObj);
                                }
                                if (rdr.Name == "Column")
                                {
                                    // LoadProperty returns the new property and replaces
                                    // discriminatorProperty when the column has
                                    // IsDiscriminator="true". The check below is then true only
                                    // for that column.
                                    var currentDiscriminatorProperty = this.LoadProperty(rdr, classObj, complexTypePropertyFixUp,
                                                                                         enumTypePropertyFixUp, specificMappingFixUp,
                                                                                         ref discriminatorProperty);
                                    if (discriminatorProperty == currentDiscriminatorProperty)
                                    {
                                        // The discriminator column applies to this level's
                                        // inheritance and to every table-per-hierarchy inheritance
                                        // already in the hierarchy list.
                                        if (inheritance != null && inheritance.Type == InheritanceType.TablePerHierarchy)
                                            inheritance.DiscriminatorProperty = discriminatorProperty;
                                        foreach (EntityInheritance inher in inheritances)
                                        {
                                            if (inher.Type == InheritanceType.TablePerHierarchy)
                                                inher.DiscriminatorProperty = discriminatorProperty;
                                        }

                                    }
                                    classObj.AddProperty(currentDiscriminatorProperty);
                                }

                                if (rdr.Name == "Association")
                                {
                                    this.LoadAssociation(rdr, classObj, assotiationClassFixUp, associationPropertyFixUp);
                                }
                                // A nested Type is a derived class. A new inheritance is made with
                                // this class as base. For table-per-hierarchy it copies
                                // discriminator settings, either from this class's own
                                // table-per-hierarchy inheritance or, failing that, from the
                                // values read for this class.
                                if (rdr.Name == "Type")
                                {
                                    EntityInheritance inher = (EntityInheritance)Model.CreateNewInheritance();
                                    inher.BaseClass = classObj;

                                    if (rdr.GetAttribute("TableName") == null)
                                    {
                                        if (inheritance != null && inheritance.Type == InheritanceType.TablePerHierarchy)
                                        {
                                            inher.BaseClassDiscriminatorValueInternal = inheritance.BaseClassDiscriminatorValue;
                                            inher.InheritanceDefault = inheritance.InheritanceDefault;
                                            inher.DiscriminatorProperty = inheritance.DiscriminatorProperty;
                                        }
                                        else
                                        {
                                            if (inheritanceCode != null)
                                                inher.BaseClassDiscriminatorValueInternal = inheritanceCode;
                                            if (defaultInheritance != null)
                                                inher.InheritanceDefault = defaultInheritance;
                                            if (discriminatorProperty != null)
                                                inher.DiscriminatorProperty = discriminatorProperty;
                                        }
                                    }
                                    // The inheritance goes into the shared list before the
                                    // recursion, so flags read in the derived class can update it.
                                    // It is registered with the model after the derived class is
                                    // fully read.
                                    inheritances.Add(inher);
                                    EntityClass derivedClass = this.LoadClass(rdr, null, null, inher, inheritances, assotiationClassFixUp,
                                                                              associationPropertyFixUp, complexTypePropertyFixUp,
                                                                              enumTypePropertyFixUp, specificMappingFixUp,
                                                                              ref defaultInheritance);
                                    this.Model.AddInheritanceInternal(inher);
                                    this.Model.AddClass(derivedClass);
                                }
                                break;
                            case XmlNodeType.EndElement:
                                // Nested Types close inside their own recursive call, so the first
                                // end Type seen here belongs to this class. The entity set is
                                // applied only when given and different.
                                if (rdr.Name == "Type")
                                {
                                    if (!string.IsNullOrEmpty(entitySet))
                                    {
                                        if (classObj.EntitySet != entitySet)
                                            classObj.EntitySet = entitySet;
                                    }
                                    return classObj;
                                }
                                break;
                        }
                    }
                }
            }

            // Reached when the element was not a Type or had no children.
            if (!string.IsNullOrEmpty(entitySet))
            {
                if (classObj.EntitySet != entitySet)
                    classObj.EntitySet = entitySet;
            }
            return classObj;
        }

        /// <summary>
        /// InheritanceColumn is the only table-per-type child element handled. Other elements pass
        /// through.
        /// </summary>
        private void ProcessTPTInheritanceTags(XmlTextReader rdr, EntityInheritance inheritance, List<EntityInheritance> inheritances)
        {
            if (rdr.Name == "InheritanceColumn")
            {
                this.ReadInheritanceColumn(rdr, inheritance, inheritances);
            }
        }

        /// <summary>
        /// Adds one table-per-type join column mapping. The base property is looked up by its
        /// Source in the hierarchy's first base class, or in this inheritance's base when the list
        /// is empty. An unmatched or empty BaseName adds nothing, and a missing ThisName becomes an
        /// empty string.
        /// </summary>
        private void ReadInheritanceColumn(XmlTextReader rdr, EntityInheritance inheritance, List<EntityInheritance> inheritances)
        {
            string thisName = rdr.GetAttribute("ThisName");
            string baseName = rdr.GetAttribute("BaseName");
            EntityProperty baseProp = null;
            Class baseClass = inheritances.Count > 0 ? inheritances[0].BaseClass : inheritance.BaseClass;
            if (!string.IsNullOrEmpty(baseName) && baseClass != null)
            {
                baseProp = baseClass.Properties.OfType<EntityProperty>()
                                      .FirstOrDefault(p => p.Source == baseName);
            }
            if (baseProp != null)
            {
                inheritance.TPTColumnMappings.Add(new EntityInheritanceColumnMapping(baseProp, thisName != null ? thisName : string.Empty));
            }

        }

        /// <summary>
        /// Reads one Association element into the association with the same Name, creating it on
        /// first sight. This is how the parent-side and foreign-key-side elements of one
        /// association end up merged. Without a Name, null is returned.
        /// </summary>
        protected EntityAssociation LoadAssociation(XmlTextReader rdr, EntityClass cls,
                                                    List<KeyValuePair<string, EntityRelationProperty>> assotiationClassFixUp,
                                                    List<KeyValuePair<string, EntityRelationProperty>> associationPropertyFixUp)
        {
            EntityAssociation association = null;

            string associationName = null;
            if (rdr.GetAttribute("Name") != null)
            {
                associationName = rdr.GetAttribute("Name");
            }

            if (associationName == null)
                return null;

            association = (EntityAssociation)Model.Associations.FirstOrDefault(ass => ass.Name == associationName);
            if (association == null)
            {
                association = (EntityAssociation)Model.CreateNewAssociation();
                Model.Associations.Add(association);
            }
            // The Guid in the ed namespace wins over an unqualified one.
            if (rdr.GetAttribute("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0") != null)
                association.Guid = rdr.GetAttribute("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0");
            else if (rdr.GetAttribute("AssociationGuid") != null)
                association.Guid = rdr.GetAttribute("AssociationGuid");

            bool isForeignKey = false;
            if (rdr.GetAttribute("IsForeignKey") != null)
            {
                isForeignKey = bool.Parse(rdr.GetAttribute("IsForeignKey"));
            }
            // Cardinality is read before the other attributes so that the many-to-many checks in
            // the lambdas hold whatever the attribute order. "one" and "many" are matched without
            // regard to case, and other values are ignored.
            if (rdr.GetAttribute("Cardinality") != null)
            {
                if (rdr.GetAttribute("Cardinality").ToLower() == "one")
                {
                    association.Cardinality = AssociationCardinality.OneToOne;
                }
                else if (rdr.GetAttribute("Cardinality").ToLower() == "many")
                {
                    association.Cardinality = AssociationCardinality.ManyToMany;
                }
            }

            // Without IsForeignKey this class is the parent, and the attributes describe the Child
            // member. Its class comes from Type through fix-up.
            if (!isForeignKey)
            {
                association.Parent.InternalRelationClass = cls;
                // Generate is set for the end this element describes. The fix-up turns the other
                // end off when no element for it is ever read.
                association.Child.Generate = true;

                this.ReadAttributes(rdr, () =>
                    {
                        switch (rdr.Name)
                        {
                            case "Name":
                                break;
                            case "Member":
                                association.Child.SetInternalName(rdr.Value);
                                break;
                            case "Type":
                                assotiationClassFixUp.Add(new KeyValuePair<string, EntityRelationProperty>(rdr.Value, association.Child));
                                break;
                            case "AccessModifier":
                                association.Child.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                                break;
                            case "DelayLoaded":
                                association.Child.DelayLoaded = bool.Parse(rdr.Value);
                                break;
                            case "Modifier":
                                association.Child.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                                break;
                            case "IsForeignKey":
                                break;
                            case "ThisKey":
                                // Keys are queued by end. ThisKey names the parent's properties
                                // and OtherKey the child's, matching what SaveAssociations writes
                                // on this side.
                                associationPropertyFixUp.Add(new KeyValuePair<string, EntityRelationProperty>(rdr.Value, association.Parent));
                                break;
                            case "OtherKey":
                                associationPropertyFixUp.Add(new KeyValuePair<string, EntityRelationProperty>(rdr.Value, association.Child));
                                break;
                            case "Cardinality":
                                break;
                            default:
                                if (rdr.LocalName == "DisplayName" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    association.Child.DisplayName = rdr.Value;
                                }
                                else if (association.Cardinality == AssociationCardinality.ManyToMany && this.LoadManyToManyAssociationAttribute(rdr, association.Parent))
                                {
                                }
                                else if (rdr.LocalName == "AssociationGuid")
                                {
                                }
                                else
                                {
                                    ReadExtendedAttribute(rdr, association.Child);
                                }
                                break;
                        }
                    }
                );
            }
            else
            {
                // With IsForeignKey this class is the child. The attributes describe the Parent
                // member, and ThisKey and OtherKey swap ends compared with the branch above.
                association.Child.InternalRelationClass = cls;
                association.Parent.Generate = true;

                this.ReadAttributes(rdr, () =>
                    {
                        switch (rdr.Name)
                        {
                            case "Name":
                                break;
                            case "Member":
                                association.Parent.SetInternalName(rdr.Value);
                                break;
                            case "Type":
                                assotiationClassFixUp.Add(new KeyValuePair<string, EntityRelationProperty>(rdr.Value, association.Parent));
                                break;
                            case "AccessModifier":
                                association.Parent.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                                break;
                            case "DelayLoaded":
                                association.Parent.DelayLoaded = bool.Parse(rdr.Value);
                                break;
                            case "Modifier":
                                association.Parent.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                                break;
                            case "IsForeignKey":
                                break;
                            case "ThisKey":
                                associationPropertyFixUp.Add(new KeyValuePair<string, EntityRelationProperty>(rdr.Value, association.Child));
                                break;
                            case "OtherKey":
                                associationPropertyFixUp.Add(new KeyValuePair<string, EntityRelationProperty>(rdr.Value, association.Parent));
                                break;
                            case "Cardinality":
                                break;
                            case "DeleteRule":
                                // Delete behaviour is ignored for many-to-many, like
                                // SaveAssociations, which never writes it there.
                                if (association.Cardinality != AssociationCardinality.ManyToMany)
                                    association.DeleteRule = (AssociationDeleteAction)Enum.Parse(typeof(AssociationDeleteAction), rdr.Value);
                                break;
                            case "Cascade":
                                if (association.Cardinality != AssociationCardinality.ManyToMany)
                                    association.CascadeInternal = bool.Parse(rdr.Value);
                                break;
                            case "DeleteOnNull":
                                if (association.Cardinality != AssociationCardinality.ManyToMany)
                                    association.DeleteOnNull = bool.Parse(rdr.Value);
                                break;
                            default:
                                if (rdr.LocalName == "DisplayName" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    association.Parent.DisplayName = rdr.Value;
                                }
                                else if (association.Cardinality == AssociationCardinality.ManyToMany && this.LoadManyToManyAssociationAttribute(rdr, association.Child))
                                {
                                }
                                else if (rdr.LocalName == "AssociationGuid")
                                {
                                }
                                else
                                {
                                    ReadExtendedAttribute(rdr, association.Parent);
                                }
                                break;
                        }
                    }
                );
            }
            // The name is set after the attributes, whether the association is new or found.
            association.Name = associationName;

            if (!rdr.IsEmptyElement)
            {
                while (rdr.Read())
                {
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (rdr.Name == "Documentation")
                            {
                                // Documentation and attribute elements belong to the member this
                                // element describes: Parent for the foreign-key side, Child
                                // otherwise.
                                this.ReadDocumentation(rdr, isForeignKey ? association.Parent.Documentation : association.Child.Documentation);
                            }
                            if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                            {
                                base.LoadModelObjectAttribute(rdr, isForeignKey ? association.Parent : association.Child);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (rdr.LocalName == "Association")
                            {
                                return association;
                            }
                            break;
                    }
                }
            }
            return association;
        }

        /// <summary>
        /// Handles the many-to-many link attributes and returns true when one was consumed.
        /// LinkThisKey belongs to this relation property and LinkOtherKey to the opposite one.
        /// Example: "OrderId,LineNo" becomes [OrderId, LineNo].
        /// </summary>
        private bool LoadManyToManyAssociationAttribute(XmlTextReader rdr, EntityRelationProperty relationProperty)
        {
            switch (rdr.Name)
            {
                case "LinkTableName":
                    ((EntityAssociation)relationProperty.Association).JoinTable = rdr.Value;
                    return true;
                case "LinkThisKey":
                    relationProperty.LinkColumns = new List<string>(rdr.Value.Split(','));
                    return true;
                case "LinkOtherKey":
                    ((EntityRelationProperty)relationProperty.OppositeRelationProperty).LinkColumns = new List<string>(rdr.Value.Split(','));
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Builds a complex type from a top-level Type element. Any TypeMapping under its columns
        /// is read into a list that is discarded, and discriminator flags are ignored.
        /// </summary>
        private EntityComplexType LoadComplexType(XmlTextReader rdr, List<KeyValuePair<string, EntityProperty>> complexTypePropertyFixUp, List<KeyValuePair<string, EntityProperty>> enumTypePropertyFixUp)
        {
            EntityComplexType type = new EntityComplexType();
            type.IntitializeModel(this.Model);

            this.ReadAttributes(rdr, () =>
                {
                    switch (rdr.Name)
                    {
                        case "Name":
                            type.SetInternalName(rdr.Value);
                            break;
                        case "Member":
                            // Member names the type only when Name has not set a name yet.
                            if (string.IsNullOrEmpty(type.Name))
                                type.SetInternalName(rdr.Value);
                            break;
                        case "AccessModifier":
                            type.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), rdr.Value);
                            break;
                        default:
                            if (rdr.LocalName == "Namespace" && rdr.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
                            {
                                if (!string.IsNullOrEmpty(rdr.Value))
                                {
                                    type.Namespace = rdr.Value;
                                }
                            }
                            else
                            {
                                ReadExtendedAttribute(rdr, type);
                            }
                            break;
                    }
                }
            );

            if (rdr.IsEmptyElement)
                return type;

            while (rdr.Read())
            {
                switch (rdr.NodeType)
                {
                    case XmlNodeType.Element:

                        if (rdr.Name == "Documentation")
                        {
                            this.ReadDocumentation(rdr, type.Documentation);
                        }

                        if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                        {
                            base.LoadModelObjectAttribute(rdr, type);
                        }

                        if (rdr.Name == "Column")
                        {
                            EntityProperty discriminatorProperty = null;
                            EntityProperty currentDiscriminatorProperty = this.LoadProperty(rdr, type, complexTypePropertyFixUp, enumTypePropertyFixUp, new List<EntityDacPropertyDeserializerSpecificMapping>(), ref discriminatorProperty);
                            type.AddProperty(currentDiscriminatorProperty);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (rdr.Name == "Type")
                        {
                            return type;
                        }
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// The enum's name is replaced by the full name written by SaveEnumTypeAdditonalAttributes.
        /// Returning true reports the attribute as consumed.
        /// </summary>
        protected override bool LoadEnumTypeAdditonalAttribute(XmlReader reader, EnumType type)
        {
            if (reader.Name == "Type")
            {
                type.SetInternalName(reader.GetAttribute("Type"));
                return true;
            }
            return false;
        }


        /// <summary>
        /// Builds a property from a Column element. IsValueType is read up front, because several
        /// attributes are handled differently for complex properties and attribute order is not
        /// fixed. A discriminator flag is passed out through discriminatorProperty. TypeMapping
        /// overrides and a Generator are read from child elements.
        /// </summary>
        protected EntityProperty LoadProperty(XmlTextReader rdr, BaseClass parent, List<KeyValuePair<string, EntityProperty>> complexTypePropertyFixUp,
                                              List<KeyValuePair<string, EntityProperty>> enumTypePropertyFixUp,
                                              List<EntityDacPropertyDeserializerSpecificMapping> specificMappingFixUp, ref EntityProperty discriminatorProperty)
        {
            EntityProperty prop = (EntityProperty)this.Model.CreateNewProperty();
            prop.ParentClass = parent;

            bool complexType = false;
            if (rdr.GetAttribute("IsValueType") != null)
            {
                complexType = bool.Parse(rdr.GetAttribute("IsValueType"));
            }

            EntityProperty tmpDiscriminatorProperty = null;
            this.ReadAttributes(rdr, () =>
                {
                    switch (rdr.Name)
                    {
                        case "Name":
                            prop.Source = rdr.Value;
                            break;
                        case "Member":
                            prop.SetInternalName(rdr.Value);
                            break;
                        case "AccessModifier":
                            prop.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                            break;
                        case "GetterAccess":
                            prop.GetterAccess = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                            break;
                        case "SetterAccess":
                            prop.SetterAccess = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                            break;
                        case "Modifier":
                            prop.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                            break;
                        case "AutoSync":
                            if (!complexType)
                                prop.AutoSync = (EntityPropertyAutoSync)Enum.Parse(typeof(EntityPropertyAutoSync), rdr.Value);
                            break;
                        case "Type":
                            if (!complexType)
                            {
                                // A name that is an EntityDataType member is parsed directly. Any
                                // other name is queued and resolved against enum types once they
                                // are loaded.
                                if (Enum.GetNames(typeof(EntityDataType)).Contains(rdr.Value))
                                {
                                    prop.Type = (EntityDataType)Enum.Parse(typeof(EntityDataType), rdr.Value);
                                }
                                else
                                {
                                    enumTypePropertyFixUp.Add(new KeyValuePair<string, EntityProperty>(rdr.Value, prop));
                                }
                            }
                            else
                            {
                                // Complex property types are always queued, because complex types
                                // are usually read after the Tables.
                                complexTypePropertyFixUp.Add(new KeyValuePair<string, EntityProperty>(rdr.Value, prop));
                            }
                            break;
                        case "DbType":
                            if (!complexType)
                                prop.SetServerDataTypeInternal(rdr.Value);
                            break;
                        case "IsReadOnly":
                            if (!complexType)
                                prop.ReadOnly = bool.Parse(rdr.Value);
                            break;
                        case "IsPrimaryKey":
                            if (!complexType && !prop.IsComplexParent)
                                prop.PrimaryKey = bool.Parse(rdr.Value);
                            break;
                        case "CanBeNull":
                            if (!complexType)
                                prop.Nullable = bool.Parse(rdr.Value);
                            // ValidateRequired follows the current Nullable value. This check runs
                            // even when the assignment above was skipped for a complex property.
                            if (!prop.Nullable)
                            {
                                prop.ValidateRequired = true;
                            }
                            break;
                        case "IsVersion":
                            if (!complexType)
                                prop.IsVersion = bool.Parse(rdr.Value);
                            break;
                        case "Unique":
                            if (!complexType)
                                prop.Unique = bool.Parse(rdr.Value);
                            break;
                        case "UpdateCheck":
                            if (!complexType)
                                prop.UpdateCheck = (EntityUpdateCheck)Enum.Parse(typeof(EntityUpdateCheck), rdr.Value);
                            break;
                        case "IsDiscriminator":
                            if (!complexType)
                            {
                                // Held locally and copied out after the attributes, so a false
                                // flag does not clear a discriminator found on an earlier column.
                                tmpDiscriminatorProperty = bool.Parse(rdr.Value) ? prop : null;
                            }
                            break;
                        case "DefaultValue":
                            if (!complexType)
                                prop.DefaultValue = rdr.Value;
                            break;
                        case "DefaultValueType":
                            if (!complexType)
                                prop.Default.Type = (EntityPropertyDefaultType)Enum.Parse(typeof(EntityPropertyDefaultType), rdr.Value);
                            break;
                        case "Unicode":
                            if (!complexType)
                                prop.Unicode = bool.Parse(rdr.Value);
                            break;
                        case "FixedLength":
                            if (!complexType)
                                prop.FixedLength = bool.Parse(rdr.Value);
                            break;
                        case "MaxLength":
                            if (!complexType)
                                prop.MaxLength = rdr.Value.ToLower() == "max" ? int.MaxValue : int.Parse(rdr.Value);
                            break;
                        case "Scale":
                            if (!complexType)
                                prop.Scale = int.Parse(rdr.Value);
                            break;
                        case "Precision":
                            if (!complexType)
                                prop.Precision = int.Parse(rdr.Value);
                            break;
                        // IsValueType was already read, and IsDbGenerated is implied by the
                        // Generator child, so both are skipped here.
                        case "IsValueType":
                            break;
                        case "IsDbGenerated":
                            break;
                        default:
                            if (!this.ReadAdvancedPropertyAttribute(rdr, prop))
                            {
                                ReadExtendedAttribute(rdr, prop);
                            }
                            break;
                    }
                }
            );

            if (tmpDiscriminatorProperty != null)
            {
                discriminatorProperty = tmpDiscriminatorProperty;
            }

            // With no Member, the column name doubles as the property name, matching how
            // SaveProperty leaves out Member when they are the same.
            if (string.IsNullOrEmpty(prop.Name))
            {
                prop.SetInternalName(prop.Source);
            }

            if (!rdr.IsEmptyElement)
            {
                bool isEnd = false;

                while (rdr.Read() && !isEnd)
                {
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (rdr.Name == "Documentation")
                            {
                                this.ReadDocumentation(rdr, prop.Documentation);
                            }
                            if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                            {
                                base.LoadModelObjectAttribute(rdr, prop);
                            }
                            if (rdr.Name == "TypeMapping" && !prop.IsComplexParent)
                            {
                                // Overrides start with a path holding just this property's name.
                                // ReadSpecificMapping adds segments as it descends into nested
                                // complex columns.
                                specificMappingFixUp.AddRange(this.ReadSpecificMapping(rdr, (Class)prop.ParentClass, new List<string> { prop.Name }));
                            }
                            if (rdr.Name == "Generator")
                            {
                                prop.IdGenerator = this.LoadIdGenerator(rdr);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (rdr.Name == "Column")
                            {
                                isEnd = true;
                            }
                            break;
                    }
                }
            }

            return prop;
        }

        /// <summary>
        /// Builds a generator from a Generator element. Known names map to their generator classes.
        /// Any other name becomes a custom generator with its Class and optional IsDbGenerated.
        /// GeneratorParameter children with a non-empty Name fill Parameters, and a repeated name
        /// overwrites the earlier value. Null is returned when the reader is not on a Generator
        /// element or the input ends before its end tag.
        /// </summary>
        protected override IdGenerator LoadIdGenerator(XmlReader rdr)
        {
            if (rdr.Name == "Generator")
            {
                string name = rdr.GetAttribute("Name");
                string className = rdr.GetAttribute("Class");
                IdGenerator generator;
                switch (name)
                {
                    case "Identity":
                        generator = new EntityIdentityGenerator();
                        break;
                    case "Increment":
                        generator = new EntityIncrementGenerator();
                        break;
                    case "Sequence":
                        generator = new EntitySequenceGenerator();
                        break;
                    case "TableHiLo":
                        generator = new EntityTableHiLoGenerator();
                        break;
                    case "SequenceHiLo":
                        generator = new EntitySequenceHiLoGenerator();
                        break;
                    case "Guid":
                        generator = new EntityGuidGenerator();
                        break;
                    default:
                        generator = new EntityCustomGenerator();
                        ((EntityCustomGenerator)generator).Class = className;
                        string isDbGenerated = rdr.GetAttribute("IsDbGenerated");
                        if (!string.IsNullOrEmpty(isDbGenerated))
                            ((EntityCustomGenerator)generator).IsDbGenerated = bool.Parse(isDbGenerated);
                        break;
                }
                if (rdr.IsEmptyElement)
                    return generator;

                while (rdr.Read())
                {
                    if (rdr.NodeType == XmlNodeType.Element)
                    {
                        if (rdr.Name == "GeneratorParameter")
                        {
                            string paramName = rdr.GetAttribute("Name");
                            string paramValue = rdr.GetAttribute("Value");
                            if (!string.IsNullOrEmpty(paramName))
                            {
                                generator.Parameters[paramName] = paramValue;
                            }
                        }
                    }
                    else if (rdr.NodeType == XmlNodeType.EndElement)
                    {
                        if (rdr.Name == "Generator")
                        {
                            return generator;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a TypeMapping into a flat list of overrides. Each has the owner class, the path of
        /// complex property names, the target member and the column name and DbType. Example: under
        /// path [Address], Column Member="City" Name="BILL_CITY" gives path [Address] and property
        /// City. A nested IsValueType Column named Geo recurses with [Address, Geo].
        /// </summary>
        private List<EntityDacPropertyDeserializerSpecificMapping> ReadSpecificMapping(XmlTextReader rdr, Class owner, List<string> propertyPath)
        {
            List<EntityDacPropertyDeserializerSpecificMapping> ownedSpecificMapping = new List<EntityDacPropertyDeserializerSpecificMapping>();
            if (rdr.IsEmptyElement)
                return ownedSpecificMapping;

            while (rdr.Read())
            {
                switch (rdr.NodeType)
                {
                    case XmlNodeType.Element:
                        if (rdr.Name == "Column")
                        {
                            bool complexType = false;
                            if (rdr.GetAttribute("IsValueType") != null)
                            {
                                complexType = bool.Parse(rdr.GetAttribute("IsValueType"));
                            }

                            string name = rdr.GetAttribute("Name");
                            string member = rdr.GetAttribute("Member");

                            if (string.IsNullOrEmpty(member))
                            {
                                // Without a Member, the column name is taken as the member name.
                                member = name;
                            }

                            if (!complexType)
                            {
                                EntityDacPropertyDeserializerSpecificMapping specificMapping = new EntityDacPropertyDeserializerSpecificMapping(owner, member);
                                specificMapping.Column.Name = name;
                                specificMapping.PropertyPath.AddRange(propertyPath);
                                if (rdr.GetAttribute("DbType") != null)
                                {
                                    specificMapping.Column.DbType = rdr.GetAttribute("DbType");
                                }
                                ownedSpecificMapping.Add(specificMapping);
                            }
                            else
                            {
                                if (!rdr.IsEmptyElement)
                                {
                                    bool isEnd = false;
                                    while (rdr.Read() && !isEnd)
                                    {
                                        switch (rdr.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                if (rdr.Name == "TypeMapping")
                                                {
                                                    // A copy is made so that the extra segment does not
                                                    // leak into overrides of later sibling columns.
                                                    List<string> newPropertyPath = new List<string>(propertyPath);
                                                    newPropertyPath.Add(member);
                                                    ownedSpecificMapping.AddRange(this.ReadSpecificMapping(rdr, owner, newPropertyPath));
                                                }
                                                break;
                                            case XmlNodeType.EndElement:
                                                if (rdr.Name == "Column")
                                                {
                                                    isEnd = true;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (rdr.Name == "TypeMapping")
                        {
                            return ownedSpecificMapping;
                        }
                        break;
                }
            }
            return ownedSpecificMapping;
        }

        /// <summary>
        /// Builds a method from a Function element. It reads attributes, then Parameter,
        /// ElementType and Return children. At the end tag one collected result type becomes
        /// ReturnType, and several become a list, as SaveMethod writes for stored procedures.
        /// </summary>
        private EntityMethod LoadMethod(XmlTextReader rdr, List<KeyValuePair<string, EntityMethod>> enumMethodReturnFixUp, List<KeyValuePair<string, EntityMethodParameter>> enumMethodParameterFixUp)
        {
            EntityMethod method = Model.CreateNewMethod() as EntityMethod;
            method.ContextModel = Model;

            if (rdr.Name == "Function")
            {
                bool isFunction = false;

                this.ReadAttributes(rdr, () =>
                    {
                        switch (rdr.Name)
                        {
                            case "Name":
                                method.Source = rdr.Value;
                                break;
                            case "Id":
                                method.Id = rdr.Value;
                                break;
                            case "Method":
                                method.SetInternalName(rdr.Value);
                                break;
                            case "AccessModifier":
                                method.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                                break;
                            case "Modifier":
                                method.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                                break;
                            case "IsComposable":
                                // Only the presence of IsComposable matters. Its value is not
                                // parsed.
                                isFunction = true;
                                break;
                            default:
                                ReadExtendedAttribute(rdr, method);
                                break;
                        }
                    }
                );

                // An empty Function element gives a method with no parameters and no return type
                // set.
                if (rdr.IsEmptyElement)
                    return method;

                List<BaseClass> returnTypes = new List<BaseClass>();

                while (rdr.Read())
                {
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (rdr.Name == "Documentation")
                            {
                                this.ReadDocumentation(rdr, method.Documentation);
                            }
                            if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                            {
                                base.LoadModelObjectAttribute(rdr, method);
                            }
                            if (rdr.Name == "Parameter")
                            {
                                EntityMethodParameter param = new EntityMethodParameter();
                                param.ParentMethod = method;
                                // Input is the default. Direction upgrades it only for "OUT" or
                                // "INOUT" in any case, and other values leave Input.
                                param.Direction = ParameterDirection.Input;
                                this.ReadAttributes(rdr, () =>
                                    {
                                        switch (rdr.Name)
                                        {
                                            case "Name":
                                                param.Source = rdr.Value;
                                                break;
                                            case "Parameter":
                                                param.SetInternalName(rdr.Value);
                                                break;
                                            case "Type":
                                                if (Enum.GetNames(typeof(EntityDataType)).Contains(rdr.Value))
                                                {
                                                    param.Type = (EntityDataType)Enum.Parse(typeof(EntityDataType), rdr.Value);
                                                }
                                                else
                                                {
                                                    enumMethodParameterFixUp.Add(new KeyValuePair<string, EntityMethodParameter>(rdr.Value, param));
                                                }
                                                break;
                                            case "DbType":
                                                param.DbType = rdr.Value;
                                                break;
                                            case "Direction":
                                                switch (rdr.Value.ToUpper())
                                                {
                                                    case "OUT":
                                                        param.Direction = ParameterDirection.Output;
                                                        break;
                                                    case "INOUT":
                                                        param.Direction = ParameterDirection.InputOutput;
                                                        break;
                                                }
                                                break;
                                            case "ProcedurePosition":
                                                param.ProcedurePosition = System.Convert.ToInt32(rdr.Value);
                                                break;
                                            case "Unicode":
                                                param.Unicode = bool.Parse(rdr.Value);
                                                break;
                                            case "FixedLength":
                                                param.FixedLength = bool.Parse(rdr.Value);
                                                break;
                                            case "MaxLength":
                                                param.MaxLength = rdr.Value.ToLower() == "max" ? int.MaxValue : int.Parse(rdr.Value);
                                                break;
                                            case "Scale":
                                                param.Scale = int.Parse(rdr.Value);
                                                break;
                                            case "Precision":
                                                param.Precision = int.Parse(rdr.Value);
                                                break;
                                            default:
                                                ReadExtendedAttribute(rdr, param);
                                                break;
                                        }
                                    }
                                );
                                // With no Parameter attribute, the database name doubles as the
                                // member name.
                                if (string.IsNullOrEmpty(param.Name))
                                {
                                    param.SetInternalName(param.Source);
                                }
                                method.Parameters.Add(param);
                            }
                            else if (rdr.Name == "ElementType")
                            {
                                // A composable method with an element type is a pipelined
                                // function.
                                if (isFunction)
                                {
                                    method.Pipelined = true;
                                }
                                BaseClass cls = this.ReadElementType(rdr);
                                if (cls != null)
                                {
                                    returnTypes.Add(cls);
                                }
                            }
                            else if (rdr.Name == "Return")
                            {
                                string type = rdr.GetAttribute("Type");
                                // A scalar Return is only read for composable methods. Enum names
                                // are queued like property types.
                                if (isFunction && !string.IsNullOrEmpty(type))
                                {
                                    if (Enum.GetNames(typeof(EntityDataType)).Contains(type))
                                    {
                                        method.ReturnType = (EntityDataType)Enum.Parse(typeof(EntityDataType), type);
                                    }
                                    else
                                    {
                                        enumMethodReturnFixUp.Add(new KeyValuePair<string, EntityMethod>(type, method));
                                    }
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (rdr.Name == "Function")
                            {
                                if (returnTypes.Count > 0)
                                {
                                    if (returnTypes.Count == 1)
                                    {
                                        method.ReturnType = returnTypes[0];
                                    }
                                    else
                                    {
                                        method.ReturnType = returnTypes;
                                    }
                                }
                                return method;
                            }
                            break;
                    }
                }
            }

            return method;
        }

        /// <summary>
        /// Resolves an ElementType to a result type. IdRef looks up a class by XmlID, ignoring
        /// case. Type looks up a complex type by ToString. Otherwise the Name is looked for among
        /// complex return types of methods already loaded, and if none matches a new complex type
        /// is created from the Column children and added to the model. Null is returned when
        /// nothing resolves.
        /// </summary>
        protected BaseClass ReadElementType(XmlTextReader rdr)
        {
            if (rdr.Name == "ElementType")
            {
                if (rdr.GetAttribute("IdRef") != null)
                {
                    // XmlID values come from the Id attributes read in LoadClass. No match gives
                    // null, which LoadMethod drops.
                    return this.Model.Classes.FirstOrDefault(cl => !string.IsNullOrEmpty((cl as EntityClass).XmlID)
                                                                   && (cl as EntityClass).XmlID.ToLower() == rdr.GetAttribute("IdRef").ToLower());
                }
                if (rdr.GetAttribute("Type") != null)
                {
                    return this.Model.ComplexTypes.FirstOrDefault(t => t.ToString() == rdr.GetAttribute("Type"));
                }

                string name = string.Empty;
                if (rdr.GetAttribute("Name") != null)
                {
                    name = rdr.GetAttribute("Name");
                }
                // Reusing an existing result type by name lets several procedures that return the
                // same shape share one complex type.
                foreach (EntityMethod method in this.Model.Methods)
                {
                    if (method.MethodType == MethodType.UserDefinedTableFunction)
                    {
                        if ((method.ReturnType as ComplexType).Name == name)
                        {
                            return (method.ReturnType as ComplexType);
                        }
                    }
                    else if (method.MethodType == MethodType.StoredProcedure)
                    {
                        foreach (BaseClass retType in (IList<BaseClass>)method.ReturnType)
                        {
                            if (retType is ComplexType && retType.Name == name)
                            {
                                return (retType as ComplexType);
                            }
                        }
                    }
                }
                EntityComplexType complexType = null;
                complexType = (EntityComplexType)this.Model.CreateNewComplexType();
                complexType.IntitializeModel(this.Model);
                complexType.SetInternalName(name);
                this.Model.AddComplexType(complexType);
                if (rdr.IsEmptyElement)
                    return complexType;

                while (rdr.Read())
                {
                    if (rdr.NodeType == XmlNodeType.Element)
                    {
                        if (rdr.Name == "Column")
                        {
                            EntityProperty prop = (EntityProperty)this.Model.CreateNewProperty();
                            if (rdr.GetAttribute("Name") != null)
                                prop.Source = rdr.GetAttribute("Name");
                            if (rdr.GetAttribute("Member") != null)
                                prop.SetInternalName(rdr.GetAttribute("Member"));
                            else
                                prop.SetInternalName(prop.Source);
                            // The Type text is assigned to the property as is, without enum or
                            // complex type resolution.
                            if (rdr.GetAttribute("Type") != null)
                                prop.Type = rdr.GetAttribute("Type");
                            if (rdr.GetAttribute("DbType") != null)
                                prop.SetServerDataTypeInternal(rdr.GetAttribute("DbType"));
                            if (rdr.GetAttribute("CanBeNull") != null)
                            {
                                prop.Nullable = bool.Parse(rdr.GetAttribute("CanBeNull"));
                                if (!prop.Nullable)
                                {
                                    prop.ValidateRequired = true;
                                }
                            }
                            complexType.AddProperty(prop);
                        }
                    }
                    else if (rdr.NodeType == XmlNodeType.EndElement)
                    {
                        if (rdr.Name == "ElementType")
                        {
                            return complexType;
                        }
                    }
                }
                return null;
            }
            return null;
        }

        private void LoadMethodMapping(XmlTextReader reader, EntityClassMethodMapping methodMapping)
        {
            string tag = reader.Name;
            string functionId = reader.GetAttribute("FunctionId");
            if (string.IsNullOrEmpty(functionId))
                throw new ParseModelException(string.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "FunctionId", reader.Name, reader.LineNumber));
            methodMapping.Method = Model.CreateNewMethod() as EntityMethod;
            methodMapping.InitArgumentMappings();
            methodMapping.Method.SetInternalName(functionId);
            if (reader.IsEmptyElement)
                return;

            while (reader.Read())
            {
                string nameNode = reader.Name;
                switch (reader.NodeType)
                {

                    case XmlNodeType.Element:
                        if (nameNode == "Argument")
                        {
                            EntityClassMethodMappingArgument argumentMapping = new EntityClassMethodMappingArgument();

                            string parameter = reader.GetAttribute("Parameter");
                            if (string.IsNullOrEmpty(parameter))
                                throw new ParseModelException(string.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "Parameter", reader.Name, reader.LineNumber));
                            argumentMapping.Parameter = new EntityMethodParameter();
                            argumentMapping.Parameter.SetInternalName(parameter);

                            string member = reader.GetAttribute("Member");
                            if (string.IsNullOrEmpty(member))
                                throw new ParseModelException(string.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "Member", reader.Name, reader.LineNumber));
                            EntityProperty memberProp = null;
                            foreach (EntityProperty property in methodMapping.ParentClass.Properties)
                            {
                                if (property.Name == member)
                                {
                                    memberProp = property;
                                    break;
                                }
                            }
                            if (memberProp == null)
                                throw new ParseModelException(string.Format("The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.", "Member", reader.Name, member, reader.LineNumber));
                            argumentMapping.Property = memberProp;

                            string rowVersion = reader.GetAttribute("Version");
                            RowVersion version = RowVersion.None;
                            if (!string.IsNullOrEmpty(rowVersion))
                            {
                                // Version must be a RowVersion member name, and Enum.Parse throws
                                // for anything else.
                                version = (RowVersion)Enum.Parse(typeof(RowVersion), rowVersion);
                            }
                            argumentMapping.RowVersion = version;

                            methodMapping.ArgumentMappings.Add(argumentMapping);
                        }

                        else if (nameNode == "Return")
                        {
                            string member = reader.GetAttribute("Member");
                            if (string.IsNullOrEmpty(member))
                                throw new ParseModelException(string.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "Member", reader.Name, reader.LineNumber));
                            EntityProperty returnProp = null;
                            foreach (EntityProperty property in methodMapping.ParentClass.Properties)
                            {
                                if (property.Name == member)
                                {
                                    returnProp = property;
                                    break;
                                }
                            }
                            if (returnProp == null)
                                throw new ParseModelException(string.Format("The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.", "Member", reader.Name, member, reader.LineNumber));
                            methodMapping.ReturnProperty = returnProp;
                            continue;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The mapping ends at the end tag whose name matches the start tag, so
                        // Insert, Update and Delete functions each stop at their own end tag.
                        if (nameNode == tag)
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the placeholder method with the real one and carries argument properties across
        /// by parameter name. A method with a non-empty Id matches only by Id. Example: FunctionId
        /// "UpdCust" matches a method with Id "UpdCust", skips one with Id "X" named "UpdCust", and
        /// matches one with no Id named "UpdCust". No match throws.
        /// </summary>
        private void FixMethodMapping(EntityClassMethodMapping methodMapping)
        {
            if (methodMapping.Method == null)
                return;
            string refId = methodMapping.Method.Name;
            EntityMethod method = null;
            foreach (EntityMethod possibleMethod in this.Model.Methods)
            {
                if (!string.IsNullOrEmpty(possibleMethod.Id))
                {
                    if (possibleMethod.Id != refId)
                        continue;
                    else
                    {
                        method = possibleMethod;
                        break;
                    }
                }
                if (possibleMethod.Name == refId)
                {
                    method = possibleMethod;
                    break;
                }
            }
            if (method == null)
                throw new ParseModelException("Can't load modification method mapping.");

            // The loaded arguments are copied before InitArgumentMappings rebuilds the list from
            // the real method. Only their Property values are reapplied, to rebuilt arguments with
            // the same parameter name.
            Collection<EntityClassMethodMappingArgument> list = new Collection<EntityClassMethodMappingArgument>();
            foreach (EntityClassMethodMappingArgument item in methodMapping.ArgumentMappings)
            {
                list.Add(item);
            }

            methodMapping.Method = method;
            methodMapping.InitArgumentMappings();

            foreach (EntityClassMethodMappingArgument item in list)
            {
                foreach (EntityClassMethodMappingArgument mappingArg in methodMapping.ArgumentMappings)
                {
                    if (mappingArg.Parameter.Name == item.Parameter.Name)
                    {
                        mappingArg.Property = item.Property;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gives a relation property the primary key properties of its related class, in
        /// declaration order, stopping at maxCount. Example: keys A, B and C with maxCount 2 add A
        /// and B. Only own properties are searched.
        /// </summary>
        private void AddAssociationPropertyWithPrimaryKey(EntityRelationProperty rp, int maxCount)
        {
            int i = 0;
            foreach (EntityProperty prop in rp.RelationClass.Properties)
            {
                if (prop.PrimaryKey)
                {
                    rp.Properties.Add(prop);
                    i++;
                    if (i == maxCount)
                    {
                        break;
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Returns a value from dbml file or an empty string if no data was found
        /// </summary>
        /// <param name="stream">The stream - aka dbml file</param>
        /// <returns>A value of Database/Connection/@Provider</returns>
        public static string GetProviderFromStream(Stream stream)
        {
            // External resolution is switched off before loading, just as in LoadModel.
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            var nsManager = new XmlNamespaceManager(doc.NameTable);
            nsManager.AddNamespace("ns", "http://schemas.microsoft.com/linqtosql/dbml/2007");
            // XPath 1.0 cannot match elements in a default namespace without a prefix. The
            // namespace is therefore bound to "ns", and the path finds the Provider attribute of a
            // Connection under a Database element at any depth.
            var node = doc.SelectSingleNode("//ns:Database/ns:Connection/@Provider", nsManager);
            if (node == null)
            {
                // When the first namespace finds nothing, the same path is tried in a second
                // mapping namespace.
                var nsManager2 = new XmlNamespaceManager(doc.NameTable);
                nsManager2.AddNamespace("ns", "http://schemas.devart.com/linqconnect/mapping");
                node = doc.SelectSingleNode("//ns:Database/ns:Connection/@Provider", nsManager2);
            }

            if (node != null)
            {
                var attr = (XmlAttribute)node;
                return attr.Value;
            }
            return string.Empty;
        }

        public new EntityContextModel Model
        {
            // Hides the base Model with the entity context type. The cast throws
            // InvalidCastException if the base model is of another type.
            get { return (EntityContextModel)base.Model; }
        }
    }
}
