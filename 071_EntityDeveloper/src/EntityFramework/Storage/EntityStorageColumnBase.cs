/*
 * Models a database column in the storage model, keeping its type name and type facets as
 * serialized fields and exposing them through component model attributes for display and editing.
 * Each facet getter asks GetPrimitiveType for the provider's primitive type through the model's
 * manifest provider. When the provider says a facet cannot be edited, the getter either hides the
 * stored value behind a sentinel or replaces it with a constant default. Setters store the raw
 * value and bracket the change with SendPropertyChanging and SendPropertyChanged, so a hidden
 * value survives and reappears if the data type later allows that facet. When no model or manifest
 * is reachable, every facet counts as editable and the stored values are returned as they are.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;

using EntityDeveloper.Mapping;
using EntityDeveloper.Mapping.Views;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EntityFramework.Storage {
    /// <summary>
    /// IsReference keeps one serialized instance per column object, so references to the same
    /// column stay shared after a round trip.
    /// </summary>
    [DataContract(IsReference = true)]
    public class EntityStorageColumnBase : StorageColumnBase, IDbColumn {
        /// <summary>
        /// -1 marks an int facet as unset and matches the DefaultValue(-1) attributes below;
        /// dataType starts empty while collation and defaultValue start null.
        /// </summary>
        public EntityStorageColumnBase() {
            dataType = string.Empty;
            maxLength = -1;
            fixedLength = false;
            collation = null;

            unicode = false;
            precision = -1;
            scale = -1;
            defaultValue = null;
        }

        #region Properties

        [MergableProperty(false)]
        [DisplayName("Name")]
        [Description("The name of the column.")]
        [Category("General")]
        public override string Name {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Rejects only null or empty names with EDApplicationException; no uniqueness check is
        /// made.
        /// </summary>
        public override void ValidateName(string name) {
            if (string.IsNullOrEmpty(name))
                throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
        }

        #endregion


        /// <summary>
        /// Raw type name as entered; it is the key GetPrimitiveType passes to the manifest
        /// provider, so changing it can change which facets below are editable.
        /// </summary>
        [DataMember]
        string dataType;
        [TypeConverter(typeof(NoConversionTypeConverter))]
        [Editor(typeof(PrimitiveTypeSelectorEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [Description("The type of the column.")]
        [Category("General")]
        [DisplayName("Type")]
        public string DataType {
            get { return dataType; }
            set {
                if (dataType != value) {
                    SendPropertyChanging("DataType");
                    dataType = value;
                    SendPropertyChanged("DataType");
                }
            }
        }


        /// <summary>
        /// DataMember fields serialize the raw stored values, not the masked values the getters
        /// return.
        /// </summary>
        [DataMember]
        int maxLength;

        [DefaultValue(-1)]
        [Category("Specific")]
        [DisplayName("Max Length")]
        [Description("The maximum length of the column.")]
        [TypeConverter(typeof(MaxLengthConverter))]
        public int MaxLength {
            // Reads through MaxLengthCanBeEdit, so a type whose max-length facet is missing or
            // constant reports -1 even if a length was stored earlier.
            get { return MaxLengthCanBeEdit ? maxLength : -1; }
            set {
                if (maxLength != value) {
                    SendPropertyChanging("MaxLength");
                    maxLength = value;
                    SendPropertyChanged("MaxLength");
                }
            }
        }


        [DataMember]
        bool unicode;

        [DefaultValue(false)]
        [Category("Specific")]
        [DisplayName("Unicode")]
        [Description("Determines if the column is the Unicode.")]
        [TypeConverter(typeof(UnicodeConverter))]
        public bool Unicode {
            // When the provider fixes the Unicode facet, its constant default overrides the stored
            // flag; if the facet is missing, or constant without a default, the stored flag is
            // returned.
            get {
                if (!UnicodeCanBeEdit) {
                    var type = GetPrimitiveType();
                    if (type != null && type.Unicode != null) {
                        if (type.Unicode.IsConstant && type.Unicode.HasDefaultValue)
                            return type.Unicode.DefaultValue;
                    }
                }

                return unicode;
            }
            set {
                if (unicode != value) {
                    SendPropertyChanging("Unicode");
                    unicode = value;
                    SendPropertyChanged("Unicode");
                }
            }
        }


        [DataMember]
        bool fixedLength;

        [DefaultValue(false)]
        [Category("Specific")]
        [DisplayName("Fixed Length")]
        [Description("The fixed length of the column.")]
        [TypeConverter(typeof(FixedLengthConverter))]
        public bool FixedLength {
            // Same rule as Unicode: a constant FixedLength facet with a default wins over the
            // stored flag, otherwise the field is returned.
            get {
                if (!FixedLengthCanBeEdit) {
                    var type = GetPrimitiveType();
                    if (type != null && type.FixedLength != null) {
                        if (type.FixedLength.IsConstant && type.FixedLength.HasDefaultValue)
                            return type.FixedLength.DefaultValue;
                    }
                }

                return fixedLength;
            }
            set {
                if (fixedLength != value) {
                    SendPropertyChanging("FixedLength");
                    fixedLength = value;
                    SendPropertyChanged("FixedLength");
                }
            }
        }


        [DataMember]
        int precision;

        [DefaultValue(-1)]
        [Category("Specific")]
        [DisplayName("Precision")]
        [Description("The precision of the column.")]
        [TypeConverter(typeof(PrecisionConverter))]
        public int Precision {
            // Yields -1 when the precision facet is absent or constant; the stored field is left
            // untouched.
            get { return PrecisionCanBeEdit ? precision : -1; }
            set {
                if (precision != value) {
                    SendPropertyChanging("Precision");
                    precision = value;
                    SendPropertyChanged("Precision");
                }
            }
        }


        [DataMember]
        int scale;

        [DefaultValue(-1)]
        [Category("Specific")]
        [DisplayName("Scale")]
        [Description("The scale of the column.")]
        [TypeConverter(typeof(ScaleConverter))]
        public int Scale {
            // Same masking as Precision, driven by the scale facet.
            get { return ScaleCanBeEdit ? scale : -1; }
            set {
                if (scale != value) {
                    SendPropertyChanging("Scale");
                    scale = value;
                    SendPropertyChanged("Scale");
                }
            }
        }


        [DataMember]
        private string collation;

        [DefaultValue("")]
        [Category("Specific")]
        [DisplayName("Collation")]
        [Description("Determines the collation of the column.")]
        [TypeConverter(typeof(CollationConverter))]
        public string Collation {
            // Any resolved type other than String reports an empty string, while an unresolved
            // type still shows the stored value.
            get { return CollationCanBeEdit ? collation : string.Empty; }
            set {
                if (collation != value) {
                    SendPropertyChanging("Collation");
                    collation = value;
                    SendPropertyChanged("Collation");
                }
            }
        }


        [DataMember]
        string defaultValue;

        [DefaultValue("")]
        [Category("General")]
        [DisplayName("Default Value")]
        [Description("Determines the default value of the column.")]
        public string DefaultValue {
            get { return defaultValue; }
            set {
                if (defaultValue != value) {
                    SendPropertyChanging("DefaultValue");
                    defaultValue = value;
                    SendPropertyChanged("DefaultValue");
                }
            }
        }

        /// <summary>
        /// Each CanBeEdit property returns true when no primitive type is resolved, and false when
        /// the matching facet is absent or constant. Example: a provider type whose MaxLength facet
        /// is constant makes this false, and MaxLength then reads -1.
        /// </summary>
        [Browsable(false)]
        internal bool MaxLengthCanBeEdit {
            get {
                var type = GetPrimitiveType();
                if (type != null)
                    if (type.MaxLength == null || type.MaxLength.IsConstant)
                        return false;

                return true;
            }
        }

        [Browsable(false)]
        internal bool UnicodeCanBeEdit {
            get {
                var type = GetPrimitiveType();
                if (type != null)
                    if (type.Unicode == null || type.Unicode.IsConstant)
                        return false;

                return true;
            }
        }

        /// <summary>
        /// Unlike the other CanBeEdit checks, this one tests the resolved type's EntityDataType
        /// instead of a facet, allowing edits only for String or for an unresolved type.
        /// </summary>
        [Browsable(false)]
        internal bool CollationCanBeEdit {
            get {
                var type = GetPrimitiveType();

                if (type != null)
                    if (type.EntityDataType != EntityDataType.String)
                        return false;

                return true;
            }
        }

        [Browsable(false)]
        internal bool FixedLengthCanBeEdit {
            get {
                var type = GetPrimitiveType();
                if (type != null)
                    if (type.FixedLength == null || type.FixedLength.IsConstant)
                        return false;

                return true;
            }
        }

        [Browsable(false)]
        internal bool PrecisionCanBeEdit {
            get {
                var type = GetPrimitiveType();
                if (type != null)
                    if (type.Precision == null || type.Precision.IsConstant)
                        return false;

                return true;
            }
        }

        [Browsable(false)]
        internal bool ScaleCanBeEdit {
            get {
                var type = GetPrimitiveType();

                if (type != null)
                    if (type.Scale == null || type.Scale.IsConstant)
                        return false;

                return true;
            }
        }

        /// <summary>
        /// Returns null at the first missing link: the instance is not an IModelAccessor, the model
        /// is null, or the model has no manifest provider.
        /// </summary>
        StoragePrimitiveType GetPrimitiveType() {
            var imodel = this as IModelAccessor;
            if (imodel == null)
                return null;

            EntityContextModel model = (EntityContextModel)imodel.Model;
            if (model == null)
                return null;

            var manifestProvider = model.ManifestProvider;
            if (manifestProvider == null)
                return null;

            // Passes the raw precision and scale fields, not the properties; the properties call
            // the CanBeEdit checks, which call this method, so reading them here would recurse
            // without end.
            return manifestProvider.GetEdmPrimitiveType(dataType, precision, scale);
        }

    }

}
