/*
 * Splits and formats Salesforce object identifiers. SplitIntoParts sizes its result by the
 * resolver's part count for the type, splits the identifier on dots, and right-aligns the parts so
 * that a short identifier fills the trailing slots. UnformatPart trims each part, and FormatPart
 * quotes string parts on request through SalesforceNativeTypes.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;
using Microsoft.VisualStudio;

namespace Devart.Data.Salesforce.Vs.DDEX
{
    class SalesforceDataObjectIdentifierConverter : AdoDotNetObjectIdentifierConverter
    {
        private DataConnection _connection;

        public SalesforceDataObjectIdentifierConverter(DataConnection connection)
            : base(connection)
        {
            this._connection = connection;
        }

        protected override string[] SplitIntoParts(string typeName, string identifier)
        {
            if (typeName == null)
                throw new ArgumentNullException("typeName");

            int identifierLength = SalesforceDataObjectIdentifierResolver.GetIdentifierLength(typeName);
            // -1 marks a type name the resolver does not recognize.
            if (identifierLength == -1)
                throw new NotSupportedException();

            string[] parts = new string[identifierLength];

            if (identifier != null)
            {
                int index = 0;
                int startIndex = 0;

                char quoteMode = '\0';

                for (int i = 0; i < identifier.Length; i++)
                {
                    char ch = identifier[i];
                    if (ch == '.' && quoteMode == '\0')
                    {
                        // Rejects more dots than there are slots: a Column has 2 parts, so A.B.C
                        // fails at its second dot.
                        if (index == parts.Length)
                        {
                            throw new FormatException();
                        }
                        parts[index] = identifier.Substring(startIndex, i - startIndex);
                        index++;
                        startIndex = i + 1;
                    }
                }

                // An empty identifier adds no part, so every slot ends up empty.
                if (identifier.Length > 0)
                {
                    if (index == parts.Length)
                    {
                        throw new FormatException();
                    }
                    parts[index] = identifier.Substring(startIndex);
                }
            }

            // Counts the trailing null slots, then shifts the filled parts right by that count.
            // For a Column, Account becomes an empty first part followed by Account, while
            // Account.Name stays as Account and Name.
            int d = 0;
            for (int j = parts.Length - 1; j >= 0; j--)
            {
                if (parts[j] != null)
                    break;

                d++;
            }

            string[] partsNotNull = parts;
            parts = new string[partsNotNull.Length];
            Array.Copy(partsNotNull, 0, parts, d, parts.Length - d);

            // Turns any remaining null slot into an empty string, so the returned array never
            // holds null.
            for (int i = 0; i < parts.Length; i++)
                if (parts[i] == null)
                    parts[i] = string.Empty;

            return parts;
        }


        protected override object UnformatPart(string typeName, string identifierPart)
        {
            if (identifierPart == null)
                return null;

            // Surrounding white space is removed from each part; a null part stays null.
            return identifierPart.Trim();
        }

        protected override string FormatPart(string typeName, object identifierPart, bool withQuotes)
        {
            if (identifierPart == null)
                return string.Empty;

            if (withQuotes && identifierPart is string)
            {
                return SalesforceNativeTypes.QuoteIdentifier((string)identifierPart);
            }

            return identifierPart.ToString();
        }

        bool MustQuote(string name)
        {
            return SalesforceNativeTypes.RequiresQuoting(name);
        }
    }
}
