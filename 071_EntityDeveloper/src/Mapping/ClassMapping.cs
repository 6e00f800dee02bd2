/*
 * Base for the mapping of one model class onto one or more tables, each described by a
 * TableMapping that holds column-to-property mappings. FindProperty and RemoveColumnMapping find
 * the table mapping for a storage column by comparing the table's Source with the column's
 * qualified Table string. They then look for the column among that mapping's column mappings.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Devart.ObjectModel;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.Mapping
{
    [DataContract]
    [KnownType(typeof(Devart.ObjectModel.ObservableCollection<TableMapping>))]
    public abstract class ClassMapping : NotifiedPropertyObjectBase
    {
        #region Variables

        [DataMember]
        private Class fClass;

        [DataMember]
		private Collection<TableMapping> fTables;

        #endregion

        public ClassMapping(Class mappingClass)
        {
            this.fClass = mappingClass;
            this.fTables = new Devart.ObjectModel.ObservableCollection<TableMapping>();
        }

        /// <summary>
        /// Returns the property mapped to the column in the first table mapping that has it.
        /// Returns null when no table mapping matches or the column is unmapped.
        /// </summary>
        internal virtual Property FindProperty(StorageColumn column)
        {
            foreach (var tableMapping in this.fTables)
            {
                if (tableMapping.Table.Source == column.Table)
                {
                    foreach (var columnMapping in tableMapping.ColumnMappings)
                    {
                        if (columnMapping.Column == column)
                        {
                            return columnMapping.Property;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first mapping found for the column and returns at once. If no mapping
        /// refers to the column, nothing changes.
        /// </summary>
        internal virtual void RemoveColumnMapping(StorageColumn column)
        {
            foreach (var tableMapping in this.fTables)
            {
                if (tableMapping.Table.Source == column.Table)
                    if (tableMapping.ColumnMappings.Count > 0)
                    {
                        for (int i = 0; i < tableMapping.ColumnMappings.Count; i++)
                        {
                            if (tableMapping.ColumnMappings[i].Column == column)
                            {
                                tableMapping.ColumnMappings.RemoveAt(i);
                                return;
                            }
                        }
                    }
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the mapping class
        /// </summary>
        public Class MappingClass
        {
            get { return this.fClass; }
            set { this.fClass = value; }
        }

        public Collection<TableMapping> TableMappings
        {
            get { return this.fTables; }
        }

        #endregion
    }
}
