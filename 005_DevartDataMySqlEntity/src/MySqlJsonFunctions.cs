/*
 * Declares stubs that let LINQ to Entities queries call store functions in the Devart.Data.MySql
 * namespace. Each method carries an EdmFunction attribute naming the store function; the query
 * provider turns the call into that function and never runs the body. Called directly in ordinary
 * C#, every stub throws the NotSupportedException built by the private helper at the end.
 * Overloads differ only in argument count or type, so one store function serves one to five
 * arguments.
 */
using System;
using System.Data.Objects.DataClasses;

namespace Devart.Data.MySql.Entity
{
    /// <summary>
    /// Provides the support for the MySQL JSON functions in Entity SQL.
    /// </summary>
    public class MySqlJsonFunctions
    {
        /// <summary>
        /// All fifteen Array overloads map to the same json_array function. The arity and the
        /// element type (string, long or double) only decide which overload a query binds to.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(string value)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Arguments keep their order in the call, so value1 comes before value2 in what is passed
        /// to the store function.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(string value1, string value2)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(string value1, string value2, string value3)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(string value1, string value2, string value3, string value4)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(string value1, string value2, string value3, string value4, string value5)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Taking long lets integer values of smaller types widen implicitly, so int columns bind
        /// here without a cast.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(long value)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(long value1, long value2)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(long value1, long value2, long value3)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(long value1, long value2, long value3, long value4)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(long value1, long value2, long value3, long value4, long value5)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Double overloads cover floating values; a mix of long and double arguments binds here by
        /// widening each long.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(double value)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(double value1, double value2)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(double value1, double value2, double value3)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(double value1, double value2, double value3, double value4)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_array")]
        public static string Array(double value1, double value2, double value3, double value4, double value5)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Declared to return int, so the query reads the store result as an integer.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_length")]
        public static int Length(string json)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Takes a single JSON argument and returns int, like Length.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_depth")]
        public static int Depth(string json)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Quote and Unquote map to separate store functions and both return strings.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_quote")]
        public static string Quote(string value)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_unquote")]
        public static string Unquote(string json)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Declared as bool, so it can be used directly as a condition in a query's Where clause.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_valid")]
        public static bool Valid(string value)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Returns the store function's result as a string.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_type")]
        public static string Type(string json)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// The five Extract overloads differ only in how many path elements follow fromJson; all
        /// map to json_extract and return a string.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_extract")]
        public static string Extract(string fromJson, string pathElement)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract")]
        public static string Extract(string fromJson, string pathElement1, string pathElement2)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract")]
        public static string Extract(string fromJson, string pathElement1, string pathElement2, string pathElement3)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract")]
        public static string Extract(string fromJson, string pathElement1, string pathElement2, string pathElement3, string pathElement4)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract")]
        public static string Extract(string fromJson, string pathElement1, string pathElement2, string pathElement3, string pathElement4, string pathElement5)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Each ExtractAs method maps to its own store function, one per CLR return type, so the
        /// query reads a typed value rather than a string. All take one JSON value and one path.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_extract_as_byte")]
        public static byte ExtractAsByte(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_sbyte")]
        public static sbyte ExtractAsSByte(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_int16")]
        public static short ExtractAsInt16(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_int32")]
        public static int ExtractAsInt32(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_int64")]
        public static long ExtractAsInt64(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_single")]
        public static float ExtractAsSingle(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_double")]
        public static double ExtractAsDouble(string json, string path)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_as_decimal")]
        public static decimal ExtractAsDecimal(string json, string path)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Same shape as the numeric variants, but returns a DateTime through
        /// json_extract_as_datetime.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_extract_as_datetime")]
        public static DateTime ExtractAsDateTime(string json, string path)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Mirrors the Extract overloads argument for argument but maps to json_extract_text, a
        /// separate store function, so a query can choose either form by method name.
        /// </summary>
        [EdmFunction("Devart.Data.MySql", "json_extract_text")]
        public static string ExtractUnquotedText(string fromJson, string pathElement)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_text")]
        public static string ExtractUnquotedText(string fromJson, string pathElement1, string pathElement2)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_text")]
        public static string ExtractUnquotedText(string fromJson, string pathElement1, string pathElement2, string pathElement3)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_text")]
        public static string ExtractUnquotedText(string fromJson, string pathElement1, string pathElement2, string pathElement3, string pathElement4)
        {
            throw NotSupportedException();
        }

        [EdmFunction("Devart.Data.MySql", "json_extract_text")]
        public static string ExtractUnquotedText(string fromJson, string pathElement1, string pathElement2, string pathElement3, string pathElement4, string pathElement5)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so each stub can write throw
        /// NotSupportedException() and the throw stays visible at the call. Inside the new
        /// expression the name resolves to the System type, not to this method.
        /// </summary>
        private static NotSupportedException NotSupportedException()
        {
            return new NotSupportedException("This function can only be invoked from LINQ to Entities.");
        }
    }
}
