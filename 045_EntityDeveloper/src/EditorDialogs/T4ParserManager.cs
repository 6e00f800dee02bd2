/*
 * Switches the template editor between C#, VB and plain text template parsers. It keeps the C# and
 * VB parsers' references in step with the template's assembly and import directives.
 * SetParser(T4DirectiveParser) unregisters the directives applied last time, registers the new
 * ones and remembers them, then installs the parser. The inherited SetParser(ParserType) only
 * removes the remembered directives, through PrepareParser.
 */
using System;
using System.Collections.Generic;
using VelneNo.Syntax;
using VelneNo.Syntax.Parsers;
using Devart.Shell;
using Devart.Shell.LanguageService;
using EntityDeveloper.NetShell;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs
{
  public class T4ParserManager : ParserManager
  {
    #region Fields

    private CsTemplateParser csParser;
    private VbTemplateParser vbParser;
    private TextTemplateParser textParser;    
    
    /// <summary>
    /// Directives currently registered on a .NET parser, or null when none are. RedoT4Directives
    /// uses them to undo the registration.
    /// </summary>
    private T4DirectiveParser prevT4Directives;

    private List<string> errors = new List<string>();

    #endregion

    #region constructor

    public T4ParserManager(ICodeEditor codeEditor)
      : base(codeEditor)
    { }

    #endregion

    #region SetParser

    public void SetParser(T4DirectiveParser curT4Directives)
    {
      ICodeLexer parser = GetLexer(curT4Directives.ParserType);
      
      NetSyntaxParser netSyntaxParser = parser as NetSyntaxParser;
      // Equals(null) is false, so the first call always applies its directives, and unchanged
      // directives skip the unregister and register round trip. For a lexer that is not a
      // NetSyntaxParser, nothing is registered and prevT4Directives is kept.
      if (netSyntaxParser != null && !curT4Directives.Equals(prevT4Directives))
      {        
        RedoT4Directives(prevT4Directives);
        ApplyT4Directives(curT4Directives, netSyntaxParser);
        prevT4Directives = curT4Directives;
      }

      ReassignParser(parser);
    }

    protected override ICodeLexer GetLexer(ParserType parserType)
    {
      switch (parserType)
      {
        case ParserType.CSharpTemplate:
          return CsParser;

        case ParserType.VbTemplate:
          return VbParser;

        case ParserType.TextTemplate:
          return TextParser;
      }

      throw new InvalidOperationException(string.Format("Unexpected ParserType '{0}'",
        parserType.ToString()));
    }

    #endregion

    /// <summary>
    /// Reached from the inherited SetParser(ParserType). Clearing prevT4Directives makes the next
    /// SetParser(T4DirectiveParser) reapply its directives even if they equal the old ones.
    /// </summary>
    protected override void PrepareParser(ICodeLexer lexer)
    {
      NetSyntaxParser netSyntaxParser = lexer as NetSyntaxParser;
      if (netSyntaxParser != null)
      {
        RedoT4Directives(prevT4Directives);
        prevT4Directives = null;
      }
    }

    private void ApplyT4Directives(T4DirectiveParser t4, NetSyntaxParser parser)
    {
      // Errors reflects only the latest apply.
      errors.Clear();

      foreach (string assemlyName in t4.Assemblies)
      {        
        try
        {
          // Loading by partial name is tried first, and any failure there is ignored. Only a
          // FileNotFoundException from RegisterAssembly is recorded; other exceptions propagate.
          try
          {
            System.Reflection.Assembly.LoadWithPartialName(assemlyName);
          }
          catch { }

          parser.RegisterAssembly(assemlyName);
        }
        catch (FileNotFoundException ex)
        {
            errors.Add(ex.Message);
        }
      }

      foreach (string nameSpace in t4.Namespaces)
        parser.RegisterNamespace(nameSpace);
    }

    private void RedoT4Directives(T4DirectiveParser t4)
    {
      if (t4 == null)
        return;

      // Looks up the parser by the old directives' language, which may differ from the parser
      // being installed now.
      NetSyntaxParser parser = GetLexer(t4.ParserType) as NetSyntaxParser;
      if (parser == null)
        return;

      foreach (string nameSpace in t4.Namespaces)
        parser.UnregisterNamespace(nameSpace);

      foreach (string assemlyName in t4.Assemblies)
        parser.UnregisterAssembly(assemlyName, true);
    }

    /// <summary>
    /// Failures on the first three assemblies propagate to the caller; the last four go through
    /// RegisterOptionalAssembly.
    /// </summary>
    private void ConfigureDotNetParser(NetSyntaxParser parser)
    {
      parser.RegisterAssembly("System");
      parser.RegisterAssembly(@"EntityDeveloper.Common");
      parser.RegisterAssembly(@"EntityDeveloper.Orm.Common");
      RegisterOptionalAssembly(parser, @"EntityDeveloper.Orm.Linq.Common");
      RegisterOptionalAssembly(parser, @"EntityDeveloper.Orm.MsLinq");
      RegisterOptionalAssembly(parser, @"EntityDeveloper.Orm.LinqConnect");
      RegisterOptionalAssembly(parser, @"EntityDeveloper.Orm.EntityFramework");

      parser.RegisterNamespace("System");
      parser.RegisterNamespace("EntityDeveloper");
      parser.RegisterNamespace("EntityDeveloper.EntityFramework");
      parser.RegisterNamespace("EntityDeveloper.Linq");
      parser.RegisterNamespace("EntityDeveloper.TemplateEngine");
    }

    /// <summary>
    /// Swallows any exception, so an optional assembly that cannot be registered is simply not
    /// registered.
    /// </summary>
    private static void RegisterOptionalAssembly(NetSyntaxParser parser, string assemblyName)
    {
      try
      {
        parser.RegisterAssembly(assemblyName);
      }
      catch 
      {
      }
    }

    #region Parsers

    private CsTemplateParser CsParser
    {
      get
      {
        if (csParser == null)
        {
          csParser = new CsTemplateParser();
          ConfigureDotNetParser(csParser);
        }
        return csParser;
      }
    }

    private VbTemplateParser VbParser
    {
      get
      {
        if (vbParser == null)
        {
          vbParser = new VbTemplateParser();
          ConfigureDotNetParser(vbParser);
        }
        return vbParser;
      }
    }

    /// <summary>
    /// Unlike the C# and VB getters, this one does no assembly or namespace setup.
    /// </summary>
    private TextTemplateParser TextParser
    {
      get
      {
        if (textParser == null)
        {
          textParser = new TextTemplateParser();          
        }
        return textParser;
      }
    }

    #endregion

    #region Errors

    public List<string> Errors
    {
      get { return errors; }
    }

    #endregion
  }
}
