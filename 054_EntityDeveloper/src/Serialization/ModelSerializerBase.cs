/*
 * Writes and reads model objects as XML attributes and child elements in the model namespace held
 * by the constant at the end of the class. The write methods emit only values that are set or
 * differ from their defaults. The read methods expect an XmlReader already positioned on an
 * attribute or element, and copy values back onto model objects, with extended properties found
 * through Model.ExtendedPropertiesStorage. ReadAttributes and ReadNestedNodes walk the attributes
 * and the direct child elements and call a caller-supplied ReadAttributesAction at each one, so
 * the caller can dispatch to readers such as ReadExtendedAttribute or
 * ReadAdvancedPropertyAttribute.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace EntityDeveloper.Serialization
{
    public abstract class ModelSerializerBase : ModelService
    {
        /// <summary>
        /// Emits an empty Property element whose Type is the assembly-qualified name, so
        /// ReadObjectProperty can resolve it with Type.GetType; Default is left out when null, and
        /// ReadObjectProperty then reads null.
        /// </summary>
        protected void WriteObjectProperty(XmlWriter writer, ObjectProperty objectProperty)
        {
          writer.WriteStartElement("Property", ModelSerializerBase.EntityDeveloperNamespaceURL);
          writer.WriteAttributeString("Name", objectProperty.Name);
          writer.WriteAttributeString("Type", objectProperty.PropertyType.AssemblyQualifiedName);
          if (objectProperty.DefaultValue != null)
            writer.WriteAttributeString("Default", objectProperty.DefaultValue.ToString());
          writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes the value as child XML of the element with an XmlSerializer for the declared
        /// property type, and retries with a string serializer if that throws;
        /// ReadObjectPropertyValue reads past the start tag and deserializes in the same two steps.
        /// </summary>
        protected void WriteObjectPropertyValue(XmlWriter writer, ObjectPropertyValue propertyValue, string tagName)
        {
            writer.WriteStartElement(tagName, ModelSerializerBase.EntityDeveloperNamespaceURL);
            writer.WriteAttributeString("Name", propertyValue.Property.Name);
            writer.WriteAttributeString("Type", propertyValue.Property.PropertyType.AssemblyQualifiedName);
            try
            {
                new XmlSerializer(propertyValue.Property.PropertyType).Serialize(writer, propertyValue.Value);
            }
            catch
            {
                new XmlSerializer(typeof(string)).Serialize(writer, propertyValue.Value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes Guid always, ShapeColor only when it differs from the shape's default, each
        /// extended property only when it is non-null and not equal to its default, and then every
        /// custom attribute; ReadExtendedAttribute maps these attributes back.
        /// </summary>
        protected void WriteExtendedAttributes(XmlWriter writer, ModelObjectBase obj)
        {
            writer.WriteAttributeString("Guid", ModelSerializerBase.EntityDeveloperNamespaceURL, obj.Guid);

            if (obj is IDiagramShapeRepresentation &&
                ((IDiagramShapeRepresentation)obj).ShapeColor != ((IDiagramShapeRepresentation)obj).DefaultShapeColor)
            {
                // ToArgb packs the color into a signed int written in decimal, which
                // ReadExtendedAttribute turns back with int.Parse and Color.FromArgb.
                writer.WriteAttributeString("ShapeColor", ModelSerializerBase.EntityDeveloperNamespaceURL, 
                    ((IDiagramShapeRepresentation)obj).ShapeColor.ToArgb().ToString());
            }

            var properties = obj.GetExtendedProperties();
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    object value = property.GetValue(obj);
                    // The static Equals handles a null default, so a non-null value whose default
                    // is null is still written.
                    if (value != null && !Equals(value, property.DefaultValue))
                    {
                        writer.WriteAttributeString(property.Name, ModelSerializerBase.EntityDeveloperNamespaceURL, value.ToString());
                    }
                }
            }
            // Custom attributes are written in the form they were read: with no namespace as a
            // plain attribute, with a namespace but no prefix the XmlWriter looks up or generates
            // a prefix, and an explicit prefix is reproduced.
            foreach (CustomAttribute customAttr in obj.CustomAttributes)
            {
                if (string.IsNullOrEmpty(customAttr.NamespaceUri))
                {
                    writer.WriteAttributeString(customAttr.Name, customAttr.Value);
                }
                else
                {
                    if (string.IsNullOrEmpty(customAttr.NamespacePrefix))
                    {
                        writer.WriteAttributeString(customAttr.Name, customAttr.NamespaceUri, customAttr.Value);
                    }
                    else
                    {
                        writer.WriteAttributeString(customAttr.NamespacePrefix, customAttr.Name, customAttr.NamespaceUri, customAttr.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Optional validation settings are written only when set; ValidateRequired is always
        /// written, as lowercase true or false, and ReadAdvancedPropertyAttribute reads it with
        /// bool.Parse.
        /// </summary>
        protected void WriteAdvancedPropertyAttributes(XmlWriter writer, Property obj)
        {
            if (!string.IsNullOrEmpty(obj.DisplayName))
                writer.WriteAttributeString("DisplayName", EntityDeveloperNamespaceURL, obj.DisplayName);
            if (!string.IsNullOrEmpty(obj.ValidateMinValue))
                  writer.WriteAttributeString("ValidateMinValue", EntityDeveloperNamespaceURL, obj.ValidateMinValue);
            if (!string.IsNullOrEmpty(obj.ValidateMaxValue))
                  writer.WriteAttributeString("ValidateMaxValue", EntityDeveloperNamespaceURL, obj.ValidateMaxValue);

            if (obj.ValidateMinLength != null)
                writer.WriteAttributeString("ValidateMinLength", EntityDeveloperNamespaceURL, obj.ValidateMinLength.ToString());
            if (obj.ValidateMaxLength != null)
                  writer.WriteAttributeString("ValidateMaxLength", EntityDeveloperNamespaceURL, obj.ValidateMaxLength.ToString());

            if (!string.IsNullOrEmpty(obj.ValidateExpression))
                  writer.WriteAttributeString("ValidateExpression", EntityDeveloperNamespaceURL, obj.ValidateExpression);
            if (obj.ValidateFormat != ValidationFormat.None)
                  writer.WriteAttributeString("ValidateFormat", EntityDeveloperNamespaceURL, obj.ValidateFormat.ToString());

            writer.WriteAttributeString("ValidateRequired", EntityDeveloperNamespaceURL, obj.ValidateRequired.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Leaves out the Documentation element entirely when both Summary and LongDescription are
        /// null or empty.
        /// </summary>
        protected void WriteDocumentationIfNeeded(XmlWriter writer, Documentation doc)
        {
          if (!string.IsNullOrEmpty(doc.LongDescription) || (!string.IsNullOrEmpty(doc.Summary))) {
            WriteDocumentation(writer, doc);
          }
        }

        private void WriteDocumentation(XmlWriter writer, Documentation doc)
        {
          // These elements are written without a namespace argument, and ReadDocumentation matches
          // them by local name only.
          writer.WriteStartElement("Documentation");
          if (!string.IsNullOrEmpty(doc.Summary)) {
            writer.WriteStartElement("Summary");
            writer.WriteValue(doc.Summary);
            writer.WriteEndElement();
          }
          if (!string.IsNullOrEmpty(doc.LongDescription)) {
            writer.WriteStartElement("LongDescription");
            writer.WriteValue(doc.LongDescription);
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }

        protected delegate void ReadAttributesAction();

        /// <summary>
        /// Returns true only when the current attribute is in the model namespace (compared
        /// case-insensitively) and has one of the known names, so a caller can try other readers on
        /// false. Lengths go through int.Parse and ValidateFormat through case-insensitive
        /// Enum.Parse, so malformed text throws.
        /// </summary>
        protected bool ReadAdvancedPropertyAttribute(XmlReader reader, Property property)
        {
            if (String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
            {
                switch (reader.LocalName)
                {
                    case "DisplayName":
                        property.DisplayName = reader.Value;
                        return true;
                    case "ValidateMinValue":
                        property.ValidateMinValue = reader.Value;
                        return true;
                    case "ValidateMaxValue":
                        property.ValidateMaxValue = reader.Value;
                        return true;
                    case "ValidateMinLength":
                        property.ValidateMinLength = int.Parse(reader.Value);
                        return true;
                    case "ValidateMaxLength":
                        property.ValidateMaxLength = int.Parse(reader.Value);
                        return true;
                    case "ValidateRequired":
                        property.ValidateRequired = bool.Parse(reader.Value);
                        return true;
                    case "ValidateExpression":
                        property.ValidateExpression = reader.Value;
                        return true;
                    case "ValidateFormat":
                        property.ValidateFormat = (ValidationFormat)Enum.Parse(typeof(ValidationFormat), reader.Value, true);
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles the attribute under the reader. Guid and ShapeColor are matched by local name
        /// alone. Next comes an extended property registered for this object. Anything else is kept
        /// as a CustomAttribute, with its prefix and namespace, so WriteExtendedAttributes can
        /// write it back.
        /// </summary>
        protected void ReadExtendedAttribute(XmlReader reader, ModelObjectBase obj)
        {
            if (reader.LocalName == "Guid")
            {
                obj.Guid = reader.Value;
            }
            else if (reader.LocalName == "ShapeColor")
            {
                // A ShapeColor attribute on an object that is not a diagram shape is ignored.
                if (obj is IDiagramShapeRepresentation)
                {
                    ((IDiagramShapeRepresentation)obj).ShapeColor = System.Drawing.Color.FromArgb(int.Parse(reader.Value));
                }
            }
            else
            {
                ExtendedObjectProperties properties = Model.ExtendedPropertiesStorage.GetProperties(obj);
                ExtendedObjectProperty prop = null;
                if (properties != null)
                    prop = properties.FindProperty(reader.LocalName);
                if (prop != null)
                {
                    // An empty attribute value leaves the extended property at its current value.
                    if (!string.IsNullOrEmpty(reader.Value))
                    {
                        if (prop.PropertyType.IsEnum)
                        {
                            prop.SetValue(obj, Enum.Parse(prop.PropertyType, reader.Value));
                        }
                        else if (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            // Convert.ChangeType cannot target Nullable<T> directly, so the text
                            // is converted to the underlying type; for example "5" for an int?
                            // property becomes the int 5.
                            prop.SetValue(obj, Convert.ChangeType(reader.Value, Nullable.GetUnderlyingType(prop.PropertyType)));
                        }
                        else
                        {
                            prop.SetValue(obj, Convert.ChangeType(reader.Value, prop.PropertyType));
                        }
                    }
                }
                else
                {
                    CustomAttribute customAttr = new CustomAttribute
                    {
                        Name = reader.LocalName,
                        Value = reader.Value,
                        NamespacePrefix = reader.Prefix,
                        NamespaceUri = reader.NamespaceURI
                    };
                    obj.CustomAttributes.Add(customAttr);
                }
            }
        }

        /// <summary>
        /// Invokes the action once for each remaining attribute while the reader sits on that
        /// attribute; afterwards the reader is left past the last attribute rather than on the
        /// element.
        /// </summary>
        protected void ReadAttributesNested(XmlReader reader, ReadAttributesAction action)
        {
            while (reader.MoveToNextAttribute())
            {
                action();
            }
        }

        /// <summary>
        /// Moves back to the owning element after the attribute loop, so the caller can go on to
        /// read child nodes; does nothing for an element without attributes.
        /// </summary>
        protected void ReadAttributes(XmlReader reader, ReadAttributesAction action)
        {
            if (!reader.HasAttributes)
                return;

            ReadAttributesNested(reader, action);

            reader.MoveToElement();
        }

        /// <summary>
        /// Calls the action for each element exactly one level below the starting element, skipping
        /// deeper ones, and returns at the end tag whose name matches the starting element. Returns
        /// at once for an empty element or when the reader is not on an element.
        /// </summary>
        protected void ReadNestedNodes(XmlReader reader, ReadAttributesAction action)
        {
            reader.MoveToElement();
            if (reader.IsEmptyElement || reader.NodeType != XmlNodeType.Element)
                return;

            int depth = reader.Depth + 1;
            string localName = reader.Name;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Depth == depth)
                        {
                            action();
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.Name == localName)
                        {
                            return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Expects to start inside a Documentation element. The flags record which child element is
        /// open, so the next text node is assigned to it, and reading stops at the Documentation
        /// end tag. An empty Summary or LongDescription element leaves the existing value
        /// unchanged.
        /// </summary>
        protected void ReadDocumentation(XmlReader reader, Documentation doc)
        {
          bool readLongDescription = false;
          bool readSummary = false;

          while (reader.Read()) {
            string localName = reader.LocalName;
            switch (reader.NodeType) {
              case XmlNodeType.Element:
                if (localName == "LongDescription" && !reader.IsEmptyElement) {
                  readLongDescription = true;
                } else if (localName == "Summary" && !reader.IsEmptyElement) {
                  readSummary = true;
                }
                break;
              case XmlNodeType.Text:
                if (readLongDescription) {
                  readLongDescription = false;
                  doc.LongDescription = reader.Value;
                }
                if (readSummary) {
                  readSummary = false;
                  doc.Summary = reader.Value;
                }
                break;
              case XmlNodeType.EndElement:
                if (localName == "LongDescription") {
                  readLongDescription = false;
                } else if (localName == "Summary") {
                  readSummary = false;
                } else if (localName == "Documentation") {
                  return;
                }
                break;
            }
          }
        }

        /// <summary>
        /// Returns null unless the reader is on a Property element in the model namespace;
        /// Type.GetType returns null for a name it cannot resolve, and that null is passed to
        /// ObjectProperty as is.
        /// </summary>
        protected ObjectProperty ReadObjectProperty(XmlReader reader)
        {
          ObjectProperty property = null;
          if (reader.LocalName == "Property" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
          {
            property = new ObjectProperty(reader.GetAttribute("Name"), Type.GetType(reader.GetAttribute("Type")));
            property.DefaultValue = reader.GetAttribute("Default");
          }
          return property;
        }

        /// <summary>
        /// Reads Name and Type from the start tag, then moves to the serialized content with
        /// reader.Read before deserializing. Returns null when Name is absent or the type cannot be
        /// resolved; if both the typed and the string deserializer throw, the value stays null.
        /// </summary>
        protected ObjectPropertyValue ReadObjectPropertyValue(XmlReader reader)
        {
            string name = reader.GetAttribute("Name");
            string type = reader.GetAttribute("Type");
            Type objType = Type.GetType(type);

            reader.Read();
            if (name != null && objType != null)
            {
                ObjectPropertyValue propertyValue = new ObjectPropertyValue(new ObjectProperty(name, objType));

                object value = null;
                try
                {
                    value = new XmlSerializer(objType).Deserialize(reader);
                }
                catch
                {
                    try
                    {
                        value = new XmlSerializer(typeof(string)).Deserialize(reader);
                    }
                    catch
                    { }
                }

                propertyValue.Value = value;
                return propertyValue;
            }
            return null;
        }

        /// <summary>
        /// Works like ReadObjectProperty, except when Type.GetType fails and the type name contains
        /// the name of the attribute type's assembly that is not from the GAC. The assembly is then
        /// loaded from its file's bytes and searched for the name before the first comma; "Ns.Foo,
        /// Lib" gives "Ns.Foo".
        /// </summary>
        protected ObjectProperty ReadAttributeObjectProperty(XmlReader reader, AttributeType attributeType)
        {
            ObjectProperty property = null;
            if (reader.LocalName == "Property" && String.Equals(reader.NamespaceURI, EntityDeveloperNamespaceURL, StringComparison.InvariantCultureIgnoreCase))
            {
                string type = reader.GetAttribute("Type");
                Type objType = Type.GetType(type);
                if (objType == null && (!attributeType.Assembly.FromGAC && type.Contains(attributeType.Assembly.Name)))
                {
                    Assembly assembly = Assembly.Load(File.ReadAllBytes(attributeType.Assembly.Path));
                    objType = assembly.GetType(type.Substring(0, type.IndexOf(",")));
                }

                property = new ObjectProperty(reader.GetAttribute("Name"), objType);
                property.DefaultValue = reader.GetAttribute("Default");
            }
            return property;
        }

        /// <summary>
        /// Uses the assembly fallback of ReadAttributeObjectProperty to resolve the type, then
        /// reads the value the same way as ReadObjectPropertyValue.
        /// </summary>
        protected ObjectPropertyValue ReadAttributeObjectPropertyValue(XmlReader reader, AttributeType attributeType)
        {
            string name = reader.GetAttribute("Name");
            string type = reader.GetAttribute("Type");
            Type objType = Type.GetType(type);
            if (objType == null && (!attributeType.Assembly.FromGAC && type.Contains(attributeType.Assembly.Name)))
            {
                Assembly assembly = Assembly.Load(File.ReadAllBytes(attributeType.Assembly.Path));
                objType = assembly.GetType(type.Substring(0, type.IndexOf(",")));
            }

            reader.Read();
            if (name != null && objType != null)
            {
                ObjectPropertyValue propertyValue = new ObjectPropertyValue(new ObjectProperty(name, objType));

                object value = null;
                try
                {
                    value = new XmlSerializer(objType).Deserialize(reader);
                }
                catch
                {
                    try
                    {
                        value = new XmlSerializer(typeof(string)).Deserialize(reader);
                    }
                    catch
                    { }
                }

                propertyValue.Value = value;
                return propertyValue;
            }
            return null;
        }

        /// <summary>
        /// Adds quotes only when Model.Settings.ModelSerializedEDLessThen350 is set and the type is
        /// "System.String" or "String", ignoring case. For example "abc" becomes "'abc'", while
        /// "'abc'" is kept as it is. Other types and null inputs are returned unchanged.
        /// </summary>
        protected string ProcessDefaultValue(string type, string defaultValue)
        {
            if (!Model.Settings.ModelSerializedEDLessThen350 || type == null || defaultValue == null)
                return defaultValue;
            if (string.Equals(type, "System.String", StringComparison.InvariantCultureIgnoreCase) || string.Equals(type, "String", StringComparison.InvariantCultureIgnoreCase))
            {
                if (defaultValue.StartsWith("'") && defaultValue.EndsWith("'"))
                    return defaultValue;
                return "'" + defaultValue + "'";
            }
            return defaultValue;
        }

        /// <summary>
        /// Throws with the attribute name and tag name when the attribute is absent; an empty value
        /// is returned, not rejected.
        /// </summary>
        protected string GetRequiredAttribute(XmlReader reader, string name)
        {
            string value = reader.GetAttribute(name);
            if (value == null)
                throw new Exception(string.Format("The required attribute '{0}' is missing in <{1}> tag", name, reader.Name));
            return value;
        }

        /// <summary>
        /// The namespace for model-specific attributes and elements; the readers compare it
        /// case-insensitively.
        /// </summary>
        public const string EntityDeveloperNamespaceURL = "http://devart.com/schemas/EntityDeveloper/1.0";
        public const string EntityDeveloperNamespaceLocalName = "ed";
    }
}
