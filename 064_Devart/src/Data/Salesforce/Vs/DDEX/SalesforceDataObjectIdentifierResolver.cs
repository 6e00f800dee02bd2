/*
 * Resolves identifiers for Salesforce object types and supplies the part count that the identifier
 * converter uses to size split names. The connection comes from the constructor and can be
 * replaced through IObjectWithSite.SetSite.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.Data.Salesforce.Vs.DDEX
{
    class SalesforceDataObjectIdentifierResolver : DataObjectIdentifierResolver, IObjectWithSite
    {
        private DataConnection connection;

        // Methods
        public SalesforceDataObjectIdentifierResolver(DataConnection connection)
        {
            this.connection = connection;
        }

        void IObjectWithSite.GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            ppvSite = IntPtr.Zero;
            // Getting the site is not supported: the out pointer is zeroed, then E_NOTIMPL is
            // raised as a COMException.
            throw new COMException(null, VSConstants.E_NOTIMPL);
        }

        void IObjectWithSite.SetSite(object pUnkSite)
        {
            // The site must be a DataConnection, otherwise the cast throws InvalidCastException.
            this.connection = (DataConnection)pUnkSite;
        }

        internal static int GetIdentifierLength(string typeName)
        {
            // Part counts are 0 for Root, 1 for Table, 2 for Column, Index and the key types, and
            // 3 for their column types; unknown names give -1.
            switch (typeName)
            {
                case SalesforceDataObjectTypes.Root:
                    return 0;

                case SalesforceDataObjectTypes.Table:
                    return 1;

                case SalesforceDataObjectTypes.Column:
                case SalesforceDataObjectTypes.Index:
                case SalesforceDataObjectTypes.PrimaryKey:
                case SalesforceDataObjectTypes.UniqueKey:
                case SalesforceDataObjectTypes.ForeignKey:
                    return 2;

                case SalesforceDataObjectTypes.IndexColumn:
                case SalesforceDataObjectTypes.PrimaryKeyColumn:
                case SalesforceDataObjectTypes.UniqueKeyColumn:
                case SalesforceDataObjectTypes.ForeignKeyColumn:
                    return 3;
            }

            return -1;
        }

        public override object[] ExpandIdentifier(string typeName, object[] partialIdentifier, bool refresh)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }
            // A null partial identifier returns null without calling the base expansion.
            if (partialIdentifier == null)
            {
                return null;
            }

            QuickExpandIdentifier(typeName, partialIdentifier);

            return base.ExpandIdentifier(typeName, partialIdentifier, refresh);
        }
    }
}
