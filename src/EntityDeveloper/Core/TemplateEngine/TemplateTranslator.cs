using System;
using System.IO;
using System.Text.RegularExpressions;

namespace EntityDeveloper.TemplateEngine
{
  // Parses template text into a Template: text, <# statement #>, <#= expression #>, <#+ class feature #>
  // blocks and <#@ directive #> blocks (template language, import namespace, assembly name,
  // include file, property name/type). Blocks from the first class feature block on go after the
  // main method. An include's text comes from TemplateTextResolve, else from the file beside the template.
  public class TemplateTranslator
  {
    /// <summary>
    /// One shared instance: a TemplateTextResolve handler attached here serves every parse done
    /// through Instance.
    /// </summary>
    private static readonly TemplateTranslator instance = new TemplateTranslator();
    /// <summary>
    /// A directive is a name followed by zero or more name="value" attributes. Values cannot
    /// contain a double quote, and anything else fails the whole directive.
    /// </summary>
    private static readonly Regex directiveExpr = new Regex(@"^\s*(?<Name>\w+)(?<Attributes>(\s+\w+\s*=\s*""[^""]*"")*)\s*$");
    private static readonly Regex attributeExpr = new Regex(@"(?<Name>\w+)\s*=\s*""(?<Value>[^""]*)""");

    public static TemplateTranslator Instance
    {
      get { return instance; }
    }

    public event TemplateTextResolveEventHandler TemplateTextResolve;

    public Template Parse(string text, string baseDirectory)
    {
      Template template = new Template();
      Parse(template, text, baseDirectory);
      return template;
    }

    private void Parse(Template template, string text, string baseDirectory)
    {
      int position = 0;
      while (position < text.Length)
      {
        int start = text.IndexOf("<#", position, StringComparison.Ordinal);
        if (start < 0)
          start = text.Length;
        if (start > position)
          AddNode(template, new TextNode(text.Substring(position, start - position)));
        if (start == text.Length)
          break;
        // The search for the close starts after "<#", so "<##>" is an empty block rather than an
        // unclosed one.
        int end = text.IndexOf("#>", start + 2, StringComparison.Ordinal);
        if (end < 0)
          throw new TemplateParsingException(string.Format("The block started at position {0} is not closed with '#>'.", start));
        position = end + 2;
        // The character after "<#" picks the block kind. An empty block has no such character and
        // is treated as a statement.
        char kind = start + 2 < end ? text[start + 2] : ' ';
        switch (kind)
        {
          case '@':
            ParseDirective(template, text.Substring(start + 3, end - start - 3), baseDirectory);
            // The line break after a directive is not part of the output.
            if (text.IndexOf("\r\n", position, StringComparison.Ordinal) == position)
              position += 2;
            else if (position < text.Length && text[position] == '\n')
              position++;
            break;
          case '=':
            AddNode(template, new ExpressionNode(text.Substring(start + 3, end - start - 3)));
            break;
          case '+':
            // A class feature block always goes to FunctionNodes, and from then on AddNode sends
            // every later node there too.
            template.FunctionNodes.Add(new FunctionNode(text.Substring(start + 3, end - start - 3)));
            break;
          default:
            // A statement keeps all the text after "<#", because it has no kind character.
            AddNode(template, new StatementNode(text.Substring(start + 2, end - start - 2)));
            break;
        }
      }
    }

    private static void AddNode(Template template, TemplateNode node)
    {
      // Once any class feature block has been seen, later text, expressions and statements follow
      // it after the main method.
      if (template.FunctionNodes.Count > 0)
        template.FunctionNodes.Add(node);
      else
        template.BodyNodes.Add(node);
    }

    private void ParseDirective(Template template, string content, string baseDirectory)
    {
      Match match = directiveExpr.Match(content);
      if (!match.Success)
        throw new TemplateParsingException(string.Format("The directive '{0}' is not valid.", content.Trim()));
      string name = match.Groups["Name"].Value;
      string attributes = match.Groups["Attributes"].Value;
      // Directive names, like attribute names, are matched without regard to case.
      switch (name.ToLowerInvariant())
      {
        case "template":
          string language = GetAttribute(attributes, "language", false);
          if (language != null)
          {
            // Language values are matched without case. Without a language attribute the template
            // keeps its current language.
            switch (language.ToUpperInvariant())
            {
              case "C#":
                template.Language = ModelLanguage.CS;
                break;
              case "VB":
                template.Language = ModelLanguage.VB;
                break;
              default:
                throw new TemplateParsingException(string.Format("The template language '{0}' is not supported.", language));
            }
          }
          break;
        case "import":
          template.Imports.Add(new ImportNoded(GetAttribute(attributes, "namespace", true)));
          break;
        case "assembly":
          string assembly = GetAttribute(attributes, "name", true);
          // A file beside the template wins; otherwise the name is passed on unchanged.
          string assemblyPath = string.IsNullOrEmpty(baseDirectory) ? assembly : Path.Combine(baseDirectory, assembly);
          template.AssemblyReferences.Add(new TempaleAssemblyReference(File.Exists(assemblyPath) ? assemblyPath : assembly));
          break;
        case "include":
          string fileName = GetAttribute(attributes, "file", true);
          template.Includes.Add(new IncludeNode(fileName));
          // A handler that returns null falls back to the file system.
          string includeText = TemplateTextResolve != null ? TemplateTextResolve(this, new TemplateTextResolveEventArgs(fileName)) : null;
          if (includeText == null)
          {
            // Paths are relative to the top template's directory, also for includes nested inside
            // included files.
            string includePath = string.IsNullOrEmpty(baseDirectory) ? fileName : Path.Combine(baseDirectory, fileName);
            if (!File.Exists(includePath))
              throw new TemplateParsingException(string.Format("The include file '{0}' is not found.", fileName));
            includeText = File.ReadAllText(includePath);
          }
          // The included text is parsed into the same template here, so its nodes land where the
          // directive stood.
          Parse(template, includeText, baseDirectory);
          break;
        case "property":
          template.Properties.Add(new PropertyNode(GetAttribute(attributes, "name", true), GetAttribute(attributes, "type", true)));
          break;
        default:
          throw new TemplateParsingException(string.Format("The directive '{0}' is not supported.", name));
      }
    }

    private static string GetAttribute(string attributes, string name, bool required)
    {
      foreach (Match match in attributeExpr.Matches(attributes))
      {
        // If an attribute is repeated, the first one wins; a missing optional attribute gives
        // null.
        if (string.Equals(match.Groups["Name"].Value, name, StringComparison.OrdinalIgnoreCase))
          return match.Groups["Value"].Value;
      }
      if (required)
        throw new TemplateParsingException(string.Format("The attribute '{0}' is missing.", name));
      return null;
    }
  }
}
