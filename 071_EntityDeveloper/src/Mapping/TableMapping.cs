/*
 * Base for mapping one model class onto one database table, holding the class, the table and the
 * column mappings made for that table.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Devart.ObjectModel;

namespace EntityDeveloper.Mapping
{
    [DataContract]
    [KnownType(typeof(Devart.ObjectModel.ObservableCollection<ColumnMapping>))]
    public abstract class TableMapping : NotifiedPropertyObjectBase
    {
        #region Declarations

        [DataMember]
        private Class fClass;

        [DataMember]
		private IDbTable fTable = null;

        [DataMember]
        private Collection<ColumnMapping> fColumns;

        #endregion

        public TableMapping(Class mappingClass, IDbTable table)
        {
            this.fClass = mappingClass;
            this.fTable = table;
            this.fColumns = new Devart.ObjectModel.ObservableCollection<ColumnMapping>();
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

        public IDbTable Table
        {
            get { return this.fTable; }
            set
            {
                // Every assignment, even of the same table, raises notifications and clears all
                // column mappings. The mappings then have to be rebuilt, as
                // EntityTableMapping.FindColumnMappings does.
                SendPropertyChanging("Table");
                this.fTable = value;
                this.fColumns.Clear();
                SendPropertyChanged("Table");
            }
        }

        public Collection<ColumnMapping> ColumnMappings
        {
            get { return this.fColumns; }
        }

        #endregion

        #region Object members

        public override string ToString()
        {
            // Shows the table's Source, which for a StorageEntity is its schema-qualified table
            // name.
            return this.fTable.Source;
        }

        #endregion
    }
}
