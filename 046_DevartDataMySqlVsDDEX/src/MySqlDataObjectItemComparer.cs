/*
 * Compares data object identifier parts and property values as case-insensitive strings under the
 * current culture, and implements the site interface without keeping any site.
 */
using System;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.Data.MySql.Vs.DDEX
{
    internal class MySqlDataObjectItemComparer : DataObjectItemComparer, IObjectWithSite
    {
        public MySqlDataObjectItemComparer()
        {
        }

        public override int Compare(string typeName, object[] identifier, int identifierPart, object value)
        {
            // A value that is not a string becomes null through the as cast, and string.Compare
            // orders null before any string.
            return string.Compare(identifier[identifierPart] as string, value as string, true, System.Globalization.CultureInfo.CurrentCulture);
        }

        public override int Compare(string typeName, string propertyName, object value1, object value2)
        {
            return string.Compare(value1 as string, value2 as string, true, System.Globalization.CultureInfo.CurrentCulture);
        }

        void IObjectWithSite.GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            // No site is stored, so the caller always receives a null pointer.
            ppvSite = IntPtr.Zero;
        }

        void IObjectWithSite.SetSite(object pUnkSite)
        {
        }
    }
}
