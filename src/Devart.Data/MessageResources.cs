using System.Collections.Generic;

namespace Devart.Common
{
    // The providers' messages by key.
    internal static class MessageResources
    {
        /// <summary>
        /// Keys are matched case-sensitively. The {0} and {1} placeholders are filled by GetString.
        /// </summary>
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "KeywordNotSupported", "Keyword not supported: '{0}'." },
            { "InvalidProtocol", "Can not determine protocol version." },
            { "InvalidProtocolValue", "Protocol version is invalid." },
            { "InvalidSslMode", "Can not determine SSL mode." },
            { "InvalidSslModeValue", "SSL mode is invalid." },
            { "InvalidSshAuthenticationType", "Can not determine SSH authentication type." },
            { "InvalidBoolean", "Invalid boolean value: '{0}'." },
            { "ConnectionMustBeOpen", "Connection must be opened." },
            { "TransactionCompleted", "This transaction has completed; it is no longer usable." },
            { "ConnectionStringChange", "Connection string can not be changed while the connection is open." },
            { "ConvertFailed", "Cannot convert a {0} value to {1}." },
            { "RequestedCollectionNotDefined", "The requested collection ({0}) is not defined." },
            { "InvalidAutoVacuum", "Invalid AutoVacuum value: '{0}'." },
            { "InvalidDateTimeFormat", "Invalid DateTime Format value: '{0}'." },
            { "InvalidEncryption", "Invalid Encryption value: '{0}'." },
            { "InvalidForeignKeyConstraints", "Invalid Foreign Key Constraints value: '{0}'." },
            { "InvalidLocking", "Invalid Locking value: '{0}'." },
            { "InvalidSecureDelete", "Invalid Secure Delete value: '{0}'." },
            { "InvalidSynchronous", "Invalid Synchronous value: '{0}'." },
            { "InvalidTempStore", "Invalid Temp Store value: '{0}'." },
            { "DataReaderClosed", "Invalid attempt to {0} when the reader is closed." },
            { "DataReaderNoData", "Invalid attempt to read when no data is present." },
        };

        internal static string GetString(string key, params object[] args)
        {
            string text;
            // An unknown key returns the key itself as the text instead of throwing.
            if (!messages.TryGetValue(key, out text))
                text = key;
            // Without arguments the text is returned as stored, braces included. With too few
            // arguments string.Format throws FormatException: "ConvertFailed" with one argument
            // fails on {1}.
            return args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
