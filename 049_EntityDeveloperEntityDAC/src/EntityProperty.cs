/*
 * Models one scalar property of an entity class in a designer model. Code-generation settings
 * (access levels, auto-sync, version flag, read-only, update check, uniqueness, id generator,
 * default value) are kept as serialized fields and exposed as property-grid properties that raise
 * change notifications. Column details are not stored here but in the property mapping's source
 * column object: Source and ServerDataType read and write it, and setting ServerDataType also
 * parses the type text to fill length, precision, scale, fixed-length and unicode.
 * GetNativeDataType works the other way, mapping the stored server type back to an EntityDataType
 * through the server's type mapping rules. The *CanBeEdit overrides hide facets that do not apply
 * to the current EntityDataType, and EntityPropertyDefault with its converter shows the default
 * value as an expandable grid entry.
 */
namespace EntityDeveloper.EntityDAC {
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;

	using Devart.XTreeList;
	using Devart.XEditors.Design;
	using Devart.XEditors;
	using System.ComponentModel.Design;
	using EntityDeveloper.Mapping;

	using EntityDeveloper.Common;
	using EntityDeveloper.Common.UI;
	using EDAddIn = EntityDeveloper.Common.EntityDeveloperAddIn;
	using System.Linq;
	using Devart.ObjectModel;
	using System.Collections.ObjectModel;
	using System.Runtime.Serialization;

	/// <summary>
	/// IsReference keeps object identity during data-contract serialization, so shared instances
	/// and cycles survive a round trip. The KnownType list names the concrete types that may appear
	/// behind members declared with a base or object type, such as the id generator entries and
	/// Type.
	/// </summary>
	[DataContract(IsReference = true)]
	[KnownType(typeof(EntityPropertyMapping))]
	[KnownType(typeof(EntityMappingColumnObject))]
	[KnownType(typeof(GuidGenerator))]
	[KnownType(typeof(EntityIdentityGenerator))]
	[KnownType(typeof(EntityTableHiLoGenerator))]
	[KnownType(typeof(EntityCustomGenerator))]
	[KnownType(typeof(IdentityGenerator))]
	[KnownType(typeof(SequenceHiLoGenerator))]
	[KnownType(typeof(EntityIncrementGenerator))]
	[KnownType(typeof(EntityDataType))]
	[KnownType(typeof(EntitySequenceGenerator))]
	[KnownType(typeof(EntitySequenceHiLoGenerator))]
	[KnownType(typeof(EntityGuidGenerator))]
	public class EntityProperty : MapableProperty {
		[DataMember]
		private MemberAccess access;
		[DataMember]
		private MemberAccess getterAccess;
		[DataMember]
		private MemberAccess setterAccess;
		[DataMember]
		private EntityPropertyAutoSync autoSync;
		[DataMember]
		private bool isVersion;
		[DataMember]
		private bool readOnly;
		[DataMember]
		private EntityUpdateCheck updateCheck;
		/// <summary>
		/// Holds at most one meaningful entry: the IdGenerator getter reads only the first element,
		/// and its setter clears the collection before adding the new one.
		/// </summary>
		[DataMember]
		protected Devart.ObjectModel.ObservableCollection<IdGenerator> idGenerator;
		[DataMember]
		private bool unique;
		[DataMember]
		private EntityPropertyDefault propertyDefault;

		/// <summary>
		/// These defaults agree with the DefaultValue attributes on the matching properties, which
		/// the property grid uses to decide whether a value is shown as changed and whether it can
		/// be reset.
		/// </summary>
		public EntityProperty() : base() {
			this.access = MemberAccess.Public;
			this.getterAccess = MemberAccess.Inherit;
			this.setterAccess = MemberAccess.Inherit;
			this.inheritanceModifier = MemberInheritanceModifier.Default;
			this.autoSync = EntityPropertyAutoSync.Never;
			this.isVersion = false;
			this.readOnly = false;
			this.unique = false;
			this.updateCheck = EntityUpdateCheck.Always;
			this.type = EntityDataType.Integer;
			this.idGenerator = new Devart.ObjectModel.ObservableCollection<IdGenerator>();
			this.propertyDefault = new EntityPropertyDefault();
		}

		/// <summary>
		/// The base part runs first, then the destination is cast, so destProperty must be an
		/// EntityProperty or the cast throws. Default has no setter and is copied field by field.
		/// The generator goes through the IdGenerator setter, so the copy gets it only when its own
		/// CanUseGenerator is true, and the change is recorded in an undo transaction.
		/// </summary>
		protected override Property CopyProperty(Property destProperty) {
			base.CopyProperty(destProperty);
			EntityProperty property = (EntityProperty)destProperty;
			property.Access = this.Access;
			property.GetterAccess = this.GetterAccess;
			property.SetterAccess = this.SetterAccess;
			property.AutoSync = this.AutoSync;
			property.IsVersion = this.IsVersion;
			property.Unique = this.Unique;
			property.ReadOnly = this.ReadOnly;
			// Bypasses the public ServerDataType setter, which would reparse the text, overwrite
			// MaxLength, Precision, Scale, FixedLength and Unicode, and raise change
			// notifications.
			property.SetServerDataTypeInternal(this.ServerDataType);
			property.Source = this.Source;
			property.UpdateCheck = this.UpdateCheck;
			property.IdGenerator = this.IdGenerator;
			property.Default.Type = this.Default.Type;
			property.Default.Value = this.Default.Value;
			return property;
		}
		
		protected override Validator CreateValidator() {
			return new EntityDacValidator(this);
		}

		protected override PropertyMappingBase CreatePropertyMapping() {
			return new EntityPropertyMapping(this);
		}

		/// <summary>
		/// The out values start as the property's own facets, and the type generator may replace
		/// them while normalizing. The vendor of the model's connection is preferred; otherwise the
		/// model-first target server is used. When neither is available, or no mapping rule
		/// matches, the stored Type is returned, and a Type that is not an EntityDataType (a
		/// complex or enum type) yields Object.
		/// </summary>
		public EntityDataType GetNativeDataType(out int maxLength, out int precision, out int scale) {
			maxLength = this.MaxLength;
			precision = this.Precision;
			scale = this.Scale;

			string serverDataType = this.ServerDataType;
			ServerInfoBase serverInfo = null;
			IBaseDataTypeGenerator dataTypeGenerator = null;
			if (this.Model != null) {
				if (Services.GetVendor(this.Model) != null) {
					// This path uses the vendor's current ServerVersion, whereas the
					// ServerDataType setter uses the last supported version.
					dataTypeGenerator = Services.GetVendor(this.Model).ServerInfo.CreateDataTypeGenerator(Services.GetVendor(this.Model).ServerVersion);
					serverInfo = Services.GetVendor(this.Model).ServerInfo;
				} else if (this.Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer != null) {
					dataTypeGenerator = this.Model.Settings.ModelFirstSettings.TargetServerInfo.DataTypeGenerator;
					serverInfo = this.Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
				}
			}
			if (dataTypeGenerator == null || serverInfo == null) {
				if (!(this.Type is EntityDataType))
					return EntityDataType.Object;
				else
					return ((EntityDataType)this.Type);
			}

			// The ref arguments let the generator replace maxLength, precision and scale with the
			// values it reads from the type text.
			serverDataType = dataTypeGenerator.GetNormalizedServerDataType(this.ServerDataType, ref maxLength, ref precision, ref scale);

			// The options are cloned before Reset, so the server's shared options object is left
			// untouched. Rules from the reset copy are tried first, and the live options' rules
			// are tried only when nothing matches.
			ServerOptions serverOptions = (ServerOptions)serverInfo.GetServerOptions().Clone();
			serverOptions.Reset();
			ServerTypeMappingRule serverTypeMappingRule = this.GetServerTypeMappingRule(serverInfo, serverDataType, maxLength, precision, scale, serverOptions.TypeMappingRules);
			if (serverTypeMappingRule == null)
				serverTypeMappingRule = this.GetServerTypeMappingRule(serverInfo, serverDataType, maxLength, precision, scale, serverInfo.GetServerOptions().TypeMappingRules);
			if (serverTypeMappingRule == null) {
				if (!(this.Type is EntityDataType))
					return EntityDataType.Object;
				else
					return ((EntityDataType)this.Type);
			}
			return EntityDacTypeHelper.ToEntityType(serverTypeMappingRule.Type);
		}

		/// <summary>
		/// Tries the name as given, then the name returned by serverInfo.GetUltimateTypeName. It
		/// returns null only when both lookups fail.
		/// </summary>
		private ServerTypeMappingRule GetServerTypeMappingRule(ServerInfoBase serverInfo, string serverDataType, int length, int precision, int scale, List<ServerTypeMappingRule> rules) {
			ServerTypeMappingRule serverTypeMappingRule = ServerOptions.GetServerTypeMappingRule(serverDataType, length, precision, scale, rules);
			if (serverTypeMappingRule == null)
				serverTypeMappingRule = ServerOptions.GetServerTypeMappingRule(serverInfo.GetUltimateTypeName(serverDataType), length, precision, scale, rules);
			return serverTypeMappingRule;
		}

		#region Browsable properties

		/// <summary>
		/// Discriminator and association key properties cannot be removed. Both checks scan the
		/// whole model, so this getter needs ParentClass and its Model to be non-null.
		/// </summary>
		public override bool CanRemoveFromClass {
			get {
				if (this.IsDiscriminator)
					return false;
				if (this.IsAssociation)
					return false;
				return true;
			}
		}
		
        [Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(MemberAccess.Public)]
        [DisplayName("Access")]
        [Description("Specifies the access level of the property.")]
		[Category("Code Generation")]
		[TypeConverter(typeof(EntityDacMemberAccessConvertor))]
		public MemberAccess Access {
			get { return this.access; }
			// Same pattern as the other setters: nothing is raised when the value does not change,
			// and Changing is sent before the field is written and Changed after it.
			set {
				if (this.access != value) {
					SendPropertyChanging("Access");
					this.access = value;
					SendPropertyChanged("Access");
				}
			}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(MemberAccess.Inherit)]
		[DisplayName("Getter Access")]
		[Description("Determines access for the property getter.")]
		[Category("Code Generation")]
		[TypeConverter(typeof(EntityDacMemberAccessConvertor))]
		public MemberAccess GetterAccess {
			get { return this.getterAccess; }
			set {
				if (this.getterAccess != value) {
					SendPropertyChanging("GetterAccess");
					this.getterAccess = value;
					SendPropertyChanged("GetterAccess");
				}
			}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(MemberAccess.Inherit)]
		[DisplayName("Setter Access")]
		[Description("Determines access for the property setter.")]
		[Category("Code Generation")]
		[TypeConverter(typeof(EntityDacMemberAccessConvertor))]
		public MemberAccess SetterAccess {
			get { return this.setterAccess; }
			set {
				if (this.setterAccess != value) {
					SendPropertyChanging("SetterAccess");
					this.setterAccess = value;
					SendPropertyChanged("SetterAccess");
				}
			}
		}

		/// <summary>
		/// Hides the base member only to attach grid attributes; the value is still stored by the
		/// base class.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(MemberInheritanceModifier.Default)]
		[DisplayName("Inheritance Modifier")]
		[Description("The item's inheritance modifier.")]
		[Category("Code Generation")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(EntityDacMemberInheritanceModifierConvertor))]
		public new MemberInheritanceModifier InheritanceModifier {
			get { return base.InheritanceModifier; }
			set { base.InheritanceModifier = value; }
		}

		[Browsable(true)]
		[TypeConverter(typeof(EntityIdGeneratorConverter))]
		public override IdGenerator IdGenerator {
			// Returns null for complex or enum types even if the collection still holds an entry.
			get {
				if (this.CanUseGenerator())
					return idGenerator.FirstOrDefault();
				else
					return null;
			}
			// For complex or enum types the assignment is silently ignored. Otherwise Clear and
			// Add run as one undo transaction, so a single undo restores the previous generator.
			set {
				if (this.CanUseGenerator() && this.IdGenerator != value) {
					UndoHelper undoHelper = Services.GetService<UndoHelper>(this.Model);
					undoHelper.ExecuteInTransaction("IdGenerator change", delegate() {
						idGenerator.Clear();
						idGenerator.Add(value);
						return true;
					} );
				}
			}
		}

		/// <summary>
		/// Gives internal code the raw collection, without the CanUseGenerator check or undo
		/// recording.
		/// </summary>
		[Browsable(false)]
		internal Collection<IdGenerator> IdGeneratorCollection {
			get { return this.idGenerator; }
		}

		public override bool CanUseGenerator() {
			return !IsComplexType && !IsEnumType;
		}

		[DefaultValue(EntityPropertyAutoSync.Never)]
		[TypeConverter(typeof(EntityDACPropertyAutoSyncConverter))]
		[Browsable(true)]
		[DisplayName("Auto-Sync")]
		[Description("Specifies if the property is automatically synchronized.")]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public EntityPropertyAutoSync AutoSync {
			get { return this.autoSync; }
			set {
				if (this.autoSync != value) {
					SendPropertyChanging("AutoSync");
					this.autoSync = value;
					SendPropertyChanged("AutoSync");
				}
			}
		}

		[Description("Specifies where the database column is a time stamp type used for concurrency control.")]
		[DisplayName("Is Version")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(EntityDACPropertyIsVersionConverter))]
		public bool IsVersion {
			get { return this.isVersion; }
			set {
				if (this.isVersion != value) {
					SendPropertyChanging("IsVersion");
					this.isVersion = value;
					SendPropertyChanged("IsVersion");
				}
			}
		}

		[Browsable(true)]
		[Category("General")]
		[TypeConverter(typeof(EntityDACPropertyUniqueConverter))]
		[DefaultValue(false)]
		[DisplayName("Unique")]
		[Description("Specifies that the column have a unique constraint.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Unique {
			// A primary key or a complex type always reports false. The stored flag is kept, so
			// clearing PrimaryKey makes an earlier true value reappear. The setter compares
			// against the stored field, not this getter.
			get {
				if (PrimaryKey || IsComplexType)
					return false;
				else
					return this.unique;
			}
			set {
				if (value != this.unique) {
					SendPropertyChanging("Unique");
					this.unique = value;
					SendPropertyChanged("Unique");
				}
			}
		}

		/// <summary>
		/// Not a DataMember, so data-contract serialization does not save it.
		/// </summary>
		[Browsable(false)]
		public bool IsUniqueKeyPart { get; set; }

		[Description("The default value for the property.")]
		[DisplayName("Default")]
		[Browsable(true)]
		[Category("General")]
		[TypeConverter(typeof(EntityPropertyDefaultConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public EntityPropertyDefault Default {
			get { return this.propertyDefault; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DesignOnly(true)]
		public override string DefaultValue {
			get {
				if (!DefaultValueCanBeEdit)
					return null;

				return this.propertyDefault.Value;
			}
			set {
				this.propertyDefault.Value = value;
			}
		}

		[Browsable(false)]
		public bool IsDiscriminator {
			get {
				foreach (EntityInheritance entityInheritance in this.ParentClass.Model.Inheritances) {
					if (entityInheritance.DiscriminatorProperty == this) {
						return true;
					}
				}
				return false;
			}
		}
			
		[Browsable(false)]
		public override bool IsAssociation {
			get {
				foreach (EntityAssociation entityAssociationEnd in this.ParentClass.Model.Associations) {
					if (entityAssociationEnd.Parent.Properties.Contains(this)) {
						return true;
					}
					if (entityAssociationEnd.Child.Properties.Contains(this)) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Overridden only to declare the grid default of false.
		/// </summary>
		[DefaultValue(false)]
		public override bool Nullable {
			get { return base.Nullable; }
			set { base.Nullable = value; }
		}

		[DisplayName("Entity Key")]
		[Description("Database column participates in primary key for table.")]
		[Category("General")]
		public override bool PrimaryKey {
			get { return base.PrimaryKey; }
			set { base.PrimaryKey = value; }
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[TypeConverter(typeof(EntityDACPropertyReadOnlyConverter))]
		[DisplayName("Read Only")]
		[Description("Controls whether a set accessor is generated.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("General")]
		public bool ReadOnly {
			get { return this.readOnly; }
			set {
				if (this.readOnly != value) {
					SendPropertyChanging("ReadOnly");
					this.readOnly = value;
					SendPropertyChanged("ReadOnly");
				}
			}
		}

		[Category("General")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("Full DBMS specific data type specification for the database column.")]
		[DisplayName("Server Data Type")]
		[Browsable(true)]
		[TypeConverter(typeof(EntityDACPropertyServerDataTypeConverter))]
		public string ServerDataType {
			get { return ((EntityMappingColumnObject)this.PropertyMapping.Source).DbType; }
			set {
				if (((EntityMappingColumnObject)this.PropertyMapping.Source).DbType != value) {
					// Null or empty text, or a property not yet in a model, changes only DbType
					// and leaves the facets as they were.
					if (this.Model != null && !string.IsNullOrEmpty(value)) {
						// Starting at -1 means any facet the generator does not set is stored as
						// -1.
						int maxLength = -1;
						int precision = -1;
						int scale = -1;
						IBaseDataTypeGenerator dataTypeGenerator = null;
						ServerInfoBase serverInfo = null;
						if (Services.GetVendor(this.Model) != null) {
							serverInfo = Services.GetVendor(this.Model).ServerInfo;
							// Picks the newest entry of SupportedVersions for parsing, not the
							// connection's own version.
							dataTypeGenerator = serverInfo.CreateDataTypeGenerator(serverInfo.GetVersion(serverInfo.SupportedVersions.Last()));
						} else if (this.Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer != null) {
							serverInfo = this.Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
							dataTypeGenerator = this.Model.Settings.ModelFirstSettings.TargetServerInfo.DataTypeGenerator;
						}
						if (dataTypeGenerator != null && serverInfo != null) {
							string normalizedServerDataType = dataTypeGenerator.GetNormalizedServerDataType(value, ref maxLength, ref precision, ref scale);
							// The facets are written before ServerDataType raises its own
							// notifications, so listeners see consistent length, precision and
							// scale.
							this.MaxLength = maxLength;
							this.Scale = scale;
							this.Precision = precision;
							this.FixedLength = serverInfo.GetIsFixedLength(normalizedServerDataType);
							this.Unicode = serverInfo.GetIsNational(normalizedServerDataType);
						}
					}
					SendPropertyChanging("ServerDataType");
					((EntityMappingColumnObject)this.PropertyMapping.Source).DbType = value;
					SendPropertyChanged("ServerDataType");
				}
			}
		}

		/// <summary>
		/// Writes DbType without parsing facets or raising notifications; CopyProperty uses it.
		/// </summary>
		[Browsable(false)]
		internal void SetServerDataTypeInternal(string serverDataType) {
			((EntityMappingColumnObject)this.PropertyMapping.Source).DbType = serverDataType;
		}

		[TypeConverter(typeof(EntityDacPropertySourceConverter))]
		[DisplayName("Source")]
		[Description("Name of the database column.")]
		[Category("General")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string Source {
			get { return this.PropertyMapping.Source.Name; }
			set {
				if (this.PropertyMapping.Source.Name != value) {
					SendPropertyChanging("Source");
					this.PropertyMapping.Source.Name = value;
					SendPropertyChanged("Source");
				}
			}
		}

		[TypeConverter(typeof(EntityDACPropertyTypeConverter))]
		[Editor(typeof(EntityDACPropertyTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(EntityDataType.Integer)]
		public override object Type {
			get { return base.Type; }
			set {
				if (this.type != value) {
					base.Type = value;
					// Switching to a complex type clears the key flag, read-only and nullable
					// flags and the column binding. Passing null to ServerDataType skips facet
					// parsing.
					if (value is ComplexType) {
						this.PrimaryKey = false;
						this.ReadOnly = false;
						this.Nullable = false;
						this.Source = null;
						this.ServerDataType = null;
					}
				}
			}
		}

		[DefaultValue(EntityUpdateCheck.Always)]
		[DisplayName("Update Check")]
		[Description("Controls the frequency of optimistic concurrency checking.")]
		[Category("General")]
		[TypeConverter(typeof(EntityDACPropertyUpdateCheckConverter))]
		[MergableProperty(true)]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public EntityUpdateCheck UpdateCheck {
			// A primary key always reports Always. The stored value is kept and returns once the
			// key flag is cleared.
			get {
				if (this.primaryKey)
					return EntityUpdateCheck.Always;
				else
					return this.updateCheck;
			}
			set {
				if (this.updateCheck != value) {
					SendPropertyChanging("UpdateCheck");
					this.updateCheck = value;
					SendPropertyChanged("UpdateCheck");
				}
			}
		}

		[Browsable(false)]
		public string ParentClassName {
			get {
				foreach (EntityRelationProperty prop in ((Class)this.ParentClass).RelationProperties) {
					if (prop.Multiplicity != Multiplicity.ZeroOrOne && prop.OppositeRelationProperty.Properties.Contains(this) && prop.Generate && ((EntityAssociation)prop.Association).IsGenerate) {
						return prop.Name;
					}
				}
				return "";
			}
		}

		/// <summary>
		/// Re-declared only to hide the collection from the property grid.
		/// </summary>
		[Browsable(false)]
		public new Collection<AttributeValue> Attributes {
			get { return base.Attributes; }
		}

		[Browsable(false)]
		public override bool UnicodeCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					EntityDataType dataType = (EntityDataType)this.Type;
					switch (dataType) {
						case EntityDataType.String:
						case EntityDataType.Unknown:
						case EntityDataType.AnsiString:
						case EntityDataType.Bytes:
						case EntityDataType.Blob:
						case EntityDataType.Memo:
						case EntityDataType.Object:
						case EntityDataType.WideMemo:
						case EntityDataType.WideString: {
								break;
							}
						default: {
								return false;
							}
					}
				}
				return base.UnicodeCanBeEdit;
			}
		}

		[Browsable(false)]
		public override bool MaxLengthCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					EntityDataType dataType = (EntityDataType)this.Type;
					switch (dataType) {
						case EntityDataType.String:
						case EntityDataType.Unknown:
						case EntityDataType.AnsiString:
						case EntityDataType.Bytes:
						case EntityDataType.Blob:
						case EntityDataType.Memo:
						case EntityDataType.Object:
						case EntityDataType.WideMemo:
						case EntityDataType.WideString: {
								break;
							}
						default: {
								return false;
							}
					}
				}
				return base.MaxLengthCanBeEdit;
			}
		}

		[Browsable(false)]
		public override bool FixedLengthCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					EntityDataType dataType = (EntityDataType)this.Type;
					switch (dataType) {
						case EntityDataType.String:
						case EntityDataType.Unknown:
						case EntityDataType.AnsiString:
						case EntityDataType.Bytes:
						case EntityDataType.Blob:
						case EntityDataType.Memo:
						case EntityDataType.Object:
						case EntityDataType.WideMemo:
						case EntityDataType.WideString: {
								break;
							}
						default: {
								return false;
							}
					}
				}
				return base.FixedLengthCanBeEdit;
			}
		}

		[Browsable(false)]
		public override bool PrecisionCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					EntityDataType dataType = (EntityDataType)this.Type;
					switch (dataType) {
						case EntityDataType.BCD:
						case EntityDataType.DateTime:
						case EntityDataType.SQLTimeStamp:
						case EntityDataType.Date:
						case EntityDataType.Time: {
								break;
							}
						default: {
								return false;
							}
					}
				}
				
				return base.PrecisionCanBeEdit;
			}
		}

		[Browsable(false)]
		public override bool ScaleCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					EntityDataType dataType = (EntityDataType)this.Type;
					switch (dataType) {
						case EntityDataType.BCD: {
								break;
							}
						default: {
								return false;
							}
					}
				}
				return base.ScaleCanBeEdit;
			}
		}

		[Browsable(false)]
		public override bool ValidateValueCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					if ((EntityDataType)this.Type == EntityDataType.Blob || (EntityDataType)this.Type == EntityDataType.Bytes) {
						return false;
					}
				}
				return base.ValidateValueCanBeEdit;
			}
		}

		[Browsable(false)]
		public override bool ValidateLengthCanBeEdit {
			get {
				if (this.Type is EntityDataType) {
					if ((EntityDataType)this.Type != EntityDataType.String &&
						(EntityDataType)this.Type != EntityDataType.AnsiString &&
						(EntityDataType)this.Type != EntityDataType.WideString &&
						(EntityDataType)this.Type != EntityDataType.Memo &&
						(EntityDataType)this.Type != EntityDataType.Unknown &&
						(EntityDataType)this.Type != EntityDataType.WideMemo) {
						return false;
					}
				}
				return base.ValidateLengthCanBeEdit;
			}
		}

		#endregion
	}

	#region EntityPropertyDefault

	[DataContract]
	public class EntityPropertyDefault : NotifiedPropertyObjectBase {
		[DataMember]
		private EntityPropertyDefaultType type;
		[DataMember]
		private string value;

		public EntityPropertyDefault() {
			this.type = EntityPropertyDefaultType.Scalar;
			this.value = null;
		}

		[Category("General")]
		[DefaultValue(EntityPropertyDefaultType.Scalar)]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Type")]
		[Description("The type of default value for the property.")]

		public EntityPropertyDefaultType Type {
			get { return this.type; }
			set {
				if (this.type != value) {
					SendPropertyChanging("Type");
					this.type = value;
					SendPropertyChanged("Type");
				}
			}
		}

		[DefaultValue(null)]
		[Category("General")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("Value")]
		[Description("The default value for the property.")]
		public string Value {
			get { return this.value; }
			set {
				if (this.value != value) {
					SendPropertyChanging("Value");
					this.value = value;
					SendPropertyChanged("Value");
				}
			}
		}

		public override string ToString() {
			return value;
		}
	}

	public class EntityPropertyDefaultConverter : ExpandableObjectConverter {

		public EntityPropertyDefaultConverter()
			: base() {
		}

		/// <summary>
		/// Accepts a single Property or a multi-selection in which every item is a Property. Any
		/// other item, or any property whose DefaultValueCanBeEdit is false, makes it return false.
		/// An empty selection returns true.
		/// </summary>
		private bool NeedConvert(object instance) {
			List<Property> props = new List<Property>();

			if (instance is Property) {
				props.Add((Property)instance);
			} else if (instance is IEnumerable) {
				foreach (object selectedObject in (IEnumerable)instance) {
					if (selectedObject is Property)
						props.Add((Property)selectedObject);
					else
						return false;
				}
			} else
				return false;
			foreach (Property prop in props) {
				if (!prop.DefaultValueCanBeEdit)
					return false;
			}
			return true;
		}

		/// <summary>
		/// All three checks depend on NeedConvert, so when the default is not editable the entry
		/// neither expands nor accepts typed text.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context,
		  Type sourceType) {
			return (context != null && NeedConvert(context.Instance));
		}

		/// <summary>
		/// Conversion to string is always allowed, so the value still shows as text even when
		/// editing is disabled.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(String))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return (context != null && NeedConvert(context.Instance));
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return (context != null && NeedConvert(context.Instance));
		}
	}
	#endregion
}
