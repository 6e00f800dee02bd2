using System;

namespace EntityDeveloper.DataAccess.UpdatingServices
{
    /// <summary>
    /// Represents the column that should be added or updated with the information of its type.
    /// </summary>
    public struct ColumnInfo
    {
        /// <summary>
        /// Column
        /// </summary>
        public DataAccessColumn Column;

        /// <summary>
        /// Represents the property type that was used to update the column.
        /// </summary>
        public object PropertyType;

        /// <summary>
        /// Returns whether the column propert is primary key or not
        /// </summary>
        public bool IsPrimaryKey;

        /// <summary>
        /// Creates instance; <see cref="ColumnInfo"/>.
        /// </summary>
        /// <param name="column">Column</param>
        /// <param name="propertyType">The type of the property</param>
        /// <param name="isPrimaryKey">Boolean value, indicating whether property is primary key or not.</param>
        public ColumnInfo(DataAccessColumn column, object propertyType, bool isPrimaryKey)
        {
            // Being a struct, every field must be assigned here before the constructor returns; a
            // default ColumnInfo has a null Column and PropertyType and IsPrimaryKey false.
            Column = column;
            PropertyType = propertyType;
            IsPrimaryKey = isPrimaryKey;
        }
    }
}
