/*
 * Maps a ParserType to a new lexer instance. The three template types get their own parser
 * classes. The four query types share one LanguageParser constructor that receives the type
 * itself. Any other value throws InvalidOperationException naming the value.
 */
using System;
using Devart.Shell;
using Devart.Shell.LanguageService;
using VelneNo.Syntax.Parsers;

namespace EntityDeveloper.EditorDialogs
{
  internal static class ParserFactory
  {
    public static ICodeLexer CreateParser(ParserType parserType)
    {
      switch (parserType)
      {
        case ParserType.CSharpTemplate:
          return new CsTemplateParser();

        case ParserType.VbTemplate:
          return new VbTemplateParser();

        case ParserType.TextTemplate:
          return new TextTemplateParser();

        case ParserType.CSharpLing:
        case ParserType.VbLinq:
        case ParserType.EntitySQL:
        case ParserType.SQL:
          return new LanguageParser(parserType);
      }

      throw new InvalidOperationException(string.Format("Unexpected ParserType '{0}'",
        parserType.ToString()));
    }
  }
}
