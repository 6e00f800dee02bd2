/*
 * Reads and writes the storage-model section of an entity model. Parse walks an XmlTextReader
 * forward once, filling the context's storage model with entities, relations and functions, and
 * Save writes that model back through an XmlTextWriter. Reading depends on element order:
 * EntitySet and AssociationSet elements are buffered in the EntitySets and AssociationSets lists,
 * and the later EntityType and Association elements look them up by name. Helpers that read child
 * nodes share the reader field set by Parse and stop on their own end tag, so the main loop
 * resumes after them. Save writes the container sets first, then entity types, associations and
 * functions, skipping items that fail IsValidable and wrapping each one in
 * MarkValidationStart/MarkValidationEnd.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

using EntityDeveloper.Eql;
using EntityDeveloper.Core.Serialization;
using EntityDeveloper.Core.Utils;
using EntityDeveloper.EntityFramework.Serialization.Versions;
using EntityDeveloper.EntityFramework.Storage;
using Vendor = EntityDeveloper.Vendor;
using EntityDeveloper.Core.Providers;
using EntityDeveloper.Core.ObjectModel;

namespace EntityDeveloper.EntityFramework.Serialization {
	/// <summary>
	/// The class is not partial and does not declare reader, writer, edmx or schemaScope, so those
	/// shared fields are inherited from EdmModelFile.
	/// </summary>
	public class Ssdl : EdmModelFile { 

		#region Constants
		/// <summary>
		/// Public file extension for a standalone storage-model file.
		/// </summary>
		public const string Extension = ".ssdl";
		
		private const string SSDL = "SSDL";
		private const string SSDLParsingFailed =
			"SSDL parsing failed";
		/// <summary>
		/// Template for wrapping any non-EdmException failure in Parse: {0} is the reader's current
		/// line number and {1} the inner message.
		/// </summary>
		private const string SSDLParsingFailed_For_Line =
			"SSDL parsing failed at line #{0} with message: '{1}'";

		#endregion

		#region Private Variables

		/// <summary>
		/// Taken from edmx.Context.StorageModel in the constructor, so parsing fills the context's
		/// model in place and saving reads that same object back.
		/// </summary>
		private Storage.EntityStorageModel storageModel;
		/// <summary>
		/// Tracks which object a following Documentation element belongs to inside an EntityType;
		/// Invalid means a Documentation tag at that point is rejected.
		/// </summary>
		private enum DocumentationWaitingStage { Invalid, Entity, Column, Function};

        /// <summary>
        /// Namespace of the store-schema-generator annotation attributes (Schema, Name, Type on
        /// EntitySet); Save declares it with the prefix "store".
        /// </summary>
        private const string NamespaceStoreSchemaGenerator = "http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator";
        /// <summary>
        /// Namespace of the extension attributes (DefaultValue, UserDefinedTypeName,
        /// IsConcealedFunction, ReturnType, ResultSetParameterName, OriginalParameterName); Save
        /// declares it with the prefix "devart".
        /// </summary>
        private const string NamespaceDevartStoreSchemaExtension = "http://devart.com/schemas/edml/StorageSchemaExtensions/1.0";
        #endregion

		#region Private Propeties

		/// <summary>
		/// Descriptors from EntitySet elements; EntityType matches an entity to the first
		/// descriptor whose Target equals its Name, so the sets must be read before the types.
		/// </summary>
		List<StorageEntityDescriptor> EntitySets = new List<StorageEntityDescriptor>( );
		/// <summary>
		/// Descriptors from AssociationSet elements; Association takes the set name from FirstText
		/// of the first entry whose ThirdText equals the association's Description.
		/// </summary>
		List<ArtifactInfo> AssociationSets = new List<ArtifactInfo>( );

		#endregion

		#region Constructor

		/// <summary>
		/// Leaves edmx and storageModel unset, and both Parse and Save dereference them, so working
		/// instances come from the Edmx overload.
		/// </summary>
		private Ssdl( ) : base( ) {
		}

		/// <summary>
		/// Binds to the context's storage model and seeds the scope from the model name and Alias.
		/// A Schema element read later replaces that scope. The error templates are replaced after
		/// Initialize so that they carry the SSDL prefix, with tag names first and the line number
		/// last.
		/// </summary>
		public Ssdl( Edmx edmx ) : base( ) {
			this.edmx = edmx;

			storageModel = edmx.Context.StorageModel;
			schemaScope = new SchemaScope( storageModel.Name, Alias );

			Initialize( edmx.Context );

			this.AttributeMissingError = "SSDL parsing failed: The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.";
			this.UnwantedTagError = "SSDL parsing failed: The unexpected tag '{0}' found at line #{1}.";
			this.UnexpectedTagFoundError = "SSDL parsing failed: The tag '{0}' waiting, but tag '{1}' found at line #{2}.";
			this.ClosingTagWaitingError = "SSDL parsing failed: The closing tag '{0}' waiting, but tag '{1}' found at line #{2}.";
			this.UnexpectedClosingTagFoundError = "SSDL parsing failed: The tag '{0}' waiting, but closing tag '{1}' found at line #{2}.";
			this.UnexpectedAttributeValueFoundError = "SSDL parsing failed: The attribute '{0}' of tag '{1}' has an unexpected value '{2}' at line #{3}.";
			this.WaitingButAttributeValueFoundError = "SSDL parsing failed: Waiting for value '{0}' of attribute '{1}' but unexpected value '{2}' found at line #{3}.";
		}


		#endregion

		#region Methods

		/// <summary>
		/// Creates an instance bound to the Edmx and consumes the storage section from the reader's
		/// current position.
		/// </summary>
		public static Ssdl Parse( Edmx edmx, XmlTextReader reader ) {
			Ssdl ssdl = new Ssdl( edmx );

			ssdl.Parse( reader );

			return ssdl;
		}

		/// <summary>
		/// Dispatches on each node until the closing storage-models tag or the end of input.
		/// Element handlers that read children advance the reader themselves.
		/// </summary>
		protected override void Parse( XmlTextReader reader ) {
			if ( reader == null ) {
				throw new ArgumentNullException( "reader" );
			}

			// A self-closing storage section has no children, so the model is left as it is.
			if ( reader.IsEmptyElement ) {
				return;
			}

			// True between a non-empty EntitySet start and either its end tag or a DefiningQuery
			// start; a DefiningQuery is accepted only while this is set.
			bool insideEntitySet = false;
			// Set on a DefiningQuery start and cleared once the next text node is captured as the
			// current entity set's Alias.
			bool isDefiningQuery = false;
            // The most recent EntitySet descriptor, which receives the defining-query text.
            StorageEntityDescriptor entitySet = null;

			// Shared with the helper methods so they read from the same position.
			this.reader = reader;

			try {
                while ( reader.Read() ) {
                    string currentNodeName = reader.Name;

                    switch ( reader.NodeType ) {
                        case XmlNodeType.Element:
                            // ReadSchemaScope replaces the constructor's scope, and the Provider
                            // and ProviderManifestToken attributes are then copied into the
                            // context.
                            if ( currentNodeName == "Schema" ) {
                            	schemaScope = ReadSchemaScope();
								
								try 
								{
									string provider = reader.GetAttribute("Provider");
									if (!string.IsNullOrEmpty(provider))
									{
										edmx.Context.Connection.ProviderName = provider;
									}

									string token = reader.GetAttribute("ProviderManifestToken");
									if (!string.IsNullOrEmpty(token))
									{
										// Strips the suffix that Save appends for binary-as-guid
										// vendors, so "X;BinaryAsGuid" is stored as "X" and the
										// context value never carries it.
										edmx.Context.ProviderManifestToken = token.EndsWith(";BinaryAsGuid") ? token.Remove(token.Length - ";BinaryAsGuid".Length) : token;
									}
								}
								catch
								{
									// we allow this attributest to be absent 
									if (String.IsNullOrEmpty(Model.FullFileName) || 
										!String.Equals(Path.GetExtension(Model.FullFileName), ".edmx", StringComparison.InvariantCultureIgnoreCase))
									{
										// The failure is rethrown only when the model has no file
										// name or its file does not end in .edmx (compared
										// ignoring case); for .edmx files it is swallowed and the
										// context keeps its previous provider values.
										throw;
									}
								}
							} 
							else if ( currentNodeName == "EntityContainer" ) {
								// The error names Schema as the tag that was expected before the
								// container.
								if ( schemaScope == null ) {
									throw new EdmException(string.Format(UnexpectedTagFoundError,
										"Schema", "EntityContainer", reader.LineNumber));
								}

								// The container name is required; an absent or empty Name raises
								// the attribute-missing error with the current line.
								string entityContainerName = reader.GetAttribute( "Name" );
								if ( string.IsNullOrEmpty( entityContainerName ) ) {
									throw new EdmException(string.Format(AttributeMissingError, 
										"Name", "EntityContainer", reader.LineNumber ));
								}

								storageModel.EntityContainer = entityContainerName;
							}
							else if ( currentNodeName == "EntitySet" ) {
								// Entity_Sets reads only the element's attributes and leaves the
								// reader on the EntitySet start tag.
								entitySet = Entity_Sets();

								EntitySets.Add( entitySet );

								// A self-closing EntitySet cannot contain a DefiningQuery, so the
								// flag is raised only for the non-empty form.
								insideEntitySet = !reader.IsEmptyElement;
							}							
							else if ( currentNodeName == "DefiningQuery" ) {
								// Because the flag is cleared below, a second DefiningQuery in the
								// same set fails here as well.
								if ( !insideEntitySet )
									throw new EdmException(string.Format(
										UnexpectedTagFoundError, "EntitySet", "DefiningQuery", reader.LineNumber));

								isDefiningQuery = true;
								insideEntitySet = false;
							}
							else if ( currentNodeName == "AssociationSet" ) {
								ArtifactInfo set = ReadAssociationSet();
								AssociationSets.Add( set );
							}
							else if ( currentNodeName == "EntityType" ) {
								// EntityType reads through its own end tag and copies set data
								// from EntitySets, so its EntitySet must have appeared earlier in
								// the document.
								StorageEntity ssdlEntity = EntityType();

								storageModel.AddEntity( ssdlEntity );
							}

							else if ( currentNodeName == "Association" ) {
								// Association matches end roles against entities already added to
								// the model, so Association elements must follow the EntityTypes
								// they reference.
								AssociationDescriptor ssdlAssociation = ReadAssociation( NamespaceDevartStoreSchemaExtension );

								storageModel.AddRelation( Association( ssdlAssociation ) );
							}
							else if ( currentNodeName == "Function" ) {
								// Reads the Function element, including parameters, command text
								// and result columns, up to its end tag.
								StorageFunction procedure = ParseStoredProcedure(  );
								storageModel.AddFunction( procedure );
							}

							break;

						case XmlNodeType.Text:
							// Only the first text node after a DefiningQuery start is taken;
							// entitySet is the descriptor from the enclosing EntitySet.
							if ( isDefiningQuery ) {
								isDefiningQuery = false;
								entitySet.Alias = reader.Value;
							}

							break;
						
						case XmlNodeType.EndElement:
							// Either end tag resets both flags, so an empty DefiningQuery leaves
							// Alias unset and cannot capture later text.
							if ( currentNodeName == "EntitySet"
								|| currentNodeName == "DefiningQuery" ) { 
								
									insideEntitySet = false;
									isDefiningQuery = false;
							}
							else if ( EdmxNames.NameMatches(currentNodeName, "edmx:StorageModels" ) ) {
								return;
							}

							break;

						default:
							break;
					}
				}
			}
			catch ( EdmException ) {
				// EdmExceptions already carry a line-specific message and pass through unchanged.
				throw;
			}
			catch ( Exception ex ) {
				// Other failures, such as a FormatException from int.Parse or bool.Parse, are
				// wrapped with the current line number and keep the original as the inner
				// exception.
				throw new EdmException( string.Format(
					SSDLParsingFailed_For_Line,
					reader.LineNumber, ex.Message ), ex );
			}
		}

		/// <summary>
		/// Builds a descriptor from EntitySet attributes without advancing the reader. Name and
		/// EntityType are required. Target is the unqualified EntityType value that EntityType
		/// later compares with an entity's Name.
		/// </summary>
		private StorageEntityDescriptor Entity_Sets( ) {
			StorageEntityDescriptor set = new StorageEntityDescriptor( );

			string attribute = reader.GetAttribute( "Name" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"Name", "EntitySet", reader.LineNumber ));
			}
			set.Name = attribute;

			attribute = reader.GetAttribute("EntityType" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"EntityType", "EntitySet", reader.LineNumber ));
			}

			// Source keeps the value as written; Target is what matching uses.
			set.Source = attribute;
			set.Target = schemaScope.Unqualify( attribute );

			attribute = reader.GetAttribute( "Schema", NamespaceStoreSchemaGenerator );
			if ( attribute != null ) { set.TableName = attribute; }

			// The plain Schema attribute is read after the namespaced one, so it wins when both
			// are present. Save writes the plain form when there is no defining query and the
			// namespaced form when there is one.
			attribute = reader.GetAttribute("Schema");
			if ( attribute != null ) { set.TableName = attribute; }

			attribute = reader.GetAttribute( "Type", NamespaceStoreSchemaGenerator );
			// Without a namespaced Type the descriptor keeps its default Kind.
			if ( attribute != null ) { set.Kind = StorageEntityTypeParser.Parse( attribute ); }

			attribute = reader.GetAttribute( "Name", NamespaceStoreSchemaGenerator );
			if ( attribute != null ) { set.SchemaName = attribute; }

			// As with Schema, the plain Table attribute overrides the namespaced Name.
			attribute = reader.GetAttribute("Table");
			if ( attribute != null ) { set.SchemaName = attribute; }

			return set;
		}

		/// <summary>
		/// Builds a StorageEntity from an EntityType element, copying container-set data from
		/// EntitySets, then reads Key, Property and Documentation children up to the EntityType end
		/// tag.
		/// </summary>
		private StorageEntity EntityType( ) {
			StorageEntity entity = new StorageEntity( );
			entity.StorageModel = storageModel;

			string attribute = reader.GetAttribute( "Name" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"Name", "EntityType", reader.LineNumber ));
			}
			entity.Name = attribute;

			// The first matching descriptor is used. With no match, the entity keeps its defaults
			// for schema, entity set, type, source and defining query.
			foreach ( StorageEntityDescriptor set in EntitySets ) {
				if ( set.Target == entity.Name ) {
					entity.Schema = set.TableName;
					entity.EntitySet = set.Name;

					entity.Type = set.Kind;
					entity.Source = set.SchemaName;
					entity.DefiningQuery = set.Alias;
					break;
				}
			}

			// A self-closing EntityType has no key and no columns.
			if ( reader.IsEmptyElement )
				return entity;

			// Filled by Key. ParseEntityColumn checks this list when each Property is read, so
			// only Properties that come after the Key element are marked as primary key.
			List<string> primaryKeyFields = new List<string>( );
            // A Documentation element is accepted for the entity only while nothing else has been
            // read; Key or any other element closes that window.
            DocumentationWaitingStage DocumentationWaitingFor = DocumentationWaitingStage.Entity;
			StorageColumn field = null;

			while ( reader.Read( ) ) {
				XmlNodeType nodeType = reader.NodeType;

				switch ( nodeType ) {
					case XmlNodeType.Element:
						string elementName = reader.Name;

						if ( elementName == "Key" ) {
                            DocumentationWaitingFor = DocumentationWaitingStage.Invalid;

							// Consumes the whole Key element, collecting PropertyRef names until
							// the Key end tag.
							while ( reader.Read( ) ) {
								nodeType = reader.NodeType;

								if ( nodeType == XmlNodeType.Element 
									&& reader.Name == "PropertyRef" ) {

									attribute = reader.GetAttribute( "Name" );
									if ( string.IsNullOrEmpty( attribute ) ) {
										throw new EdmException(string.Format(AttributeMissingError, 
											"Name", "PropertyRef", reader.LineNumber ));
									}

									primaryKeyFields.Add( attribute );
								}

								if ( nodeType == XmlNodeType.EndElement && reader.Name == "Key" )
									break;
							}
						}
						else if( elementName == "Property")
						{
							// A Documentation element inside a non-empty Property is attached to
							// that column; a self-closing Property allows none.
							DocumentationWaitingFor = reader.IsEmptyElement ? DocumentationWaitingStage.Invalid : DocumentationWaitingStage.Column;
							field = new StorageColumn( );

							ParseEntityColumn( field, primaryKeyFields );

							entity.AddColumn( field );
						}
						else if(elementName == "Documentation" )
						{
							// After one Documentation element the stage becomes Invalid, so a
							// second Documentation element at the same level raises the
							// unwanted-tag error.
							if (DocumentationWaitingFor == DocumentationWaitingStage.Entity)
                            {
                                ReadDocumentation(reader, entity.Documentation);
                                DocumentationWaitingFor = DocumentationWaitingStage.Invalid;
                            }
                            else if (DocumentationWaitingFor == DocumentationWaitingStage.Column)
                            {
								ReadDocumentation(reader, field.Documentation);
                                DocumentationWaitingFor = DocumentationWaitingStage.Invalid;
                            }
                            else
                            {
                                throw new EdmException(string.Format(UnwantedTagError, "Documentation", reader.LineNumber));
                            }
						}
						else
                        {
                            // Any other element clears the stage, so Documentation must come
                            // directly after its owner's start tag.
                            DocumentationWaitingFor = DocumentationWaitingStage.Invalid;
						}

						break;

					case XmlNodeType.EndElement:
						// Returns on the entity's end tag, leaving the reader there for the main
						// loop.
						if ( reader.Name == "EntityType" )
							return entity;

						break;
				}
			}

			return entity;
		}

		/// <summary>
		/// Fills a column from a Property element for both table columns and function result
		/// columns; function columns pass a null key list and never become primary keys. Name and
		/// Type are required.
		/// </summary>
		private void ParseEntityColumn( EntityStorageColumnBase column, List<string> primaryKeyFields ) {

			string attribute = reader.GetAttribute( "Name" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"Name", "Property", this.reader.LineNumber ));
			}
			column.Name = attribute;

			if ( primaryKeyFields != null && primaryKeyFields.Contains( attribute ) ) {
				column.PrimaryKey = true;
			}

			// Precision and Scale are read before Type because the provider lookup below needs
			// them.
			attribute = reader.GetAttribute( "Precision" );
			if ( attribute != null ) { column.Precision = int.Parse( attribute ); }

			attribute = reader.GetAttribute( "Scale" );
			if ( attribute != null ) { column.Scale = int.Parse( attribute ); }

			attribute = reader.GetAttribute( "Type" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"Type", "Property", reader.LineNumber ));
			}  

			// Without a manifest provider, or when the provider returns no type, DataType keeps
			// the raw Type text; otherwise it takes the mapped primitive type's Name.
			StoragePrimitiveType storageType = this.storageModel.EntityContextModel.ManifestProvider == null ? null : this.storageModel.EntityContextModel.ManifestProvider.GetEdmPrimitiveType(attribute, column.Precision, column.Scale);
			if (storageType != null)
			{
				column.DataType = storageType.Name;
			}
			else
			{
				column.DataType = attribute;
			}

			attribute = reader.GetAttribute( "Nullable" );
			if ( attribute != null ) { column.Nullable = bool.Parse( attribute ); }

			attribute = reader.GetAttribute( "Unicode" );
			if ( attribute != null ) { column.Unicode = bool.Parse( attribute ); }

			attribute = reader.GetAttribute( "FixedLength" );
			if ( attribute != null ) { column.FixedLength = bool.Parse( attribute ); }

			// Facets that are constant for the provider type override whatever the attributes
			// said; Save omits such facets for the same reason.
			if (storageType != null)
			{
				if (storageType.Unicode != null && storageType.Unicode.IsConstant)
				{
					column.Unicode = storageType.Unicode.DefaultValue;
				}
				if (storageType.FixedLength != null && storageType.FixedLength.IsConstant)
				{
					column.FixedLength = storageType.FixedLength.DefaultValue;
				}
			}

			attribute = reader.GetAttribute( "MaxLength" );
			if ( attribute != null ) { column.MaxLength = int.Parse( attribute ); }

			attribute = reader.GetAttribute( "Collation" );
			if ( attribute != null ) { column.Collation = attribute; }

			// The extension DefaultValue takes priority over the plain one. For a string default
			// 'abc', Save writes the extension attribute as 'abc' with quotes and the plain one as
			// abc, so reading the extension restores the quoted form.
			attribute = reader.GetAttribute( "DefaultValue", NamespaceDevartStoreSchemaExtension );
			
			// Check for alternative attribute is absent
			if ( attribute != null )
			{
				column.DefaultValue = (storageType == null) ? attribute : ProcessDefaultValue(storageType.EntityDataType.ToString(), attribute );
			}
			else
			{
				attribute = reader.GetAttribute( "DefaultValue" );
				if ( attribute != null )
				{
					column.DefaultValue = (storageType == null) ? attribute : ProcessDefaultValue(storageType.EntityDataType.ToString(), attribute );
				}
			}

			// StoreGeneratedPattern and UserDefinedTypeName apply only to table columns.
			// Enum.Parse matches names case-sensitively and throws on an unknown value, which
			// Parse then wraps with the line number.
			if ( column is StorageColumn )
			{
				attribute = reader.GetAttribute( "StoreGeneratedPattern" );
				if ( attribute != null ) 
				{
					((StorageColumn)column).StoreGeneratedPattern = (StoreGeneratedPattern)Enum.Parse( typeof( StoreGeneratedPattern ), attribute );
				}

				attribute = reader.GetAttribute("UserDefinedTypeName", NamespaceDevartStoreSchemaExtension );
				if (attribute != null)
				{
					((StorageColumn)column).UserDefinedTypeName = attribute;
				}
			}
		}

        /// <summary>
        /// Maps an OnDelete Action value to ChangeAction by enum name; an unknown name throws.
        /// </summary>
        internal override void ApplyOnDelete(AssociationDescriptor association, string attribute)
        {
            association.OnDeleteAction = (ChangeAction)Enum.Parse(typeof(ChangeAction), attribute);
        }

		/// <summary>
		/// Turns an association descriptor into a StorageRelation: EndRole names the parent entity,
		/// OtherEndRole the child, and their key names are resolved to column objects of those
		/// entities.
		/// </summary>
		private StorageRelation Association( AssociationDescriptor ssdlAssociation ) {
			StorageRelation ssdlRelation = new StorageRelation( );
			ssdlRelation.Name = ssdlAssociation.Description;
			// Stays empty when no AssociationSet matches, and Save_RelationSets then writes no set
			// for this relation.
			ssdlRelation.ConstraintSet = string.Empty;
			
			foreach ( ArtifactInfo set in AssociationSets ) {
				if ( set.ThirdText == ssdlAssociation.Description ) {
					ssdlRelation.ConstraintSet = set.FirstText;
					break;
				}
			}

			// The two checks are independent, so a self-referencing association fills both Parent
			// and Child from the same entity.
			foreach ( StorageEntity entity in storageModel.Entities ) {
				if ( entity.Name == ssdlAssociation.EndRole ) {
					ssdlRelation.Parent.RelationTable = entity;
					ssdlRelation.Parent.Multiplicity = ssdlAssociation.EndMultiplicity;

					// Key names are resolved by column name; a name with no matching column is not
					// added.
					foreach ( string column in ssdlAssociation.EndKeyNames ) {
						foreach ( StorageColumn c in entity.Columns ) {
							if ( column == c.Name ) {
								ssdlRelation.Parent.Columns.Add( c );
								break;
							}
						}
					}
				}

				if ( entity.Name == ssdlAssociation.OtherEndRole ) {
					ssdlRelation.Child.RelationTable = entity;
					ssdlRelation.Child.Multiplicity = ssdlAssociation.OtherEndMultiplicity;

					foreach ( string column in ssdlAssociation.OtherEndKeyNames ) {
						foreach ( StorageColumn c in entity.Columns ) {
							if ( column == c.Name ) {
								ssdlRelation.Child.Columns.Add( c );
								break;
							}
						}
					}
				}
			}

			// End names and the delete action are copied even when no entity matched a role.
			ssdlRelation.Child.Name = ssdlAssociation.OtherEndName;
			ssdlRelation.Parent.Name = ssdlAssociation.EndName;
			ssdlRelation.DeleteAction = ssdlAssociation.OnDeleteAction;

			return ssdlRelation;
		}

		/// <summary>
		/// Builds a StorageFunction from a Function element's attributes, then reads parameters,
		/// command text, result-column Properties and documentation up to the Function end tag.
		/// Name and IsComposable are required.
		/// </summary>
		private StorageFunction ParseStoredProcedure(  ) {
			StorageFunction procedure = new StorageFunction();

			string attribute = reader.GetAttribute( "Name" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"Name", "Function", this.reader.LineNumber ));
			}
			procedure.Name = attribute;

			attribute = reader.GetAttribute( "IsComposable" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError, 
					"IsComposable", "Function", this.reader.LineNumber ));
			}

			// bool.Parse accepts "true" or "false" in any letter case and throws otherwise.
			procedure.IsComposable = bool.Parse( attribute ) ;
			// ReturnType is read only for composable functions, and it becomes the empty string
			// when absent.
			if ( procedure.IsComposable ) 
			{
				attribute = reader.GetAttribute( "ReturnType" );
				procedure.ReturnType = attribute == null ? "" : attribute; 
			}

			attribute = reader.GetAttribute( "IsConcealedFunction", NamespaceDevartStoreSchemaExtension );
			if ( attribute != null ) {
				procedure.IsConcealedFunction = bool.Parse( attribute );

				// For concealed functions a non-empty extension ReturnType replaces the plain one;
				// Save writes the extension form for these functions and the plain form for all
				// others.
				if ( procedure.IsConcealedFunction ) {
					attribute = reader.GetAttribute( "ReturnType", NamespaceDevartStoreSchemaExtension );
					if ( !string.IsNullOrEmpty( attribute ) ) {
						procedure.ReturnType = attribute;
					}
				}
			}

			attribute = reader.GetAttribute( "ResultSetParameterName", NamespaceDevartStoreSchemaExtension );
			if ( attribute != null ) {
				procedure.ResultSetParameterName = attribute;
			}

			attribute = reader.GetAttribute( "BuiltIn" );
			if ( attribute != null ) { procedure.BuiltIn = bool.Parse( attribute ); }

			attribute = reader.GetAttribute( "Aggregate" );
			if ( attribute != null ) { procedure.Aggregate = bool.Parse( attribute ); }

			attribute = reader.GetAttribute( "NiladicFunction" );
			if ( attribute != null ) { procedure.NiladicFunction = bool.Parse( attribute ); }

			attribute = reader.GetAttribute( "ParameterTypeSemantics" );
			if ( attribute != null ) { procedure.ParameterTypeSemantics = (StorageParameterTypeSemantics)Enum.Parse( typeof( StorageParameterTypeSemantics ), attribute ); }

			attribute = reader.GetAttribute("Schema");
			if (attribute != null) { procedure.Schema = attribute; }

			attribute = reader.GetAttribute( "StoreFunctionName" );
			if ( attribute != null ) { procedure.StoreProcedureName = attribute; }
      
			// A self-closing Function has no parameters, command text or result columns.
			if ( reader.IsEmptyElement ) 
				return procedure;

			// Set on a CommandText start so that the next text node becomes the command text.
			bool insideCommandText = false;

			while ( reader.Read( ) ) {
				XmlNodeType nodeType = reader.NodeType;

				switch ( nodeType ) {
					case XmlNodeType.Element:
						string elementName = reader.Name;

						if ( elementName == "Parameter" ) {
							StorageParameter parameter = ParseFunctionParameter( );
							procedure.AddParameter( parameter );
						}
						else if ( elementName == "CommandText" ) {
							insideCommandText = true;
						}
						else if ( elementName == "Property" ) {
							// Result columns are matched at any depth, so the Property elements
							// Save nests under ReturnType/CollectionType/RowType are found here.
							StorageTableValuedFunctionColumn column = new StorageTableValuedFunctionColumn();
							ParseEntityColumn( column, null );
							procedure.AddResultColumn( column );
						}
						else if ( elementName == "Documentation" ) {
							// Any Documentation element inside the function is attached to the
							// procedure, with no check on its position.
							ReadDocumentation(reader, procedure.Documentation);
						}

						break;

					case XmlNodeType.Text:
						if ( insideCommandText ) {
							insideCommandText = false;
							procedure.CommandText = reader.Value;
						}
						break;

					case XmlNodeType.EndElement:
						// Returns on the function's end tag, leaving the reader there for the main
						// loop.
						if ( reader.Name == "Function" ) {
							return procedure;
						}

						// Clearing the flag on the end tag keeps an empty CommandText from
						// capturing later text.
						if ( reader.Name == "CommandText" ) {
							insideCommandText = false;
						}

						break;
				}
			}

			return procedure;
		}

		/// <summary>
		/// Reads a Parameter element; Name, Type and Mode are required, and Mode goes through
		/// ParameterDirectionConverter.
		/// </summary>
		private StorageParameter ParseFunctionParameter( ) {
			StorageParameter parameter = new StorageParameter( );

			string attribute = reader.GetAttribute( "Name" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError,
					"Name", "Parameter", reader.LineNumber ));
			}
			parameter.Name = attribute;

			// Save writes OriginalParameterName only when it is set and differs from Name.
			attribute = reader.GetAttribute("OriginalParameterName", NamespaceDevartStoreSchemaExtension);
			if (attribute != null) { parameter.OriginalName = attribute; }

			attribute = reader.GetAttribute( "Type" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError,
					"Type", "Parameter", reader.LineNumber ));
			}
			parameter.Type = attribute;

			attribute = reader.GetAttribute( "Mode" );
			if ( string.IsNullOrEmpty( attribute ) ) {
				throw new EdmException(string.Format(AttributeMissingError,
					"Mode", "Parameter", reader.LineNumber ));
			}

			parameter.Direction = ParameterDirectionConverter.Parse( attribute );

			// Save writes these facets only when their values are zero or greater.
			attribute = reader.GetAttribute( "MaxLength" );
			if ( attribute != null ) { parameter.MaxLength = int.Parse( attribute ); }

			attribute = reader.GetAttribute( "Precision" );
			if ( attribute != null ) { parameter.Precision = int.Parse( attribute ); }

			attribute = reader.GetAttribute( "Scale" );
			if ( attribute != null ) { parameter.Scale = int.Parse( attribute ); }

			return parameter;
		}
#endregion
		#region Save into SSDL

		/// <summary>
		/// Writes the Schema element in the namespace that VersionDescriptors gives (its Third
		/// entry) for the configured framework version. The element carries the scope's Namespace
		/// and Alias, the provider and token, the two prefix declarations, then the container,
		/// types, relations and functions in the order Parse needs them.
		/// </summary>
		public override void Save(XmlTextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			this.writer = writer;

			writer.WriteStartElement("Schema", edmx.VersionDescriptors[edmx.Context.Settings.EntityFrameworkVersion].Third);
			writer.WriteAttributeString("Namespace", schemaScope.GetNamespace());
			writer.WriteAttributeString("Alias", schemaScope.GetAlias());
			
			// Stays empty when neither a connection provider nor a model-first target provider is
			// set, and ProviderManifestToken is then written empty.
			string token = "";
			if (!string.IsNullOrEmpty(edmx.Context.Connection.ProviderName))
			{
				writer.WriteAttributeString("Provider", edmx.Context.Connection.ProviderName);
				token = edmx.Context.ProviderManifestToken;

				// Add ;BinaryAsGuid to manifest token for MySQL
				Vendor vendor = null;
				try
				{
					// A vendor lookup that fails with EDApplicationException leaves vendor null,
					// so the token is written without the suffix.
					vendor = ProvidersManager.GetVendor(edmx.Context.Connection.ProviderName, edmx.Context.Connection.ConnectionString);
				}
				catch (EDApplicationException)
				{
				}
				// The suffix is appended only for that server kind with IsBinaryAsGuid set; Parse
				// strips it again on read.
				if (vendor != null && vendor.ServerInfo == MySqlServerInfo.Instance && vendor.IsBinaryAsGuid)
				{
					token = token + ";BinaryAsGuid";
				}
			} 
			else if (!string.IsNullOrEmpty(edmx.Context.Settings.ModelFirstSettings.TargetProviderName))
			{
				writer.WriteAttributeString("Provider", edmx.Context.Settings.ModelFirstSettings.TargetProviderName);
				// Without a manifest provider (no synchronization) the target's vendor gives the token, as it does once the file is read back.
				token = edmx.Context.ManifestProvider != null ? edmx.Context.ManifestProvider.DefaultProviderManifestToken :
					ProvidersManager.GetVendor(edmx.Context.Settings.ModelFirstSettings.TargetProviderName, "").GetProviderManifestToken(EntityModelSettings.EntityFrameworkVersionToVersion(edmx.Context.Settings.EntityFrameworkVersion));

			}
			writer.WriteAttributeString("ProviderManifestToken", token);
			
			// xlmns attribute
			writer.WriteAttributeString("xmlns", "store", null, NamespaceStoreSchemaGenerator);
            writer.WriteAttributeString("xmlns", "devart", null, NamespaceDevartStoreSchemaExtension);

			// The container holds only the EntitySet and AssociationSet elements and is closed
			// before the types are written.
			writer.WriteStartElement("EntityContainer");
			writer.WriteAttributeString("Name", storageModel.EntityContainer);

			Save_EntitySets();
			Save_RelationSets();

			writer.WriteEndElement();

			Save_EntityTypes();
			Save_Relations();
			Save_Functions();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one EntitySet per valid entity. The plain Schema and Table attributes are used
		/// without a defining query and the namespaced Schema and Name with one, which mirrors how
		/// Entity_Sets reads them back.
		/// </summary>
		private void Save_EntitySets() {
			foreach(StorageEntity ssdlEntity in storageModel.Entities) {

				if (!IsValidable(ssdlEntity))
					continue;

				writer.WriteStartElement("EntitySet");
                MarkValidationStart(ssdlEntity);

				writer.WriteAttributeString("Name", ssdlEntity.EntitySet);
				writer.WriteAttributeString("EntityType", schemaScope.QualifyWithNamespace( ssdlEntity.Name ));
				// Type is always written in the store namespace, so Entity_Sets reads it back
				// through its namespaced lookup.
				writer.WriteAttributeString("Type", NamespaceStoreSchemaGenerator, StorageEntityTypeParser.ToText( ssdlEntity.Type ));

				if( !string.IsNullOrEmpty( ssdlEntity.Schema )) {
				    if (string.IsNullOrEmpty(ssdlEntity.DefiningQuery))
				    {
				        writer.WriteAttributeString("Schema", ssdlEntity.Schema);
				    }
				    else
				    {
				        writer.WriteAttributeString("Schema", NamespaceStoreSchemaGenerator, ssdlEntity.Schema);
				    }
				}
				if( !string.IsNullOrEmpty( ssdlEntity.Source ) ) {
                    if (string.IsNullOrEmpty(ssdlEntity.DefiningQuery))
				    {
				        writer.WriteAttributeString("Table", ssdlEntity.Source);
				    }
				    else
				    {
				        writer.WriteAttributeString("Name", NamespaceStoreSchemaGenerator, ssdlEntity.Source);
				    }
				}
				// The query goes out as element text; Parse takes the first text node inside
				// DefiningQuery as the set's Alias.
				if( !string.IsNullOrEmpty( ssdlEntity.DefiningQuery ) ) {
					writer.WriteStartElement("DefiningQuery");
					writer.WriteValue( ssdlEntity.DefiningQuery );
					writer.WriteEndElement( );
				}

				writer.WriteEndElement( );

                MarkValidationEnd(ssdlEntity);
            }
		}

		/// <summary>
		/// Relations with an empty ConstraintSet get no AssociationSet here but are still written
		/// as Associations by Save_Relations.
		/// </summary>
		private void Save_RelationSets() {
			foreach (StorageRelation ssdlRelation in storageModel.Relations) {

				if (!IsValidable(ssdlRelation))
					continue;
				
				if ( string.IsNullOrEmpty(ssdlRelation.ConstraintSet))
					continue;

				writer.WriteStartElement("AssociationSet");
                MarkValidationStart(ssdlRelation);

				writer.WriteAttributeString("Name", ssdlRelation.ConstraintSet);
				writer.WriteAttributeString("Association", schemaScope.QualifyWithNamespace( ssdlRelation.Name ));
				
				{
					// End tags
					writer.WriteStartElement("End");
					writer.WriteAttributeString("Role", ssdlRelation.Parent.Name);
					// Each End names the related entity's EntitySet, so both sides need a
					// RelationTable.
					writer.WriteAttributeString("EntitySet", ssdlRelation.Parent.RelationTable.EntitySet);
					writer.WriteEndElement();

					writer.WriteStartElement("End");
					writer.WriteAttributeString("Role", ssdlRelation.Child.Name);
					writer.WriteAttributeString("EntitySet", ssdlRelation.Child.RelationTable.EntitySet);
					writer.WriteEndElement();
				}
				
				writer.WriteEndElement();

                MarkValidationEnd(ssdlRelation);
			}
		}

		/// <summary>
		/// Writes each valid entity with its Documentation first, then the Key, then all
		/// Properties. The reader accepts entity documentation only right after the start tag and
		/// marks key columns only when the Key comes before them.
		/// </summary>
		private void Save_EntityTypes() {
			foreach(StorageEntity ssdlEntity in storageModel.Entities) {

				if (!IsValidable(ssdlEntity))
					continue;

				writer.WriteStartElement("EntityType");
                MarkValidationStart(ssdlEntity);

				writer.WriteAttributeString("Name", ssdlEntity.Name);
                WriteDocumentationIfNeeded(writer, ssdlEntity.Documentation);

				// The Key element is opened on the first primary-key column; with no key columns
				// none is written.
				bool first = true;

				foreach( StorageColumn collumn in ssdlEntity.Columns ) {
					if( collumn.PrimaryKey ) {
						if( first ) {
							first = false;
							writer.WriteStartElement( "Key" );
						}

						writer.WriteStartElement( "PropertyRef" );
						writer.WriteAttributeString( "Name", collumn.Name );
						writer.WriteEndElement( );
					}
				}

				if( !first ) {
					writer.WriteEndElement( );
				}

				foreach( StorageColumn collumn in ssdlEntity.Columns ) {
					SaveEntityColumn( collumn );
				}

				writer.WriteEndElement( );

                MarkValidationEnd(ssdlEntity);
			}
		}

		/// <summary>
		/// Writes one Property for a table column or a function result column. Nullable is written
		/// only when false, and the Unicode, FixedLength, Precision and Scale facets are left out
		/// when the provider type fixes them.
		/// </summary>
		private void SaveEntityColumn( EntityStorageColumnBase column ) {
			writer.WriteStartElement("Property");
            MarkValidationStart(column);
			writer.WriteAttributeString("Name", column.Name);
			writer.WriteAttributeString("Type", column.DataType);
			if( !column.Nullable ) {
				writer.WriteAttributeString("Nullable", column.Nullable.ToString( ).ToLower( ));
			}

			StoragePrimitiveType storageType = this.storageModel.EntityContextModel.ManifestProvider == null ? null : this.storageModel.EntityContextModel.ManifestProvider.GetEdmPrimitiveType(column.DataType, column.Precision, column.Scale);

			// Unicode and FixedLength are written only with a MaxLength, and only when the
			// provider type is unknown or has that facet in a non-constant form; a known type
			// without the facet gets neither.
			if( column.MaxLength >= 0 ) {
				writer.WriteAttributeString("MaxLength", column.MaxLength.ToString( ));

				if (storageType == null || storageType.Unicode != null && !storageType.Unicode.IsConstant )
					writer.WriteAttributeString("Unicode", column.Unicode.ToString( ).ToLower( ));

				if (storageType == null || storageType.FixedLength != null && !storageType.FixedLength.IsConstant )
					writer.WriteAttributeString("FixedLength", column.FixedLength.ToString( ).ToLower( ));
			}

			if( !string.IsNullOrEmpty(column.Collation)) {
				writer.WriteAttributeString("Collation", column.Collation );
			}

			// Negative Precision or Scale is never written; non-negative values follow the same
			// provider-facet rule as Unicode.
			if( column.Precision >= 0) {
				if (storageType == null || storageType.Precision != null && !storageType.Precision.IsConstant)
				writer.WriteAttributeString("Precision", column.Precision.ToString( ) );
			}

			if( column.Scale >= 0) {
				if (storageType == null || storageType.Scale != null && !storageType.Scale.IsConstant)
				writer.WriteAttributeString("Scale", column.Scale.ToString( ) );
			}

            // With a manifest provider and a known type, a valid default is written plain. A
            // quoted string default such as 'abc' (length 5) is written as-is in the extension
            // attribute and as Substring(1, 3) = abc in the plain one. An invalid default goes
            // only into the extension attribute. Without the provider or type it is written plain.
            if (column.DefaultValue != null)
			{
			    if (storageModel.EntityContextModel.ManifestProvider != null && storageType != null)
			    {
			        if (storageModel.EntityContextModel.ManifestProvider.IsValidDefaultValue(column, storageType))
			        {
			            string value = column.DefaultValue;

			            // The length check keeps a lone quote character from being treated as a
			            // quoted value.
			            if (storageType.EntityDataType == EntityDataType.String && value.Length > 1 && value[0] == '\'' && value[value.Length - 1] == '\'')
			            {
			                writer.WriteAttributeString("DefaultValue", NamespaceDevartStoreSchemaExtension, value);
			                value = value.Substring(1, value.Length - 2);
			            }

			            writer.WriteAttributeString("DefaultValue", value);
			        }
			        else
			        {
			            writer.WriteAttributeString("DefaultValue", NamespaceDevartStoreSchemaExtension, column.DefaultValue);
			        }
			    }
			    else
			    {
			        writer.WriteAttributeString("DefaultValue", column.DefaultValue);
			    }
			}

			if( column is StorageColumn) 
			{
				StorageColumn storageColumn = (StorageColumn)column;

				// None is left out; any other value is written by its enum name, which
				// ParseEntityColumn turns back into the enum with Enum.Parse.
				if ( storageColumn.StoreGeneratedPattern != StoreGeneratedPattern.None )
				{
					writer.WriteAttributeString( "StoreGeneratedPattern", storageColumn.StoreGeneratedPattern.ToString( ) );
				}

				if( !string.IsNullOrEmpty( storageColumn.UserDefinedTypeName ) )
				{
					writer.WriteAttributeString("UserDefinedTypeName", NamespaceDevartStoreSchemaExtension, storageColumn.UserDefinedTypeName);
				}

				// Column documentation goes inside the Property, where the reader's Column stage
				// attaches it to this column.
				WriteDocumentationIfNeeded(writer, storageColumn.Documentation);
			}

			writer.WriteEndElement( );
            MarkValidationEnd(column);
		}

		/// <summary>
		/// Writes each valid relation as an Association with parent and child End elements and at
		/// most one OnDelete. With a delete action set, the OnDelete goes under the parent End
		/// unless the parent is ZeroOrOne, and under the child End only when the parent is
		/// ZeroOrOne and the child is not. If both ends are ZeroOrOne, none is written.
		/// </summary>
		private void Save_Relations() {
			foreach(StorageRelation ssdlRelation in storageModel.Relations) {

				if (!IsValidable(ssdlRelation) )
					continue;

				writer.WriteStartElement("Association");
				MarkValidationStart(ssdlRelation);

				writer.WriteAttributeString("Name", ssdlRelation.Name );
				{
					// End tags
					writer.WriteStartElement("End");
					writer.WriteAttributeString("Role", ssdlRelation.Parent.Name );
					writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace( ssdlRelation.Parent.RelationTable.Name ) );
					writer.WriteAttributeString("Multiplicity", MultiplicityConverter.ToString( ssdlRelation.Parent.Multiplicity ) );
					if( ssdlRelation.DeleteAction != ChangeAction.None && ssdlRelation.Parent.Multiplicity != Multiplicity.ZeroOrOne ) { 
						// Delete Action
						writer.WriteStartElement("OnDelete");
						writer.WriteAttributeString("Action", ssdlRelation.DeleteAction.ToString( ) );
						writer.WriteEndElement();
					}
					writer.WriteEndElement();

					writer.WriteStartElement("End");
					writer.WriteAttributeString("Role", ssdlRelation.Child.Name );
					writer.WriteAttributeString("Type", schemaScope.QualifyWithNamespace( ssdlRelation.Child.RelationTable.Name ) );
					writer.WriteAttributeString("Multiplicity", MultiplicityConverter.ToString( ssdlRelation.Child.Multiplicity ) );
					if( ssdlRelation.DeleteAction != ChangeAction.None && ssdlRelation.Parent.Multiplicity == Multiplicity.ZeroOrOne 
						&& ssdlRelation.Child.Multiplicity != Multiplicity.ZeroOrOne ) { 
							// Delete Action
						writer.WriteStartElement("OnDelete");
						writer.WriteAttributeString("Action", ssdlRelation.DeleteAction.ToString( ));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();

					// The referential constraint follows the two End elements inside the same
					// Association.
					WriteReferentialConstraint(ssdlRelation, true);
				}
				
				writer.WriteEndElement();

                MarkValidationEnd(ssdlRelation);
			}
		}

		/// <summary>
		/// Writes each valid function with its attributes, then documentation, command text,
		/// parameters and, for newer framework versions, result columns. BuiltIn, Aggregate,
		/// NiladicFunction and ParameterTypeSemantics are always written, while Schema and
		/// StoreFunctionName appear only when set.
		/// </summary>
		void Save_Functions() {
			foreach( StorageFunction function in storageModel.Functions ) {

				if (!IsValidable(function))
					continue;

				writer.WriteStartElement( "Function" );
                MarkValidationStart(function);
				writer.WriteAttributeString( "Name", function.Name );
				if( function.IsConcealedFunction ) {
					writer.WriteAttributeString( "IsConcealedFunction", NamespaceDevartStoreSchemaExtension, function.IsConcealedFunction.ToString( ).ToLower( ) );

					if( !String.IsNullOrEmpty( function.ReturnType ) ) {
						writer.WriteAttributeString( "ReturnType", NamespaceDevartStoreSchemaExtension, function.ReturnType );
					}
				}

				if ( !String.IsNullOrEmpty( function.ResultSetParameterName ) ) {
					writer.WriteAttributeString( "ResultSetParameterName", NamespaceDevartStoreSchemaExtension, function.ResultSetParameterName );
				}

				writer.WriteAttributeString( "IsComposable", function.IsComposable.ToString( ).ToLower( ) );
				if( !function.IsConcealedFunction && !string.IsNullOrEmpty( function.ReturnType ) ) {
					writer.WriteAttributeString( "ReturnType", function.ReturnType );
				}
				
				writer.WriteAttributeString( "BuiltIn", function.BuiltIn.ToString( ).ToLower( ) );
				writer.WriteAttributeString( "Aggregate", function.Aggregate.ToString( ).ToLower( ) );
				writer.WriteAttributeString( "NiladicFunction", function.NiladicFunction.ToString( ).ToLower( ) );
				writer.WriteAttributeString( "ParameterTypeSemantics", function.ParameterTypeSemantics.ToString( ) );
				if( !string.IsNullOrEmpty( function.Schema ) ) {
					writer.WriteAttributeString("Schema", function.Schema);
				}
				if( !string.IsNullOrEmpty( function.StoreProcedureName ) ) {
					writer.WriteAttributeString( "StoreFunctionName", function.StoreProcedureName );
				}

				WriteDocumentationIfNeeded(writer, function.Documentation);

				if( !string.IsNullOrEmpty( function.CommandText ) ) {
					writer.WriteStartElement( "CommandText" );
					writer.WriteValue( function.CommandText );
					writer.WriteEndElement( );
				}

                foreach (StorageParameter parameter in function.Parameters)
                {
					writer.WriteStartElement( "Parameter" );
					writer.WriteAttributeString( "Name", parameter.Name );
					// Omitted when it is empty or equal to Name, so ParseFunctionParameter leaves
					// OriginalName unset in that case.
					if( !string.IsNullOrEmpty(parameter.OriginalName) && (parameter.Name != parameter.OriginalName))
					{
						writer.WriteAttributeString("OriginalParameterName", NamespaceDevartStoreSchemaExtension, parameter.OriginalName);
					}
					writer.WriteAttributeString( "Type", parameter.Type );
					writer.WriteAttributeString( "Mode", ParameterDirectionConverter.ToString( parameter.Direction ) );
					if( parameter.MaxLength >= 0 ) {
						writer.WriteAttributeString( "MaxLength", parameter.MaxLength.ToString( ) );
					}
					if( parameter.Precision >= 0 ) {
						writer.WriteAttributeString( "Precision", parameter.Precision.ToString( ) );
					}

					if (parameter.Scale >= 0)
					{
						writer.WriteAttributeString("Scale", parameter.Scale.ToString());
					}
					writer.WriteEndElement( );
				}

				// Result columns are written only from Version5 on, nested three levels deep; for
				// earlier versions a function's result columns are not saved.
				if ( ((EntityContextModel)Model).Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5 &&
					function.ResultColumns.Count > 0 ) {

						writer.WriteStartElement("ReturnType");
						writer.WriteStartElement("CollectionType");
						writer.WriteStartElement("RowType");

					foreach ( StorageTableValuedFunctionColumn column in function.ResultColumns ) {
						SaveEntityColumn( column );
					}

						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndElement();
				}

				// Closes the Function element after its parameters and any result columns.
				writer.WriteEndElement( );

                MarkValidationEnd(function);
			}		
		}
		#endregion
	}
}
