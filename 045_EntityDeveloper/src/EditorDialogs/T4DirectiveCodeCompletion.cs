/*
 * Holds the fixed completion entries for T4 template directives and blocks, grouped into three
 * lists built once in the constructor. Each entry is a text and description pair, and some item
 * instances sit in more than one list. The lists are handed out directly, so a caller that adds to
 * or removes from one changes what every later reader of this instance sees.
 */
using System.Collections.Generic;

namespace EntityDeveloper.EditorDialogs
{
  public class T4DirectiveCodeCompletion
  {
    #region Fields

    private List<T4DirectiveCodeCompletionItem> languages;
    private List<T4DirectiveCodeCompletionItem> mainMethod;
    private List<T4DirectiveCodeCompletionItem> methods;
    
    /// <summary>
    /// Directives that set the template language. These two alone form Languages.
    /// </summary>
    private T4DirectiveCodeCompletionItem csLanguageBlock = new T4DirectiveCodeCompletionItem("<#@ template language=\"C#\" #>", "C# template language");
    private T4DirectiveCodeCompletionItem vbLanguageBlock = new T4DirectiveCodeCompletionItem("<#@ template language=\"VB\" #>", "VB template language");
    /// <summary>
    /// Directive snippets with an empty quoted value for the assembly name or the namespace.
    /// </summary>
    private T4DirectiveCodeCompletionItem assemblyDirectiveBlock = new T4DirectiveCodeCompletionItem("<#@ assembly name=\"\" #>", "The assembly directive identifies an assembly to be referenced.");
    private T4DirectiveCodeCompletionItem importNamespaceBlock = new T4DirectiveCodeCompletionItem("<#@ import namespace=\"\" #>", "The import directive identifies a namespace to be used.");
    private T4DirectiveCodeCompletionItem startStatementBlock = new T4DirectiveCodeCompletionItem("<#", "Start statement block");
    private T4DirectiveCodeCompletionItem startClassFeatureBlock = new T4DirectiveCodeCompletionItem("<#+", "Start class feature block");

    /// <summary>
    /// Complete open-and-close block snippets, unlike the opening-only markers above.
    /// </summary>
    private T4DirectiveCodeCompletionItem statementBlock = new T4DirectiveCodeCompletionItem("<#  #>", "Statement block");
    private T4DirectiveCodeCompletionItem expressionBlock = new T4DirectiveCodeCompletionItem("<#=  #>", "Expression block");
    private T4DirectiveCodeCompletionItem classFeatureBlock = new T4DirectiveCodeCompletionItem("<#+  #>", "Class feature block");

    #endregion

    #region Constructor

    public T4DirectiveCodeCompletion()
    {
      languages = new List<T4DirectiveCodeCompletionItem>() 
      {     
        csLanguageBlock,        
        vbLanguageBlock 
      };

      // Offers statement, expression and class feature blocks plus the assembly and import
      // directives. expressionBlock and classFeatureBlock are the same objects as those in
      // methods.
      mainMethod = new List<T4DirectiveCodeCompletionItem>() 
      {        
        startStatementBlock,
        statementBlock,
        expressionBlock,
        classFeatureBlock,
        assemblyDirectiveBlock,
        importNamespaceBlock
      };

      // Limited to class feature and expression blocks.
      methods = new List<T4DirectiveCodeCompletionItem>() 
      {        
        startClassFeatureBlock,        
        classFeatureBlock,
        expressionBlock
      };
    } 

    #endregion

    #region Lists

    public List<T4DirectiveCodeCompletionItem> Languages
    {
      get { return languages; }
    }

    public List<T4DirectiveCodeCompletionItem> MainMethod
    {
      get { return mainMethod; }
    }

    public List<T4DirectiveCodeCompletionItem> Methods
    {
      get { return methods; }
    }

    #endregion
  }
}
