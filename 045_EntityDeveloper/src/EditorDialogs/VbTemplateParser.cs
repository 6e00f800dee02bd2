/*
 * Lexes and parses VB T4 templates for the editor. Highlighting and parsing share one set of lexer
 * procedures keyed by state. Text outside <# #> is template text, <# opens VB code in the normal
 * state, and a '#' in code checks for the closing #>. SetParserMode changes the token these
 * procedures return. While ReparseText runs, it also lets them record block start and end points
 * in templateBlocks and the earliest <#+ position. ParseUnit wraps the statements in a synthetic
 * namespace, class and method so base VB parsing sees ordinary code, and CodeCompletion uses the
 * recorded blocks to choose between directive items and base VB completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Lexer;
using VelneNo.Syntax.Parsers;

using Devart.Shell.LanguageService;


namespace EntityDeveloper.EditorDialogs
{
  /// <summary>
  /// Parser for VB T4 templates
  /// </summary>
  public class VbTemplateParser : VbParser, ICodeLexer, IParameterization, ICloneable
  {
    /// <summary>
    /// Explicit ICodeLexer event that passes handlers straight to the base parser's EnabledChanged,
    /// so both views of the event share one set of subscribers.
    /// </summary>
    event EventHandler ICodeLexer.EnabledChanged
    {
      add { base.EnabledChanged += value; }
      remove { base.EnabledChanged -= value; }
    }

    /// <summary>
    /// Lexer state numbers: 0 is VB code inside a block, 5 is literal template text, 6 is the point
    /// just before a &lt;# marker, and 7 follows the #&gt; of an expression block. Each one is
    /// bound to a lexer procedure in InitLexer.
    /// </summary>
    private static int stateNormal = 0;
    private static int stateTemplateText = 5;
    private static int stateTemplateStartDirective = 6;
    private static int stateExpressionEndDirective = 7;

    /// <summary>
    /// Names given to the synthetic namespace, class and method that ParseUnit wraps around the
    /// template code.
    /// </summary>
    private static string namespaceName = "TestNamespace";
    private static string className = "TestClass";
    private static string methodName = "TestMethod";

    /// <summary>
    /// Token returned for markers while highlighting; GetLexerStyle maps it to the
    /// TemplateDirectives style. directiveLexerToken holds whichever value SetParserMode selected.
    /// </summary>
    private static int directiveLexem = 1000;
    private int directiveLexerToken;

    /// <summary>
    /// Both style indexes are overwritten in InitStyles with the positions of the styles added
    /// there.
    /// </summary>
    private int templateDirectiveStyle = 10;
    private int templateTextStyle = 10;

    /// <summary>
    /// True only while ReparseText runs. It gates block recording, the block-sequence error and the
    /// extra expression-end state.
    /// </summary>
    private bool parsingMode;

    
    // (X, Y) - block start position; (Width, Height) - block end position
    private IList<Point> templateBlocks;

    /// <summary>
    /// Created in InitLexer and registered against lexer states or, for the end marker, against '#'
    /// in the normal state.
    /// </summary>
    private LexerProc lexTemplateTextStartDirectiveProc;
    private LexerProc lexTemplateTextProc;
    private LexerProc lexExpressionEndDirectiveProc;
    private LexerProc lexTemplateTextEndDirectiveProc;

    /// <summary>
    /// Set when a &lt;#+ block has been lexed since the last Reset. methodBlockStartPosition then
    /// holds the earliest such block, compared by line (Y) and then column (X).
    /// </summary>
    private bool hasMethodBlocks;
    private Point methodBlockStartPosition = new Point();
    /// <summary>
    /// Kind of the block most recently opened by &lt;#. It decides whether #&gt; passes through the
    /// expression-end state and whether a statement block is an error.
    /// </summary>
    private TemplateBlock currentTemplateBlock;

    private T4DirectiveCodeCompletion t4CodeCompletion;

    public VbTemplateParser()
      : base()
    {
      templateBlocks = new List<Point>();
      t4CodeCompletion = new T4DirectiveCodeCompletion();
    }

    /// <summary>
    /// Clears per-text lexing state and starts in template text, since the file is literal output
    /// until its first &lt;#.
    /// </summary>
    public override void Reset()
    {
      base.Reset();
      hasMethodBlocks = false;
      templateBlocks.Clear();
      State = stateTemplateText;
    }

    /// <summary>
    /// The full parse runs in parsing mode, so the lexer records block positions and returns the
    /// text token for markers. The finally block restores highlighting mode even if the base parse
    /// throws.
    /// </summary>
    public override void ReparseText()
    {
      SetParserMode(true);

      try
      {
        base.ReparseText();
      }
      finally
      {
        SetParserMode(false);
      }
    }

    /// <summary>
    /// Ignores the given text and reparses the whole document, then reports whether a syntax node
    /// exists at position; node is null and the result false when none does.
    /// </summary>
    public override bool ReparseBlock(Point position, string text,
      out ISyntaxNode node, CodeCompletionType completionType)
    {
      ReparseText();
      node = GetNodeAt(position);
      return node != null;
    }

    /// <summary>
    /// The first line (index 0) is always lexed from the template text state, whatever state is
    /// passed in.
    /// </summary>
    public override int ParseText(int state, int line, string str, ref short[] colorData)
    {
      int newState = state;

      if (line == 0) // can be changed
      {
        newState = stateTemplateText;
      }

      return base.ParseText(newState, line, str, ref colorData);
    }

    /// <summary>
    /// Puts the lexer in highlighting mode and resets the block kind to Statement. It binds states
    /// 6, 5 and 7 to start-marker, text and expression-end lexing, and binds '#' met in normal code
    /// to end-marker lexing.
    /// </summary>
    protected override void InitLexer()
    {
      base.InitLexer();
      SetParserMode(false);

      currentTemplateBlock = TemplateBlock.Statement;

      lexTemplateTextStartDirectiveProc = new LexerProc(LexTemplateStartDirective);
      lexTemplateTextProc = new LexerProc(LexTemplateText);
      lexExpressionEndDirectiveProc = new LexerProc(LexExpressionEndDirective);
      lexTemplateTextEndDirectiveProc = new LexerProc(LexTemplateEndDirective);

      RegisterLexerProc(stateTemplateStartDirective, lexTemplateTextStartDirectiveProc);
      RegisterLexerProc(stateTemplateText, lexTemplateTextProc);
      RegisterLexerProc(stateExpressionEndDirective, lexExpressionEndDirectiveProc);

      RegisterLexerProc(stateNormal, '#', lexTemplateTextEndDirectiveProc);
    }

    protected override void InitStyles()
    {
      base.InitStyles();

      // Because TemplateDirectives is added before the loop, the FloralWhite background reaches
      // every earlier style and the directive style. TemplateText, added afterwards, keeps its
      // white background. Each index is Count - 1 taken right after its AddStyle: if the directive
      // style makes Count 13, its index is 12 and the text style's is 13.
      this.AddStyle("TemplateDirectives", Color.Tomato, Color.White, FontStyle.Regular, true);
      templateDirectiveStyle = Scheme.Styles.Count - 1;
      foreach (ILexStyle style in Scheme.Styles)
      {
        style.BackColor = Color.FloralWhite;
      }

      this.AddStyle("TemplateText", Color.Gray, Color.White, FontStyle.Regular, true);
      templateTextStyle = Scheme.Styles.Count - 1;
    }

    /// <summary>
    /// A directive token takes priority over the state. Any other token lexed in one of the three
    /// template-text states is painted as template text, and only normal-state tokens get base VB
    /// styling. In parsing mode markers return 201, so they never match the first branch.
    /// </summary>
    protected override int GetLexerStyle(int token)
    {
      if (token == directiveLexem)
      {
        return templateDirectiveStyle;
      }

      if (State == stateTemplateText ||
          State == stateTemplateStartDirective ||
          State == stateExpressionEndDirective)
      {
        return templateTextStyle;
      }

      return base.GetLexerStyle(token);
    }

    /// <summary>
    /// Parsing mode makes markers return 201, the same value LexTemplateText returns for literal
    /// text; highlighting mode returns directiveLexem.
    /// </summary>
    protected void SetParserMode(bool parsingMode)
    {
      this.parsingMode = parsingMode;
      if (parsingMode)
      {
        directiveLexerToken = 201;
      }
      else
      {
        directiveLexerToken = directiveLexem;
      }
    }

    /// <summary>
    /// Entered at a &lt;# left by LexTemplateText. It switches to VB code, skips the two marker
    /// characters and reads an optional kind character: '=' marks an expression, '+' a method block
    /// and '@' a directive. In parsing mode a directive goes straight back to text state, so its
    /// contents are not lexed as VB.
    /// </summary>
    protected int LexTemplateStartDirective()
    {
      this.State = stateNormal;
      currentPos += 2;

      currentTemplateBlock = TemplateBlock.Statement;

      if (currentPos < source.Length)
      {
        switch (source[currentPos])
        {
        case '=':
          currentTemplateBlock = TemplateBlock.Expression;
          break;
        case '+':
          // The first <#+ since Reset seeds the minimum with int.MaxValue so any real position
          // replaces it; later ones can only move it earlier. For example, blocks at (4,10) and
          // then (0,3) leave (0,3).
          if (!hasMethodBlocks)
          {
            methodBlockStartPosition.X = int.MaxValue;
            methodBlockStartPosition.Y = int.MaxValue;
          }
          if (this.CurrentPosition.Y < methodBlockStartPosition.Y
            || this.CurrentPosition.Y == methodBlockStartPosition.Y && this.CurrentPosition.X < methodBlockStartPosition.X)
          {
            methodBlockStartPosition.X = this.CurrentPosition.X;
            methodBlockStartPosition.Y = this.CurrentPosition.Y;
          }
          hasMethodBlocks = true;
          currentTemplateBlock = TemplateBlock.Method;
          break;
        case '@':
          currentTemplateBlock = TemplateBlock.Definition;
          if (parsingMode)
          {
            State = stateTemplateText;
          }
          break;
        // No kind character: stepping back cancels the increment below, so only the two characters
        // of <# are consumed.
        default:
          currentPos--;
          break;
        }

        currentPos++;
      }

      // Records a block start; IsTemplateBlock reads the list as alternating start and end points.
      if (parsingMode)
      {
        templateBlocks.Add(new Point(CurrentPosition.X, CurrentPosition.Y));
      }

      // A plain <# statement block is rejected once a <#+ block has been lexed; expressions and
      // directives are still accepted.
      if (parsingMode && currentTemplateBlock == TemplateBlock.Statement && hasMethodBlocks)
      {
        SyntaxError("Invalid block sequence");
      }

      return directiveLexerToken;
    }

    /// <summary>
    /// Scans literal text up to the next &lt;#, leaving it unconsumed and switching to the
    /// start-marker state, or up to the end of source. Either way the span read becomes a 201
    /// token. In parsing mode a #&gt; met inside text is recorded as a block end unless the last
    /// recorded point has the same position.
    /// </summary>
    protected int LexTemplateText()
    {
      for (; currentPos < source.Length; currentPos++)
      {
        if (currentPos < source.Length - 1)
        {
          if (source[currentPos  ] == '<' &&
              source[currentPos+1] == '#')
          {
            State = stateTemplateStartDirective;
            return 201;
          }

          if (source[currentPos  ] == '#' &&
              source[currentPos+1] == '>' && parsingMode)
          {
            if (templateBlocks.Count == 0 ||
                templateBlocks[templateBlocks.Count - 1].X != CurrentPosition.X ||
                templateBlocks[templateBlocks.Count - 1].Y != CurrentPosition.Y)
            {
              templateBlocks.Add(new Point(CurrentPosition.X, CurrentPosition.Y));
            }
          }
        }
      }

      State = stateTemplateText;
      return 201;
    }

    /// <summary>
    /// Emits one more directive token after an expression's #&gt; and then resumes template text;
    /// the state is set only in parsing mode.
    /// </summary>
    protected int LexExpressionEndDirective()
    {
      State = stateTemplateText;
      return directiveLexerToken;
    }

    /// <summary>
    /// Called for '#' in VB code. When '&gt;' follows, it records the block end, consumes #&gt; and
    /// returns to template text; an expression block in parsing mode goes to the expression-end
    /// state instead. Any other '#' goes to the base LexDefine.
    /// </summary>
    protected int LexTemplateEndDirective()
    {
      if (currentPos + 1 < source.Length && source[currentPos + 1] == '>')
      {
        if (parsingMode)
        {
          // An end already recorded at the same position is not added again, which keeps the list
          // in start/end pairs.
          if (templateBlocks.Count == 0 ||
              templateBlocks[templateBlocks.Count - 1].X != CurrentPosition.X ||
              templateBlocks[templateBlocks.Count - 1].Y != CurrentPosition.Y)
          {
            templateBlocks.Add(new Point(CurrentPosition.X, CurrentPosition.Y));
          }
        }

        currentPos += 2;
        State = stateTemplateText;

        if (parsingMode && currentTemplateBlock == TemplateBlock.Expression)
        {
          State = stateExpressionEndDirective;
        }

        return directiveLexerToken;
      }

      return LexDefine();
    }

    /// <summary>
    /// '&lt;' always triggers completion so CodeCompletion can offer T4 directive items; any other
    /// character follows the VB rules.
    /// </summary>
    public override bool IsCodeCompletionChar(char ch, byte style, ref int interval)
    {
      if (ch == '<')
      {
        return true;
      }

      return base.IsCodeCompletionChar(ch, style, ref interval);
    }

    /// <summary>
    /// Directive items are offered only when the character before the caret is '&lt;' and the caret
    /// is outside every recorded code block. Otherwise base VB completion runs with two
    /// adjustments.
    /// </summary>
    public override void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e)
    {
      if (position.X > 0 && !IsTemplateBlock(position) &&
          position.X > 0 && text[position.X - 1] == '<')
      {
        IListMembers members = CreateListMembers();
        IListMember member;
        IEnumerable completionItems;

        if (hasMethodBlocks && 
            (position.Y > methodBlockStartPosition.Y || 
              (position.Y == methodBlockStartPosition.Y && 
                position.X > methodBlockStartPosition.X)))
        {
          completionItems = t4CodeCompletion.Methods;
        }
        else
        {
          completionItems = t4CodeCompletion.MainMethod;
        }

        foreach (T4DirectiveCodeCompletionItem item in completionItems)
        {
          member = members.CreateListMember();
          // Name drops the first character of the item text, while DisplayText shows it whole.
          member.Name = item.Text.Substring(1);
          member.DisplayText = item.Text;
          member.Description = item.Description;
          members.Add(member);
        }

        members.ShowDescriptions = true;
        members.ShowResults = false;
        members.ShowQualifiers = false;
        // Start, display and end positions are all the caret position.
        e.StartPosition = position;
        e.DisplayPosition = position;
        e.EndPosition = position;
        e.Provider = members;
        e.Provider.UseHtmlFormatting = false;

        e.NeedShow = true;
      }
      else
      {
        CodeCompletionType placeType = e.CompletionType;
        base.CodeCompletion(text, textData, position, e);

        // After '.', the completion range ends at the caret rather than where the base completion
        // put it.
        if (e.KeyChar == '.')
        {
          e.EndPosition = position;
        }

        // A '>' typed where no completion context was found shows no list.
        if (placeType == CodeCompletionType.None &&
            e.KeyChar == '>')
        {
          e.NeedShow = false;
        }
      }
    }

    /// <summary>
    /// Smart indentation is off: both overloads return column 0.
    /// </summary>
    public override int GetSmartIndent(int index, bool autoIndent)
    {
      return 0;
    }

    protected override int GetSmartIndent(ISyntaxNodes nodes, int index, bool autoIndent)
    {
      return 0;
    }

    /// <summary>
    /// Builds the tree by hand: the root unit, then a TestNamespace node that stays on the stack
    /// while the Output class and the template class are added beneath it. The finally pop keeps
    /// the stack balanced if class parsing throws. A failed ClearStack or FixupRegions also makes
    /// the result false.
    /// </summary>
    protected override bool ParseUnit()
    {
      bool result = true;

      ISyntaxNode root = this.SyntaxTree.Root;
      root.NodeType = (int)NetNodeType.Unit;
      root.Position = Point.Empty;

      ISyntaxNode nameSpaceNode = new SyntaxNode(new Point(0, 0), this.TokenString, (int)NetNodeType.Namespace, SyntaxNodeOptions.AllowEmptyName);
      nameSpaceNode.Name = namespaceName;
      nameSpaceNode.Options |= SyntaxNodeOptions.Defined;
      this.AddNode(nameSpaceNode);
      this.SyntaxTree.Push(nameSpaceNode);

      AddCommonClasses();

      try
      {
        result = ParseTemplateClass();
      }
      finally
      {
        this.SyntaxTree.Pop();
      }

      nameSpaceNode.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y + 1);
      this.SyntaxTree.Root.Range.EndPoint = prevPosition;

      if (!this.ClearStack())
        result = false;
      if (!this.FixupRegions(this.SyntaxTree.Current))
        result = false;

      return result;
    }

    /// <summary>
    /// Declares a public partial Output class with the FileName, Extension, Enabled and indentation
    /// properties plus PopOutputRedirection and PushOutputRedirection(fileName). Three pushes (the
    /// class, PushOutputRedirection and its parameter list) are matched by three pops, so the tree
    /// returns to the namespace.
    /// </summary>
    protected void AddCommonClasses()
    {
      ISyntaxNode outputClass = new SyntaxNode(new Point(0, 0), "Output", (int)NetNodeType.ClassDef, SyntaxNodeOptions.AllowEmptyName);
      outputClass.Options |= SyntaxNodeOptions.Defined;
      outputClass.AddAttribute(new SyntaxAttribute(TokenPosition, "Modifier", "public"));
      outputClass.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Partial.ToString(), "partial"));
      this.AddNode(outputClass);
      this.SyntaxTree.Push(outputClass);

      AddNewProperty("FileName", "String");
      AddNewProperty("Extension", "String");
      AddNewProperty("Enabled", "Boolean");
      AddNewProperty("Indent", "Int32");
      AddNewProperty("IndentLiteral", "Char");
      AddNewProperty("IndentLength", "Int32");

      ISyntaxNode printRedirectRemMethod = GetNewMethodNode("PopOutputRedirection", "void");
      this.AddNode(printRedirectRemMethod);
      
      SyntaxNode printRedirectSetMethod = GetNewMethodNode("PushOutputRedirection", "void");
      this.AddNode(printRedirectSetMethod);
      this.SyntaxTree.Push(printRedirectSetMethod);

      ISyntaxNode methodParameterList = new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.ParameterList);
      this.AddNode(methodParameterList);
      this.SyntaxTree.Push(methodParameterList);
      SyntaxNode fileNameParameter = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), "fileName", (int)NetNodeType.Parameter);
      
      fileNameParameter.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", "String"));
      fileNameParameter.Options |= SyntaxNodeOptions.Used | SyntaxNodeOptions.Defined | SyntaxNodeOptions.BlockNode;
      this.AddNode(fileNameParameter);
      this.SyntaxTree.Pop();
      
      this.SyntaxTree.Pop();
      this.SyntaxTree.Pop();

      outputClass.Range.EndPoint = new Point(0, 0);
    }

    /// <summary>
    /// Adds a public property node of the given type under whatever node is on top of the tree
    /// stack.
    /// </summary>
    private void AddNewProperty(string name, string typeName)
    {
      SyntaxNode methodParameterList = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), name, (int)NetNodeType.Property);
      methodParameterList.AddAttribute(new SyntaxAttribute(TokenPosition, "Modifier", "public"));
      methodParameterList.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", typeName));
      methodParameterList.Options |= SyntaxNodeOptions.Used | SyntaxNodeOptions.Defined | SyntaxNodeOptions.BlockNode;
      this.AddNode(methodParameterList);
    }

    /// <summary>
    /// Builds a public method node with empty scope attributes but does not add it; the caller adds
    /// it and, where needed, pushes it.
    /// </summary>
    private SyntaxNode GetNewMethodNode(string name, string typeName)
    {
      SyntaxNode printRedirectRemMethod = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), name, (int)NetNodeType.MethodDef);
      printRedirectRemMethod.AddAttribute(new SyntaxAttribute(TokenPosition, "Modifier", "public"));
      printRedirectRemMethod.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", typeName));
      printRedirectRemMethod.AddAttribute(new SyntaxAttribute(TokenPosition, "Declaration_Scope", null));
      printRedirectRemMethod.AddAttribute(new SyntaxAttribute(TokenPosition, "Definition_Scope", null));
      printRedirectRemMethod.AddAttribute(new SyntaxAttribute(TokenPosition, "Definition_Scope_End", null));
      printRedirectRemMethod.Options |= SyntaxNodeOptions.Used | SyntaxNodeOptions.Defined | SyntaxNodeOptions.BlockNode;

      return printRedirectRemMethod;
    }

    /// <summary>
    /// Wraps the template in the partial TestClass; its end point is int.MaxValue in both
    /// coordinates, so the class spans the whole document.
    /// </summary>
    protected bool ParseTemplateClass()
    {
      bool result = true;

      ISyntaxNode classNode = new SyntaxNode(new Point(0, 0), this.TokenString, (int)NetNodeType.ClassDef, SyntaxNodeOptions.AllowEmptyName);
      classNode.Name = className;
      classNode.Options |= SyntaxNodeOptions.Defined;
      classNode.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Partial.ToString(), "partial"));
      this.AddNode(classNode);
      this.SyntaxTree.Push(classNode);

      try
      {
        result = ParseClassBody();
      }
      finally
      {
        this.SyntaxTree.Pop();
      }

      classNode.Range.EndPoint = new Point(Int32.MaxValue, Int32.MaxValue);

      return result;
    }

    /// <summary>
    /// Declares each template parameter as a public field, then adds TestMethod and an output
    /// property of type Output. Both sit at class level because TestMethod is pushed only
    /// afterwards. Statements from the start of the template fill TestMethod. If that succeeds, the
    /// base VB class-body parser reads the rest as class members.
    /// </summary>
    protected override bool ParseClassBody()
    {
      bool result = true;
      SyntaxNode methodNode;
      foreach (TemplateParserParameter parameter in templateParameters)
      {
        methodNode = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), parameter.Name, (int)NetNodeType.Field);
        methodNode.Name = parameter.Name; 
        methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Modifier", "public"));
        methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", parameter.TypeName));
        methodNode.Options |= SyntaxNodeOptions.Used | SyntaxNodeOptions.Defined | SyntaxNodeOptions.BlockNode;
        this.AddNode(methodNode);
      }
      methodNode = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), methodName, (int)NetNodeType.MethodDef);
      methodNode.Name = methodName; 
      methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Modifier", "public"));
      methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", "void"));
      methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Declaration_Scope", null));
      methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Definition_Scope", null));
      methodNode.AddAttribute(new SyntaxAttribute(TokenPosition, "Definition_Scope_End", null));
      methodNode.Options |= SyntaxNodeOptions.Used | SyntaxNodeOptions.Defined | SyntaxNodeOptions.BlockNode;
      this.AddNode(methodNode);
      AddNewProperty("output", "Output");

      this.SyntaxTree.Push(methodNode);

      try
      {
        result = ParseTemplateMethodStatementBlock();
      }
      finally
      {
        this.SyntaxTree.Pop();
      }

      methodNode.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y);

      if (result)
      {
        result = base.ParseClassBody();
      }

      return result;
    }

    /// <summary>
    /// Builds TestMethod as ParseClassBody does, but with the Outlining option and without the
    /// parameter fields or the output property.
    /// </summary>
    protected bool ParseTemplateMethod()
    {
      bool result = true;
      ISyntaxNode body;

      body = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), methodName, (int)NetNodeType.MethodDef);
      body.Name = methodName;
      body.Options |= SyntaxNodeOptions.Defined;

      body.AddAttribute(new SyntaxAttribute(TokenPosition, "Modifier", "public"));
      body.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", "void"));
      body.AddAttribute(new SyntaxAttribute(TokenPosition, "Declaration_Scope", null));
      body.AddAttribute(new SyntaxAttribute(TokenPosition, "Definition_Scope", null));
      body.AddAttribute(new SyntaxAttribute(TokenPosition, "Definition_Scope_End", null));
      body.Options |= SyntaxNodeOptions.Used | SyntaxNodeOptions.Defined | SyntaxNodeOptions.BlockNode | SyntaxNodeOptions.Outlining;
      this.AddNode(body);
      this.SyntaxTree.Push(body);

      try
      {
        result = ParseTemplateMethodStatementBlock();
      }
      finally
      {
        this.SyntaxTree.Pop();
      }

      body.Range.EndPoint = new Point(TokenPosition.X, TokenPosition.Y);

      return result;
    }

    /// <summary>
    /// Wraps the statements in a StatementBlock node that ends one line below the last token. A
    /// DefinitionScopeEnd found on the block is added again through AddAttribute after the block is
    /// popped.
    /// </summary>
    protected bool ParseTemplateMethodStatementBlock()
    {
      bool result = false;
      ISyntaxNode block = new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.StatementBlock);

      this.AddNode(block);
      this.SyntaxTree.Push(block);
      try
      {
        result = ParseTemplateMethodBlock();
      }
      finally
      {
        this.SyntaxTree.Pop();
      }
      block.Range.EndPoint = new Point(TokenPosition.X, TokenPosition.Y + 1);

      ISyntaxAttribute def = block.FindAttribute(SyntaxConsts.DefinitionScope);
      def = block.FindAttribute(SyntaxConsts.DefinitionScopeEnd);
      if (def != null)
      {
        AddAttribute(def);
      }

      return result;
    }

    /// <summary>
    /// Braces are optional. The block and definition scopes start at the first token, an opening
    /// LBrace must be matched by an RBrace, and an RBrace at the very start means no statements are
    /// parsed.
    /// </summary>
    protected bool ParseTemplateMethodBlock()
    {
      bool result = true;
      Point pos = TokenPosition;

      bool hasBrace = false;
      if (Token == (int)VbLexerToken.LBrace)
      {
        MoveNext();
        hasBrace = true;
      }

      AddAttribute(new SyntaxAttribute(pos, SyntaxConsts.BlockScope, null));
      AddAttribute(new SyntaxAttribute(pos, SyntaxConsts.DefinitionScope, null));

      if (Token != (int)VbLexerToken.RBrace && !ParseTemplateMethodStatementList())
      {
        result = false;
      }

      if (hasBrace)
      {
        if (Expected(VbLexerToken.RBrace))
        {
          AddAttribute(new SyntaxAttribute(prevPosition, SyntaxConsts.DefinitionScopeEnd, null));
        }
        else
        {
          result = false;
        }
      }

      return result;
    }

    /// <summary>
    /// Parses statements until end of input or until the lexer has met a &lt;#+ block, after which
    /// ParseClassBody hands the rest to the base class-body parser.
    /// </summary>
    protected bool ParseTemplateMethodStatementList()
    {
      bool result = true;

      while (!this.Eof && !hasMethodBlocks)
      {
        if (!ParseStatement())
        {
          result = false;
        }
      }

      return result;
    }

    /// <summary>
    /// Reads templateBlocks as (start, end) pairs; an odd final start is paired with int.MaxValue,
    /// so an unclosed block runs to the end. A position at or before a pair's start returns false
    /// at once, since points are appended in lexing order. Inside means after the start and up to
    /// one column past the end: with the pair (5,2)-(10,2), (8,2) and (11,2) are inside, (12,2)
    /// moves on to the next pair, and (5,2) is outside.
    /// </summary>
    private bool IsTemplateBlock(Point position)
    {
      int currentIndex = 0;

      while (currentIndex < templateBlocks.Count)
      {
        Point firstBlockPoint = templateBlocks[currentIndex++];
        Point lastBlockPoint = currentIndex < templateBlocks.Count ? templateBlocks[currentIndex++] : new Point(Int32.MaxValue, Int32.MaxValue);

        if (position.Y < firstBlockPoint.Y || (position.Y == firstBlockPoint.Y && position.X <= firstBlockPoint.X))
        {
          return false;
        }

        if ((firstBlockPoint.Y < position.Y && lastBlockPoint.Y > position.Y) ||
            (firstBlockPoint.Y == position.Y && firstBlockPoint.X < position.X && (position.Y < lastBlockPoint.Y || (position.Y == lastBlockPoint.Y && position.X <= lastBlockPoint.X + 1))) ||
            (position.Y == lastBlockPoint.Y && position.X <= lastBlockPoint.X + 1))
        {
          return true;
        }
      }

      return false;
    }

    #region Obsolete and unexpected
    
    /// <summary>
    /// Always returns -1 and leaves its ref arguments unchanged.
    /// </summary>
    public int GetNextToken(ref int state, string sourceText, ref int sourceOffset, int line)
    {
      return -1;
    }

    #endregion

    #region ICodeLexer Members

    public string Text
    {
      get { return base.Text; }
      set { base.Text = value; }
    }

    /// <summary>
    /// Returns the same empty array whatever delimiters are passed.
    /// </summary>
    public IList<char> GetSupportedDelimiters(string delimiters)
    {
      return delimitersArr;
    }

    private char[] delimitersArr = new char[0];

    /// <summary>
    /// Always yields an empty string.
    /// </summary>
    public string GetWord(object item, int position)
    {
      return string.Empty;
    }

    /// <summary>
    /// Every position counts as plain text.
    /// </summary>
    public bool IsPlainText(object item, int position, bool isCharTyped, bool isValid)
    {
      return true;
    }

    /// <summary>
    /// One lock object per parser instance, returned to any caller that asks.
    /// </summary>
    public object SyncObject
    {
      get { return syncObject; }
    }

    public bool UseNativeHighlighting
    {
      get { return true; }
    }

    private object syncObject = new object();

    #endregion


    #region IParameterization Members

    /// <summary>
    /// ParseClassBody turns each entry into a public field of TestClass, so parameters must be
    /// filled before a reparse to appear in the tree.
    /// </summary>
    List<TemplateParserParameter> IParameterization.TemplateParameters
    {
      get { return templateParameters; }
    }

    private List<TemplateParserParameter> templateParameters = new List<TemplateParserParameter>();
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Returns a fresh parser from the constructor; none of this instance's block positions or
    /// template parameters are carried over.
    /// </summary>
    object ICloneable.Clone()
    {
      return new VbTemplateParser();
    }

    #endregion
  }
}
