/*
 * Maps one database column to one model property. The property goes to the ItemMapping base, and
 * the column is kept here with change notifications.
 */
namespace EntityDeveloper.Mapping
{
    using System.Runtime.Serialization;

    using Devart.ObjectModel;

    [DataContract]
    public class ColumnMapping : ItemMapping
    {
        #region Variables

        [DataMember]
        private IDbColumn fColumn;

        #endregion

        #region Constructors

        public ColumnMapping(IDbColumn column, Property property)
            : base(property)
        {
            this.fColumn = column;
        }

        #endregion

        #region Properties

        public IDbColumn Column
        {
            get { return this.fColumn; }
            set
            {
                if (this.fColumn != value)
                {
                    SendPropertyChanging("Column");
                    this.fColumn = value;
                    SendPropertyChanged("Column");
                }
            }
        }

        /// <summary>
        /// Exposes the column as an untyped target for ItemMapping. Assigning a non-null object
        /// that is not an IDbColumn throws InvalidCastException, while null clears the column.
        /// </summary>
        internal override object Target
        {
            get
            {
                return this.Column;
            }
            set
            {
                this.Column = (IDbColumn)value;
            }
        }
        #endregion
    }
}
