/*
 * Reads and writes the association parts of an EDM XML schema through the reader and writer that
 * EdmModelFile inherits, raising EdmException with the current line number when the XML does not
 * have the expected shape. ReadSchemaScope builds a SchemaScope from the Schema element, and that
 * scope must be stored in schemaScope before ReadAssociationSet or ReadAssociation runs, because
 * both unqualify type names through it. Each Read method starts with the reader on its opening
 * element and consumes nodes until the matching closing tag. Derived classes decide how an
 * OnDelete action is applied. PropertyError ties a located error to the Property it concerns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityFramework.Serialization
{
	/// <summary>
	/// Parse error raised by the EDM readers; the private parameterless constructor forces every
	/// instance to carry a message.
	/// </summary>
	public class EdmException : ParseException
	{
		private EdmException()
		{
		}

		public EdmException(string errorText) : base(errorText)
		{
		}

		public EdmException(string errorText, Exception innerException) : base(errorText, innerException)
		{
		}
	}

	public abstract class EdmModelFile : EdmFile
	{
		protected const string Alias = "Self";

		#region Private Fields

		/// <summary>
		/// Holds the scope that ReadSchemaScope returns once something assigns it; while it is
		/// null, the association readers fail on their first Unqualify call.
		/// </summary>
		internal SchemaScope schemaScope;
		#endregion

		internal SchemaScope Schema
		{
			get { return schemaScope; }
		}

		internal abstract void ApplyOnDelete(AssociationDescriptor association, string action);

		#region Private Functions
		/// <summary>
		/// Both Namespace and Alias are required, and a missing or empty one throws instead of
		/// defaulting, since SchemaScope builds both of its prefixes from them.
		/// </summary>
		internal SchemaScope ReadSchemaScope()
		{
			string schemaNamespace = this.reader.GetAttribute("Namespace");
			if (String.IsNullOrEmpty(schemaNamespace))
			{
				throw new EdmException(String.Format(
				AttributeMissingError, "Namespace", "Schema", this.reader.LineNumber));
			}
			string schemaAlias = this.reader.GetAttribute("Alias");
			if (String.IsNullOrEmpty(schemaAlias))
			{
				throw new EdmException(String.Format(
				AttributeMissingError, "Alias", "Schema", this.reader.LineNumber));
			}
			return new SchemaScope(schemaNamespace, schemaAlias);
		}

		/// <summary>
		/// Reads an AssociationSet element into an ArtifactInfo: the set name, the qualified and
		/// unqualified association type, then the role and entity set of the first End in the
		/// fourth and fifth slots and of the second End in the sixth and seventh.
		/// </summary>
		internal ArtifactInfo ReadAssociationSet()
		{
			ArtifactInfo associationSet = default(ArtifactInfo);

			string name = this.reader.GetAttribute("Name");
			if (String.IsNullOrEmpty(name))
			{
				throw new EdmException(String.Format(
				AttributeMissingError, "Name", "AssociationSet", this.reader.LineNumber));
			}
			associationSet.FirstText = name;

			string qualifiedAssociationType = this.reader.GetAttribute("Association");
			if (String.IsNullOrEmpty(qualifiedAssociationType))
			{
				throw new EdmException(String.Format(
				AttributeMissingError, "Association", "AssociationSet", this.reader.LineNumber));
			}
			associationSet.SecondText = qualifiedAssociationType;
			// Unqualify throws InvalidOperationException, not EdmException, when the type has
			// neither the schema namespace prefix nor the alias prefix.
			associationSet.ThirdText = this.schemaScope.Unqualify(qualifiedAssociationType);


			// Counts from 1, so the value is 3 after the two required End children: 1 selects the
			// first slots, 2 the second, and anything above 2 means a third End, which is
			// rejected.
			int cEndsFound = 1;
			while (reader.Read())
			{
				switch (this.reader.NodeType)
				{
					case XmlNodeType.Element:
						string nodeName = this.reader.Name;
						if (nodeName != "End")
						{
							throw new EdmException(String.Format(
							UnexpectedTagFoundError, "End", nodeName, this.reader.LineNumber));
						}

						if (cEndsFound > 2)
						{
							throw new EdmException(String.Format(
							ClosingTagWaitingError, "AssociationSet", "End", this.reader.LineNumber));
						}

						string role = this.reader.GetAttribute("Role");
						if (String.IsNullOrEmpty(role))
						{
							throw new EdmException(String.Format(
							AttributeMissingError, "Role", "End", this.reader.LineNumber));
						}
						if (cEndsFound == 1)
						{
							associationSet.FourthText = role;
						}
						else
						{
							associationSet.SixthText = role;
						}

						string entitySet = this.reader.GetAttribute("EntitySet");
						if (String.IsNullOrEmpty(entitySet))
						{
							throw new EdmException(String.Format(
							AttributeMissingError, "EntitySet", "End", this.reader.LineNumber));
						}
						if (cEndsFound == 1)
						{
							associationSet.FifthText = entitySet;
						}
						else
						{
							associationSet.SeventhText = entitySet;
						}

						++cEndsFound;
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "AssociationSet")
						{
							// Closing the set with fewer than two End children is an error.
							if (cEndsFound <= 2)
							{
								throw new EdmException(String.Format(UnexpectedClosingTagFoundError, "End", "AssociationSet", reader.LineNumber));
							}
							return associationSet;
						}
						break;
				}
			}
			// Reached only when the stream ends before the closing tag; the partly filled value is
			// returned without error.
			return associationSet;
		}

		/// <summary>
		/// Reads an Association element: its attributes, an optional leading Documentation, exactly
		/// two End elements, any OnDelete, and an optional ReferentialConstraint whose Principal
		/// and Dependent list PropertyRef key names per role.
		/// </summary>
		internal AssociationDescriptor ReadAssociation(string targetNamespace)
		{
			bool hasReferentialConstraint = false;
			bool hasPrincipal = false;
			bool hasDependent = false;
			AssociationDescriptor association = new AssociationDescriptor();

			// Runs once per attribute: Name must be non-empty, Guid becomes the identifier, and
			// every other attribute is kept as an annotation under its local name.
			ModelSerializerBase.ReadAttributesAction attrCallback = delegate
			{
				switch (this.reader.LocalName)
				{
					case "Name":
						if (String.IsNullOrEmpty(this.reader.Value))
						{
							throw new EdmException(String.Format(
								AttributeMissingError,
								"Name",
								"EntityType",
								this.reader.LineNumber
								));
						}
						association.Description = this.reader.Value;
						break;
					case "Guid":
						association.Identifier = this.reader.Value;
						break;
					default:
						association.Annotations.Add(this.reader.LocalName, this.reader.Value);
						break;
				}
			};
			ReadAttributes(this.reader, attrCallback);

			association.EndKeyNames = new List<string>();
			association.OtherEndKeyNames = new List<string>();

			int cEndsFound = 1;
			string lastRole = "";
			// Stays true until any other element or closing tag is seen, so only a Documentation
			// that is the first child is read; a later Documentation start tag is passed over.
			bool isDocVisited = true;

			while (reader.Read())
			{
				string nodeName;
				switch (this.reader.NodeType)
				{
					case XmlNodeType.Element:
						nodeName = this.reader.Name;
						if (nodeName == "Documentation")
						{
							if (isDocVisited)
							{
								isDocVisited = false;
								association.Notes = new Documentation(null);
								ReadDocumentation(this.reader, association.Notes);
							}
							break;
						}

						isDocVisited = false;

						switch (nodeName)
						{
							// Counts the same way as ReadAssociationSet: the first End fills the
							// End members, the second fills the OtherEnd members, and a third
							// throws.
							case "End":

								if (cEndsFound > 2)
								{
									throw new EdmException(String.Format(
									ClosingTagWaitingError, "Association", "End", this.reader.LineNumber));
								}

								string role = this.reader.GetAttribute("Role");
								if (String.IsNullOrEmpty(role))
								{
									throw new EdmException(String.Format(
									AttributeMissingError, "Role", "End", this.reader.LineNumber));
								}
								if (cEndsFound == 1)
								{
									association.EndName = role;
								}
								else
								{
									association.OtherEndName = role;
								}

								role = this.reader.GetAttribute("Type");
								if (String.IsNullOrEmpty(role))
								{
									throw new EdmException(String.Format(
									AttributeMissingError, "Type", "End", this.reader.LineNumber));
								}
								if (cEndsFound == 1)
								{
									association.EndType = role;
									association.EndRole = this.schemaScope.Unqualify(role);
								}
								else
								{
									association.OtherEndType = role;
									association.OtherEndRole = this.schemaScope.Unqualify(role);
								}

								role = this.reader.GetAttribute("Multiplicity");
								if (String.IsNullOrEmpty(role))
								{
									throw new EdmException(String.Format(
									AttributeMissingError, "Multiplicity", "End", this.reader.LineNumber));
								}
								Multiplicity end = MultiplicityConverter.Parse(role);

								if (cEndsFound == 1)
								{
									association.EndMultiplicity = end;
								}
								else
								{
									association.OtherEndMultiplicity = end;
								}
								++cEndsFound;
								break;
							// Accepted at any point, even before both Ends have been read; the
							// action text goes to the derived class to apply.
							case "OnDelete":
								string action = this.reader.GetAttribute("Action");
								if (String.IsNullOrEmpty(action))
								{
									throw new EdmException(String.Format(
									AttributeMissingError, "Action", "OnDelete", this.reader.LineNumber));
								}
								ApplyOnDelete(association, action);
								break;
							default:
								// Every element other than End, OnDelete and Documentation
								// requires both Ends to have been read first.
								if (cEndsFound <= 2)
								{
									throw new EdmException(String.Format(
									UnexpectedTagFoundError, "End", nodeName, this.reader.LineNumber));
								}
								if (nodeName == "ReferentialConstraint")
								{
									// We found the ReferentialConstraint 
									if (cEndsFound <= 2)
									{
										throw new EdmException(String.Format(
										UnexpectedTagFoundError, "End", "ReferentialConstraint", this.reader.LineNumber));
									}
									// A constraint marks the association as identifying;
									// hasReferentialConstraint stays set until the constraint's
									// closing tag.
									association.IsIdentifying = true;
									hasReferentialConstraint = true;
								}
								else if (nodeName == "Principal")
								{
									// Principal must sit inside a ReferentialConstraint and may
									// not open while a Dependent is still open, and its Role must
									// name one of the two Ends.
									if (!hasReferentialConstraint)
									{
										throw new EdmException(String.Format(
										UnexpectedTagFoundError, "ReferentialConstraint", "Principal", this.reader.LineNumber));
									}
									if (hasDependent)
									{
										throw new EdmException(String.Format(
										ClosingTagWaitingError, "Dependent", "Principal", this.reader.LineNumber));
									}
									string principalRole = this.reader.GetAttribute("Role");
									if (String.IsNullOrEmpty(principalRole))
									{
										throw new EdmException(String.Format(
										AttributeMissingError, "Role", "Principal", this.reader.LineNumber));
									}
									if (principalRole != association.EndName && principalRole != association.OtherEndName)
									{
										throw new EdmException(String.Format(
										UnexpectedAttributeValueFoundError, "Role", this.reader.Name, principalRole, this.reader.LineNumber));
									}
									// lastRole records which end the following PropertyRef names
									// belong to.
									lastRole = principalRole;
									hasPrincipal = true;
								}
								else if (nodeName == "Dependent")
								{
									if (!hasReferentialConstraint)
									{
										throw new EdmException(String.Format(
										UnexpectedTagFoundError, "ReferentialConstraint", "Dependent", this.reader.LineNumber));
									}
									if (hasPrincipal)
									{
										throw new EdmException(String.Format(
										ClosingTagWaitingError, "Principal", "Dependent", this.reader.LineNumber));
									}
									string dependentRole = this.reader.GetAttribute("Role");
									if (String.IsNullOrEmpty(dependentRole))
									{
										throw new EdmException(String.Format(
										AttributeMissingError, "Role", "Dependent", this.reader.LineNumber));
									}
									if (dependentRole != association.EndName && dependentRole != association.OtherEndName)
									{
										throw new EdmException(String.Format(
										UnexpectedAttributeValueFoundError, "Role", this.reader.Name, dependentRole, this.reader.LineNumber));
									}
									hasDependent = true;
									lastRole = dependentRole;
								}
								else if (nodeName == "PropertyRef")
								{
									// PropertyRef is valid only inside an open Principal or
									// Dependent.
									if (!(hasPrincipal || hasDependent))
									{
										throw new EdmException(String.Format(UnwantedTagError, "PropertyRef", this.reader.LineNumber));
									}
									string propRef = this.reader.GetAttribute("Name");
									if (String.IsNullOrEmpty(propRef))
									{
										throw new EdmException(String.Format(
										AttributeMissingError, "Name", "PropertyRef", this.reader.LineNumber));
									}

									// The two checks run independently, so if both End roles have
									// the same name the key goes into both lists.
									if (lastRole == association.EndName)
									{
										association.EndKeyNames.Add(propRef);
									}
									if (lastRole == association.OtherEndName)
									{
										association.OtherEndKeyNames.Add(propRef);
									}
								}
								else
								{
									throw new EdmException(String.Format(
									ClosingTagWaitingError, "Association", nodeName, this.reader.LineNumber));
								}
								break;
						}
						break;
					case XmlNodeType.EndElement:
						// Clears the open-element flags as their closing tags pass, so the checks
						// above follow the nesting.
						isDocVisited = false;
						if (this.reader.Name == "ReferentialConstraint")
						{
							hasReferentialConstraint = false;
						}
						else if (this.reader.Name == "Principal")
						{
							hasPrincipal = false;
						}
						else if (this.reader.Name == "Dependent")
						{
							hasDependent = false;
						}
						else if (this.reader.Name == "Association")
						{
							if (cEndsFound <= 2)
							{
								throw new EdmException(string.Format(
								UnexpectedClosingTagFoundError, "End", "Association", this.reader.LineNumber));
							}
							// The constraint must be closed before the association; the error
							// names the innermost element still open.
							if (hasReferentialConstraint)
							{
								if (hasPrincipal)
								{
									throw new EdmException(String.Format(
									UnexpectedClosingTagFoundError, "Principal", "Association", this.reader.LineNumber));
								}
								else if (hasDependent)
								{
									throw new EdmException(String.Format(
									UnexpectedClosingTagFoundError, "Dependent", "Association", this.reader.LineNumber));
								}

								throw new EdmException(String.Format(UnexpectedClosingTagFoundError,
								"ReferentialConstraint", "Association", this.reader.LineNumber));
							}
							// SwapEnds runs on both the normal return and the end-of-stream
							// return, so callers get the same end order either way.
							association.SwapEnds();
							return association;
						}
						break;
				}
			}
			association.SwapEnds();
			return association;
		}

		/// <summary>
		/// Writes a ReferentialConstraint element with a Principal for the parent role and a
		/// Dependent for the child role, each followed by one PropertyRef per key; a disabled
		/// constraint writes nothing.
		/// </summary>
		protected void WriteReferentialConstraint(IReferentialConstraint refConst, bool isStorage)
		{
			if (!refConst.Enabled)
			{
				return;
			}

			this.writer.WriteStartElement("ReferentialConstraint");
			this.writer.WriteStartElement("Principal");
			this.writer.WriteAttributeString("Role", refConst.Parent.Name);

			foreach (ModelObjectBase pr in refConst.Parent.PropertyRefs)
			{
				this.writer.WriteStartElement("PropertyRef");
				this.writer.WriteAttributeString("Name", pr.Name);
				this.writer.WriteEndElement();
			}

			this.writer.WriteEndElement();

			this.writer.WriteStartElement("Dependent");
			this.writer.WriteAttributeString("Role", refConst.Child.Name);

			foreach (ModelObjectBase pr in refConst.Child.PropertyRefs)
			{
				this.writer.WriteStartElement("PropertyRef");
				this.writer.WriteAttributeString("Name", pr.Name);
				this.writer.WriteEndElement();
			}

			this.writer.WriteEndElement();
			// Closes ReferentialConstraint, since the previous call closed Dependent.
			this.writer.WriteEndElement();
		}
		#endregion
	}

	/// <summary>
	/// Located error that also carries the Property it concerns.
	/// </summary>
	internal class PropertyError : LocatedError
	{
		private Property _property;

		public PropertyError(Property property, string errorText, int lineNum)
			: base(errorText, lineNum)
		{
			_property = property;
		}
		
		public Property GetProperty()
		{
			return _property;
		}
	}
}
