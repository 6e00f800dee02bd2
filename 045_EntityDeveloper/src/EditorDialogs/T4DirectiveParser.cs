/*
 * Scans template text for <#@ ... #> directives and records the template language, the imported
 * namespaces and the referenced assemblies. Parse is the only way to build one. One regex finds
 * directive blocks, a second splits each block into two identifiers and a quoted value, and
 * ProcessDirective applies the result. Equals compares the recorded facts, so callers can tell
 * whether the directives changed between two parses.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace EntityDeveloper.EditorDialogs
{
  public class T4DirectiveParser
  {
    private List<string> namespaces;
    private List<string> assemblies;
    /// <summary>
    /// Stays TextTemplate when no template language directive is found.
    /// </summary>
    private ParserType parserType = ParserType.TextTemplate;
    
    /// <summary>
    /// Block content may hold only letters, digits, #, =, _, quotes, whitespace, dots and hyphens.
    /// For example, name="C:\x.dll" contains a colon and a backslash, so that whole block is not
    /// matched.
    /// </summary>
    private Regex directivesExpr = new Regex(@"<#@(?<Content>[A-Za-z0-9#=_""\s.-]*)#>", RegexOptions.Compiled);
    /// <summary>
    /// Extracts two leading identifiers and everything between the first and last quote. For
    /// example, ` import namespace="System.Linq" ` gives import, namespace and System.Linq.
    /// </summary>
    private Regex contentExpr = new Regex("\\s*(?<FirstId>[a-zA-Z]*)\\s*(?<SecondId>[a-zA-Z]*)\\s*=\\s*\"(?<Value>.*)\"\\s*", RegexOptions.Compiled);

    private T4DirectiveParser()
    {
      namespaces = new List<string>();
      assemblies = new List<string>();
    }

    public static T4DirectiveParser Parse(string text)
    {      
      T4DirectiveParser t4 = new T4DirectiveParser();
      t4.ParseText(text);
      return t4;
    }

    private void ParseText(string text)
    {      
      MatchCollection mc = directivesExpr.Matches(text);
      
      foreach (Match m in mc)
      {
        if (m.Success)
        {
          Group contentGr = m.Groups["Content"];
          if (contentGr.Success)
          {
            string content = contentGr.Value;
            Match m2 = contentExpr.Match(content);

            if (m2.Success)
            {
              Group firstGr = m2.Groups["FirstId"];
              Group secondGr = m2.Groups["SecondId"];
              Group valueGr = m2.Groups["Value"];

              if (firstGr.Success && secondGr.Success && valueGr.Success)
              {
                ProcessDirective(firstGr.Value, secondGr.Value, valueGr.Value);
              }
            }
          }
        }        
      }
    }

    private void ProcessDirective(string firstId, string secondId, string value)
    {            
      if (firstId == "template")
      {        
        if (secondId == "language")
        {
          // Compared upper-cased, so "c#" also selects CSharpTemplate. Any other language resets
          // to TextTemplate, and with several template directives the last one wins.
          switch (value.ToUpper())
          {
            case "C#":
              parserType = ParserType.CSharpTemplate;
              break;
            case "VB":
              parserType = ParserType.VbTemplate;
              break;
            default:
              parserType = ParserType.TextTemplate;
              break;
          }          
        }
      }
      else
      if (firstId == "import")
      {
        if (secondId == "namespace")
        {
          if (!string.IsNullOrEmpty(value))
          {
            if (!namespaces.Contains(value))
              namespaces.Add(value);
          }
        }
      }
      else
      if (firstId == "assembly")
      {
        if (secondId == "name")
        {
          if (!string.IsNullOrEmpty(value))
          {
            value = value.Trim();
            // Strips a trailing .dll in any letter case: "System.Data.DLL" becomes System.Data. A
            // bare ".dll" is found at index 0 and is kept as it is.
            int dllIndex = value.ToLower().IndexOf(".dll");
            string val;
            if (dllIndex > 0 && dllIndex >= value.Length - ".dll".Length)
              val = value.Substring(0, dllIndex);
            else
              val = value;

            if (!assemblies.Contains(val))
              assemblies.Add(val);
          }
        }
      }
    }    

    public ParserType ParserType
    {
      get { return parserType; }
    }

    public List<string> Namespaces
    {
      get { return namespaces; }
    }

    public List<string> Assemblies
    {
      get { return assemblies; }
    }

    #region Object

    public override bool Equals(object obj)
    {
      T4DirectiveParser t4 = obj as T4DirectiveParser;
      if (t4 == null)
        return false;

      // Both lists hold no duplicates, so equal counts plus containment mean the same set in any
      // order.
      if (this.ParserType != t4.ParserType ||
        this.Namespaces.Count != t4.Namespaces.Count ||
        this.Assemblies.Count != t4.Assemblies.Count)
        return false;

      foreach (string str in Namespaces)
        if (!t4.Namespaces.Contains(str))
          return false;

      foreach (string str in Assemblies)
        if (!t4.Assemblies.Contains(str))
          return false;

      return true;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #endregion
  }
}
