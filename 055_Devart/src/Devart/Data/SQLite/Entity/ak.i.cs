/*
 * Maps a lowercased type name to the name the SQLite factory stores; for instance, float and
 * double both become real, and int becomes int32. Any name not listed gives null, which
 * getStoreType takes as keeping the name it passed in.
 */
#pragma warning disable 649

using Devart.Data;
using Devart.Data.SQLite;

using System.Data.Common;
using System.Runtime.CompilerServices;

namespace Devart.Data.SQLite.Entity
{
	internal class TypeNameMapper
    {
        public static string MapTypeName(string m)
        {
            string result = null;
            switch (m)
            {
                case "int":
                    result = "int32";
                    break;
                case "int64":
                    result = "integer";
                    break;
                case "int16":
                    result = "smallint";
                    break;
                case "timestamp":
                case "datetime without time zone":
                    result = "datetime";
                    break;
                case "bytea":
                    result = "blob";
                    break;
                case "bool":
                    result = "boolean";
                    break;
                case "float":
                case "double":
                    result = "real";
                    break;
            }
            return result;
        }
    }
};
