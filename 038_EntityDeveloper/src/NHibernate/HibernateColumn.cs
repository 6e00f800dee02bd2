/*
 * Describes one NHibernate column mapping: its role (usage), its DDL attributes such as check
 * constraint, default, SQL type, size, uniqueness and index, an optional formula, and the logic
 * that works out the column name actually used. Every setter except Usage normalizes its input and
 * raises SendPropertyChanging/SendPropertyChanged only when the stored value really changes.
 * SetColumn and the copy constructor skip notifications and copy fields directly. Name resolution
 * goes GetUsedName → GetPrefix for a prefix built from a property path, then either the explicit
 * Name or GetColumnName, which derives a name from the usage and from the object that owns the
 * column.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Only fields marked DataMember are serialized, each under its short Name value, so a field
    /// can be renamed freely but changing a Name stops existing stored data from loading into that
    /// field.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HibernateColumn : MappableDbColumn
    {
        /// <summary>
        /// String attributes start as empty rather than null, and Length, Precision, Scale and
        /// Unicode start unset. NotNull is left null, Unique and FixedLength false, and usage keeps
        /// the enum's default value.
        /// </summary>
        public HibernateColumn()
        {
            this.check = string.Empty;
            this.defaultValue = string.Empty;
            this.sqlType = string.Empty;
            this.uniqueKey = string.Empty;
            this.index = string.Empty;
            this.formula = string.Empty;
            this.unicode = null;
            this.length = null;
            this.precision = null;
            this.scale = null;
        }
        /// <summary>
        /// Runs the parameterless constructor first, then applies the same NotNull rule as the
        /// Usage setter: Discriminator forces true, Property leaves NotNull null, and any other
        /// usage sets false.
        /// </summary>
        public HibernateColumn(HibernateColumnUsage usage)
            : this()
        {
            this.usage = usage;
            if (usage == HibernateColumnUsage.Discriminator)
            {
                this.notNull = true;
            }
            else if (usage != HibernateColumnUsage.Property)
            {
                this.notNull = false;
            }
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, because SetColumn assigns every field
        /// itself; a null argument therefore throws a NullReferenceException inside SetColumn.
        /// </summary>
        public HibernateColumn(HibernateColumn defaultColumn)
        {
            this.SetColumn(defaultColumn);
        }

        /// <summary>
        /// Copies Name and every column attribute exactly, without change notifications and without
        /// the Usage setter's NotNull rule, so a copied Discriminator column keeps whatever NotNull
        /// the source had. No other base-class state is copied, Owner included. A field added to
        /// this class must also be copied here, or Clone will drop it.
        /// </summary>
        public void SetColumn(HibernateColumn column)
        {
            this.Name = column.Name;
            this.usage = column.usage;
            this.check = column.check;
            this.defaultValue = column.defaultValue;
            this.length = column.length;
            this.notNull = column.notNull;
            this.precision = column.precision;
            this.scale = column.scale;
            this.sqlType = column.sqlType;
            this.unique = column.unique;
            this.uniqueKey = column.uniqueKey;
            this.index = column.index;
            this.fixedLength = column.fixedLength;
            this.unicode = column.unicode;
            this.formula = column.formula;
        }

        [Browsable(false)]
        public HibernateColumnUsage Usage
        {
            get
            {
                return this.usage;
            }
            set
            {
                // Discriminator sets NotNull to true and any other usage apart from Property resets
                // it to false, as in the usage constructor. The change is made without notification.
                this.usage = value;
               
                if (this.usage == HibernateColumnUsage.Discriminator)
                {
                    this.notNull = true;
                }
                else if (this.usage != HibernateColumnUsage.Property)
                {
                    this.notNull = false;
                } 
            }
        }

        [Category("General")]
        [Description("SQL check constraint on the column.")]
        [DisplayName("Check")]
        public string Check
        {
            get
            {
                return this.check;
            }
            set
            {
                // Null is stored as an empty string so the attribute is never null. Default,
                // SqlType, UniqueKey, Index and Formula follow the same pattern. The != test is an
                // ordinal string comparison, so a change of letter case alone still raises the
                // events.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != this.check)
                {
                    this.SendPropertyChanging("Check");
                    this.check = value;
                    this.SendPropertyChanged("Check");
                }
            }
        }

        [Category("General")]
        [Description("Default value (SQL expression) for the column.")]
        [DisplayName("Default Value")]
        public string Default
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != this.defaultValue)
                {
                    this.SendPropertyChanging("Default");
                    this.defaultValue = value;
                    this.SendPropertyChanged("Default");
                }
            }
        }

        [Category("General")]
        [DisplayName("Not Null")]
        [DefaultValue(false)]
        [Description("Specfies that the column is non-nullable.")]
        public bool? NotNull
        {
            get
            {
                return this.notNull;
            }
            set
            {
                bool? newNotNull = value;
                bool? oldNotNull = this.notNull;
                // Both the value and HasValue are compared, so null and false count as different:
                // clearing an explicit false back to null still raises the events.
                if (newNotNull.GetValueOrDefault() != oldNotNull.GetValueOrDefault() || newNotNull.HasValue != oldNotNull.HasValue)
                {
                    this.SendPropertyChanging("NotNull");
                    this.notNull = value;
                    this.SendPropertyChanged("NotNull");
                }
            }
        }

        [Category("General")]
        [Description("Column decimal precision.")]
        [DisplayName("Precision")]
        [DefaultValue(null)]
        public int? Precision
        {
            get
            {
                return this.precision;
            }
            set
            {
                int? newPrecision = value;
                // A null value makes the comparison false and passes through unchanged. Any
                // negative value is stored as -1 (for example -5 → -1), while 0 is kept as it is.
                if (newPrecision < 0)
                {
                    value = -1;
                }
                newPrecision = value;
                int? oldPrecision = this.precision;
                if (newPrecision.GetValueOrDefault() != oldPrecision.GetValueOrDefault() || newPrecision.HasValue != oldPrecision.HasValue)
                {
                    this.SendPropertyChanging("Precision");
                    this.precision = value;
                    this.SendPropertyChanged("Precision");
                }
            }
        }

        [Category("General")]
        [Description("Column decimal scale.")]
        [DisplayName("Scale")]
        [DefaultValue(null)]
        public int? Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                int? newScale = value;
                // Same rule as Precision: null stays null, negatives become -1 and 0 is kept.
                if (newScale < 0)
                {
                    value = -1;
                }
                newScale = value;
                int? oldScale = this.scale;
                if (newScale.GetValueOrDefault() != oldScale.GetValueOrDefault() || newScale.HasValue != oldScale.HasValue)
                {
                    this.SendPropertyChanging("Scale");
                    this.scale = value;
                    this.SendPropertyChanged("Scale");
                }
            }
        }

        [Category("General")]
        [DisplayName("Length")]
        [Description("Column length.")]
        [DefaultValue(null)]
        public int? Length
        {
            get
            {
                return this.length;
            }
            set
            {
                int? newLength = value;
                // Unlike Precision and Scale, zero is rejected too: both 0 and -3 are stored as
                // -1, and null stays null.
                if (newLength <= 0)
                {
                    value = -1;
                }
                newLength = value;
                int? oldLength = this.length;
                if (newLength.GetValueOrDefault() != oldLength.GetValueOrDefault() || newLength.HasValue != oldLength.HasValue)
                {
                    this.SendPropertyChanging("Length");
                    this.length = value;
                    this.SendPropertyChanged("Length");
                }
            }
        }

        [Category("General")]
        [DisplayName("Unicode")]
        [Description("Specifies that the column is Unicode.")]
        [DefaultValue(null)]
        public bool? Unicode
        {
            get
            {
                return this.unicode;
            }
            set
            {
                bool? newUnicode = value;
                bool? oldUnicode = this.unicode;
                if (newUnicode.GetValueOrDefault() != oldUnicode.GetValueOrDefault() || newUnicode.HasValue != oldUnicode.HasValue)
                {
                    this.SendPropertyChanging("Unicode");
                    this.unicode = value;
                    this.SendPropertyChanged("Unicode");
                }
            }
        }

        [Category("General")]
        [DisplayName("SQL Type")]
        [Description("Type of the column in the database table.")]
        public string SqlType
        {
            get
            {
                return this.sqlType;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != this.sqlType)
                {
                    this.SendPropertyChanging("SqlType");
                    this.sqlType = value;
                    this.SendPropertyChanged("SqlType");
                }
            }
        }

        [Category("General")]
        [DisplayName("Unique")]
        [Description("Specifies that the column have a unique constraint.")]
        [DefaultValue(false)]
        public bool Unique
        {
            get
            {
                return this.unique;
            }
            set
            {
                if (value != this.unique)
                {
                    this.SendPropertyChanging("Unique");
                    this.unique = value;
                    this.SendPropertyChanged("Unique");
                }
            }
        }

        [Category("General")]
        [DisplayName("Unique Key")]
        [Description("Name of a multi-column unique constraint.")]
        public string UniqueKey
        {
            get
            {
                return this.uniqueKey;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != this.uniqueKey)
                {
                    this.SendPropertyChanging("UniqueKey");
                    this.uniqueKey = value;
                    this.SendPropertyChanged("UniqueKey");
                }
            }
        }

        [Category("General")]
        [DisplayName("Index Name")]
        [Description("Name of a (multi-column) index.")]
        public string Index
        {
            get
            {
                return this.index;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != this.index)
                {
                    this.SendPropertyChanging("Index");
                    this.index = value;
                    this.SendPropertyChanged("Index");
                }
            }
        }

        [Category("General")]
        [DisplayName("Fixed Length")]
        [Description("Specifies that the column is fixed length.")]
        [DefaultValue(false)]
        public bool FixedLength
        {
            get
            {
                return this.fixedLength;
            }
            set
            {
                if (value != this.fixedLength)
                {
                    this.SendPropertyChanging("FixedLength");
                    this.fixedLength = value;
                    this.SendPropertyChanged("FixedLength");
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid, but a non-empty formula takes precedence over Name in
        /// ToString.
        /// </summary>
        [Browsable(false)]
        public string Formula
        {
            get
            {
                return this.formula;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != this.formula)
                {
                    this.SendPropertyChanging("Formula");
                    this.formula = value;
                    this.SendPropertyChanged("Formula");
                }
            }
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.formula))
            {
                return this.formula;
            }
            return base.Name;
        }

        /// <summary>
        /// Derives a name when no explicit Name is set, choosing by usage. Property usage needs
        /// Owner to be a PropertyMappingValue and Discriminator usage needs a
        /// HibernateDiscriminator; any other owner makes the cast throw.
        /// </summary>
        internal string GetColumnName(PropertyMappingKey key)
        {
            switch (this.usage)
            {
                case HibernateColumnUsage.Property:
                    // Only Property usage looks at the key. The first element of the key's path
                    // picks the naming scheme, and the type tests run in the order shown, so the
                    // first type that matches wins.
                    if (key != null && key.PropertyPath.Count > 0)
                    {
                        object referencedObject = key.PropertyPath.First();
                        if (referencedObject is HibernateInheritance)
                        {
                            // Path starts at an inheritance: the table-per-type key column name
                            // for the owning property's name is used.
                            return ((HibernateInheritance)referencedObject).GetTptKeyColumnName(((PropertyMappingValue)this.Owner).Property.Name);
                        }
                        if (referencedObject is HibernateRelationProperty)
                        {
                            var relation = (HibernateRelationProperty)referencedObject;
                            // Path starts at a relation: the relation builds a unique foreign-key
                            // name from the owning property's name, that property's resolved
                            // column name and the whole key.
                            return relation.GetUniqueForeignKeyName(
                                ((PropertyMappingValue)this.Owner).Property.Name,
                                ((HibernateProperty) ((PropertyMappingValue)this.Owner).Property).Column.GetUsedName(),
                                key);
                        }
                        if (referencedObject is Property)
                        {
                            var property = (HibernateProperty) ((PropertyMappingValue)this.Owner).Property;
                            var refProperty = (Property) referencedObject;
                            // Path starts at another Property: the owning property composes a name
                            // from its own name, its PrimaryKey flag and the referenced property's
                            // name.
                            return property.ComposeColumnName(
                                property.Name,
                                property.PrimaryKey,
                                refProperty.Name);
                        }
                    }
                    // With no key, an empty path or an unmatched first element, the owning
                    // property's default column name is used.
                    return ((HibernateProperty) ((PropertyMappingValue)this.Owner).Property).GetDefaultColumnName();
                case HibernateColumnUsage.CollectionIndex:
                    return "Index";
                case HibernateColumnUsage.CollectionId:
                    return "Id";
                case HibernateColumnUsage.Discriminator:
                    // The discriminator column is named after the default table name of the
                    // discriminator's owner.
                    return ((HibernateDiscriminator)this.Owner).Owner.GetDefaultTableName();
            }
            // Reached only for a usage value that none of the cases above handles.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// An explicit Name wins, and the path prefix is added to it; otherwise the prefix is put
        /// in front of the derived name. For example, prefix "Home" with Name "City" gives
        /// "HomeCity", and with an empty Name and Property usage it gives "Home" plus the default
        /// column name.
        /// </summary>
        public string GetUsedName(PropertyMappingKey key)
        {
            string prefix = GetPrefix(key);
            string value = this.Name;
            if (!string.IsNullOrEmpty(value))
            {
                // For a name that ServerInfoBase treats as quoted, the prefix goes after the first
                // character, inside the opening quote, so the quoting survives.
                if (ServerInfoBase.IsUniversalQuoted(value))
                {
                    value = value.Insert(1, prefix);
                }
                else
                {
                    value = prefix + value;
                }
            }
            else
            {
                value = prefix + this.GetColumnName(key);
            }
            return value;
        }

        /// <summary>
        /// With a null key the prefix is empty and a Property column falls back to its default
        /// column name.
        /// </summary>
        public string GetUsedName()
        {
            return this.GetUsedName(null);
        }

        public static string GetPrefix(PropertyMappingKey key)
        {
            string modelProperty = string.Empty;
            // A prefix is built only when the path starts with a HibernateProperty. Then the
            // Prefix of every HibernateProperty in the path is concatenated in path order, and
            // elements of other types are skipped: a path of property(Prefix "A"), another object,
            // property(Prefix "B") gives "AB".
            if (key != null && key.PropertyPath.Count > 0 && key.PropertyPath[0] is HibernateProperty)
            {
                foreach (HibernateProperty attribute in key.PropertyPath.Where(it => it is HibernateProperty))
                {
                    modelProperty += attribute.Prefix;
                }
            }
            return modelProperty;
        }

        /// <summary>
        /// Goes through the copy constructor, so the clone shares Name and every attribute but not
        /// Owner.
        /// </summary>
        public override object Clone()
        {
            return new HibernateColumn(this);
        }

        [DataMember(Name = "eo")]
        private HibernateColumnUsage usage;

        [DataMember(Name = "b")]
        private string check;

        [DataMember(Name = "c")]
        private string defaultValue;

        [DataMember(Name = "d")]
        private bool? notNull;

        [DataMember(Name = "e")]
        private int? length;

        [DataMember(Name = "f")]
        private int? precision;

        [DataMember(Name = "g")]
        private int? scale;

        [DataMember(Name = "h")]
        private bool? unicode;

        [DataMember(Name = "i")]
        private string sqlType;

        [DataMember(Name = "j")]
        private bool unique;

        [DataMember(Name = "k")]
        private string uniqueKey;

        [DataMember(Name = "l")]
        private string index;

        [DataMember(Name = "m")]
        private bool fixedLength;

        [DataMember(Name = "n")]
        private string formula;
    }
}
