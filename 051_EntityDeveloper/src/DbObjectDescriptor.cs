/*
 * Exposes a database object's list of name, category and value entries to designers that read
 * properties through ICustomTypeDescriptor, such as a property grid, so each entry shows as its
 * own property. DbObjectProperty holds one entry, and DbObjectDescriptor keeps these entries in
 * Items. It wraps each entry in a DbObjectPropertyDescriptor when properties are first requested.
 * It also reports the object's name and a display label for its kind through ObjectName and
 * ObjectType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper {
    /// <summary>
    /// One entry shown as a single property; all three values are plain settable strings with no
    /// checks on them.
    /// </summary>
    public class DbObjectProperty {
        public DbObjectProperty(string name, string category, string value) {
            this.name = name;
            this.category = category;
            this.value = value;
        }
        private string name;
        public string Category {
            get { return category; }
            set { category = value; }
        }

        private string category;
        public string Name {
            get { return name; }
            set { name = value; }
        }

        private string value;
        public string Value {
            get { return value; }
            set { this.value = value; }
        }
    }

    /// <summary>
    /// The name is what ToString returns, and the kind only feeds the ObjectType label.
    /// </summary>
    public class DbObjectDescriptor : ICustomTypeDescriptor, ISortOption {
        private string name;
        private DbObjectType type;
        private PropertyDescriptorCollection propCollection;

        /// <summary>
        /// Form with no initial entries; passing null items leaves Items empty.
        /// </summary>
        public DbObjectDescriptor(string name, DbObjectType type,
            string rootObjectName)
            : this(name, type, null, rootObjectName) {
        }

        private List<DbObjectProperty> items = new List<DbObjectProperty>();
        private string rootObjectName = "";

        /// <summary>
        /// The array's entries are added to this instance's own list, so replacing array slots
        /// later does not change Items, while the entry objects themselves are shared.
        /// </summary>
        public DbObjectDescriptor(string name, DbObjectType type,
            DbObjectProperty[] items, string rootObjectName) {
            this.name = name;
            this.type = type;
            if (items != null) this.items.AddRange(items);
            this.rootObjectName = rootObjectName;
        }

        #region ICustomTypeDescriptor Members

        AttributeCollection ICustomTypeDescriptor.GetAttributes() {
            return new AttributeCollection();
        }

        string ICustomTypeDescriptor.GetClassName() {
            return GetType().Name;
        }

        string ICustomTypeDescriptor.GetComponentName() {
            return GetType().Name;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter() {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
            // The collection is built lazily and then cached; the first entry is the default
            // property, or null when there are no entries.
            if (propCollection == null) RecreateCollection();
            if (propCollection.Count > 0) return propCollection[0];
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(
            Attribute[] attributes) {
            return new EventDescriptorCollection(new EventDescriptor[0]);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
            return new EventDescriptorCollection(new EventDescriptor[0]);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(
            Attribute[] attributes) {
            // The attribute filter is ignored: every entry is returned, from the collection built
            // on first request.
            if (propCollection == null) RecreateCollection();
            return propCollection;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
            if (propCollection == null) RecreateCollection();
            return propCollection;
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) {
            // Every descriptor reports this instance as its owner.
            return this;
        }

        #endregion

        public List<DbObjectProperty> Items {
            get { return items; }
        }

        public override string ToString() {
            return name;
        }

        /// <summary>
        /// Builds one descriptor per entry in the current Items order; callers only rebuild when
        /// the cache is null, so entries added after the first request are not picked up.
        /// </summary>
        private void RecreateCollection() {
            PropertyDescriptor[] props = new PropertyDescriptor[items.Count];
            for (int i = 0; i < items.Count; i++) {
                props[i] = new DbObjectPropertyDescriptor(items[i]);
            }
            propCollection = new PropertyDescriptorCollection(props);
        }

        /// <summary>
        /// Maps the object kind to a display label; Column and ProcedureColumn share the label
        /// Column, and unlisted kinds give an empty string.
        /// </summary>
        private string GetText(DbObjectType dbType) {
            switch (dbType) {
                case DbObjectType.Base:
                    // Base uses the root name with its first letter upper-cased in the invariant
                    // culture, e.g. northwind becomes Northwind, and the field itself is
                    // overwritten; a one-character name is kept as is, and a null name is returned
                    // as null.
                    if (this.rootObjectName != null && this.rootObjectName.Length >
                        1) {
                        this.rootObjectName = char.ToUpper(this.rootObjectName[0],
                            System.Globalization.CultureInfo.InvariantCulture) +
                            this.rootObjectName.Substring(1);
                        return this.rootObjectName;
                    }
                    return this.rootObjectName;
                case DbObjectType.Column:
                    return "Column";
                case DbObjectType.Columns:
                    return "Columns";
                case DbObjectType.Connection:
                    return "Connection";
                case DbObjectType.Function:
                    return "Function";
                case DbObjectType.Functions:
                    return "Functions";
                case DbObjectType.ProcedureColumn:
                    return "Column";
                case DbObjectType.Procedure:
                    return "Stored Procedure";
                case DbObjectType.Procedures:
                    return "Stored Procedures";
                case DbObjectType.Parameter:
                    return "Parameter";
                case DbObjectType.Table:
                    return "Table";
                case DbObjectType.Tables:
                    return "Tables";
                case DbObjectType.View:
                    return "View";
                case DbObjectType.Views:
                    return "Views";
                default:
                    return "";
            }
        }

        //ISortOption Members
        public string ObjectName {
            get { return name; }
        }

        /// <summary>
        /// Label for the kind, computed through GetText on each read.
        /// </summary>
        public string ObjectType {
            get { return GetText(type); }
        }

    }
}
