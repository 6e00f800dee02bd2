/*
 * Converts PostgreSQL object identifiers between their dotted text form and an array of parts for
 * the Visual Studio data tools. SplitIntoParts breaks the text on dots outside double quotes into
 * a fixed number of parts, which depends on the object type. UnformatPart then trims each part and
 * strips its quotes. FormatPart wraps a part in quotes only when quoting is requested and the
 * identifier helper says the name needs it.
 */
using System;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;
using Microsoft.Win32;
namespace Devart.Data.PostgreSql.Vs.DDEX
{
  internal class PgSqlDataObjectIdentifierConverter : AdoDotNetObjectIdentifierConverter
  {
    DataConnection _connection;
    
    public PgSqlDataObjectIdentifierConverter(DataConnection connection) : base(connection)
    {
      _connection = connection;       
    }
    
    protected override string[] SplitIntoParts(string typeName, string identifier)
    {
      if (typeName == null)
      {
        throw new ArgumentNullException("typeName");
      }

      string[] parts = null;
      // The part count depends on the object type; the resolver returns -1 for types it does not
      // handle, which are rejected.
      int partsCount = PgSqlDataObjectIdentifierResolver.GetIdentifierLength(typeName);
      if (partsCount == -1)
      {
        throw new NotSupportedException();
      }
      parts = new string[partsCount];

      if (identifier != null)
      {
        int currentPart = 0;
        int currentPartStart = 0;
        // Holds the quote character while scanning inside a quoted section, so dots there do not
        // split the identifier.
        char inPartQuote = '\0';

        for (int i = 0; i < identifier.Length; ++i)
        {
          if (identifier[i] == '\"' && inPartQuote == '\0')
          {
            inPartQuote = '\"';
            continue;
          }
          if (identifier[i] == '\"' && inPartQuote == '\"')
          {
            // Inside quotes a doubled quote is an escaped quote: both characters are skipped and
            // the scan stays quoted.
            if (i < identifier.Length - 1 && identifier[i + 1] == '\"')
            {
              ++i;
              continue;
            }
            inPartQuote = '\0';
            continue;
          }
          if (identifier[i] == '.' && inPartQuote == '\0')
          {
            // A dot when every part slot is already filled means the identifier has too many
            // parts.
            if (currentPart == parts.Length)
            {
              throw new FormatException();
            }

            parts[currentPart] = identifier.Substring(currentPartStart, i - currentPartStart);
            currentPart++;
            currentPartStart = i + 1;
          }
        }
        // Stores the text after the last dot; an empty identifier leaves every part null.
        if (identifier.Length > 0)
        {
          if (currentPart == parts.Length)
          {
            throw new FormatException();
          }

          parts[currentPart] = identifier.Substring(currentPartStart);
        }
      }

      // Counts trailing unfilled slots so the parts can be right-aligned, with missing leading
      // parts becoming empty. For a three-part type, "public.t" gives ["public","t",null], which
      // becomes ["","public","t"].
      int emptyPartsCount = 0;
      for (int i = parts.Length - 1; i >= 0; --i)
      {
        if (parts[i] != null)
        {
          break;
        }
        emptyPartsCount++;
      }

      string[] temp = parts;
      parts = new string[temp.Length];
      Array.Copy(temp, 0, parts, emptyPartsCount, parts.Length - emptyPartsCount);

      for (int i = 0; i < parts.Length; ++i)
      {
        if (parts[i] == null)
        {
          parts[i] = "";
        }
      }
      return parts;
    }

    protected override object UnformatPart(string typeName, string identifierPart)
    {
      if (identifierPart == null)
      {
        return null;
      }

      string part = identifierPart.Trim();
      if (part.StartsWith("\""))
      {
        // Stored procedure types accept a leading quote without a closing one; other types throw.
        if (!part.EndsWith("\"") && typeName != "StoredProcedure" && typeName != "StoredProcedureProcedure")
        {
          throw new FormatException();
        }

        // Removes every quote character, including both quotes of a doubled pair.
        return part.Replace("\"", "");
      }
      return part;
    }

    protected override string FormatPart(string typeName, object identifierPart, bool withQuotes)
    {
      if (identifierPart == null)
      {
        return String.Empty;
      }

      if (withQuotes && MustQuote(identifierPart.ToString()))
      {
        // Embedded quotes are doubled, the same escape that SplitIntoParts recognises.
        return "\"" + identifierPart.ToString().Replace("\"", "\"\"") + "\"";
      }

      return identifierPart.ToString();
    }

    bool MustQuote(string name)
    {
      return IdentifierHelper.RequiresQuoting(ref name);
    }
  }

}
