/*
 * Reads and writes a LINQ to SQL style model as XML, producing either the full model document or
 * an external mapping document depending on the serializeMode field. Saving writes each hierarchy
 * root as a Table whose Type element nests derived classes recursively, then writes complex types,
 * enum types and functions; functions come last because class return types point at Ids assigned
 * during the table pass. Loading is one forward pass that queues unresolved names in fix-up lists
 * and resolves them after the reader closes, association classes before association keys. Several
 * virtual members are empty, return false or throw, leaving those features to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Text;

using EntityDeveloper.Mapping;
using EntityDeveloper.Serialization;
using System.Linq;

namespace EntityDeveloper.Linq.Serialization
{
    /// <summary>
    /// Derived serializers change the output by overriding the namespace and base-class properties
    /// and the hook methods that are empty, return false or throw in this class.
    /// </summary>
    public class LinqModelSerializer : ModelSerializer
    {
        /// <summary>
        /// Selects which of the two document shapes the save methods produce; most of the save and
        /// write methods below read it, so it must be set before SaveModelInternal runs and
        /// restored afterwards. Loading does not read it.
        /// </summary>
        protected LinqModelSerializerMode serializeMode;

        /// <summary>
        /// Model mode is the resting state; GetXmlMappingText leaves it only for the length of one
        /// save.
        /// </summary>
        public LinqModelSerializer()
        {
            serializeMode = LinqModelSerializerMode.Model;
        }

        /// <summary>
        /// Returns a LinqModelSettingsSerializer bound to the current model for the base class to
        /// use.
        /// </summary>
        protected override ModelSettingsSerializer CreateModelSettingsSerializer()
        {
            return new LinqModelSettingsSerializer(this.Model);
        }

        /// <summary>
        /// Sets the mode explicitly rather than relying on the field's current value, so a full
        /// model document is written whatever an earlier call left behind.
        /// </summary>
        public override void SaveModel(Stream stream)
        {
            serializeMode = LinqModelSerializerMode.Model;

            SaveModelInternal(stream);
        }

        /// <summary>
        /// Produces the external mapping document as a string by saving into a memory stream in
        /// XmlMapping mode. The finally block restores Model mode whether or not the save throws,
        /// so later SaveModel calls and every mode check are not left in mapping mode.
        /// </summary>
        public string GetXmlMappingText()
        {
            string outString;

            try
            {
                serializeMode = LinqModelSerializerMode.XmlMapping;

                using (MemoryStream stream = new MemoryStream())
                {
                    SaveModelInternal(stream);

                    // GetBuffer returns the whole internal buffer, which can be longer than what
                    // was written, so only stream.Length bytes are copied before decoding; for
                    // example 300 written bytes in a 512-byte buffer give a 300-byte array.
                    byte[] bytes = new byte[stream.Length];
                    Array.Copy(stream.GetBuffer(), bytes, stream.Length);
                    // The writer was created with a UTF8Encoding that emits no byte order mark, so
                    // decoding as UTF-8 yields text with no leading BOM character.
                    outString = System.Text.Encoding.UTF8.GetString(bytes);  //If need can change the encoding
                }
            }
            finally
            {
                serializeMode = LinqModelSerializerMode.Model;
            }

            return outString;
        }

        /// <summary>
        /// Writes the whole document into the stream in the current mode. The order of sections
        /// matters: classes are written before functions because WriteLinqClass assigns the XmlID
        /// values that SaveClassReturnTypeMethod later refers to. The writer is flushed but never
        /// closed, so the caller keeps ownership of the stream.
        /// </summary>
        private void SaveModelInternal(Stream stream)
        {
            XmlTextWriter rw = new XmlTextWriter(stream, new System.Text.UTF8Encoding(false));
            rw.Formatting = Formatting.Indented;

            rw.WriteStartDocument();

            // The root element's namespace tells a reader which format it holds: Namespace for the
            // model document, XmlMappingNamespace for the mapping document. Child elements are
            // written without a namespace argument and therefore fall into this default namespace.
            rw.WriteStartElement("Database", ((serializeMode == LinqModelSerializerMode.Model) ? Namespace : XmlMappingNamespace));
            rw.WriteAttributeString("Name", Model.Database);

            // Model-only attributes are omitted when they hold their defaults (Public access, no
            // modifier, the default base class, Unidirectional serialization), and LoadModel
            // leaves those properties untouched when an attribute is absent.
            if (serializeMode == LinqModelSerializerMode.Model)
            {
                if (Model.EntityNamespace != String.Empty)
                    rw.WriteAttributeString("EntityNamespace", Model.EntityNamespace);

                if (Model.ContextNamespace != String.Empty)
                    rw.WriteAttributeString("ContextNamespace", Model.ContextNamespace);

                rw.WriteAttributeString("Class", Model.Name);

                if (Model.Access != ClassAccess.Public)
                    rw.WriteAttributeString("AccessModifier", Enum.GetName(typeof(ClassAccess), Model.Access));

                if (Model.InheritanceModifier != ClassInheritanceModifier.None)
                    rw.WriteAttributeString("Modifier", Enum.GetName(typeof(ClassInheritanceModifier), Model.InheritanceModifier));

                if (Model.BaseClass != DefaultBaseClass)
                    rw.WriteAttributeString("BaseType", Model.BaseClass);

                if (Model.SerializationMode != LinqSerializationMode.Unidirectional)
                    rw.WriteAttributeString("Serialization", Enum.GetName(typeof(LinqSerializationMode), Model.SerializationMode));

                // Declares the ed prefix for the extension namespace used by the namespaced
                // attributes below; LoadModel skips this declaration through its local name ed.
                rw.WriteAttributeString("xmlns", "ed", null, "http://devart.com/schemas/EntityDeveloper/1.0");

                if (!String.IsNullOrEmpty(Model.EntityBase))
                    rw.WriteAttributeString("EntityBase", Model.EntityBase);

                WriteExtendedAttributes(rw, Model);
            }

            // Hook for subclasses to add their own Database attributes or child elements. It runs
            // in both modes, so an override must check serializeMode itself if its output belongs
            // to one format only.
            WriteDatabaseExtras(rw);

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                rw.WriteStartElement("Connection");
                rw.WriteAttributeString("Mode", "ConnectionString");

                // A failure to build the saved connection string is swallowed and only this
                // attribute is left out; the Connection element is still completed with its
                // Provider.
                try
                {
                    rw.WriteAttributeString("ConnectionString", Model.Connection.GetSavedUsersConnectionString());
                }
                catch
                {
                }

                rw.WriteAttributeString("Provider", Model.Connection.ProviderName);

                rw.WriteEndElement();
            }

            // Counter passed by reference through every recursive WriteLinqClass call, so the Id
            // attributes ID1, ID2 and so on are numbered across all tables of the document, not
            // per table.
            int oldInheritanceCount = 1;

            foreach (LinqClass linqClass in Model.Classes)
            {
                // Derived classes are skipped here because WriteLinqClass nests them inside their
                // root's Type element; only hierarchy roots get a Table.
                if (linqClass.BaseInheritance != null)
                    continue;

                rw.WriteStartElement("Table");
                rw.WriteAttributeString("Name", linqClass.Source);

                // Member holds the entity set name; LoadModel passes it into LoadClass for the
                // root class only and sets it when the Type element ends.
                rw.WriteAttributeString("Member", linqClass.EntitySet);


                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    // Any access other than Public is written as Internal rather than as its enum
                    // name, both here and on the Type element.
                    if (linqClass.Access != ClassAccess.Public)
                        rw.WriteAttributeString("AccessModifier", "Internal");
                }

                // Collects the inheritances whose base is this root class, in Model.Inheritances
                // order. The first one decides for the root: if it is single-table, the root is
                // marked as inheritance default when it is that inheritance's default, and its
                // BaseClassDiscriminatorValue becomes the root's InheritanceCode.
                List<LinqInheritance> inheritancesList = new List<LinqInheritance>();
                foreach (LinqInheritance inheritance in Model.Inheritances)
                    if (inheritance.BaseClass == linqClass)
                        inheritancesList.Add(inheritance);

                if (inheritancesList.Count > 0)
                    WriteLinqClass(rw, linqClass, inheritancesList, inheritancesList[0].Type == InheritanceType.SingleTable && inheritancesList[0].InheritanceDefault == linqClass, inheritancesList[0].Type == InheritanceType.SingleTable ? inheritancesList[0].BaseClassDiscriminatorValue : null, ref oldInheritanceCount, false);
                else
                    WriteLinqClass(rw, linqClass, null, false, null, ref oldInheritanceCount, false);


                // Insert, update and delete function mappings follow the Type element inside the
                // Table, which is where LoadModel expects them, since it requires a loaded class
                // before reading them.
                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    if (LinqClassMethodMapping.HasAnyMethodMapping(linqClass))
                    {
                        SaveLinqClassMethodMapping(rw, linqClass.InsertMethodMapping);
                        SaveLinqClassMethodMapping(rw, linqClass.UpdateMethodMapping);
                        SaveLinqClassMethodMapping(rw, linqClass.DeleteMethodMapping);
                    }
                }

                rw.WriteEndElement();
            }

            // Complex types are written in both modes, but the base SaveComplexType writes
            // nothing, so they appear only when a subclass overrides it.
            foreach (LinqComplexType linqComplexType in Model.ComplexTypes)
                SaveComplexType(rw, linqComplexType);

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                foreach (LinqEnumType linqEnumType in Model.EnumTypes)
                    SaveEnumType(rw, linqEnumType);

                // Association-level extension attributes go in separate elements after all tables
                // because each association is otherwise written from its ends' classes rather than
                // once as a whole.
                SaveAssociationExtendedPropertyes(rw);
                SaveModelObjectAttributes(rw, Model);
            }

            // Functions are written last so any class they return already carries the XmlID
            // assigned during the table loop.
            foreach (LinqMethod linqMethod in Model.Methods)
                SaveFunction(rw, linqMethod);

            // Closes the Database element; the flush pushes the buffered text into the stream
            // without disposing it.
            rw.WriteEndElement();

            rw.Flush();
        }

        /// <summary>
        /// Writes the enum's full name built from its name and namespace;
        /// LoadEnumTypeAdditonalAttribute reads this Type attribute back into the enum's Name.
        /// </summary>
        protected override void SaveEnumTypeAdditonalAttributes(XmlWriter writer, EnumType enumType)
        {
            writer.WriteAttributeString("Type", BaseClass.GetFullName(enumType.Name, enumType.Namespace, ""));
        }

        /// <summary>
        /// Empty in this class, so nothing extra is added to the Database element by default.
        /// </summary>
        protected virtual void WriteDatabaseExtras(XmlTextWriter writer)
        {
        }

        /// <summary>
        /// Base-class name that SaveModelInternal leaves out: a model whose BaseClass equals it
        /// writes no BaseType attribute.
        /// </summary>
        protected virtual string DefaultBaseClass
        {
            get { return "System.Data.Linq.DataContext"; }
        }

        /// <summary>
        /// Root namespace of the full model document. GetProviderFromStream searches the same
        /// namespace first, but it uses the literal value and not this override.
        /// </summary>
        protected virtual string Namespace
        {
            get { return "http://schemas.microsoft.com/linqtosql/dbml/2007"; }
        }

        /// <summary>
        /// Root namespace of the external mapping document produced by GetXmlMappingText.
        /// </summary>
        protected virtual string XmlMappingNamespace
        {
            get { return "http://schemas.microsoft.com/linqtosql/mapping/2007"; }
        }

        /// <summary>
        /// Writes one Type element for linqClass and recurses for every derived class, so a whole
        /// hierarchy nests inside one Table. inheritanceList holds the inheritances whose base is
        /// linqClass; isDefault and discriminatorIndex are decided by the caller from the
        /// inheritance that leads to this class. docWasWritten is passed by value, so once a class
        /// gets an Id the flag is set for that class's descendants only, not for its siblings or
        /// ancestors.
        /// </summary>
        private void WriteLinqClass(XmlTextWriter rw, LinqClass linqClass, List<LinqInheritance> inheritanceList, bool isDefault, object discriminatorIndex, ref int oldInheritanceCount, bool docWasWritten)
        {
            rw.WriteStartElement("Type");

            // The mapping format identifies the type by its full name, while the model format
            // splits it into Name plus a Namespace attribute in the extension namespace, which
            // LoadClass reads back in its default branch.
            if (serializeMode == LinqModelSerializerMode.XmlMapping)
                rw.WriteAttributeString("Name", linqClass.FullName);
            else
            {
                rw.WriteAttributeString("Name", linqClass.Name);
                if (!String.IsNullOrEmpty(linqClass.Namespace))
                    rw.WriteAttributeString("Namespace", "http://devart.com/schemas/EntityDeveloper/1.0", linqClass.Namespace);
            }

            if (discriminatorIndex != null)
                rw.WriteAttributeString("InheritanceCode", discriminatorIndex.ToString());

            if (isDefault)
                rw.WriteAttributeString("IsInheritanceDefault", "true");

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                if (linqClass.Access != ClassAccess.Public)
                    rw.WriteAttributeString("AccessModifier", "Internal");

                if (linqClass.InheritanceModifier != ClassInheritanceModifier.None)
                    rw.WriteAttributeString("Modifier", Enum.GetName(typeof(ClassInheritanceModifier), linqClass.InheritanceModifier));

                // Classes returned by methods get an Id so Function elements can refer to them by
                // IdRef, and every class below one that got an Id also gets one. Example: with the
                // counter at 1, a returned class gets ID1, and its two derived classes then get
                // ID2 and ID3. Ids are assigned only in Model mode.
                if (linqClass.IsMethodReturnType || docWasWritten)
                {
                    linqClass.XmlID = "ID" + oldInheritanceCount;
                    oldInheritanceCount++;
                    rw.WriteAttributeString("Id", linqClass.XmlID);
                    docWasWritten = true;
                }

                WriteExtendedAttributes(rw, linqClass);
            }

            // Derived classes record the inheritance Guid in Model mode; when the base class uses
            // table-per-type, SaveDerivedTypeAttrebuteTPT is called, which throws unless a
            // subclass overrides it.
            if (linqClass.BaseInheritance != null)
            {
                if (serializeMode == LinqModelSerializerMode.Model)
                    rw.WriteAttributeString("InheritanceGuid", "http://devart.com/schemas/EntityDeveloper/1.0", linqClass.BaseInheritance.Guid);

                if (linqClass.BaseClass.InheritanceType == InheritanceType.TablePerType)
                    SaveDerivedTypeAttrebuteTPT(rw, linqClass);
            }

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                WriteDocumentationIfNeeded(rw, linqClass.Documentation);
                SaveModelObjectAttributes(rw, linqClass);
            }

            // Each column receives this class's inheritance list so SaveProperty can mark the
            // discriminator column of a single-table hierarchy.
            foreach (LinqProperty linqProperty in linqClass.Properties)
                SaveProperty(rw, linqProperty, inheritanceList);

            WriteAssociations(rw, linqClass);

            if (inheritanceList != null && inheritanceList.Count > 0)
            {
                // For each derived class the inheritances based on it are gathered again from
                // Model.Inheritances and passed down. The child is marked default only for
                // single-table inheritance whose default is that child and, when the child has its
                // own derived classes, only if its first sub-inheritance also has a default set.
                // Its InheritanceCode comes from DerivedClassDiscriminatorValue.
                foreach (LinqInheritance inheritance in inheritanceList)
                {
                    List<LinqInheritance> subinheritanceList = new List<LinqInheritance>();
                    foreach (LinqInheritance inh in Model.Inheritances)
                        if (inh.BaseClass == inheritance.DerivedClass)
                            subinheritanceList.Add(inh);


                    if (subinheritanceList.Count > 0)
                        WriteLinqClass(rw, inheritance.DerivedClass as LinqClass, subinheritanceList, inheritance.Type == InheritanceType.SingleTable && subinheritanceList[0].InheritanceDefault != null && inheritance.InheritanceDefault == inheritance.DerivedClass, inheritance.Type == InheritanceType.SingleTable ? inheritance.DerivedClassDiscriminatorValue : null, ref oldInheritanceCount, docWasWritten);
                    else
                        WriteLinqClass(rw, inheritance.DerivedClass as LinqClass, null, inheritance.Type == InheritanceType.SingleTable && inheritance.InheritanceDefault == inheritance.DerivedClass, inheritance.Type == InheritanceType.SingleTable ? inheritance.DerivedClassDiscriminatorValue : null, ref oldInheritanceCount, docWasWritten);
                }
            }

            rw.WriteEndElement();

        }

        /// <summary>
        /// Throws in this class; a subclass that supports table-per-type inheritance must override
        /// it, otherwise saving any model with such an inheritance throws NotSupportedException.
        /// </summary>
        protected virtual void SaveDerivedTypeAttrebuteTPT(XmlTextWriter writer, LinqClass cls)
        {
            throw new NotSupportedException("TPT inheritance.");
        }

        /// <summary>
        /// Writes one Column element. Complex-typed properties take the else branch: they get
        /// IsValueType and, when some column mapping is specific to them, a nested TypeMapping
        /// listing their members' columns. Scalar properties get the database attributes, with
        /// booleans lowercased because bool.ToString gives True and False.
        /// </summary>
        protected virtual void SaveProperty(XmlTextWriter writer, LinqProperty property, List<LinqInheritance> inheritances)
        {
            writer.WriteStartElement("Column");

            // Name carries the database column and is left out for complex types and for an empty
            // source.
            if (property.Source != String.Empty && !property.IsComplexType)
                writer.WriteAttributeString("Name", property.Source);

            // In Model mode Member is written only when it differs from the column name or the
            // property is complex; LoadProperty falls back to the column name when Member is
            // absent. Example: column CustomerID with member CustomerID writes no Member.
            if (serializeMode == LinqModelSerializerMode.XmlMapping || property.IsComplexType || property.Name != property.Source)
                writer.WriteAttributeString("Member", property.Name);

            // The mapping format names the backing field as an underscore plus the member name,
            // for example _City for City.
            if (serializeMode == LinqModelSerializerMode.XmlMapping)
                writer.WriteAttributeString("Storage", "_" + property.Name);

            // The model format writes the type text for every property; the mapping format writes
            // a type only for complex and enum types, using their full names.
            if (serializeMode == LinqModelSerializerMode.Model)
                writer.WriteAttributeString("Type", property.Type.ToString());
            else
            {
                if (property.IsComplexType)
                    writer.WriteAttributeString("Type", ((LinqComplexType)property.Type).FullName);
                if (property.IsEnumType)
                    writer.WriteAttributeString("Type", ((LinqEnumType)property.Type).FullName);
            }

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                if (property.Access != MemberAccess.Public)
                    writer.WriteAttributeString("AccessModifier", Enum.GetName(typeof(MemberAccess), property.Access));

                if (property.InheritanceModifier != MemberInheritanceModifier.None)
                    writer.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), property.InheritanceModifier));
            }

            if (!property.IsComplexType)
            {
                if (property.AutoSync != LinqPropertyAutoSync.Never)
                    writer.WriteAttributeString("AutoSync", Enum.GetName(typeof(LinqPropertyAutoSync), property.AutoSync));

                if (property.ServerDataType != String.Empty)
                    writer.WriteAttributeString("DbType", property.ServerDataType);

                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    if (property.ReadOnly)
                        writer.WriteAttributeString("IsReadOnly", property.ReadOnly.ToString().ToLower());
                }

                if (property.PrimaryKey && !property.IsComplexParent)
                    writer.WriteAttributeString("IsPrimaryKey", property.PrimaryKey.ToString().ToLower());

                // IsDbGenerated is written only for properties with no generator or an identity
                // generator; other generators are written separately through SaveIdGenerator.
                if (property.AutoGeneratedValue)
                    if (property.IdGenerator == null || property.IdGenerator is IdentityGenerator)
                        writer.WriteAttributeString("IsDbGenerated", property.AutoGeneratedValue.ToString().ToLower());

                // CanBeNull and UpdateCheck are written for every scalar column, so reading them
                // back never depends on defaults.
                writer.WriteAttributeString("CanBeNull", property.Nullable.ToString().ToLower());

                if (property.IsVersion)
                    writer.WriteAttributeString("IsVersion", property.IsVersion.ToString().ToLower());

                if (serializeMode == LinqModelSerializerMode.Model && property.DelayLoaded)
                    writer.WriteAttributeString("IsDelayLoaded", property.DelayLoaded.ToString().ToLower());

                writer.WriteAttributeString("UpdateCheck", Enum.GetName(typeof(LinqUpdateCheck), property.UpdateCheck));

                if (serializeMode == LinqModelSerializerMode.Model)
                    SavePropertyModelFirstAttributes(writer, property);

                // Only the first inheritance is checked: when it is single-table and names this
                // property as its discriminator, the column is flagged, and LoadProperty reads the
                // flag back into the discriminator reference.
                if (inheritances != null && inheritances.Count > 0)
                    if (inheritances[0].Type == InheritanceType.SingleTable)
                        if (inheritances[0].DiscriminatorProperty == property)
                            writer.WriteAttributeString("IsDiscriminator", "true");

                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    WriteAdvancedPropertyAttributes(writer, property);
                    WriteExtendedAttributes(writer, property);
                }
            }
            else
            {
                // Written as True with a capital letter; LoadProperty and ReadSpecificMapping read
                // it with bool.Parse, which ignores case.
                writer.WriteAttributeString("IsValueType", "True");

                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    WriteAdvancedPropertyAttributes(writer, property);
                    WriteExtendedAttributes(writer, property);
                }

                // TypeMapping is emitted only for a complex property that is not a complex parent
                // and whose mapping has specific sources. Each member of the complex type is
                // written with a path that starts with this property, which
                // SavePropertySpecificMapping extends for nested complex members.
                if (!property.IsComplexParent && property.PropertyMapping.GetSpecificSources().Count > 0)
                {
                    writer.WriteStartElement("TypeMapping");

                    foreach (Property p in ((ComplexType)property.Type).Properties)
                        SavePropertySpecificMapping(writer, (LinqProperty)p, (Class)property.ParentClass, new List<Property>(new Property[] { property }));

                    writer.WriteEndElement();
                }
            }

            // In the mapping format an identity generator is left out because IsDbGenerated
            // already expresses it; every other generator, and every generator in the model
            // format, goes to SaveIdGenerator.
            if (serializeMode == LinqModelSerializerMode.Model || !(property.IdGenerator is IdentityGenerator))
                SaveIdGenerator(writer, property.IdGenerator);

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                WriteDocumentationIfNeeded(writer, property.Documentation);
                SaveModelObjectAttributes(writer, property);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the per-owner column overrides for one member of a complex type. parentProperties
        /// is the chain of complex properties from the owner class down to this member's container.
        /// A complex member recurses with a copied, extended chain so siblings keep their own path;
        /// a scalar member looks up SpecificSource with a key built from the chain. Example:
        /// Customer.Address.City uses the key [Address]; Customer.Address.Geo.Lat uses [Address,
        /// Geo].
        /// </summary>
        protected virtual void SavePropertySpecificMapping(XmlTextWriter writer, LinqProperty property, Class owner, List<Property> parentProperties)
        {
            if (property.IsComplexType)
            {
                // A nested complex member is written only when it has specific sources for this
                // owner; otherwise its whole subtree is skipped.
                if (property.PropertyMapping.GetSpecificSources(owner).Count > 0)
                {
                    writer.WriteStartElement("Column");

                    writer.WriteAttributeString("Member", property.Name);
                    writer.WriteAttributeString("IsValueType", "True");

                    writer.WriteStartElement("TypeMapping");

                    List<Property> parentProps = new List<Property>(parentProperties);
                    parentProps.Add(property);

                    foreach (Property p in ((ComplexType)property.Type).Properties)
                        SavePropertySpecificMapping(writer, (LinqProperty)p, owner, parentProps);

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            else
            {

                List<object> keyObjects = new List<object>();

                foreach (Property c in parentProperties)
                    keyObjects.Add(c);

                PropertyMappingKey key = new PropertyMappingKey(keyObjects);

                SaveSpecificMapping(writer, property, property.PropertyMapping.SpecificSource[key]);
            }
        }

        /// <summary>
        /// A missing entry writes nothing, so a scalar member without an override produces no
        /// Column. The column is cast to LinqMappingColumnObject to reach its DbType.
        /// </summary>
        protected virtual void SaveSpecificMapping(XmlTextWriter writer, LinqProperty property, PropertyMappingValue specificMapping)
        {
            if (specificMapping == null)
                return;

            writer.WriteStartElement("Column");

            writer.WriteAttributeString("Name", specificMapping.Column.Name);
            writer.WriteAttributeString("Member", property.Name);
            writer.WriteAttributeString("DbType", ((LinqMappingColumnObject)specificMapping.Column).DbType);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Empty here: complex types are written only by subclasses that override it.
        /// </summary>
        protected virtual void SaveComplexType(XmlTextWriter writer, LinqComplexType typeObj)
        {

        }

        /// <summary>
        /// Writes an AssociationExtendedAttributes element only when at least one extended property
        /// other than Guid holds a non-null value different from its default. Example: three
        /// extended properties all at their defaults write nothing; one changed value writes the
        /// element through WriteExtendedAttributes. LoadAssociationExtendedAttributes reads these
        /// back by association Name after the tables have created the associations.
        /// </summary>
        private void SaveAssociationExtendedPropertyes(XmlTextWriter rw)
        {
            foreach (LinqAssociation association in Model.Associations)
            {
                ExtendedObjectProperties props = association.GetExtendedProperties();
                if (props != null && props.Count(prop => prop.Name != "Guid" && prop.GetValue(association) != null && !Object.Equals(prop.GetValue(association), prop.DefaultValue)) > 0)
                {
                    rw.WriteStartElement("AssociationExtendedAttributes");

                    rw.WriteAttributeString("Name", association.Name);
                    WriteExtendedAttributes(rw, association);

                    rw.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes Association elements for every association touching linqClass, from this class's
        /// side; an association with both ends on linqClass can produce two elements here. In the
        /// mapping format only associations with IsGenerate are written. The parent side writes the
        /// member named by Child without IsForeignKey; the child side writes the member named by
        /// Parent with IsForeignKey, and LoadAssociation uses that flag to tell the two sides
        /// apart.
        /// </summary>
        private void WriteAssociations(XmlTextWriter rw, LinqClass linqClass)
        {
            List<string> namesList = new List<string>();
            foreach (LinqAssociation association in Model.Associations.Where(association => association.Parent.RelationClass == linqClass || association.Child.RelationClass == linqClass))
            {
                if (serializeMode == LinqModelSerializerMode.Model || association.IsGenerate)
                {
                    // Parent side, written only when the child end is generated. ThisKey lists the
                    // parent end's key properties and OtherKey the child end's, joined by commas;
                    // for example [OrderID, LineNo] becomes OrderID,LineNo, which LoadModel splits
                    // back on commas.
                    if (association.Parent.RelationClass == linqClass && association.Child.Generate)
                    {
                        rw.WriteStartElement("Association");

                        rw.WriteAttributeString("Name", association.Name);

                        if (serializeMode == LinqModelSerializerMode.Model)
                            rw.WriteAttributeString("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0", association.Guid);

                        rw.WriteAttributeString("Member", association.Child.Name);

                        if (serializeMode == LinqModelSerializerMode.Model)
                        {
                            if (!String.IsNullOrEmpty(association.Child.DisplayName))
                                rw.WriteAttributeString("DisplayName", "http://devart.com/schemas/EntityDeveloper/1.0", association.Child.DisplayName);

                            WriteExtendedAttributes(rw, association.Child);
                        }

                        // Storage is written only in the mapping format and only for associations
                        // that are not many-to-many, as an underscore plus the member name.
                        if (association.Cardinality != LinqCardinality.ManyToMany && serializeMode == LinqModelSerializerMode.XmlMapping)
                            rw.WriteAttributeString("Storage", "_" + association.Child.Name);

                        if (serializeMode == LinqModelSerializerMode.Model)
                        {
                            if (association.Child.Access != RelationPropertyAccess.Public)
                                rw.WriteAttributeString("AccessModifier", Enum.GetName(typeof(RelationPropertyAccess), association.Child.Access));

                            if (association.Child.InheritanceModifier != MemberInheritanceModifier.None)
                                rw.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), association.Child.InheritanceModifier));
                        }

                        string thisKey = String.Empty;
                        for (int i = 0; i < association.Parent.Properties.Count; i++)
                        {
                            if (i > 0)
                                thisKey += ",";

                            thisKey += association.Parent.Properties[i].Name;
                        }

                        rw.WriteAttributeString("ThisKey", thisKey);

                        string otherKey = String.Empty;
                        for (int i = 0; i < association.Child.Properties.Count; i++)
                        {
                            if (i > 0)
                                otherKey += ",";

                            otherKey += association.Child.Properties[i].Name;
                        }

                        rw.WriteAttributeString("OtherKey", otherKey);

                        if (serializeMode == LinqModelSerializerMode.Model)
	                        rw.WriteAttributeString("Type", association.Child.RelationClass.Name);

                        // Many-to-many extra attributes come from
                        // WriteManyToManyAssociationAttributes, which throws in this class, so
                        // only subclasses can save many-to-many associations.
                        if (association.Cardinality == LinqCardinality.ManyToMany)
                        {
                            WriteManyToManyAssociationAttributes(rw, association.Parent);
                        }

                        if (serializeMode == LinqModelSerializerMode.Model)
                        {
                            // Only OneToOne and ManyToMany get a Cardinality attribute; any other
                            // cardinality writes none, and LoadAssociation then keeps whatever
                            // cardinality the new association was created with.
                            switch (association.Cardinality)
                            {
                                case LinqCardinality.OneToOne:
                                    rw.WriteAttributeString("Cardinality", "One");
                                    break;
                                case LinqCardinality.ManyToMany:
                                    rw.WriteAttributeString("Cardinality", "Many");
                                    break;
                            }

                            WriteDocumentationIfNeeded(rw, association.Child.Documentation);
                            SaveModelObjectAttributes(rw, association.Child);
                        }

                        rw.WriteEndElement();
                    }

                    // Child side: mirrors the parent side with ThisKey and OtherKey swapped, so on
                    // reading each element's ThisKey belongs to its own class.
                    if (association.Child.RelationClass == linqClass && association.Parent.Generate)
                    {
                        rw.WriteStartElement("Association");

                        rw.WriteAttributeString("Name", association.Name);

                        if (serializeMode == LinqModelSerializerMode.Model)
                            rw.WriteAttributeString("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0", association.Guid);

                        rw.WriteAttributeString("Member", association.Parent.Name);

                        if (serializeMode == LinqModelSerializerMode.Model)
                        {
                            if (!String.IsNullOrEmpty(association.Parent.DisplayName))
                                rw.WriteAttributeString("DisplayName", "http://devart.com/schemas/EntityDeveloper/1.0", association.Parent.DisplayName);

                            WriteExtendedAttributes(rw, association.Parent);
                        }

                        string className = association.Parent.RelationClass.Name;
                        string firstName = className;
                        int index = 1;
                        while (namesList.Contains(className))
                        {
                            className = firstName + index.ToString();
                            index++;
                        }
                        namesList.Add(className);

                        if (association.Cardinality != LinqCardinality.ManyToMany && serializeMode == LinqModelSerializerMode.XmlMapping)
                            rw.WriteAttributeString("Storage", "_" + association.Parent.Name);

                        if (serializeMode == LinqModelSerializerMode.Model)
                        {
                            if (association.Parent.Access != RelationPropertyAccess.Public)
                                rw.WriteAttributeString("AccessModifier", Enum.GetName(typeof(RelationPropertyAccess), association.Parent.Access));

                            if (association.Parent.InheritanceModifier != MemberInheritanceModifier.None)
                                rw.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), association.Parent.InheritanceModifier));
                        }

                        string thisKey = String.Empty;
                        for (int i = 0; i < association.Child.Properties.Count; i++)
                        {
                            if (i > 0)
                                thisKey += ",";

                            thisKey += association.Child.Properties[i].Name;
                        }

                        rw.WriteAttributeString("ThisKey", thisKey);

                        string otherKey = String.Empty;
                        for (int i = 0; i < association.Parent.Properties.Count; i++)
                        {
                            if (i > 0)
                                otherKey += ",";

                            otherKey += association.Parent.Properties[i].Name;
                        }

                        rw.WriteAttributeString("OtherKey", otherKey);

                        if (serializeMode == LinqModelSerializerMode.Model)
                            rw.WriteAttributeString("Type", association.Parent.RelationClass.Name);

                        if (association.Cardinality == LinqCardinality.ManyToMany)
                            WriteManyToManyAssociationAttributes(rw, association.Child);
                        else
                        {
                            // DeleteRule and DeleteOnNull belong to the foreign-key side and are
                            // written only when the association is not many-to-many;
                            // LoadAssociation ignores them for many-to-many as well.
                            if (!String.IsNullOrEmpty(association.DeleteRule))
                                rw.WriteAttributeString("DeleteRule", association.DeleteRule);

                            if (association.DeleteOnNull)
                                rw.WriteAttributeString("DeleteOnNull", "true");
                        }

                        // IsForeignKey marks this element as the child side; in the mapping format
                        // it is left out for many-to-many.
                        if (serializeMode == LinqModelSerializerMode.Model || association.Cardinality != LinqCardinality.ManyToMany)
                            rw.WriteAttributeString("IsForeignKey", "true");

                        if (serializeMode == LinqModelSerializerMode.Model)
                        {
                            switch (association.Cardinality)
                            {
                                case LinqCardinality.OneToOne:
                                    rw.WriteAttributeString("Cardinality", "One");
                                    break;
                                case LinqCardinality.ManyToMany:
                                    rw.WriteAttributeString("Cardinality", "Many");
                                    break;
                            }

                            WriteDocumentationIfNeeded(rw, association.Parent.Documentation);
                            SaveModelObjectAttributes(rw, association.Parent);
                        }

                        rw.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Throws in this class; a subclass must override it before a model with many-to-many
        /// associations can be saved.
        /// </summary>
        protected virtual void WriteManyToManyAssociationAttributes(XmlTextWriter writer, LinqRelationProperty relationProperty)
        {
            throw new NotSupportedException("ManyToManyAssociation");
        }

        /// <summary>
        /// Writes one Function element: attributes, then in Model mode documentation and custom
        /// attributes, then Parameter elements, then the return description chosen by MethodType.
        /// Class return types are written as ElementType references, so the classes must have been
        /// written first.
        /// </summary>
        private void SaveFunction(XmlTextWriter wr, LinqMethod method)
        {
            wr.WriteStartElement("Function");

            wr.WriteAttributeString("Name", method.Source);
            wr.WriteAttributeString("Method", method.Name);

            // A pipelined method, or one of type ReturnPirelinedTable, is marked IsComposable;
            // LoadMethod treats the attribute's presence alone as marking a table function.
            if (method.Pipelined || method.MethodType == MethodType.ReturnPirelinedTable)
                wr.WriteAttributeString("IsComposable", "true");
            
            if (serializeMode == LinqModelSerializerMode.Model)
            {
                if (method.Access != MemberAccess.Public)
                    wr.WriteAttributeString("AccessModifier", Enum.GetName(typeof(MemberAccess), method.Access));

                if (method.InheritanceModifier != MemberInheritanceModifier.None)
                    wr.WriteAttributeString("Modifier", Enum.GetName(typeof(MemberInheritanceModifier), method.InheritanceModifier));

                WriteExtendedAttributes(wr, method);
            }

            if (serializeMode == LinqModelSerializerMode.Model)
            {
                WriteDocumentationIfNeeded(wr, method.Documentation);
                SaveModelObjectAttributes(wr, method);
            }

            foreach (LinqMethodParameter param in method.Parameters)
            {
                wr.WriteStartElement("Parameter");

                // Name is the database parameter and Parameter the member name. Both are written
                // when a non-empty source differs from the name, or always in the mapping format;
                // otherwise a single Name serves for both. Example: source p_id with name id
                // writes Name p_id and Parameter id.
                if (!String.IsNullOrEmpty(param.Source) && param.Name != param.Source || serializeMode == LinqModelSerializerMode.XmlMapping)
                {
                    wr.WriteAttributeString("Name", param.Source);
                    wr.WriteAttributeString("Parameter", param.Name);
                }
                else
                    wr.WriteAttributeString("Name", param.Name);

                if (serializeMode == LinqModelSerializerMode.Model)
                    wr.WriteAttributeString("Type", param.Type.ToString());
                    
                wr.WriteAttributeString("DbType", param.DbType);

                // Input is the default and writes no Direction; LoadMethod starts every parameter
                // as Input and parses only OUT and INOUT, ignoring case.
                switch (param.Direction)
                {
                    case ParameterDirection.InputOutput:
                        wr.WriteAttributeString("Direction", "InOut");
                        break;
                    case ParameterDirection.Output:
                        wr.WriteAttributeString("Direction", "Out");
                        break;
                }

                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    SaveParameterModelFirstAttributes(wr, param);

                    // A ProcedurePosition of -1 is not written at all.
                    if (param.ProcedurePosition != -1)
                        wr.WriteAttributeString("ProcedurePosition", param.ProcedurePosition.ToString());
                }

                wr.WriteEndElement();
            }

            // ReturnNonQuery is described as System.Int32 only in the model document.
            // ReturnMultipleClass writes one ElementType per entry of the return list, choosing by
            // whether the entry is a Class. Any other method type writes its return type text,
            // again only in Model mode.
            if (method.MethodType == MethodType.ReturnNonQuery)
            {
                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    wr.WriteStartElement("Return");
                    wr.WriteAttributeString("Type", "System.Int32");
                    wr.WriteEndElement();
                }
            }
            else if (method.MethodType == MethodType.ReturnComplexType)
            {
                SaveComplexTypeReturnTypeMethod(wr, (LinqComplexType)method.ReturnType);              
            }
            else if (method.MethodType == MethodType.ReturnClass)
            {
                SaveClassReturnTypeMethod(wr, (LinqClass)method.ReturnType);
            }
            else if (method.MethodType == MethodType.ReturnMultipleClass)
            {
                foreach (BaseClass bcls in (IList)method.ReturnType)
                {
                    if (bcls is Class)
                        SaveClassReturnTypeMethod(wr, (LinqClass)bcls);
                    else
                        SaveComplexTypeReturnTypeMethod(wr, (LinqComplexType)bcls);
                }
            }
            else
            {
                if (serializeMode == LinqModelSerializerMode.Model)
                {
                    wr.WriteStartElement("Return");
                    wr.WriteAttributeString("Type", method.ReturnType.ToString());
                    wr.WriteEndElement();
                }
            }

            wr.WriteEndElement();
        }

        /// <summary>
        /// Writes an inline ElementType with the complex type's Name and its columns;
        /// ReadElementType reads such an element back when it has neither IdRef nor Type, and
        /// reuses a complex type of the same name returned by an earlier function.
        /// </summary>
        protected virtual void SaveComplexTypeReturnTypeMethod(XmlTextWriter writer, LinqComplexType complexType)
        {
            writer.WriteStartElement("ElementType");

            writer.WriteAttributeString("Name", complexType.Name);

            foreach (LinqProperty property in complexType.Properties)
            {
                writer.WriteStartElement("Column");

                writer.WriteAttributeString("Name", property.Source);
                // Member follows the same rule as for properties: omitted in the model format when
                // it equals the column name, and ReadElementType then takes the column name as the
                // member.
                if (property.Source != property.Name || serializeMode == LinqModelSerializerMode.XmlMapping)
                    writer.WriteAttributeString("Member", property.Name);

                if (serializeMode == LinqModelSerializerMode.Model)
                    writer.WriteAttributeString("Type", property.Type.ToString());

                writer.WriteAttributeString("DbType", property.ServerDataType);
                writer.WriteAttributeString("CanBeNull", property.Nullable.ToString().ToLower());

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing unless the class has an XmlID. SaveModelInternal assigns XmlIDs only in
        /// Model mode, so in the mapping format the XmlID is whatever an earlier model save or load
        /// set. The model format refers to the class by IdRef, the mapping format by Name.
        /// </summary>
        protected virtual void SaveClassReturnTypeMethod(XmlTextWriter writer, LinqClass cls)
        {
            if (!String.IsNullOrEmpty(cls.XmlID))
            {
                writer.WriteStartElement("ElementType");

                if (serializeMode == LinqModelSerializerMode.Model)
                    writer.WriteAttributeString("IdRef", cls.XmlID);
                else
                    writer.WriteAttributeString("Name", cls.Name);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes an InsertFunction, UpdateFunction or DeleteFunction element for a mapping that
        /// has a method; FunctionId carries the method's Name, which FixupLinqClassMethodMapping
        /// later matches against method Ids and names. Arguments without a property are skipped,
        /// and Version is written only when it is not None.
        /// </summary>
        private void SaveLinqClassMethodMapping(XmlTextWriter wr, LinqClassMethodMapping linqClassMethodMapping)
        {
            if (linqClassMethodMapping.Method != null)
            {
                switch (linqClassMethodMapping.Behavior)
                {
                    case ClassMethodMappingBehavior.Insert:
                        wr.WriteStartElement("InsertFunction");
                        break;
                    case ClassMethodMappingBehavior.Update:
                        wr.WriteStartElement("UpdateFunction");
                        break;
                    case ClassMethodMappingBehavior.Delete:
                        wr.WriteStartElement("DeleteFunction");
                        break;
                }

                wr.WriteAttributeString("FunctionId", linqClassMethodMapping.Method.Name);

                foreach (LinqClassMethodMappingArgument argument in linqClassMethodMapping.ArgumentMappings)
                {
                    if (argument.Property != null)
                    {
                        wr.WriteStartElement("Argument");
                        wr.WriteAttributeString("Parameter", argument.Parameter.Name);
                        wr.WriteAttributeString("Member", argument.Property.Name);

                        if (argument.RowVersion != RowVersion.None)
                            wr.WriteAttributeString("Version", argument.RowVersion.ToString());

                        wr.WriteEndElement();
                    }
                }

                if (linqClassMethodMapping.ReturnProperty != null)
                {
                    wr.WriteStartElement("Return");
                    wr.WriteAttributeString("Member", linqClassMethodMapping.ReturnProperty.Name);

                    wr.WriteEndElement();
                }

                wr.WriteEndElement();
            }
        }

        /// <summary>
        /// Builds the model from a stream in one forward pass. References that may point to later
        /// parts of the document, such as association end classes and keys, complex and enum types,
        /// method mappings and per-owner column mappings, are queued as name-and-target pairs or
        /// placeholders and resolved after the reader is closed. Closing the reader also closes the
        /// stream.
        /// </summary>
        public override void LoadModel(Stream stream)
        {
            List<KeyValuePair<string, LinqRelationProperty>> assotiationClassFixUp = new List<KeyValuePair<string, LinqRelationProperty>>();
            List<KeyValuePair<string, LinqRelationProperty>> associationPropertyFixUp = new List<KeyValuePair<string, LinqRelationProperty>>();
            List<KeyValuePair<string, LinqProperty>> complexTypePropertyFixUp = new List<KeyValuePair<string, LinqProperty>>();
            List<KeyValuePair<string, LinqProperty>> enumTypePropertyFixUp = new List<KeyValuePair<string, LinqProperty>>();
            List<KeyValuePair<string, LinqMethod>> enumTpeMethodFixUp = new List<KeyValuePair<string, LinqMethod>>();
            List<KeyValuePair<string, LinqMethodParameter>> enumTpeMethodParameterFixUp = new List<KeyValuePair<string, LinqMethodParameter>>();
            List<LinqPropertyDeserializerSpecificMapping> specificMappingFixUp = new List<LinqPropertyDeserializerSpecificMapping>();

            XmlTextReader rdr = new XmlTextReader(stream);
            // Setting XmlResolver to null stops the reader from resolving external resources such
            // as external DTDs or entities.
            rdr.XmlResolver = null;

            try
            {
                if (rdr != null)
                {
                    while (rdr.Read())
                    {
                        switch (rdr.NodeType)
                        {
                            case XmlNodeType.Element:
                                {
                                    // Database attributes are matched by qualified name. Unknown
                                    // ones go first to ReadDatabaseExtraAttribute and then to the
                                    // model's extended attributes, except the namespace
                                    // declarations whose local names are ed or xmlns. Enum-valued
                                    // attributes use Enum.Parse, which throws on an unknown name.
                                    if (rdr.Name == "Database")
                                    {
                                        ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
                                        {
                                            switch (rdr.Name)
                                            {
                                                case "Name":
                                                    Model.Database = rdr.Value;
                                                    break;
                                                case "EntityNamespace":
                                                    Model.EntityNamespace = rdr.Value;
                                                    break;
                                                case "ContextNamespace":
                                                    Model.ContextNamespace = rdr.Value;
                                                    break;
                                                case "Class":
                                                    Model.Name = rdr.Value;
                                                    break;
                                                case "AccessModifier":
                                                    Model.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), rdr.Value);
                                                    break;
                                                case "Modifier":
                                                    Model.InheritanceModifier = (ClassInheritanceModifier)Enum.Parse(typeof(ClassInheritanceModifier), rdr.Value);
                                                    break;
                                                case "BaseType":
                                                    Model.BaseClass = rdr.Value;
                                                    break;
                                                case "Serialization":
                                                    Model.SerializationMode = (LinqSerializationMode)Enum.Parse(typeof(LinqSerializationMode), rdr.Value);
                                                    break;
                                                case "EntityBase":
                                                    Model.EntityBase = rdr.Value;
                                                    break;
                                                // FilePerClass true switches on the property of the
                                                // same name in the first settings template, if there
                                                // is one; false or a missing template changes
                                                // nothing.
                                                case "FilePerClass":
                                                    {
                                                        if (bool.Parse(rdr.Value))
                                                        {
                                                            ModelTemplate template = Model.Settings.Templates.FirstOrDefault();
                                                            if (template != null)
                                                            {
                                                                ObjectPropertyValue pValue = template.Properties.FirstOrDefault(p => p.Property.Name == "FilePerClass");
                                                                if (pValue != null)
                                                                    pValue.Value = true;
                                                            }
                                                        }
                                                    }

                                                    break;
                                                // Provider is ignored here because the provider is
                                                // read from the Connection element.
                                                case "Provider":
                                                    break;
                                                default:
                                                    {
                                                        if (rdr.LocalName != "ed" && rdr.LocalName != "xmlns" && !ReadDatabaseExtraAttribute(rdr))
                                                            ReadExtendedAttribute(rdr, Model);
                                                    }
                                                    break;
                                            }
                                        }));
                                    }

                                    if (rdr.Name == "Connection")
                                    {
                                        if (rdr.GetAttribute("Provider") != null)
                                            Model.Connection.ProviderName = rdr.GetAttribute("Provider");

                                        // Assigning the connection string can throw; the failure
                                        // is swallowed so the rest of the model still loads.
                                        try
                                        {
                                            if (rdr.GetAttribute("ConnectionString") != null)
                                                Model.Connection.ConnectionString = rdr.GetAttribute("ConnectionString");
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // A Table's Type elements and function mappings are consumed
                                    // here up to the closing Table tag, so the checks below see
                                    // only elements outside tables. Each Type gets a fresh
                                    // inheritance list that LoadClass shares across that
                                    // hierarchy.
                                    if (rdr.Name == "Table")
                                    {
                                        string tableName = string.Empty;
                                        if (rdr.GetAttribute("Name") != null)
                                            tableName = rdr.GetAttribute("Name");
                                        string tableMember = rdr.GetAttribute("Member");

                                        LinqClass linqClass = null;
                                        while (rdr.Read())
                                        {
                                            if (rdr.NodeType == XmlNodeType.Element)
                                            {
                                                if (rdr.Name == "Type")
                                                {
                                                    List<LinqInheritance> inheritances = new List<LinqInheritance>();
                                                    LinqClass defaultInheritance = null;

                                                    linqClass = LoadClass(rdr, tableName, tableMember, null, inheritances, assotiationClassFixUp, associationPropertyFixUp, complexTypePropertyFixUp, enumTypePropertyFixUp, specificMappingFixUp, ref defaultInheritance);

                                                    Model.AddClass(linqClass);
                                                }
                                                else if (rdr.Name == "InsertFunction" || rdr.Name == "UpdateFunction" || rdr.Name == "DeleteFunction")
                                                {
                                                    // Function mappings refer to a class's properties,
                                                    // so they are accepted only after a Type in the same
                                                    // Table; otherwise a LinqParseException reports the
                                                    // line.
                                                    if (linqClass == null)
                                                        throw new LinqParseException(String.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.", "Type", rdr.Name, rdr.LineNumber));

                                                    if (rdr.Name == "InsertFunction")
                                                        LoadLinqClassMethodMapping(rdr, linqClass.InsertMethodMapping);
                                                    else if (rdr.Name == "UpdateFunction")
                                                        LoadLinqClassMethodMapping(rdr, linqClass.UpdateMethodMapping);
                                                    else if (rdr.Name == "DeleteFunction")
                                                        LoadLinqClassMethodMapping(rdr, linqClass.DeleteMethodMapping);
                                                }
                                            }

                                            if (rdr.NodeType == XmlNodeType.EndElement && rdr.Name == "Table")
                                                break;
                                        }
                                    }

                                    // A Type outside a Table is read as a complex type; the base
                                    // LoadComplexType returns null, so only subclasses add one.
                                    if (rdr.Name == "Type")
                                    {
                                        LinqComplexType complexType = LoadComplexType(rdr, complexTypePropertyFixUp, enumTypePropertyFixUp);
                                        if (complexType != null)
                                            Model.AddComplexType(complexType);
                                    }

                                    if (rdr.Name == "EnumType")
                                    {
                                        EnumType enumType = LoadEnumType(rdr);
                                        if (enumType != null)
                                            Model.AddEnumType(enumType);
                                    }

                                    // Functions are added in document order, which ReadElementType
                                    // relies on when it looks for a complex type already returned
                                    // by an earlier function.
                                    if (rdr.Name == "Function")
                                    {
                                        LinqMethod method = LoadMethod(rdr, enumTpeMethodFixUp, enumTpeMethodParameterFixUp);
                                        Model.AddMethod(method);
                                    }
                                    else if (rdr.Name == "AssociationExtendedAttributes")
                                    {
                                        LoadAssociationExtendedAttributes(rdr);
                                    }
                                    else if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        LoadModelObjectAttribute(rdr, Model);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            finally
            {
                if (rdr != null)
                    rdr.Close();
            }

            // First fix-up: give each queued association end its class by name. When the end's
            // class was not set by its own element, the opposite end is marked not generated and
            // the class is looked up among Model.Classes, then among the base and derived classes
            // of Model.Inheritances; an unmatched name throws. This must run before key
            // resolution, which needs RelationClass.
            foreach (KeyValuePair<string, LinqRelationProperty> pair in assotiationClassFixUp)
            {
                string className = pair.Key;
                LinqRelationProperty relProp = pair.Value;

                if (relProp.RelationClass == null)
                {
                    relProp.OppositeRelationProperty.Generate = false;
                    foreach (LinqClass linqClass in Model.Classes)
                    {
                        if (linqClass.Name == className)
                        {
                            relProp.RelationClass = linqClass;

                            break;
                        }
                    }

                    if (relProp.RelationClass == null)
                    {
                        foreach (LinqInheritance inheritance in Model.Inheritances)
                        {
                            if (inheritance.BaseClass.Name == className)
                            {
                                relProp.RelationClass = inheritance.BaseClass as LinqClass;
                                break;
                            }

                            if (inheritance.DerivedClass.Name == className)
                            {
                                relProp.RelationClass = inheritance.DerivedClass as LinqClass;
                                break;
                            }
                        }

                        if (relProp.RelationClass == null)
                            throw new Exception("Can't load assotiation class.");
                    }
                }
            }

            // Second fix-up: resolve comma-separated key names to properties of the end's class,
            // including base properties. Each end is queued twice, once as ThisKey of its own
            // element and once as OtherKey of the other side's, so keys are filled only while the
            // end still has none and the first entry wins. Names that match no property are
            // skipped; an end without a class throws.
            foreach (KeyValuePair<string, LinqRelationProperty> pair in associationPropertyFixUp)
            {
                string keys = pair.Key;
                LinqRelationProperty linqProp = pair.Value;

                if (linqProp.RelationClass != null)
                {
                    if (linqProp.Properties.Count == 0)
                    {
                        string[] propKeys = keys.Split(new Char[] { ',' });

                        for (int i = 0; i < propKeys.Length; i++)
                        {
                            string currentKeyProp = propKeys[i];

                            LinqProperty property = linqProp.RelationClass.Properties.Union(linqProp.RelationClass.BaseProperties).FirstOrDefault(item => item.Name == currentKeyProp) as LinqProperty;

                            if (property != null)
                                linqProp.Properties.Add(property);
                        }
                    }
                }
                else
                    throw new Exception("Can't load assotiation property.");
            }
            // When only one end got keys, the other takes that many primary-key properties of its
            // class through AssociationKeysCount.
            foreach (LinqAssociation association in Model.Associations)
            {
                if (association.Parent.Properties.Count == 0 && association.Child.Properties.Count != 0)
                    this.AssociationKeysCount(association.Parent, association.Child.Properties.Count);
                else if (association.Parent.Properties.Count != 0 && association.Child.Properties.Count == 0)
                    this.AssociationKeysCount(association.Child, association.Parent.Properties.Count);
            }

            // Method mappings are fixed up only after every Function is loaded, because their
            // placeholders name methods that can appear anywhere in the document.
            foreach (LinqClass linqClass in Model.Classes)
            {
                if (LinqClassMethodMapping.HasAnyMethodMapping(linqClass))
                {
                    FixupLinqClassMethodMapping(linqClass.InsertMethodMapping);
                    FixupLinqClassMethodMapping(linqClass.UpdateMethodMapping);
                    FixupLinqClassMethodMapping(linqClass.DeleteMethodMapping);
                }
            }

            // Complex and enum types are matched by their ToString text; a name with no match
            // leaves the property, parameter or method as it was.
            foreach (KeyValuePair<string, LinqProperty> pair in complexTypePropertyFixUp)
            {
                string complexTypeName = pair.Key;
                LinqProperty currentProp = pair.Value;

                ComplexType complexType = Model.ComplexTypes.FirstOrDefault(item => item.ToString() == complexTypeName);

                if (complexType != null)
                    currentProp.Type = complexType;
            }

            foreach (KeyValuePair<string, LinqProperty> pair in enumTypePropertyFixUp)
            {
                string enumTypeName = pair.Key;
                LinqProperty currentProp = pair.Value;

                EnumType enumType = Model.EnumTypes.FirstOrDefault(item => item.ToString() == enumTypeName);

                if (enumType != null)
                    currentProp.Type = enumType;
            }

            foreach (KeyValuePair<string, LinqMethodParameter> pair in enumTpeMethodParameterFixUp)
            {
                string enumTypeName = pair.Key;
                LinqMethodParameter currentParameter = pair.Value;

                EnumType enumType = Model.EnumTypes.FirstOrDefault(item => item.ToString() == enumTypeName);

                if (enumType != null)
                    currentParameter.Type = enumType;
            }

            foreach (KeyValuePair<string, LinqMethod> pair in enumTpeMethodFixUp)
            {
                string enumTypeName = pair.Key;
                LinqMethod currentMethod = pair.Value;

                EnumType enumType = Model.EnumTypes.FirstOrDefault(item => item.ToString() == enumTypeName);

                if (enumType != null)
                    currentMethod.ReturnType = enumType;
            }

            // Specific mappings run last, since walking their property paths needs the complex
            // types assigned above.
            this.FixUpPropertyDeserializerSpecificMapping(specificMappingFixUp);
        }

        /// <summary>
        /// Turns each deferred TypeMapping column into a SpecificSource entry. The property path is
        /// walked from the owner class through each named complex property, whose type becomes the
        /// next owner, and each found property joins the key; if a step is missing, the entry is
        /// dropped. Example: owner Customer with path [Address] and property City finds
        /// Customer.Address, moves to its complex type, keys on [Address] and maps City.
        /// </summary>
        private void FixUpPropertyDeserializerSpecificMapping(List<LinqPropertyDeserializerSpecificMapping> specificMappingFixUp)
        {
            foreach (LinqPropertyDeserializerSpecificMapping spmap in specificMappingFixUp)
            {
                Collection<object> keyObjects = new Collection<object>();

                bool needAdd = true;

                BaseClass owner = spmap.Owner;
                foreach (string item in spmap.PropertyPath)
                {
                    Property prop = owner.Properties.FirstOrDefault(p => p.Name == item);
                    if (prop != null)
                    {
                        owner = (BaseClass)prop.Type;
                        keyObjects.Add(prop);
                    }
                    else
                    {
                        needAdd = false;
                        break;
                    }
                }

                if (needAdd)
                {
                    // The leaf property is looked up in the last owner reached; table, column and
                    // DbType each come from the TypeMapping when non-empty and otherwise from the
                    // property's own mapping source. Example: a TypeMapping column with a Name but
                    // no DbType keeps the property's own DbType.
                    LinqProperty parentProp = owner.Properties.FirstOrDefault(new Func<Property, bool>(s => s.Name == spmap.Property)) as LinqProperty;
                    if (parentProp != null)
                    {
                        LinqMappingColumnObject oldColumn = spmap.Column;
                        LinqMappingColumnObject currentColumn = (LinqMappingColumnObject)parentProp.PropertyMapping.Source;

                        string tableName = !String.IsNullOrEmpty(oldColumn.Table) ? oldColumn.Table : currentColumn.Table;
                        string columnName = !String.IsNullOrEmpty(oldColumn.Name) ? oldColumn.Name : currentColumn.Name;
                        string dbType = !String.IsNullOrEmpty(oldColumn.DbType) ? oldColumn.DbType : currentColumn.DbType;
                        (parentProp.PropertyMapping.SpecificSource).Add(new PropertyMappingValue(new PropertyMappingKey(keyObjects), spmap.Owner, parentProp, new LinqMappingColumnObject(tableName, columnName, dbType)));
                    }
                }
            }
        }

        /// <summary>
        /// Reads one Type element and, recursively, its nested derived Types, returning when the
        /// matching end tag is reached. inheritance is the link from the parent class, or null for
        /// a hierarchy root; inheritances is the list shared by the whole hierarchy;
        /// defaultInheritance passes back whether this class declared itself the inheritance
        /// default. source and entitySet come from the Table and are passed only for the root.
        /// </summary>
        protected virtual LinqClass LoadClass(XmlTextReader rdr, string source, string entitySet, LinqInheritance inheritance, List<LinqInheritance> inheritances, List<KeyValuePair<string, LinqRelationProperty>> assotiationClassFixUp, List<KeyValuePair<string, LinqRelationProperty>> associationPropertyFixUp, List<KeyValuePair<string, LinqProperty>> complexTypePropertyFixUp, List<KeyValuePair<string, LinqProperty>> enumTypePropertyFixUp, List<LinqPropertyDeserializerSpecificMapping> specificMappingFixUp, ref LinqClass defaultInheritance)
        {
            LinqClass cls = new LinqClass();
            cls.IntitializeModel(Model);

            if (!String.IsNullOrEmpty(source))
                cls.Source = source;

            string discriminatorValue = null;
            LinqProperty discrimProperty = null;

            // Linking the derived class first lets the TableName case reach it through the
            // inheritance.
            if (inheritance != null)
                inheritance.DerivedClass = cls;

            // We assume that we are on the starting tag
            if (rdr.Name == "Type")
            {
                bool isDefaultInheritance = false;

                // Asked before the attributes are read because it decides whether TableName,
                // InheritanceCode and IsInheritanceDefault apply; in this class it is always
                // false.
                bool tptInheritance = IsTPTInheritance(rdr);

                // Attributes are matched by local name so prefixed ones reach their cases;
                // InheritanceGuid is accepted with no namespace or the extension namespace, and
                // Namespace only in the extension namespace.
                ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
                {
                    switch (rdr.LocalName)
                    {
                        case "Name":
                            cls.Name = rdr.Value;
                            break;
                        case "AccessModifier":
                            cls.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), rdr.Value);
                            break;
                        case "Modifier":
                            cls.InheritanceModifier = (ClassInheritanceModifier)Enum.Parse(typeof(ClassInheritanceModifier), rdr.Value);
                            break;
                        case "InheritanceGuid":
                            if ((String.IsNullOrEmpty(rdr.NamespaceURI) || rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase)) &&
                                inheritance != null)
                                inheritance.Guid = rdr.Value;
                            break;
                        case "TableName":
                            if (tptInheritance && inheritance != null)
                            {
                                inheritance.Type = InheritanceType.TablePerType;
                                LinqClass temp = (LinqClass)inheritance.DerivedClass;
                                temp.Source = rdr.Value;
                            }
                            break;
                        case "InheritanceCode":
                            if (!tptInheritance)
                            {
                                discriminatorValue = rdr.Value;
                                if (inheritance != null)
                                    inheritance.DerivedClassDiscriminatorValueInternal = discriminatorValue;
                            }
                            break;
                        // A class that declares itself default becomes the default of its incoming
                        // inheritance and of every single-table inheritance loaded so far in this
                        // hierarchy; a false value clears those defaults. Example: if the third
                        // class read says true, the inheritances already in the list point to it.
                        case "IsInheritanceDefault":
                            if (!tptInheritance)
                            {
                                isDefaultInheritance = bool.Parse(rdr.Value);

                                if (inheritance != null)
                                    inheritance.InheritanceDefault = isDefaultInheritance ? cls : null;

                                foreach (LinqInheritance inh in inheritances)
                                    if (inh.Type == InheritanceType.SingleTable)
                                        inh.InheritanceDefault = isDefaultInheritance ? cls : null;
                            }
                            break;
                        case "Id":
                            cls.XmlID = rdr.Value;
                            break;
                        default:
                            {
                                if (rdr.LocalName == "Namespace" && rdr.NamespaceURI == "http://devart.com/schemas/EntityDeveloper/1.0")
                                {
                                    if (!string.IsNullOrEmpty(rdr.Value))
                                        cls.Namespace = rdr.Value;
                                }
                                else
                                {
                                    ReadExtendedAttribute(rdr, cls);
                                }
                            }
                            break;
                    }
                }));

                // Overwritten on every call, so after a nested child has been loaded the ref holds
                // that child's answer, which the next nested Type of this class then sees at the
                // defaultInheritance check.
                defaultInheritance = isDefaultInheritance ? cls : null;

                if (!rdr.IsEmptyElement)
                {
                    while (rdr.Read())
                    {
                        switch (rdr.NodeType)
                        {
                            case XmlNodeType.Element:
                                // ProcessTPTInheritanceTags is a no-op here; subclasses use it for
                                // table-per-type child elements.
                                if (inheritance != null)
                                    ProcessTPTInheritanceTags(rdr, inheritance, inheritances);

                                if (rdr.Name == "Documentation")
                                    ReadDocumentation(rdr, cls.Documentation);

                                if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                    LoadModelObjectAttribute(rdr, cls);

                                // discrimProperty is passed by reference and keeps its value once
                                // set, so the equality test is true only for the column that
                                // carried IsDiscriminator true; that column becomes the
                                // discriminator of the incoming single-table inheritance and of
                                // every single-table inheritance already in the shared list.
                                if (rdr.Name == "Column")
                                {
                                    LinqProperty newProperty = LoadProperty(rdr, cls, complexTypePropertyFixUp, enumTypePropertyFixUp, specificMappingFixUp, ref discrimProperty);

                                    if (discrimProperty == newProperty)
                                    {
                                        if (inheritance != null)
                                        {
                                            if (inheritance.Type == InheritanceType.SingleTable)
                                                inheritance.DiscriminatorProperty = discrimProperty;
                                        }

                                        foreach (LinqInheritance inh in inheritances)
                                            if (inh.Type == InheritanceType.SingleTable)
                                                inh.DiscriminatorProperty = discrimProperty;
                                    }
                                }

                                if (rdr.Name == "Association")
                                    LoadAssociation(rdr, cls, assotiationClassFixUp, associationPropertyFixUp);

                                // A nested Type is a derived class. Unless it is table-per-type,
                                // its inheritance copies discriminator data from the parent's own
                                // single-table inheritance when there is one, so all levels share
                                // the root's base discriminator value, default and discriminator
                                // property; a root instead uses its own InheritanceCode, the
                                // current default and the discriminator column read so far.
                                if (rdr.Name == "Type")
                                {
                                    LinqInheritance childInheritance = (LinqInheritance)Model.CreateNewInheritance();
                                    childInheritance.BaseClass = cls;

                                    if (!IsTPTInheritance(rdr))
                                    {
                                        if (inheritance != null && inheritance.Type == InheritanceType.SingleTable)
                                        {
                                            // Auto-Fix the base class discriminator
                                            childInheritance.BaseClassDiscriminatorValueInternal = inheritance.BaseClassDiscriminatorValue;
                                            childInheritance.InheritanceDefault = inheritance.InheritanceDefault;
                                            childInheritance.DiscriminatorProperty = inheritance.DiscriminatorProperty;
                                        }
                                        else
                                        {
                                            if (discriminatorValue != null)
                                                childInheritance.BaseClassDiscriminatorValueInternal = discriminatorValue;

                                            if (defaultInheritance != null)
                                                childInheritance.InheritanceDefault = defaultInheritance;

                                            if (discrimProperty != null)
                                                childInheritance.DiscriminatorProperty = discrimProperty;
                                        }
                                    }

                                    // The child inheritance joins the shared list before recursion
                                    // so a deeper IsInheritanceDefault or discriminator column
                                    // also updates it, and it is added to the model only after the
                                    // child class is fully read.
                                    inheritances.Add(childInheritance);

                                    LinqClass childCls = LoadClass(rdr, null, null, childInheritance, inheritances, assotiationClassFixUp, associationPropertyFixUp, complexTypePropertyFixUp, enumTypePropertyFixUp, specificMappingFixUp, ref defaultInheritance);

                                    Model.AddInheritance(childInheritance);
                                    Model.AddClass(childCls);
                                }
                                break;
                            case XmlNodeType.EndElement:
                                // On the Type end tag the Table's Member sets the entity set, only
                                // when given and different. Empty Type elements skip the loop and
                                // reach the same assignment below.
                                if (rdr.Name == "Type")
                                {
                                    if (!String.IsNullOrEmpty(entitySet))
                                        if (cls.EntitySet != entitySet)
                                            cls.EntitySet = entitySet;

                                    return cls;
                                }
                                break;
                        }
                    }
                }
            }

            if (!String.IsNullOrEmpty(entitySet))
                if (cls.EntitySet != entitySet)
                    cls.EntitySet = entitySet;

            return cls;
        }

        /// <summary>
        /// False in this class, so every nested Type is read as single-table inheritance.
        /// </summary>
        protected virtual bool IsTPTInheritance(XmlTextReader rdr)
        {
            return false;
        }

        protected virtual void ProcessTPTInheritanceTags(XmlTextReader reader, LinqInheritance inheritance, List<LinqInheritance> inheritances)
        {
        }

        /// <summary>
        /// Reads one Association element. The elements written from the two ends of an association
        /// share its Name, so the first one read creates the association with both ends not
        /// generated, and the second finds it by name and fills the other end. Example: a
        /// parent-side element on Customer sets Parent.RelationClass to Customer and names the
        /// Child end; the matching IsForeignKey element on Order sets Child.RelationClass to Order
        /// and names the Parent end. Elements without a Name return null.
        /// </summary>
        protected LinqAssociation LoadAssociation(XmlTextReader rdr, LinqClass cls, List<KeyValuePair<string, LinqRelationProperty>> assotiationClassFixUp, List<KeyValuePair<string, LinqRelationProperty>> associationPropertyFixUp)
        {
            LinqAssociation linqAssociation = null;
            string relationName = null;
            if (rdr.GetAttribute("Name") != null)
                relationName = rdr.GetAttribute("Name");

            if (relationName == null)
                return null;

            linqAssociation = (LinqAssociation)Model.Associations.FirstOrDefault(association => association.Name == relationName);
            if (linqAssociation == null)
            {
                linqAssociation = (LinqAssociation)Model.CreateNewAssociation();
                linqAssociation.Parent.GenerateInternal = false;
                linqAssociation.Child.GenerateInternal = false;

                Model.Associations.Add(linqAssociation);
            }

            // The Guid is taken from the namespaced attribute first and from a plain attribute
            // otherwise.
            if (rdr.GetAttribute("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0") != null)
                linqAssociation.Guid = rdr.GetAttribute("AssociationGuid", "http://devart.com/schemas/EntityDeveloper/1.0");
            else if (rdr.GetAttribute("AssociationGuid") != null)
                linqAssociation.Guid = rdr.GetAttribute("AssociationGuid");

            // IsForeignKey and Cardinality are read before the attribute loop because they decide
            // which end the other attributes belong to and whether delete rules apply; the loop
            // then skips them.
            bool isForeignKey = false;
            if (rdr.GetAttribute("IsForeignKey") != null)
                isForeignKey = bool.Parse(rdr.GetAttribute("IsForeignKey"));

            if (rdr.GetAttribute("Cardinality") != null)
            {
                if (rdr.GetAttribute("Cardinality").ToLower() == "one")
                    linqAssociation.Cardinality = LinqCardinality.OneToOne;
                else if (rdr.GetAttribute("Cardinality").ToLower() == "many")
                    linqAssociation.Cardinality = LinqCardinality.ManyToMany;
            }

            if (!isForeignKey)
            {
                // Parent-side element: this class is the parent, Member and Type describe the
                // child end, and ThisKey and OtherKey are queued for the parent and child ends,
                // mirroring WriteAssociations.
                linqAssociation.Parent.InternalRelationClass = cls;
                linqAssociation.Child.Generate = true;

                ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
                {
                    switch (rdr.Name)
                    {
                        case "Member":
                            linqAssociation.Child.InternalName = rdr.Value;
                            break;
                        case "Type":
                            assotiationClassFixUp.Add(new KeyValuePair<string, LinqRelationProperty>(rdr.Value, linqAssociation.Child));
                            break;
                        case "AccessModifier":
                            linqAssociation.Child.Access = (RelationPropertyAccess)Enum.Parse(typeof(RelationPropertyAccess), rdr.Value);
                            break;
                        case "Modifier":
                            linqAssociation.Child.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                            break;
                        case "ThisKey":
                            associationPropertyFixUp.Add(new KeyValuePair<string, LinqRelationProperty>(rdr.Value, linqAssociation.Parent));
                            break;
                        case "OtherKey":
                            associationPropertyFixUp.Add(new KeyValuePair<string, LinqRelationProperty>(rdr.Value, linqAssociation.Child));
                            break;
                        case "Name":
                        case "IsForeignKey":
                        case "Cardinality":
                            break;
                        default:
                            {
                                if (rdr.LocalName == "DisplayName" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    linqAssociation.Child.DisplayName = rdr.Value;
                                }
                                else if (linqAssociation.Cardinality != LinqCardinality.ManyToMany || !LoadManyToManyAssociationAttribute(rdr, linqAssociation.Parent))
                                {
                                    if (rdr.LocalName != "AssociationGuid")
                                        ReadExtendedAttribute(rdr, linqAssociation.Child);
                                }
                            }

                            break;
                    }
                }));
            }
            else
            {
                // Foreign-key element: this class is the child and the attributes describe the
                // parent end, so ThisKey now belongs to the child end.
                linqAssociation.Child.InternalRelationClass = cls;
                linqAssociation.Parent.Generate = true;

                ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
                {
                    switch (rdr.Name)
                    {
                        case "Member":
                            linqAssociation.Parent.InternalName = rdr.Value;
                            break;

                        case "Type":
                            assotiationClassFixUp.Add(new KeyValuePair<string, LinqRelationProperty>(rdr.Value, linqAssociation.Parent));
                            break;
                        case "AccessModifier":
                            linqAssociation.Parent.Access = (RelationPropertyAccess)Enum.Parse(typeof(RelationPropertyAccess), rdr.Value);
                            break;
                        case "Modifier":
                            linqAssociation.Parent.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                            break;
                        case "ThisKey":
                            associationPropertyFixUp.Add(new KeyValuePair<string, LinqRelationProperty>(rdr.Value, linqAssociation.Child));
                            break;
                        case "OtherKey":
                            associationPropertyFixUp.Add(new KeyValuePair<string, LinqRelationProperty>(rdr.Value, linqAssociation.Parent));
                            break;
                        case "DeleteRule":
                            if (linqAssociation.Cardinality == LinqCardinality.ManyToMany)
                                break;

                            linqAssociation.DeleteRule = rdr.Value;
                            break;
                        case "DeleteOnNull":
                            if (linqAssociation.Cardinality == LinqCardinality.ManyToMany)
                                break;

                            linqAssociation.DeleteOnNull = bool.Parse(rdr.Value);
                            break;
                        case "Name":
                        case "IsForeignKey":
                        case "Cardinality":
                            break;
                        default:
                            {
                                if (rdr.LocalName == "DisplayName" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    linqAssociation.Parent.DisplayName = rdr.Value;
                                }
                                else if (linqAssociation.Cardinality != LinqCardinality.ManyToMany || !LoadManyToManyAssociationAttribute(rdr, linqAssociation.Child))
                                {
                                    if (rdr.LocalName != "AssociationGuid")
                                    ReadExtendedAttribute(rdr, linqAssociation.Parent);
                                }
                            }
                            break;
                    }
                }));
            }

            // The name is assigned after the attribute loops; the body is then scanned for
            // documentation and custom attributes, which go to the end this element describes.
            linqAssociation.Name = relationName;

            if (!rdr.IsEmptyElement)
            {
                while (rdr.Read())
                {
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (rdr.Name == "Documentation")
                                    ReadDocumentation(rdr, isForeignKey ? linqAssociation.Parent.Documentation : linqAssociation.Child.Documentation);

                                if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                    LoadModelObjectAttribute(rdr, isForeignKey ? linqAssociation.Parent : linqAssociation.Child);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            {
                                if (rdr.LocalName == "Association")
                                    return linqAssociation;
                                break;
                            }
                    }
                }
            }

            return linqAssociation;
        }

        /// <summary>
        /// Applies extended attributes saved by SaveAssociationExtendedPropertyes to an association
        /// already created from the tables; nameless elements and unknown association names are
        /// ignored, as are the Guid and Name attributes.
        /// </summary>
        private void LoadAssociationExtendedAttributes(XmlTextReader rdr)
        {
            LinqAssociation linqAssociation = null;
            string relationName = null;
            if (rdr.GetAttribute("Name") != null)
                relationName = rdr.GetAttribute("Name");

            if (relationName == null)
                return;

            linqAssociation = (LinqAssociation)Model.Associations.FirstOrDefault(association => association.Name == relationName);

            if (linqAssociation == null)
                return;

            ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
            {
                if (rdr.LocalName != "Guid" && rdr.LocalName != "Name")
                    ReadExtendedAttribute(rdr, linqAssociation);
            }));
        }

        /// <summary>
        /// False here, so no attribute is consumed as a many-to-many attribute.
        /// </summary>
        protected virtual bool LoadManyToManyAssociationAttribute(XmlTextReader rdr, LinqRelationProperty relationProperty)
        {
            return false;
        }

        /// <summary>
        /// Returns null here, so top-level Type elements add nothing unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual LinqComplexType LoadComplexType(XmlTextReader rdr, List<KeyValuePair<string, LinqProperty>> complexTypePropertyFixUp, List<KeyValuePair<string, LinqProperty>> enumTypePropertyFixUp)
        {
            return null;
        }

        /// <summary>
        /// Reads back the Type attribute written by SaveEnumTypeAdditonalAttributes into the enum's
        /// Name and reports it as handled.
        /// </summary>
        protected override bool LoadEnumTypeAdditonalAttribute(XmlReader reader, EnumType type)
        {
            if (reader.Name == "Type")
            {
                type.Name = reader.GetAttribute("Type");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads one Column element into a new property that is added to parent before its
        /// attributes are read. IsValueType is fetched first with GetAttribute, since attribute
        /// order is not fixed and it decides how Type is queued and whether the scalar attributes
        /// apply. The ref discriminatorProperty is set only when IsDiscriminator is true and
        /// otherwise left unchanged.
        /// </summary>
        protected LinqProperty LoadProperty(XmlTextReader rdr, BaseClass parent, List<KeyValuePair<string, LinqProperty>> complexTypePropertyFixUp, List<KeyValuePair<string, LinqProperty>> enumTypePropertyFixUp, List<LinqPropertyDeserializerSpecificMapping> specificMappingFixUp, ref LinqProperty discriminatorProperty)
        {
            LinqProperty property = (LinqProperty)Model.CreateNewProperty();
            property.ParentClass = parent;

            parent.AddProperty(property);

            bool isValueType = false;

            if (rdr.GetAttribute("IsValueType") != null)
                isValueType = bool.Parse(rdr.GetAttribute("IsValueType"));

            LinqProperty discrimProperty = null;

            ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
            {
                switch (rdr.Name)
                {
                    case "Name":
                        property.Source = rdr.Value;
                        break;
                    case "Member":
                        property.Name = rdr.Value;
                        break;
                    case "AccessModifier":
                        property.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                        break;
                    case "Modifier":
                        property.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                        break;
                    case "AutoSync":
                        if (!isValueType)
                            property.AutoSync = (LinqPropertyAutoSync)Enum.Parse(typeof(LinqPropertyAutoSync), rdr.Value);
                        break;
                    // A complex property's type name is queued for the complex-type fix-up. A
                    // scalar type found in Model.DataTypes is set at once; any other name is
                    // queued for the enum fix-up, and the type stays unset if no enum matches.
                    case "Type":
                        if (!isValueType)
                        {
                            if (Model.DataTypes.ContainsValue(rdr.Value))
                                property.Type = rdr.Value;
                            else
                                enumTypePropertyFixUp.Add(new KeyValuePair<string, LinqProperty>(rdr.Value, property));
                        }
                        else
                            complexTypePropertyFixUp.Add(new KeyValuePair<string, LinqProperty>(rdr.Value, property));
                        break;
                    case "DbType":
                        if (!isValueType)
                            property.ServerDataType = rdr.Value;
                        break;
                    case "IsReadOnly":
                        if (!isValueType)
                            property.ReadOnly = bool.Parse(rdr.Value);
                        break;
                    case "IsPrimaryKey":
                        if (!isValueType && !property.IsComplexParent)
                            property.PrimaryKey = bool.Parse(rdr.Value);
                        break;
                    case "IsDbGenerated":
                        if (!isValueType)
                            property.AutoGeneratedValue = bool.Parse(rdr.GetAttribute("IsDbGenerated"));
                        break;
                    // A non-nullable property is also marked ValidateRequired, so required
                    // validation follows CanBeNull false.
                    case "CanBeNull":
                        if (!isValueType)
                            property.Nullable = bool.Parse(rdr.Value);

                        if (property.Nullable == false)
                            property.ValidateRequired = true;
                        break;
                    case "IsVersion":
                        if (!isValueType)
                            property.IsVersion = bool.Parse(rdr.Value);
                        break;
                    case "IsDelayLoaded":
                        if (!isValueType)
                            property.DelayLoaded = bool.Parse(rdr.Value);
                        break;
                    case "UpdateCheck":
                        if (!isValueType)
                            property.UpdateCheck = (LinqUpdateCheck)Enum.Parse(typeof(LinqUpdateCheck), rdr.Value);
                        break;
                    case "IsDiscriminator":
                        if (!isValueType)
                            discrimProperty = bool.Parse(rdr.Value) ? property : null;
                        break;
                    case "DefaultValue":
                        if (!isValueType)
                            property.DefaultValue = ProcessDefaultValue(property.Type.ToString(), rdr.Value);
                        break;
                    case "Unicode":
                        if (!isValueType)
                            property.Unicode = bool.Parse(rdr.Value);
                        break;
                    case "FixedLength":
                        if (!isValueType)
                            property.FixedLength = bool.Parse(rdr.Value);
                        break;
                    // The word max, in any case, maps to int.MaxValue; any other text must parse
                    // as an integer.
                    case "MaxLength":
                        if (!isValueType)
                            property.MaxLength = rdr.Value.ToLower() == "max" ? int.MaxValue : int.Parse(rdr.Value);
                        break;
                    case "Scale":
                        if (!isValueType)
                            property.Scale = int.Parse(rdr.Value);
                        break;
                    case "Precision":
                        if (!isValueType)
                            property.Precision = int.Parse(rdr.Value);
                        break;
                    case "IsValueType":
                        break;
                    default:
                        {
                            if (!ReadAdvancedPropertyAttribute(rdr, property))
                                ReadExtendedAttribute(rdr, property);
                        }
                        break;
                }
            }));

            if (discrimProperty != null)
            {
                discriminatorProperty = discrimProperty;
            }

            // Without Member the column name becomes the property name, matching the writer's
            // omission of Member when the two are equal.
            if (String.IsNullOrEmpty(property.Name))
                property.SetInternalName(property.Source);

            if (!rdr.IsEmptyElement)
            {
                bool readStop = false;

                // The loop stops on the Column end tag; TypeMapping children are collected for
                // later fix-up with a path starting at this property, and a Generator child sets
                // the id generator.
                while (rdr.Read() && !readStop)
                {
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (rdr.Name == "Documentation")
                                    ReadDocumentation(rdr, property.Documentation);

                                if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                    LoadModelObjectAttribute(rdr, property);

                                if (rdr.Name == "TypeMapping" && !property.IsComplexParent)
                                    specificMappingFixUp.AddRange(ReadSpecificMapping(rdr, (Class)property.ParentClass, new List<string>(new string[] { property.Name })));

                                if (rdr.Name == "Generator")
                                    property.IdGenerator = LoadIdGenerator(rdr);
                            }

                            break;
                        case XmlNodeType.EndElement:
                            {
                                if (rdr.Name == "Column")
                                    readStop = true;

                                break;
                            }
                    }
                }
            }

            return property;
        }

        /// <summary>
        /// Reads the Column children of a TypeMapping into deferred mapping items, returning on the
        /// TypeMapping end tag. Scalar columns become items with owner, member name, property path
        /// and DbType; a value-type Column recurses into its own TypeMapping with the path extended
        /// by its member. Example: under property Address, a Geo column holding Lat yields an item
        /// for Lat with path [Address, Geo].
        /// </summary>
        protected List<LinqPropertyDeserializerSpecificMapping> ReadSpecificMapping(XmlTextReader rdr, Class owner, List<string> propertyPath)
        {
            List<LinqPropertyDeserializerSpecificMapping> outList = new List<LinqPropertyDeserializerSpecificMapping>();

            if (rdr.IsEmptyElement)
                return outList;

            while (rdr.Read())
            {
                switch (rdr.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (rdr.Name == "Column")
                            {
                                bool isValueType = false;

                                if (rdr.GetAttribute("IsValueType") != null)
                                    isValueType = bool.Parse(rdr.GetAttribute("IsValueType"));

                                string columnName = rdr.GetAttribute("Name");

                                string propertyName = rdr.GetAttribute("Member");
                                // Member falls back to the column name, as in LoadProperty.
                                if (String.IsNullOrEmpty(propertyName))
                                    propertyName = columnName;

                                if (!isValueType)
                                {
                                    LinqPropertyDeserializerSpecificMapping mapItem = new LinqPropertyDeserializerSpecificMapping(owner, propertyName);

                                    mapItem.Column.Name = columnName;
                                    mapItem.PropertyPath.AddRange(propertyPath);

                                    if (rdr.GetAttribute("DbType") != null)
                                        mapItem.Column.DbType = rdr.GetAttribute("DbType");

                                    outList.Add(mapItem);
                                }
                                else if (!rdr.IsEmptyElement)
                                {
                                    bool readStop = false;

                                    while (rdr.Read() && !readStop)
                                    {
                                        switch (rdr.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                {
                                                    if (rdr.Name == "TypeMapping")
                                                    {
                                                        List<string> inPropertyPath = new List<string>(propertyPath);

                                                        inPropertyPath.Add(propertyName);

                                                        outList.AddRange(ReadSpecificMapping(rdr, owner, inPropertyPath));
                                                    }
                                                }
                                                break;
                                            case XmlNodeType.EndElement:
                                                {
                                                    if (rdr.Name == "Column")
                                                        readStop = true;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        {
                            if (rdr.Name == "TypeMapping")
                                return outList;
                        }

                        break;
                }
            }

            return outList;
        }

        /// <summary>
        /// Reads one Function element with its parameters and return description. ElementType
        /// children are collected and become the return type on the end tag: a single entry is used
        /// directly, several become the list. A Return element's Type is used only for table
        /// functions, with names not in Model.DataTypes queued for the enum fix-up.
        /// </summary>
        private LinqMethod LoadMethod(XmlTextReader rdr, List<KeyValuePair<string, LinqMethod>> enumTypeMethodFixUp, List<KeyValuePair<string, LinqMethodParameter>> enumTypeMethodParameterFixUp)
        {
            LinqMethod method = Model.CreateNewMethod() as LinqMethod;
            method.ContextModel = Model;

            if (rdr.Name == "Function")
            {
                bool isTableFunction = false;

                ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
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
                            method.Name = rdr.Value;
                            break;
                        case "AccessModifier":
                            method.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), rdr.Value);
                            break;
                        case "Modifier":
                            method.InheritanceModifier = (MemberInheritanceModifier)Enum.Parse(typeof(MemberInheritanceModifier), rdr.Value);
                            break;
                        // Presence alone marks a table function; the attribute's value is not
                        // parsed.
                        case "IsComposable":
                            isTableFunction = true;
                            break;
                        default:
                            ReadExtendedAttribute(rdr, method);
                            break;
                    }
                }));

                if (!rdr.IsEmptyElement)
                {
                    List<BaseClass> complTypeList = new List<BaseClass>();

                    while (rdr.Read())
                    {
                        switch (rdr.NodeType)
                        {
                            case XmlNodeType.Element:
                                {
                                    if (rdr.Name == "Documentation")
                                        ReadDocumentation(rdr, method.Documentation);

                                    if (rdr.LocalName == "Attribute" && rdr.NamespaceURI.Equals("http://devart.com/schemas/EntityDeveloper/1.0", StringComparison.InvariantCultureIgnoreCase))
                                        LoadModelObjectAttribute(rdr, method);

                                    if (rdr.Name == "Parameter")
                                    {
                                        LinqMethodParameter param = new LinqMethodParameter();
                                        param.ParentMethod = method;
                                        param.Direction = ParameterDirection.Input;

                                        ReadAttributes(rdr, new ModelSerializerBase.ReadAttributesAction(delegate()
                                        {
                                            switch (rdr.Name)
                                            {
                                                case "Name":
                                                    param.Source = rdr.Value;
                                                    break;
                                                case "Parameter":
                                                    param.Name = rdr.Value;
                                                    break;
                                                case "Type":
                                                    // Parameter types follow the property rule: a known
                                                    // data type is set directly and any other name waits
                                                    // for the enum fix-up.
                                                    if (Model.DataTypes.ContainsValue(rdr.Value))
                                                        param.Type = rdr.Value;
                                                    else
                                                        enumTypeMethodParameterFixUp.Add(new KeyValuePair<string, LinqMethodParameter>(rdr.Value, param));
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
                                                    param.ProcedurePosition = Convert.ToInt32(rdr.Value);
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
                                        }));

                                        // A parameter without a Parameter attribute takes its name
                                        // from Name, the reverse of the writer's single-Name form.
                                        if (String.IsNullOrEmpty(param.Name))
                                            param.Name = param.Source;

                                        method.Parameters.Add(param);
                                    }
                                    else if (rdr.Name == "ElementType")
                                    {
                                        // A table function with an ElementType is marked
                                        // pipelined, matching the IsComposable the writer emits
                                        // for pipelined methods.
                                        if (isTableFunction == true)
                                            method.Pipelined = true;

                                        BaseClass bClass = ReadElementType(rdr);
                                        if (bClass != null)
                                            complTypeList.Add(bClass);
                                    }
                                    else if (rdr.Name == "Return")
                                    {
                                        string typeName = rdr.GetAttribute("Type");
                                        if (isTableFunction == true && !String.IsNullOrEmpty(typeName))
                                        {
                                            if (Model.DataTypes.ContainsValue(typeName))
                                                method.ReturnType = typeName;
                                            else
                                                enumTypeMethodFixUp.Add(new KeyValuePair<string, LinqMethod>(typeName, method));
                                        }
                                    }
                                }
                                break;
                            case XmlNodeType.EndElement:
                                {
                                    if (rdr.Name == "Function")
                                    {
                                        if (complTypeList.Count > 0)
                                        {
                                            if (complTypeList.Count == 1)
                                                method.ReturnType = complTypeList[0];
                                            else
                                                method.ReturnType = complTypeList;
                                        }

                                        return method;
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            return method;
        }

        /// <summary>
        /// Resolves an ElementType to a return type. IdRef finds a class by XmlID ignoring case,
        /// which works because tables precede functions; Type finds a complex type by its text;
        /// otherwise Name reuses a complex type of that name already returned by an earlier
        /// function, or creates and registers a new one from the element's Column children. Returns
        /// null for any other element or when no class or complex type matches.
        /// </summary>
        protected BaseClass ReadElementType(XmlTextReader rdr)
        {
            if (rdr.Name == "ElementType")
            {
                if (rdr.GetAttribute("IdRef") != null)
                    return Model.Classes.FirstOrDefault(cls => !String.IsNullOrEmpty(((LinqClass)cls).XmlID) && ((LinqClass)cls).XmlID.ToLower() == rdr.GetAttribute("IdRef").ToLower());
                else if (rdr.GetAttribute("Type") != null)
                    return Model.ComplexTypes.FirstOrDefault(type => type.ToString() == rdr.GetAttribute("Type"));
                else
                {
                    string outString = String.Empty;
                    if (rdr.GetAttribute("Name") != null)
                        outString = rdr.GetAttribute("Name");

                    // Only methods added so far are searched, so reuse covers complex types
                    // returned by functions earlier in the document.
                    foreach (LinqMethod linqMethod in Model.Methods)
                    {
                        if (linqMethod.MethodType == MethodType.ReturnComplexType && ((ComplexType)linqMethod.ReturnType).Name == outString)
                            return (ComplexType)linqMethod.ReturnType;

                        if (linqMethod.MethodType == MethodType.ReturnMultipleClass)
                        {
                            foreach (BaseClass bcls in (IList)linqMethod.ReturnType)
                            {
                                if (bcls is ComplexType && bcls.Name == outString)
                                    return (ComplexType)bcls;
                            }
                        }
                    }

                    LinqComplexType complexType = null;
                    complexType = (LinqComplexType)Model.CreateNewComplexType();
                    complexType.IntitializeModel(Model);

                    complexType.Name = outString;
                    Model.AddComplexType(complexType);

                    if (rdr.IsEmptyElement)
                        return complexType;

                    while (rdr.Read())
                    {
                        if (rdr.NodeType == XmlNodeType.Element)
                        {
                            if (rdr.Name == "Column")
                            {
                                // Columns here follow the writer: Member defaults to the column
                                // name, and CanBeNull false also sets ValidateRequired.
                                LinqProperty newProperty = (LinqProperty)Model.CreateNewProperty();

                                if (rdr.GetAttribute("Name") != null)
                                    newProperty.Source = rdr.GetAttribute("Name");

                                if (rdr.GetAttribute("Member") != null)
                                    newProperty.Name = rdr.GetAttribute("Member");
                                else
                                    newProperty.Name = newProperty.Source;

                                if (rdr.GetAttribute("Type") != null)
                                    newProperty.Type = rdr.GetAttribute("Type");

                                if (rdr.GetAttribute("DbType") != null)
                                    newProperty.ServerDataType = rdr.GetAttribute("DbType");

                                if (rdr.GetAttribute("CanBeNull") != null)
                                {
                                    newProperty.Nullable = bool.Parse(rdr.GetAttribute("CanBeNull"));

                                    if (!newProperty.Nullable)
                                        newProperty.ValidateRequired = true;
                                }

                                complexType.AddProperty(newProperty);
                            }
                        }
                        else if (rdr.NodeType == XmlNodeType.EndElement && rdr.Name == "ElementType")
                            return complexType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads an insert, update or delete mapping into placeholders: a new method named by
        /// FunctionId, and arguments carrying new parameters named by the Parameter attribute.
        /// Members must name properties declared on the mapping's class itself; missing or empty
        /// required attributes and unknown members throw LinqParseException with the line number.
        /// FixupLinqClassMethodMapping replaces the placeholders after all functions are loaded.
        /// </summary>
        private void LoadLinqClassMethodMapping(XmlTextReader rdr, LinqClassMethodMapping linqClassMethodMapping)
        {
            // The tag name is kept so the loop stops at the end tag of the same kind.
            string tagName = rdr.Name;

            string functionId = rdr.GetAttribute("FunctionId");
            if (String.IsNullOrEmpty(functionId))
                throw new LinqParseException(String.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "FunctionId", rdr.Name, rdr.LineNumber));

            linqClassMethodMapping.Method = Model.CreateNewMethod() as LinqMethod;
            linqClassMethodMapping.RebuildArgumentMappings();

            linqClassMethodMapping.Method.Name = functionId;

            if (!rdr.IsEmptyElement)
            {
                while (rdr.Read())
                {
                    string localName = rdr.Name;
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (localName == "Argument")
                                {
                                    LinqClassMethodMappingArgument mappingArgument = new LinqClassMethodMappingArgument();

                                    string parameterName = rdr.GetAttribute("Parameter");
                                    if (String.IsNullOrEmpty(parameterName))
                                        throw new LinqParseException(String.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "Parameter", rdr.Name, rdr.LineNumber));

                                    mappingArgument.Parameter = new LinqMethodParameter();
                                    mappingArgument.Parameter.Name = parameterName;

                                    string memberName = rdr.GetAttribute("Member");
                                    if (String.IsNullOrEmpty(memberName))
                                        throw new LinqParseException(String.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "Member", rdr.Name, rdr.LineNumber));

                                    LinqProperty linqProperty = null;
                                    foreach (LinqProperty linqProp in linqClassMethodMapping.ParentClass.Properties)
                                    {
                                        if (linqProp.Name == memberName)
                                        {
                                            linqProperty = linqProp;
                                            break;
                                        }
                                    }

                                    if (linqProperty == null)
                                        throw new LinqParseException(String.Format("The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.", "Member", rdr.Name, memberName, rdr.LineNumber));

                                    mappingArgument.Property = linqProperty;

                                    string rowVersionName = rdr.GetAttribute("Version");

                                    // Version is optional and defaults to RowVersion.None; any
                                    // other text must be a RowVersion name or Enum.Parse throws.
                                    RowVersion rowVersion = RowVersion.None;
                                    if (!String.IsNullOrEmpty(rowVersionName))
                                        rowVersion = (RowVersion)Enum.Parse(typeof(RowVersion), rowVersionName);

                                    mappingArgument.RowVersion = rowVersion;

                                    linqClassMethodMapping.ArgumentMappings.Add(mappingArgument);
                                }
                                else if (localName == "Return")
                                {
                                    string returnMember = rdr.GetAttribute("Member");
                                    if (String.IsNullOrEmpty(returnMember))
                                        throw new LinqParseException(String.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.", "Member", rdr.Name, rdr.LineNumber));

                                    LinqProperty returnProperty = null;
                                    foreach (LinqProperty linqProp in linqClassMethodMapping.ParentClass.Properties)
                                    {
                                        if (linqProp.Name == returnMember)
                                        {
                                            returnProperty = linqProp;
                                            break;
                                        }
                                    }

                                    if (returnProperty == null)
                                        throw new LinqParseException(String.Format("The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.", "Member", rdr.Name, returnMember, rdr.LineNumber));

                                    linqClassMethodMapping.ReturnProperty = returnProperty;
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            {
                                if (localName == tagName)
                                    return;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the real method for a placeholder. A method with a non-empty Id matches only by Id
        /// and is otherwise skipped; a method without an Id matches by Name. Example: placeholder
        /// F1 with methods A (Id F1) and B (Name F1, no Id) picks A; with only B present it picks
        /// B. No match throws LinqParseException.
        /// </summary>
        private void FixupLinqClassMethodMapping(LinqClassMethodMapping linqClassMethodMapping)
        {
            if (linqClassMethodMapping.Method == null)
                return;

            string methodName = linqClassMethodMapping.Method.Name;

            LinqMethod linqMethod = null;

            foreach (LinqMethod lm in Model.Methods)
            {
                if (!String.IsNullOrEmpty(lm.Id))
                {
                    if (lm.Id == methodName)
                    {
                        linqMethod = lm;
                        break;
                    }
                    else
                        continue;
                }

                if (lm.Name == methodName)
                {
                    linqMethod = lm;
                    break;
                }
            }

            if (linqMethod == null)
                throw new LinqParseException("Can't load modification method mapping.");

            // Old arguments are copied because RebuildArgumentMappings replaces the list;
            // properties and RowVersion are then carried over by parameter name.
            Collection<LinqClassMethodMappingArgument> oldMappingArguments = new Collection<LinqClassMethodMappingArgument>();

            foreach (LinqClassMethodMappingArgument arg in linqClassMethodMapping.ArgumentMappings)
                oldMappingArguments.Add(arg);

            linqClassMethodMapping.Method = linqMethod;
            linqClassMethodMapping.RebuildArgumentMappings();

            // Old arguments whose parameter name does not exist on the real method are dropped,
            // since only rebuilt arguments are updated.
            foreach (LinqClassMethodMappingArgument arg in oldMappingArguments)
            {
                foreach (LinqClassMethodMappingArgument mappingArg in linqClassMethodMapping.ArgumentMappings)
                {
                    if (mappingArg.Parameter.Name == arg.Parameter.Name)
                    {
                        mappingArg.Property = arg.Property;
                        mappingArg.RowVersion = arg.RowVersion;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills an end that has no keys with the first count primary-key properties of its class,
        /// in declaration order. Example: a count of 2 with primary keys Id, Version and Region
        /// adds Id and Version; a class with fewer primary keys than count adds all of them.
        /// </summary>
        private void AssociationKeysCount(LinqRelationProperty currentRelationProperty, int count)
        {
            int index = 0;
            foreach (LinqProperty property in currentRelationProperty.RelationClass.Properties)
            {
                if (property.PrimaryKey)
                {
                    currentRelationProperty.Properties.Add(property);
                    index++;
                    if (index == count)
                        break;
                }
            }
        }

        /// <summary>
        /// Reads only the Connection element's Provider attribute from a model stream without
        /// building a model. It searches the DBML namespace first and then a second mapping
        /// namespace, returning an empty string when neither holds the attribute.
        /// </summary>
        public static string GetProviderFromStream(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("ns", "http://schemas.microsoft.com/linqtosql/dbml/2007");
            XmlNode node = doc.SelectSingleNode("//ns:Database/ns:Connection/@Provider", nsmgr);

            if (node == null)
            {
                XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(doc.NameTable);
                nsmgr2.AddNamespace("ns", "http://schemas.devart.com/linqconnect/mapping");
                node = doc.SelectSingleNode("//ns:Database/ns:Connection/@Provider", nsmgr2);
            }

            if (node != null)
                return ((XmlAttribute)node).Value;
            return String.Empty;
        }

        /// <summary>
        /// False here, so every unknown Database attribute becomes an extended attribute of the
        /// model.
        /// </summary>
        protected virtual bool ReadDatabaseExtraAttribute(XmlTextReader rdr)
        {
            return false;
        }

        /// <summary>
        /// Hides the base Model with the LINQ model type; the cast requires the base model to be a
        /// LinqContextModel.
        /// </summary>
        public new LinqContextModel Model
        {
            get { return (LinqContextModel)base.Model; }
        }
    }
}
