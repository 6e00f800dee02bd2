using System;
using System.Data.Objects.DataClasses;

namespace Devart.Data.MySql.Entity
{
    /// <summary>
    /// Provides the support for the MySQL string functions in Entity SQL.
    /// </summary>
    public class MySqlTextFunctions
    {
        /// <summary>
        /// Getting the information about the rows by searching expression value in the column,
        /// and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against")]
        public static double? MatchAgainst(
            string column1,
            string expression)
        {
            // Maps to match_against; the body runs only when called outside a LINQ to Entities
            // query, and then it always throws.
            throw NotSupportedException();			
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against")]
        public static double? MatchAgainst(
            string column1,
            string column2,
            string expression)
        {
            // The search expression always comes last, after up to five column arguments, matching
            // the order of the store function's parameters.
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against")]
        public static double? MatchAgainst(
            string column1,
            string column2,
            string column3,           
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against")]
        public static double? MatchAgainst(
            string column1,
            string column2,
            string column3,
            string column4,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column5">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against")]
        public static double? MatchAgainst(
            string column1,
            string column2,
            string column3,
            string column4,
            string column5,
            string expression)
        {
            // Five columns is the largest arity offered; more columns need a new overload and a
            // matching store function signature.
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the column,
        /// with <b>query expansion</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion")]
        public static double? MatchAgainstWithQueryExpansion(
            string column1,
            string expression)
        {
            // The query expansion variant maps to its own store function name, so the mode is
            // picked by which method is called, not by an argument.
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>query expansion</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion")]
        public static double? MatchAgainstWithQueryExpansion(
            string column1,
            string column2,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>query expansion</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion")]
        public static double? MatchAgainstWithQueryExpansion(
            string column1,
            string column2,
            string column3,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>query expansion</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion")]
        public static double? MatchAgainstWithQueryExpansion(
            string column1,
            string column2,
            string column3,
            string column4,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>query expansion</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column5">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion")]
        public static double? MatchAgainstWithQueryExpansion(
            string column1,
            string column2,
            string column3,
            string column4,
            string column5,
            string expression)
        {
            // Same arity limit of five columns as the plain search overloads.
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the column,
        /// with <b>boolean mode</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode")]
        public static double? MatchAgainstInBooleanMode(
            string column1,
            string expression)
        {
            // The boolean mode variant also has its own store function name; the expression string
            // is passed as given.
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>boolean mode</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode")]
        public static double? MatchAgainstInBooleanMode(
            string column1,
            string column2,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>boolean mode</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode")]
        public static double? MatchAgainstInBooleanMode(
            string column1,
            string column2,
            string column3,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>boolean mode</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode")]
        public static double? MatchAgainstInBooleanMode(
            string column1,
            string column2,
            string column3,
            string column4,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Getting the information about the rows by searching expression value in the columns,
        /// with <b>boolean mode</b> modifier, and selecting ranking values of founded rows in the specified columns.
        /// </summary>
        /// <remarks>
        /// The specified columns must be a part of fulltext index.
        /// The argument <i>expression</i> must be a constant string.
        /// </remarks>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column5">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode")]
        public static double? MatchAgainstInBooleanMode(
            string column1,
            string column2,
            string column3,
            string column4,
            string column5,
            string expression)
        {
            // Returns a nullable double, like the other ranking overloads, so a null result can
            // reach the caller as null.
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_as_bool")]
        public static bool MatchAgainstAsBool(
            string column1,
            string expression)
        {
            // The AsBool variants return a non-nullable bool so they can serve directly as a Where
            // filter instead of a rank.
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_as_bool")]
        public static bool MatchAgainstAsBool(
            string column1,
            string column2,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_as_bool")]
        public static bool MatchAgainstAsBool(
            string column1,
            string column2,
            string column3,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_as_bool")]
        public static bool MatchAgainstAsBool(
            string column1,
            string column2,
            string column3,
            string column4,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column5">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_as_bool")]
        public static bool MatchAgainstAsBool(
            string column1,
            string column2,
            string column3,
            string column4,
            string column5,
            string expression)
        {
            // Keep these AsBool overloads in step with the ranking ones: same column counts, and
            // the expression last.
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>query expansion</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion_as_bool")]
        public static bool MatchAgainstWithQueryExpansionAsBool(
            string column1,
            string expression)
        {
            // Query expansion as a predicate maps to a separate function name, not to the ranking
            // function with a flag.
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>query expansion</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion_as_bool")]
        public static bool MatchAgainstWithQueryExpansionAsBool(
            string column1,
            string column2,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>query expansion</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion_as_bool")]
        public static bool MatchAgainstWithQueryExpansionAsBool(
            string column1,
            string column2,
            string column3,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>query expansion</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion_as_bool")]
        public static bool MatchAgainstWithQueryExpansionAsBool(
            string column1,
            string column2,
            string column3,
            string column4,
            string expression)
        {
            throw NotSupportedException();
        }

		/// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>query expansion</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column5">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_with_query_expansion_as_bool")]
        public static bool MatchAgainstWithQueryExpansionAsBool(
            string column1,
            string column2,
            string column3,
            string column4,
            string column5,
            string expression)
        {
            // Largest arity for the query expansion predicate.
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>boolean mode</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode_as_bool")]
        public static bool MatchAgainstInBooleanModeAsBool(
            string column1,
            string expression)
        {
            // Boolean mode predicate; like the others it exists only for translation and always
            // throws when called directly.
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>boolean mode</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode_as_bool")]
        public static bool MatchAgainstInBooleanModeAsBool(
            string column1,
            string column2,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>boolean mode</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode_as_bool")]
        public static bool MatchAgainstInBooleanModeAsBool(
            string column1,
            string column2,
            string column3,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>boolean mode</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode_as_bool")]
        public static bool MatchAgainstInBooleanModeAsBool(
            string column1,
            string column2,
            string column3,
            string column4,
            string expression)
        {
            throw NotSupportedException();
        }

        /// <summary>
        /// Determines whether any rows found for the specified full text search,
        /// with <b>boolean mode</b> modifier.
        /// </summary>
        /// <param name="column1">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column2">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column3">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column4">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="column5">
        /// Column name that is part of a fulltext index.
        /// </param>
        /// <param name="expression">
        /// The value to search for.
        /// </param>
        [EdmFunction("Devart.Data.MySql", "match_against_in_boolean_mode_as_bool")]
        public static bool MatchAgainstInBooleanModeAsBool(
            string column1,
            string column2,
            string column3,
            string column4,
            string column5,
            string expression)
        {
            // Five columns is also the limit for the boolean mode predicate.
            throw NotSupportedException();
        }

        /// <summary>
        /// A private helper kept separate from the one in the JSON functions class; both return the
        /// same message text.
        /// </summary>
        private static NotSupportedException NotSupportedException()
        {
            return new NotSupportedException("This function can only be invoked from LINQ to Entities.");
        }
    }
}
