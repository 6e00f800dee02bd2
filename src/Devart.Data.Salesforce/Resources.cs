// Own code: the message texts of the Salesforce assembly by key, under the class names its parts call them by
// (CoreStrings, Errors, CErrors, LocalizationManager, and the ResourceStrings/Localizer bases of the key classes).
using System.Collections.Generic;

namespace Devart.Common
{
	internal class ResourceStrings
	{
		/// <summary>
		/// The table every name below reads from. Two keys share one text, and a key that is not
		/// here comes back as its own text.
		/// </summary>
		private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
		{
			{ "ConnMustOpen", "Connection must be opened." },
			{ "CannotConvert", "Cannot convert the value to the requested type." },
			{ "Invalid_Dest_Type", "Invalid destination type." },
			{ "QueryShouldSelectDataFromOneTable", "The query should select data from one table." },
			{ "Loader_ReadonlySource", "The data source is read-only." },
			{ "Command_ReadonlySource", "The data source is read-only." },
			{ "Parser_CommonError", "You have an error in your SQL syntax." },
			{ "Parser_IncompleteIdentifier", "Incomplete identifier." },
			{ "Parser_IncompleteStatement", "Incomplete statement." },
			{ "Parser_MismatchedSymbol", "Mismatched symbol." },
			{ "Parser_UnexpectedSymbol", "Unexpected symbol." },
			{ "SalesforceLoader_BulkLoadFailed", "Bulk load failed." },
			{ "SalesforceLoader_CallingMethod", "Cannot call {0} now." },
			{ "SalesforceLoader_ChangingProperty", "Cannot change property '{0}' while the loader is open." },
			{ "SalesforceLoader_CloseFailed", "Closing the loader failed." },
			{ "SalesforceLoader_ColumnNotExternalId", "Column '{0}' is not an external id field." },
			{ "SalesforceLoader_ColumnNotFKColumn", "Column '{0}' is not a foreign key column." },
			{ "SalesforceLoader_ColumnNotLookupId", "Column '{0}' is not a lookup id field." },
			{ "SalesforceLoader_GetIDsFailed", "Reading the ids of the loaded records failed." },
			{ "SalesforceLoader_GetIDsInvalidState", "The ids can be read only after the load is complete." },
			{ "SalesforceLoader_GetResultsFailed", "Reading the load results failed." },
			{ "SalesforceLoader_GetResultsInvalidBatch", "The batch has no results." },
			{ "SalesforceLoader_GetResultsInvalidState", "The results can be read only after the load is complete." },
			{ "SalesforceLoader_InvalidBufferSize", "Invalid buffer size." },
			{ "SalesforceLoader_MarkColumnAsExternalId", "Mark a column as external id for the upsert mode." },
			{ "SalesforceLoader_NextRowFailed", "Moving to the next row failed." },
			{ "SalesforceLoader_OpenFailed", "Opening the loader failed." },
		};

		/// <summary>
		/// An unknown key yields the key itself, so a missing entry shows up as its name instead of
		/// throwing. With no args the text is returned as is, braces included; with args it goes
		/// through string.Format, e.g. ("SalesforceLoader_CallingMethod", "Open") gives "Cannot
		/// call Open now.".
		/// </summary>
		internal static string GetString(string key, params object[] args)
		{
			string text;
			if (!messages.TryGetValue(key, out text))
				text = key;
			return args.Length == 0 ? text : string.Format(text, args);
		}
	}

	/// <summary>
	/// Adds nothing of its own: a key class deriving from it reads the same table.
	/// </summary>
	internal class Localizer : ResourceStrings
	{
	}

	/// <summary>
	/// This class and the three below only pass on to ResourceStrings.GetString, so every name
	/// gives the same text for the same key and args.
	/// </summary>
	internal static class LocalizationManager
	{
		internal static string GetString(string key, params object[] args)
		{
			return ResourceStrings.GetString(key, args);
		}
	}

	internal static class CoreStrings
	{
		internal static string GetString(string key, params object[] args)
		{
			return ResourceStrings.GetString(key, args);
		}
	}

	internal static class Errors
	{
		// The text of a connection refused for want of a licence ({0}: the product the connection belongs to).
		internal const string ReadFailed2 = "{0}: license not found.";

		internal static string GetString(string key, params object[] args)
		{
			return ResourceStrings.GetString(key, args);
		}

		/// <summary>
		/// Same result as GetString above; both names are kept for their callers.
		/// </summary>
		internal static string GetMessage(string key, params object[] args)
		{
			return ResourceStrings.GetString(key, args);
		}
	}

	internal static class CErrors
	{
		internal static string GetMessage(string key, params object[] args)
		{
			return ResourceStrings.GetString(key, args);
		}
	}
}
