/*
 * Supplies property-grid type converters that narrow the drop-down choices for relation
 * multiplicity and for the collection type.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Guid = System.Guid;
using EntityDeveloper.Common.Diagnostics;

namespace EntityDeveloper.DataAccess
{
    #region Converters
    
    internal class MultiplicityValuesConverter : MultiplicityConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The returned list holds exactly two entries, One and Many, whatever other values the
            // base converter might list.
            List<object> objects = new List<object>();
            objects.Add(Multiplicity.One);
            objects.Add(Multiplicity.Many);
            return new StandardValuesCollection(objects);
        }
    }

    internal class DataAccessCollectionTypeConverter : DefaultValueEnumConverter
    {
        public DataAccessCollectionTypeConverter() : base(typeof(DataAccessCollectionType))
        {

        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The leading null entry lets the property be left unset; it is listed ahead of the
            // four collection kinds.
            return new StandardValuesCollection(new DataAccessCollectionType?[]
            { null, DataAccessCollectionType.List, DataAccessCollectionType.ObservableCollection,
              DataAccessCollectionType.TrackedList, DataAccessCollectionType.TrackedBindingList});
        }

        /// <summary>
        /// Reads the default from the context model's DefaultCollectionType; context is
        /// dereferenced directly, so a model must be passed.
        /// </summary>
        protected override object GetModelDefault(DataAccessContextModel context)
        {
            return context.DefaultCollectionType;
        }
    }

    #endregion
}
