/*
 * Supplies the parsers for query editing. Each of the four query languages has one LanguageParser,
 * created on first request and kept for the life of the manager. ParserManager.ReassignParser
 * compares lexers by reference, so reusing the cached instance means selecting the language
 * already in use leaves the editor's source untouched. Template parser types are rejected with
 * InvalidOperationException.
 */
using System;
using Devart.Shell;
using Devart.Shell.LanguageService;
using EntityDeveloper.NetShell;
using VelneNo.Syntax.Parsers;
using VelneNo.Syntax;
using Devart.Shell.Utils;

namespace EntityDeveloper.EditorDialogs
{
  public class QueryParserManager : ParserManager
  {
    #region Fields

    private LanguageParser csParser;
    private LanguageParser vbParser;
    private LanguageParser entitySqlParser;
    private LanguageParser sqlParser;

    #endregion

    #region constructor

    public QueryParserManager(ICodeEditor codeEditor) : base(codeEditor)
    { }
    
    #endregion  
  
    /// <summary>
    /// Used by the inherited SetParser(ParserType). Only CSharpLing, VbLinq, EntitySQL and SQL
    /// resolve here.
    /// </summary>
    protected override ICodeLexer GetLexer(ParserType parserType)
    {      
      switch (parserType)
      {
        case ParserType.CSharpLing:
          return CsParser;

        case ParserType.VbLinq:
          return VbParser;

        case ParserType.EntitySQL:
          return EntitySqlParser;

        case ParserType.SQL:
          return SqlParser;
      }

      throw new InvalidOperationException(string.Format("Unexpected ParserType '{0}'",
        parserType.ToString()));
    }

    #region Parsers

    /// <summary>
    /// Lazy getter. The three below follow the same pattern: one cached parser per language.
    /// </summary>
    private LanguageParser CsParser
    {
      get
      {
        if (csParser == null)
          csParser = new LanguageParser(ParserType.CSharpLing);
        return csParser;
      }
    }

    private LanguageParser VbParser
    {
      get
      {
        if (vbParser == null)
          vbParser = new LanguageParser(ParserType.VbLinq);
        return vbParser;
      }
    }

    private LanguageParser EntitySqlParser
    {
      get
      {
        if (entitySqlParser == null)
          entitySqlParser = new LanguageParser(ParserType.EntitySQL);
        return entitySqlParser;
      }
    }

    private LanguageParser SqlParser
    {
      get
      {
        if (sqlParser == null)
          sqlParser = new LanguageParser(ParserType.SQL);
        return sqlParser;
      }
    }

    #endregion
  }
}
