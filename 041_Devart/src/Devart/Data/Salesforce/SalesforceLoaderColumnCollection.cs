/*
 * Typed column collection for the Salesforce loader. The indexers cast entries to
 * SalesforceLoaderColumn, and the Add overloads build a column and return the index the base
 * collection gives it.
 */
using System;
using System.ComponentModel;

using Devart.Common;

namespace Devart.Data.Salesforce
{
    [ListBindable(false)]
    public class SalesforceLoaderColumnCollection : DbLoaderColumnCollection
    {
        public new SalesforceLoaderColumn this[int index]
        {
            get { return (SalesforceLoaderColumn)base[index]; }
            set { base[index] = value; }
        }
        public new SalesforceLoaderColumn this[string name]
        {
            get { return (SalesforceLoaderColumn)base[name]; }
            set { base[name] = value; }
        }

        /// <summary>
        /// Each Add overload returns the index assigned by the base collection's Add.
        /// </summary>
        public int Add(string name, SalesforceType dbType)
        {
            SalesforceLoaderColumn result = new SalesforceLoaderColumn(name, dbType);
            return base.Add(result);
        }
        public int Add(string name, SalesforceType dbType, bool externalId)
        {
            SalesforceLoaderColumn result = new SalesforceLoaderColumn(name, dbType, externalId);
            return base.Add(result);
        }
        /// <summary>
        /// Columns added without a type are typed as String.
        /// </summary>
        public int Add(string name)
        {
            SalesforceLoaderColumn result = new SalesforceLoaderColumn(name, SalesforceType.String);
            return base.Add(result);
        }
        public int Add(string name, bool externalId)
        {
            SalesforceLoaderColumn result = new SalesforceLoaderColumn(name, SalesforceType.String, externalId);
            return base.Add(result);
        }

		/// <summary>
		/// Adds a reference column. No data type is passed here, so the type comes from the
		/// three-argument SalesforceLoaderColumn constructor.
		/// </summary>
		public int AddReference(string column, string referencedTable, string referencedExternalIdColumn)
        {
            SalesforceLoaderColumn result = new SalesforceLoaderColumn(column, referencedTable, referencedExternalIdColumn);
            return base.Add(result);
        }
    }
}
