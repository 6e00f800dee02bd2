/*
 * Reads and writes a context model as XML, and keeps a separate model-settings file next to the
 * model file. Save and Load each record the file name on the model, handle the settings file with
 * its errors swallowed, then handle the model stream through the subclass overrides of SaveModel
 * and LoadModel(Stream). Shared helpers write ID generators, model-first facet attributes of
 * properties and method parameters, CLR attribute values and enum types. On load, enum types and
 * attribute values are rebuilt by matching stored names, assemblies and constructor signatures
 * against the attribute assemblies registered in the model settings. The settings serializer is
 * created in Initialize, so both settings paths depend on Initialize having run first.
 */
namespace EntityDeveloper.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// Base for concrete model serializers: subclasses supply the stream format and the settings
    /// serializer, and can hook extra enum and generator attributes; this class handles file
    /// handling, sequencing and the shared XML fragments.
    /// </summary>
    public abstract class ModelSerializer : ModelSerializerBase
    {
        /// <summary>
        /// Factory hook called once from Initialize; its result handles the settings file for both
        /// Save and Load.
        /// </summary>
        protected abstract ModelSettingsSerializer CreateModelSettingsSerializer();
        public const string FilePerClassTemplatePropertyName = "FilePerClass";

        /// <summary>
        /// Assigned only in Initialize; SaveModelSettings and LoadModelSettings use it without a
        /// null check.
        /// </summary>
        private ModelSettingsSerializer modelSettingsSerializer;

        public abstract void SaveModel(Stream stream);
        public abstract void LoadModel(Stream stream);

        /// <summary>
        /// The base initialization runs before the settings serializer is created, so the factory
        /// override can rely on the model already being set up.
        /// </summary>
        protected override void Initialize(ContextModel model)
        {
            base.Initialize(model);
            modelSettingsSerializer = CreateModelSettingsSerializer();
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. FullFileName is set before SaveModel(stream)
        /// runs, so the stream writer sees the new path.
        /// </summary>
        protected virtual void SaveModel(string fileName)
        {
            using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Model.FullFileName = fileName;
                SaveModel(stream);
            }
        }

        /// <summary>
        /// Default is a no-op; subclasses that keep mapping in separate XML files override it.
        /// </summary>
        public virtual void SaveXmlMappingFiles()
        {

        }

        public void SaveModelSettings(string fileName)
        {
            modelSettingsSerializer.WriteModelSettings(fileName);
        }

        /// <summary>
        /// The settings file is written before the model. Any exception from it is caught and
        /// ignored, so a settings failure never blocks the model save, while errors from
        /// SaveModel(fileName) still propagate to the caller.
        /// </summary>
        public void Save(string fileName)
        {
            try
            {
                Model.FullFileName = fileName;
                SaveModelSettings(ModelSettingsSerializer.GetModelSettingsFileName(fileName));
            }
            catch { }
            SaveModel(fileName);
        }

        /// <summary>
        /// A null generator writes nothing; otherwise one Generator element holds the name, an
        /// optional Class attribute and one child per kept parameter.
        /// </summary>
        protected internal virtual void SaveIdGenerator(XmlWriter writer, IdGenerator generator)
        {
            if (generator != null)
            {
                writer.WriteStartElement("Generator");
                writer.WriteAttributeString("Name", generator.Name);
                // Only custom generators carry a Class attribute; it must be written here, before
                // SaveIdGeneratorParameters opens child elements, because XmlWriter accepts
                // attributes only before content.
                if (generator is CustomGenerator)
                {
                    SaveCutomIdGeneratorAttributes(writer, generator);
                }
                SaveIdGeneratorParameters(writer, generator);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Virtual so subclasses can write more attributes for custom generators; it casts, so
        /// callers must pass a CustomGenerator.
        /// </summary>
        protected virtual void SaveCutomIdGeneratorAttributes(XmlWriter writer, IdGenerator generator)
        {
            writer.WriteAttributeString("Class", ((CustomGenerator)generator).Class);
        }

        /// <summary>
        /// Parameters with null or empty values are skipped for built-in generators but kept for
        /// custom ones, written with Value="". For example, a custom generator with parameters
        /// {seed: "", step: "5"} writes both, while a built-in one writes only step.
        /// </summary>
        void SaveIdGeneratorParameters(XmlWriter writer, IdGenerator generator)
        {
            if (generator != null)
            {
                foreach (var pair in generator.Parameters)
                {
                    if (!String.IsNullOrEmpty(pair.Value) || generator is CustomGenerator)
                    {
                        writer.WriteStartElement("GeneratorParameter");
                        writer.WriteAttributeString("Name", pair.Key);
                        writer.WriteAttributeString("Value", !String.IsNullOrEmpty(pair.Value) ? pair.Value : "");
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes optional facets as attributes. Booleans appear only when true, as lowercase
        /// "true"; numeric facets are omitted when negative, so a negative value marks them as
        /// unset.
        /// </summary>
        protected void SavePropertyModelFirstAttributes(XmlWriter writer, Property property)
        {
            if (!String.IsNullOrEmpty(property.DefaultValue))
            {
                writer.WriteAttributeString("DefaultValue", property.DefaultValue);
            }
            if (property.FixedLength)
            {
                writer.WriteAttributeString("FixedLength", property.FixedLength.ToString().ToLower());
            }
            // MaxLength 0 is still written; only negative values are left out.
            if (property.MaxLength >= 0)
            {
                writer.WriteAttributeString("MaxLength", property.MaxLength.ToString());
            }
            if (property.Unicode)
            {
                writer.WriteAttributeString("Unicode", property.Unicode.ToString().ToLower());
            }
            if (property.Precision >= 0)
            {
                writer.WriteAttributeString("Precision", property.Precision.ToString());
            }
            if (property.Scale >= 0)
            {
                writer.WriteAttributeString("Scale", property.Scale.ToString());
            }
        }

        /// <summary>
        /// Same rules as for properties, except that parameters have no DefaultValue.
        /// </summary>
        protected void SaveParameterModelFirstAttributes(XmlWriter writer, MethodParameter parameter)
        {
            if (parameter.FixedLength)
            {
                writer.WriteAttributeString("FixedLength", parameter.FixedLength.ToString().ToLower());
            }
            if (parameter.MaxLength >= 0)
            {
                writer.WriteAttributeString("MaxLength", parameter.MaxLength.ToString());
            }
            if (parameter.Unicode)
            {
                writer.WriteAttributeString("Unicode", parameter.Unicode.ToString().ToLower());
            }
            if (parameter.Precision >= 0)
            {
                writer.WriteAttributeString("Precision", parameter.Precision.ToString());
            }
            if (parameter.Scale >= 0)
            {
                writer.WriteAttributeString("Scale", parameter.Scale.ToString());
            }
        }

        /// <summary>
        /// Nothing is written for an object without attributes. Each attribute records its type
        /// full name and assembly name, which the load side needs to find the type again. It also
        /// records all constructor values, and only the named properties whose value differs from
        /// the property default.
        /// </summary>
        public void SaveModelObjectAttributes(XmlWriter writer, AttributedModelObject modelObject)
        {
            if (modelObject.Attributes.Count() > 0)
            {
                writer.WriteStartElement("Attributes", EntityDeveloperNamespaceURL);
                foreach (var attributeValue in modelObject.Attributes)
                {
                    writer.WriteStartElement("Attribute", EntityDeveloperNamespaceURL);
                    writer.WriteAttributeString("Name", attributeValue.Constructor.AttributeType.FullName);
                    writer.WriteAttributeString("Assembly", attributeValue.Constructor.AttributeType.Assembly.Name);
                    // AttributeConstructor is always written, even when empty, so an empty element
                    // stands for the parameterless constructor.
                    writer.WriteStartElement("AttributeConstructor", EntityDeveloperNamespaceURL);
                    foreach (var objectPropertyValue in attributeValue.ConstructorParameters)
                    {
                        WriteObjectPropertyValue(writer, objectPropertyValue, "PropertyValue");
                    }
                    writer.WriteEndElement();

                    // Properties still at their default are dropped. On load they keep the
                    // defaults of the new AttributeValue, so they need no storage.
                    if (attributeValue.Properties.Count(p => p.Value != p.Property.DefaultValue) > 0)
                    {
                        writer.WriteStartElement("Properties", EntityDeveloperNamespaceURL);
                        foreach (var objectPropertyValue in attributeValue.Properties.Where(p => p.Value != p.Property.DefaultValue))
                        {
                            WriteObjectPropertyValue(writer, objectPropertyValue, "PropertyValue");
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Attributes that equal their defaults (Public access, non-flag, internal, int underlying
        /// type) are omitted. The load side applies the same defaults when they are absent.
        /// </summary>
        protected void SaveEnumType(XmlWriter writer, EnumType enumType)
        {
            writer.WriteStartElement("EnumType");
            writer.WriteAttributeString("Name", enumType.Name);
            if (enumType.Access != ClassAccess.Public)
            {
                writer.WriteAttributeString("Access", enumType.Access.ToString());
            }
            if (enumType.IsFlag)
            {
                writer.WriteAttributeString("IsFlags", enumType.IsFlag.ToString().ToLowerInvariant());
            }
            if (enumType.IsExternal)
            {
                writer.WriteAttributeString("IsExternal", enumType.IsExternal.ToString().ToLowerInvariant());
            }

            // Only the short type name is stored, e.g. "Int64". LoadEnumType puts "System." in
            // front of it, so this round-trips only for types in the System namespace.
            if (enumType.UnderlyingType != typeof(int))
            {
                writer.WriteAttributeString("UnderlyingType", enumType.UnderlyingType.Name.ToString());
            }

            // The subclass hook runs right after the built-in attributes and before documentation
            // and attribute child elements are written.
            SaveEnumTypeAdditonalAttributes(writer, enumType);

            WriteExtendedAttributes(writer, enumType);

            WriteDocumentationIfNeeded(writer, enumType.Documentation);

            SaveModelObjectAttributes(writer, enumType);

            foreach (var enumTypeField in enumType.Members)
            {
                SaveEnumTypeMember(writer, enumTypeField);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// No-op by default; the counterpart on load is LoadEnumTypeAdditonalAttribute.
        /// </summary>
        protected virtual void SaveEnumTypeAdditonalAttributes(XmlWriter writer, EnumType enumType)
        {
            
        }

        protected void SaveEnumTypeMember(XmlWriter writer, EnumTypeMember member)
        {
            writer.WriteStartElement("Member");
            writer.WriteAttributeString("Name", member.Name);
            // A null Value writes no attribute, so on load the member's Value is not assigned.
            if (member.Value != null) writer.WriteAttributeString("Value", member.Value.ToString());

            WriteExtendedAttributes(writer, member);

            WriteDocumentationIfNeeded(writer, member.Documentation);

            SaveModelObjectAttributes(writer, member);

            writer.WriteEndElement();
        }

        /// <summary>
        /// FullFileName is set only after LoadModel(stream) returns without throwing.
        /// </summary>
        protected virtual void LoadModel(string fileName)
        {
            using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                LoadModel(stream);
                Model.FullFileName = fileName;
            }
        }

        public void LoadModelSettings(string fileName)
        {
            modelSettingsSerializer.ReadModelSettings(fileName);
        }

        /// <summary>
        /// An empty name or a missing file returns silently and leaves the model untouched.
        /// </summary>
        public void Load(string fileName)
        {
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return;

            try
            {
                // Synchronization is suspended while the model is rebuilt. The finally block
                // resumes it on every path past this point, including when the load throws.
                Services.GetModelSynchronizationService(this.Model).Suspend();
                try
                {
                    Model.FullFileName = fileName;
                    // Settings are read before the model, and their failures are ignored. Settings
                    // that reference model types are corrected afterwards by
                    // FixUpNewClassProperties.
                    LoadModelSettings(ModelSettingsSerializer.GetModelSettingsFileName(fileName));
                }
                catch { }
                try
                {
                    LoadModel(fileName);
                }
                catch (Exception ex)
                {
                    // Any model load failure is rethrown as EDApplicationException carrying only
                    // the message; the original exception and stack are not kept.
                    throw new EDApplicationException(ex.Message);
                }

                try
                {
                    // Fix-up errors are ignored, so a successful model load is never turned into a
                    // failure by it.
                    FixUpNewClassProperties();
                }
                catch { }

            }
            finally
            {
                Services.GetModelSynchronizationService(this.Model).Resume();
            }
        }

        /// <summary>
        /// Settings read before the model hold their own complex- and enum-type objects. Each such
        /// property is pointed at the loaded model's type of the same name, or removed when none
        /// exists. Iterating a ToList snapshot is what allows Remove inside the loop.
        /// </summary>
        private void FixUpNewClassProperties()
        {
            foreach (var property in this.Model.Settings.NewClassProperties.ToList())
            {
                if (property.IsComplexType || property.IsEnumType)
                {
                    object cType = null;
                    if (property.IsComplexType)
                    {
                        cType = this.Model.ComplexTypes.FirstOrDefault(c => c.Name == ((ComplexType)property.Type).Name);
                    }
                    else if (property.IsEnumType)
                    {
                        cType = this.Model.EnumTypes.FirstOrDefault(c => c.Name == ((EnumType)property.Type).Name);
                    }

                    if (cType != null)
                    {
                        property.Type = cType;
                    }
                    else
                    {
                        this.Model.Settings.NewClassProperties.Remove(property);
                    }
                }
            }
        }

        /// <summary>
        /// ReadNestedNodes invokes the delegate for nested content; only Attribute elements in the
        /// Entity Developer namespace (URI compared case-insensitively) are loaded, and all others
        /// are skipped.
        /// </summary>
        protected void LoadModelObjectAttributes(XmlReader reader, AttributedModelObject modelObject)
        {
            ReadNestedNodes(reader, delegate
            {
                if (reader.LocalName == "Attribute" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
                {
                    LoadModelObjectAttribute(reader, modelObject);
                }
            });
        }


        /// <summary>
        /// The assembly name is matched case-insensitively and the type full name case-sensitively.
        /// If either is not registered in the model settings, the attribute is dropped without
        /// error.
        /// </summary>
        public void LoadModelObjectAttribute(XmlReader reader, AttributedModelObject modelObject)
        {
            var typeName = reader.GetAttribute("Name");
            var assemblyName = reader.GetAttribute("Assembly");

            AttributeAssembly an  = this.Model.Settings.AttributeAssemblies.FirstOrDefault(a => string.Equals(a.Name, assemblyName, StringComparison.InvariantCultureIgnoreCase));

            if (an == null) 
                return;

            var type = an.Types.FirstOrDefault(t => string.Equals(t.FullName, typeName, StringComparison.InvariantCulture));

            if (type == null) 
                return;

            // Both lists start empty, so an Attribute with no AttributeConstructor child matches
            // parameterless constructors.
            List<ObjectPropertyValue> constructorParameters = new List<ObjectPropertyValue>();
            List<ObjectPropertyValue> attributeProperties = new List<ObjectPropertyValue>();

            ReadNestedNodes(reader, delegate
            {
                if (reader.LocalName == "AttributeConstructor" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
                {
                   constructorParameters = LoadAttributeConstructorParametersValue(reader, type);
                }
                if (reader.LocalName == "Properties" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
                {
                    attributeProperties = LoadAttributeProperties(reader, type);
                }
            });


            // A constructor is picked when its parameter count and the assembly-qualified type
            // name at each position match the stored values. For example, stored values (string,
            // int) match only two-parameter constructors typed string then int. Each matching
            // constructor adds its own AttributeValue.
            foreach (var constructor in type.Constructors.Where(c => c.ConstructorParameters.Count == constructorParameters.Count))
            {
                bool isMatch = true;
                for(int i = 0;i < constructorParameters.Count; i++)
                {
                    if (constructorParameters[i].Property.PropertyType.AssemblyQualifiedName != constructor.ConstructorParameters[i].PropertyType.AssemblyQualifiedName)
                    {
                        isMatch = false;
                        break;
                    }
                }
                if (isMatch)
                {
                    var value = new AttributeValue(constructor);
                    
                    foreach(var parameterValue in constructorParameters)
                    {
                        // Stored values are copied onto the new AttributeValue by name and type; a
                        // stored value with no counterpart is dropped.
                        var property = value.ConstructorParameters.Where(p => p.Property.Name == parameterValue.Property.Name && p.Property.PropertyType.AssemblyQualifiedName == parameterValue.Property.PropertyType.AssemblyQualifiedName).FirstOrDefault();
                        if (property != null)
                        {
                            property.Value = parameterValue.Value;
                        }
                    }

                    foreach (var propertyValue in attributeProperties)
                    {
                        var property = value.Properties.Where(p => p.Property.Name == propertyValue.Property.Name && p.Property.PropertyType.AssemblyQualifiedName == propertyValue.Property.PropertyType.AssemblyQualifiedName).FirstOrDefault();
                        if (property != null)
                        {
                            property.Value = propertyValue.Value;
                        }
                    }

                    modelObject.Attributes.Add(value);
                }
            }
        }

        /// <summary>
        /// A value that throws while being read, or reads as null, is left out. The list then gets
        /// shorter, which changes the parameter count used for constructor matching.
        /// </summary>
        List<ObjectPropertyValue> LoadAttributeConstructorParametersValue(XmlReader reader, AttributeType attributeType)
        {
            List<ObjectPropertyValue> lst = new List<ObjectPropertyValue>();
            ReadNestedNodes(reader, delegate
            {
                if (reader.LocalName == "PropertyValue" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        var opV = ReadAttributeObjectPropertyValue(reader, attributeType);
                        if (opV != null) lst.Add(opV);
                    }
                    catch { }
                }
            });
            return lst;
        }

        /// <summary>
        /// Same read rules as for constructor parameters; properties that are not stored keep the
        /// defaults set by the new AttributeValue.
        /// </summary>
        List<ObjectPropertyValue> LoadAttributeProperties(XmlReader reader, AttributeType attributeType)
        {
            List<ObjectPropertyValue> lst = new List<ObjectPropertyValue>();
            ReadNestedNodes(reader, delegate
            {
                if (reader.LocalName == "PropertyValue" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        var opV = ReadAttributeObjectPropertyValue(reader, attributeType);
                        if (opV != null) lst.Add(opV);
                    }
                    catch { }
                }
            });
            return lst;
        }

        /// <summary>
        /// The base format has no generator support and returns null; subclasses that write
        /// generators override this to read them back.
        /// </summary>
        protected internal virtual IdGenerator LoadIdGenerator(XmlReader rdr)
        {
            return null;
        }

        /// <summary>
        /// A new enum is created by the model and initialized with it before any attribute is
        /// applied. Unrecognised attributes go to the subclass hook first and, if it declines them,
        /// are read as extended attributes.
        /// </summary>
        protected EnumType LoadEnumType(XmlReader rdr)
        {
            EnumType type = Model.CreateNewEnumType();
            type.IntitializeModel(Model);
            ReadAttributes(rdr, delegate
            {
                switch (rdr.Name)
                {
                    case "Name": type.Name = rdr.Value; break;
                    // Enum.Parse and bool.Parse throw on unexpected text, and nothing here catches
                    // the exception.
                    case "Access": type.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), rdr.Value); break;
                    case "IsFlags": type.IsFlag = bool.Parse(rdr.Value); break;
                    case "IsExternal": type.IsExternal = bool.Parse(rdr.Value); break;
                    // Rebuilds the full name from the short name written by SaveEnumType, e.g.
                    // "Int64" becomes System.Int64.
                    case "UnderlyingType": type.UnderlyingType = Type.GetType("System." + rdr.Value); break;
                    default:
                        {
                            if (LoadEnumTypeAdditonalAttribute(rdr, type))
                            {
                                break;
                            }

                            ReadExtendedAttribute(rdr, type);
                            break;
                        }
                }
            });
            // For a self-closing EnumType there are no children to read, and returning here keeps
            // the loop below from reading past its end.
            if (rdr.IsEmptyElement) return type;
            // Tracks the open Member element, so nested Documentation and Attribute elements
            // attach to that member rather than to the enum.
            EnumTypeMember currentMember = null;
            while (rdr.Read())
            {
                switch (rdr.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (rdr.Name == "Documentation")
                            {
                                if(currentMember != null) 
                                    ReadDocumentation(rdr, currentMember.Documentation);
                                else
                                    ReadDocumentation(rdr, type.Documentation);
                            }
                            // Attribute elements are loaded one by one as the loop meets them; the
                            // enclosing Attributes wrapper matches no branch and is passed over.
                            if (rdr.LocalName == "Attribute" && String.Equals(rdr.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
                            {
                                if(currentMember != null) 
                                    LoadModelObjectAttribute(rdr, currentMember);
                                else
                                    LoadModelObjectAttribute(rdr, type);
                            }
                            // The member is added as soon as its attributes are read; its own
                            // child elements then reach it through currentMember until its end
                            // tag.
                            if (rdr.Name == "Member")
                            {
                                currentMember = new EnumTypeMember();
                                currentMember.ParentEnum = type;
                                ReadAttributes(rdr, delegate
                                {
                                    switch (rdr.Name)
                                    {
                                        case "Name":
                                            currentMember.Name = rdr.Value;
                                            break;

                                        case "Value":
                                            currentMember.Value = rdr.Value;
                                            break;

                                        default:
                                            ReadExtendedAttribute(rdr, currentMember);
                                            break;
                                    }
                                });
                                type.AddMember(currentMember);
                            }
                        }
                        break;

                    // Leaving a Member returns later elements to the enum. Returning on the
                    // EnumType end tag leaves the reader on that tag for the caller.
                    case XmlNodeType.EndElement:
                        {
                            if (rdr.Name == "Member")
                            {
                                currentMember = null;
                            }
                            if (rdr.Name == "EnumType")
                            {
                                return type;
                            }
                        }
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// Subclasses return true when they consumed the attribute; false sends it on to
        /// ReadExtendedAttribute.
        /// </summary>
        protected virtual bool LoadEnumTypeAdditonalAttribute(XmlReader rdr, EnumType type)
        {
            return false;
        }
    }
}
