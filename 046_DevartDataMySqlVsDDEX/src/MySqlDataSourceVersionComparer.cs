/*
 * Orders version strings by their integer form.
 */
using Microsoft.VisualStudio.Data;

namespace Devart.Data.MySql.Vs.DDEX
{
    internal class MySqlDataSourceVersionComparer : DataSourceVersionComparer
    {
        public override int Compare(string versionA, string versionB)
        {
            if (versionA == null && versionB == null)
                return 0;

            // The sign of the difference gives the order: if the converted values were 7 and 5,
            // the result 2 places versionA after versionB.
            return MySqlUtils.ConvertVersionToInteger(versionA) - MySqlUtils.ConvertVersionToInteger(versionB);
        }
    }
}
