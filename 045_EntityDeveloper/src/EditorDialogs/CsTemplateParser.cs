/*
 * Provides syntax highlighting, parsing and code completion for text templates whose C# code sits
 * inside "<# ... #>" markers, by layering a template-aware lexer over the C# parser it extends.
 * The lexer moves between template-text, directive-start, normal-code and expression-end states.
 * In parsing mode it records where each code block starts and ends, and it turns "<#= x #>" into
 * the statement "x;". ParseUnit then wraps the code in a synthetic namespace that holds an Output
 * helper class and a template class. The template class's main method receives the statements
 * before the first "<#+" block, and later tokens are parsed as ordinary class members. The
 * recorded block positions and the first "<#+" position decide whether, and which, directive
 * completions appear after typing '<' outside code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using VelneNo.Syntax;
using VelneNo.Syntax.ResultsMembers;
using VelneNo.Syntax.Lexer;
using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Reflection;

using System.Windows.Forms;
using Devart.Shell.LanguageService;
using VelneNo.Syntax.Parsers;

namespace EntityDeveloper.EditorDialogs {
    /// <summary>
    /// Парсер языка.
    /// </summary>
    public class CsTemplateParser : CsParser, ICodeLexer, IParameterization, ICloneable {
        /// <summary>
        /// Lexer state numbers passed to RegisterLexerProc. States 5, 6 and 7 are the template
        /// states that GetLexerStyle paints with the template text style, while 0 is ordinary C#
        /// code.
        /// </summary>
        private static int stateNormal = 0;
        private static int stateTemplateText = 5;
        private static int stateTemplateStartDirective = 6;
        private static int stateExpressionEndDirective = 7;

        /// <summary>
        /// Names given to the synthetic namespace, class and main method that ParseUnit builds
        /// around the template code.
        /// </summary>
        private static string namespaceName = @"TestNamespace";
        private static string className = @"TestClass";
        private static string methodName = @"TestMethod";
        /// <summary>
        /// Token returned for directive markers outside parsing mode; GetLexerStyle maps it to the
        /// directive style.
        /// </summary>
        private static int directiveLexem = 1000;

        /// <summary>
        /// Token that directive markers actually return, chosen by SetParserMode: directiveLexem
        /// while highlighting, lexThrow while reparsing.
        /// </summary>
        private int directiveLexerToken;

        /// <summary>
        /// True only during ReparseText. It enables block recording, the "Invalid block sequence"
        /// error and the semicolon emitted at the end of expression blocks.
        /// </summary>
        private bool parsingMode;
        /// <summary>
        /// Positions recorded in parsing mode, read in pairs: each position just after a "&lt;#"
        /// opener is followed by the position of its closing "#&gt;". IsTemplateBlock relies on
        /// this alternation and on document order.
        /// </summary>
        private IList<Point> templateBlocks;

        private LexerProc lexTemplateTextStartDirectiveProc;
        private LexerProc lexTemplateTextProc;
        private LexerProc lexExpressionEndDirectiveProc;
        private LexerProc lexTemplateTextEndDirectiveProc;

        /// <summary>
        /// Earliest position of a "&lt;#+" block seen since the last Reset; meaningful only while
        /// hasMethodBlocks is true.
        /// </summary>
        private Point methodBlockStartPosition = Point.Empty;
        private bool hasMethodBlocks = false;

        /// <summary>
        /// Kind of the block most recently opened; LexTemplateEndDirective checks it to decide
        /// whether to emit a semicolon.
        /// </summary>
        private TemplateBlock currentTemplateBlock;
        /// <summary>
        /// Style indexes default to 10 until InitStyles replaces them with the indexes of the
        /// styles it adds.
        /// </summary>
        private int templateDirectiveStyle = 10;
        private int templateTextStyle = 10;

        private T4DirectiveCodeCompletion t4CodeCompletion;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public CsTemplateParser() {
            templateBlocks = new System.Collections.Generic.List<Point>();
            t4CodeCompletion = new T4DirectiveCodeCompletion();
        }

        /// <summary>
        /// Registers lexer procedures for the template states and hooks '#' in normal state so
        /// "#&gt;" can end a code block. A '#' not followed by '&gt;' still reaches the base
        /// preprocessor lexing through LexTemplateEndDirective.
        /// </summary>
        protected override void InitLexer() {
            base.InitLexer();

            // Starts in highlighting mode; only ReparseText switches parsing mode on.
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
        
        protected override void InitStyles() {
            base.InitStyles();

            // Adds the directive style, then gives a FloralWhite background to every style
            // registered so far, including the C# styles and the directive style. The TemplateText
            // style is added after the loop and keeps its own colors, so code regions stand out
            // from plain template text.
            AddStyle("TemplateDirectives", Color.Tomato, Color.White, FontStyle.Regular, true);
            // AddStyle appends, so the new style sits at the last index.
            templateDirectiveStyle = Scheme.Styles.Count - 1;
            foreach (ILexStyle lexStyle in Scheme.Styles) {
                lexStyle.BackColor = Color.FloralWhite;
            }

            AddStyle("TemplateText", Color.Gray, Color.White, FontStyle.Regular, true);
            templateTextStyle = Scheme.Styles.Count - 1;
        }

        /// <summary>
        /// Directive tokens get the directive style, any token lexed in a template state gets the
        /// template text style, and everything else falls back to C# coloring.
        /// </summary>
        protected override int GetLexerStyle(int token) {
            if (token == directiveLexem) {
                return this.templateDirectiveStyle;
            } else if (this.State == stateTemplateText || this.State == stateTemplateStartDirective || this.State == stateExpressionEndDirective) {
                return this.templateTextStyle;
            }

            return base.GetLexerStyle(token);
        }

        /// <summary>
        /// In parsing mode, directive markers return lexThrow, the same token that template text
        /// returns, so they are treated like the surrounding text rather than as code. Otherwise
        /// they return directiveLexem so the editor can color them.
        /// </summary>
        protected void SetParserMode(bool parsingMode) {
            this.parsingMode = parsingMode;

            if (parsingMode) {
                this.directiveLexerToken = (int)CsLexerToken.lexThrow;
            } else {
                this.directiveLexerToken = directiveLexem;
            }
        }

        /// <summary>
        /// Clears the per-parse block data and restarts lexing in template-text state, since a
        /// template begins with text rather than code.
        /// </summary>
        public override void Reset() {
          base.Reset();
          hasMethodBlocks = false;
          templateBlocks.Clear();
          State = stateTemplateText;
        }

        /// <summary>
        /// The finally block restores highlighting mode even when parsing throws, so later per-line
        /// ParseText calls keep producing directive tokens.
        /// </summary>
        public override void ReparseText() {
          SetParserMode(true);
          try {
            base.ReparseText();
          } finally {
            SetParserMode(false);
          }
        }

        /// <summary>
        /// Reparses the whole document regardless of the given text, then reports whether a syntax
        /// node exists at the position.
        /// </summary>
        public override bool ReparseBlock(Point position, string text,
          out ISyntaxNode node, CodeCompletionType completionType) {
          ReparseText();
          node = GetNodeAt(position);
          return node != null;
        }


        /// <summary>
        /// The first line always starts in template-text state, whatever state the caller passes;
        /// other lines start from the state that is passed in.
        /// </summary>
        public override int ParseText(int state, int line, string str, ref short[] colorData) {
          int initialState = state;
          if (line == 0) {
            initialState = stateTemplateText;
          }
          return base.ParseText(initialState, line, str, ref colorData);
        }

        /// <summary>
        /// Runs in stateTemplateStartDirective with currentPos on the '&lt;' of "&lt;#". It skips
        /// both marker characters, classifies the block by the next character and, in parsing mode,
        /// records the position after the opener as a block start. Example: for "&lt;#= Name #&gt;"
        /// the position moves to '=', the block becomes Expression, and one more step lands after
        /// '='.
        /// </summary>
        protected int LexTemplateStartDirective() {
          
          //Base lexer must be skipped
          State = stateNormal;
          currentPos += 2;

          // Statement is the kind used for a plain "<#" opener.
          currentTemplateBlock = TemplateBlock.Statement;
          if (currentPos < source.Length) {
            char directiveTypeChar = source[currentPos];
            switch (directiveTypeChar) {
              case '=':
                currentTemplateBlock = TemplateBlock.Expression;
                break;
              case '+':
                // The first "<#+" since Reset must replace whatever earliest position is left
                // over, so the stored point is first set to the maximum.
                if (!hasMethodBlocks) {
                  methodBlockStartPosition.X = int.MaxValue;
                  methodBlockStartPosition.Y = int.MaxValue;
                }

                // Keeps the earliest "<#+" position by comparing the line first, then the column.
                if ((CurrentPosition.Y < methodBlockStartPosition.Y) ||
                  ((CurrentPosition.Y == methodBlockStartPosition.Y) && (CurrentPosition.X < methodBlockStartPosition.X))) {
                  methodBlockStartPosition.X = CurrentPosition.X;
                  methodBlockStartPosition.Y = CurrentPosition.Y;
                }
                hasMethodBlocks = true;
                currentTemplateBlock = TemplateBlock.Method;
                break;
              // "<#@" directives are not code. In parsing mode the lexer returns to template-text
              // state, so the directive body is skipped as text and its "#>" is recorded by
              // LexTemplateText.
              case '@':
                currentTemplateBlock = TemplateBlock.Definition;
                if (parsingMode) {
                  State = stateTemplateText;
                }
                break;
              default:
                // For a plain "<#", this decrement cancels the increment below, so the character
                // after the marker is not consumed. Example: "<#x" leaves currentPos on 'x'.
                currentPos--;
                break;
            }
            currentPos++;
          }

          if (parsingMode) {
            templateBlocks.Add(new Point(CurrentPosition.X, CurrentPosition.Y));
          }

          // A plain statement block after any "<#+" block is reported, because tokens after the
          // first "<#+" are parsed as class members, not as statements of the main method.
          if (parsingMode && currentTemplateBlock == TemplateBlock.Statement && hasMethodBlocks) {
            SyntaxError("Invalid block sequence");
          }

          return directiveLexerToken;
        }

        /// <summary>
        /// Consumes template text up to the next "&lt;#" and switches to the directive-start state
        /// with currentPos left on '&lt;'. If no opener is found, the rest of the line is consumed
        /// and the state stays template text, so the next line continues as text.
        /// </summary>
        protected int LexTemplateText() {

          while (currentPos < source.Length) {
            if (currentPos < source.Length - 1) {
              if (source[currentPos] == '<' && source[currentPos + 1] == '#') {
                State = stateTemplateStartDirective;
                return (int)CsLexerToken.lexThrow;
              } else
                if (source[currentPos] == '#' && source[currentPos + 1] == '>' && parsingMode) {
                  if ((templateBlocks.Count == 0) || (templateBlocks[templateBlocks.Count - 1].X != CurrentPosition.X)
                  || (templateBlocks[templateBlocks.Count - 1].Y != CurrentPosition.Y)) {
                    templateBlocks.Add(new Point(CurrentPosition.X, CurrentPosition.Y));
                  }
                }
            }
            currentPos++;
          }
          State = stateTemplateText;
          return (int)CsLexerToken.lexThrow;
        }

        /// <summary>
        /// Second half of an expression block's end: after the synthetic semicolon, this state
        /// emits the directive token and returns to template text.
        /// </summary>
        protected int LexExpressionEndDirective() {
          State = stateTemplateText;
          return directiveLexerToken;
        }

        /// <summary>
        /// Reached on '#' in normal state. On "#&gt;" it records the block end (skipping a
        /// duplicate of the last recorded point), skips both characters and returns to template
        /// text. In parsing mode an Expression block instead yields a semicolon and defers the
        /// directive token to stateExpressionEndDirective, so "&lt;#= Name #&gt;" reaches the
        /// parser as "Name;".
        /// </summary>
        protected int LexTemplateEndDirective() {
          if ((currentPos + 1 < source.Length) && (source[currentPos + 1] == '>')) {
            if (parsingMode) {
              if ((templateBlocks.Count == 0) || (templateBlocks[templateBlocks.Count - 1].X != CurrentPosition.X)
                || (templateBlocks[templateBlocks.Count - 1].Y != CurrentPosition.Y)) {
                templateBlocks.Add(new Point(CurrentPosition.X, CurrentPosition.Y));
              }
            }
            currentPos += 2;
            State = stateTemplateText;
            if (parsingMode && currentTemplateBlock == TemplateBlock.Expression) {
              State = stateExpressionEndDirective;
              return (int)CsLexerToken.semCol;
            }
            return directiveLexerToken;
          }
          // Any other '#' is lexed by the base lexer as a C# preprocessor directive.
          return base.LexDefine();
        }

        public override bool IsCodeCompletionChar(char ch, byte style, ref int interval) {
            // '<' triggers completion so that typing the start of a "<#" marker can offer
            // directive items.
            if (ch == '<') {
                return true;
            }

            return base.IsCodeCompletionChar(ch, style, ref interval);
        }

        public override void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e) {
            // When the character before the caret is '<' and the caret is outside every recorded
            // code block, this shows template directive items instead of C# members. It uses the
            // Methods list if the caret lies after the first "<#+" block, otherwise the MainMethod
            // list. Everything else goes to the base C# completion.
            if (position.X > 0 && !IsTemplateBlock(position) &&
              position.X > 0 && text[position.X - 1] == '<') {
                IListMembers items = CreateListMembers();
                if (hasMethodBlocks &&  //Method
                  ((position.Y > methodBlockStartPosition.Y) ||
                  ((position.Y == methodBlockStartPosition.Y) && (position.X > methodBlockStartPosition.X)))) {
                    foreach (T4DirectiveCodeCompletionItem item in t4CodeCompletion.Methods) {
                        IListMember member = items.CreateListMember();
                        // The inserted name omits the first character of the item text, while the
                        // list shows the full text.
                        member.Name = item.Text.Substring(1);
                        member.DisplayText = item.Text;
                        member.Description = item.Description;
                        items.Add(member);
                    }
                } else { //MainMethod
                  foreach (T4DirectiveCodeCompletionItem item in t4CodeCompletion.MainMethod) {
                    IListMember member = items.CreateListMember();
                    member.Name = item.Text.Substring(1);
                    member.DisplayText = item.Text;
                    member.Description = item.Description;
                    items.Add(member);
                  }
                }

                items.ShowDescriptions = true;
                items.ShowResults = false;
                items.ShowQualifiers = false;
                // Start, display and end are all the caret position, so the completion range is
                // empty at the caret.
                e.StartPosition = position;
                e.DisplayPosition = position;
                e.EndPosition = position;
                e.Provider = items;
                e.Provider.UseHtmlFormatting = false;
                e.NeedShow = true;

            } else {
                CodeCompletionType prevCompletionType = e.CompletionType;
                base.CodeCompletion(text, textData, position, e);

                // After '.', the end of the completion range is pinned to the caret.
                if (e.KeyChar == '.') {
                    e.EndPosition = position;
                }
                // '>' with no completion in progress opens no list, so typing the '>' of "#>"
                // shows nothing.
                if (prevCompletionType == CodeCompletionType.None && e.KeyChar == '>') {
                    e.NeedShow = false;
                }
            }
        }

        /// <summary>
        /// Both overloads turn off smart indentation by always returning column 0.
        /// </summary>
        public override int GetSmartIndent(int index, bool autoIndent) {
            return 0;
        }

        protected override int GetSmartIndent(ISyntaxNodes nodes, int index, bool autoIndent) {
            return 0;
        }
        
        /// <summary>
        /// Builds the synthetic tree: a root Unit, then namespace TestNamespace holding the Output
        /// class and the template class. Pushes and pops on SyntaxTree must stay balanced, and the
        /// finally block pops the namespace even when ParseTemplateClass throws. A false ClearStack
        /// or FixupRegions marks the parse as failed without stopping it.
        /// </summary>
        protected override bool ParseUnit() {
          bool result = true;
          ISyntaxNode rootNode = SyntaxTree.Root;
          rootNode.NodeType = (int)NetNodeType.Unit;
          rootNode.Position = Point.Empty;
          ISyntaxNode namespaceNode =
            new SyntaxNode(
            new Point(0, 0), TokenString, (int)NetNodeType.Namespace,
            SyntaxNodeOptions.NamedNode);
          namespaceNode.Name = namespaceName;
          namespaceNode.Options |= SyntaxNodeOptions.Root;
          AddNode(namespaceNode);
          SyntaxTree.Push(namespaceNode);
          AddCommonClasses();
          try {
            result = ParseTemplateClass();
          } finally {
            SyntaxTree.Pop();
            
          }
          // The namespace range ends one line past the last token.
          namespaceNode.Range.EndPoint =
            new Point(TokenPosition.X, TokenPosition.Y + 1);
          SyntaxTree.Root.Range.EndPoint = prevPosition;
          if (!ClearStack()) {
            result = false;
          }
          if (!FixupRegions(SyntaxTree.Current)) {
            result = false;
          }
          return result;
        }

        /// <summary>
        /// Adds a public partial Output class to the tree as if it were declared in source. It has
        /// six properties and the methods PopOutputRedirection and PushOutputRedirection(String
        /// fileName).
        /// </summary>
        protected void AddCommonClasses() {
          ISyntaxNode outputClassNode =
            new SyntaxNode(
            new Point(0, 0), "Output", (int)NetNodeType.Class,
            SyntaxNodeOptions.NamedNode);
          outputClassNode.Options |= SyntaxNodeOptions.Root;
          outputClassNode.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Modifier", "public"));
          outputClassNode.AddAttribute(new SyntaxAttribute(TokenPosition,
            NetNodeType.Partial.ToString(), "partial"));

          AddNode(outputClassNode);
          SyntaxTree.Push(outputClassNode);
          AddNewProperty("FileName", "String");
          AddNewProperty("Extension", "String");
          AddNewProperty("Enabled", "Boolean");
          AddNewProperty("Indent", "Int32");
          AddNewProperty("IndentLiteral", "Char");
          AddNewProperty("IndentLength", "Int32");
          AddNode(GetNewMethodNode("PopOutputRedirection", "void"));
          ISyntaxNode method = GetNewMethodNode("PushOutputRedirection", "void");
          AddNode(method);
          // Pushes the class, the method and the parameter list in turn so the parameter nests
          // under PushOutputRedirection; the three pops below unwind them in reverse order.
          SyntaxTree.Push(method);
          ISyntaxNode parameters = new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.Parameters);
          AddNode(parameters);
          SyntaxTree.Push(parameters);
          ISyntaxNode parameter =
            new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y), "fileName", (int)NetNodeType.Parameter);
          parameter.AddAttribute(new SyntaxAttribute(TokenPosition, "Type", "String"));
          parameter.Options |= (SyntaxNodeOptions.WellFormed | SyntaxNodeOptions.NamedNode | SyntaxNodeOptions.ExpandableNode);
          AddNode(parameter);
          SyntaxTree.Pop();
          SyntaxTree.Pop();
          SyntaxTree.Pop();
          // The class gets an empty range at the origin because it has no source text.
          outputClassNode.Range.EndPoint = new Point(0, 0);
        }

        /// <summary>
        /// Adds a public property node of the given type name under the current node.
        /// </summary>
        private void AddNewProperty(string name, string typeName) {
          ISyntaxNode node =
            new SyntaxNode(
            new Point(TokenPosition.X, TokenPosition.Y), name, (int)NetNodeType.Property);
          node.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Modifier", "public"));
          node.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Type", typeName));
          node.Options |= (SyntaxNodeOptions.WellFormed | SyntaxNodeOptions.NamedNode | SyntaxNodeOptions.ExpandableNode);
          AddNode(node);
        }

        /// <summary>
        /// Creates, without adding, a public method node with empty scope attributes; the caller
        /// adds it and may push it to give it children.
        /// </summary>
        private SyntaxNode GetNewMethodNode(string name, string typeName) {
          SyntaxNode method =
            new SyntaxNode(
            new Point(TokenPosition.X, TokenPosition.Y), name, (int)NetNodeType.Method);
          method.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Modifier", "public"));
          method.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Type", typeName));
          method.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Declaration_Scope", null));
          method.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Definition_Scope", null));
          method.AddAttribute(new SyntaxAttribute(TokenPosition,
            "Definition_Scope_End", null));
          method.Options |= (SyntaxNodeOptions.WellFormed | SyntaxNodeOptions.NamedNode | SyntaxNodeOptions.ExpandableNode);
          return method;
        }

        protected bool ParseTemplateClass() {
            bool result = true;
            ISyntaxNode classNode =
                new SyntaxNode(
                new Point(0, 0), TokenString, (int)NetNodeType.Class,
                SyntaxNodeOptions.NamedNode);
            classNode.Name = className;
            classNode.Options |= SyntaxNodeOptions.Root;
            classNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              NetNodeType.Partial.ToString(), "partial"));
            AddNode(classNode);
            SyntaxTree.Push(classNode);
            try {
                result = ParseClassBody();
            } finally {
                SyntaxTree.Pop();
            }
            // The template class range is set to the maximum point so it spans the whole document.
            classNode.Range.EndPoint =
                new Point(int.MaxValue, int.MaxValue);
            return result;
        }

        /// <summary>
        /// Builds the class members in order: a public field for each template parameter, an
        /// "output" property of type Output, and the main method TestMethod. TestMethod receives
        /// the statements lexed before the first "&lt;#+" block. Only if that succeeds does the
        /// base class parse the remaining tokens as ordinary class members.
        /// </summary>
        protected override bool ParseClassBody() {
            bool result = true;
            // templateParameters is exposed through IParameterization.TemplateParameters; an empty
            // list adds no fields.
            foreach (TemplateParserParameter parameter in this.templateParameters) {
              ISyntaxNode fieldNode = new SyntaxNode(new Point(TokenPosition.X, TokenPosition.Y),
                  parameter.Name, (int)NetNodeType.Field);
              fieldNode.Name = parameter.Name;
              fieldNode.AddAttribute(new SyntaxAttribute(TokenPosition,
                  "Modifier", "public"));
              fieldNode.AddAttribute(new SyntaxAttribute(TokenPosition,
                  "Type", parameter.TypeName));
              fieldNode.Options |= (SyntaxNodeOptions.WellFormed | SyntaxNodeOptions.NamedNode | SyntaxNodeOptions.ExpandableNode);
              AddNode(fieldNode);
            }

            AddNewProperty("output", "Output");
            ISyntaxNode mainMethodNode =
              new SyntaxNode(
              new Point(TokenPosition.X, TokenPosition.Y), methodName, (int)NetNodeType.Method);
            mainMethodNode.Name = methodName;
            mainMethodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Modifier", "public"));
            mainMethodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Type", "void"));
            mainMethodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Declaration_Scope", null));
            mainMethodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Definition_Scope", null));
            mainMethodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Definition_Scope_End", null));
            mainMethodNode.Options |= (SyntaxNodeOptions.WellFormed | SyntaxNodeOptions.NamedNode | SyntaxNodeOptions.ExpandableNode);
            AddNode(mainMethodNode);
            SyntaxTree.Push(mainMethodNode);
            try {
                result = ParseTemplateMethodStatementBlock();
            } finally {
                SyntaxTree.Pop();
            }
            mainMethodNode.Range.EndPoint =
            new Point(TokenPosition.X, TokenPosition.Y);
            if (result) {
                result = base.ParseClassBody();
            }
            return result;
        }

        protected bool ParseTemplateMethod() {
            // In Cs syntax, a method is defined as follows
            //
            //      DocumentationComment? MethodModifiers? MethodTypeParameterList? ReturnType MemberName MethodParameters

            bool result = true;
            // The return node.
            //
            ISyntaxNode methodNode =
                new SyntaxNode(
                new Point(TokenPosition.X, TokenPosition.Y), methodName, (int)NetNodeType.Method);
            methodNode.Name = methodName;
            methodNode.Options |= SyntaxNodeOptions.Root;
            methodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Modifier", "public"));
            methodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Type", "void"));
            methodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Declaration_Scope", null));
            methodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Definition_Scope", null));
            methodNode.AddAttribute(new SyntaxAttribute(TokenPosition,
              "Definition_Scope_End", null));
            methodNode.Options |= (SyntaxNodeOptions.WellFormed | SyntaxNodeOptions.NamedNode | SyntaxNodeOptions.ExpandableNode | SyntaxNodeOptions.Outlining);
            AddNode(methodNode);
            SyntaxTree.Push(methodNode);
            try {
                result = ParseTemplateMethodStatementBlock();
            } finally {
                SyntaxTree.Pop();
            }
            methodNode.Range.EndPoint =
            new Point(TokenPosition.X, TokenPosition.Y);
            return result;
        }

        /// <summary>
        /// Wraps the body in a StatementList node whose range ends one line past the last token.
        /// </summary>
        protected bool ParseTemplateMethodStatementBlock() {
            // Grammar:
            // '{' <statements> '}'
            //
            bool result = false;

            SyntaxNode statementList =
            new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.StatementList);

            AddNode(statementList);
            SyntaxTree.Push(statementList);
            try {
                result = ParseTemplateMethodBlock();
            } finally {
                SyntaxTree.Pop();
            }

            statementList.Range.EndPoint = new Point(TokenPosition.X, TokenPosition.Y + 1);

            ISyntaxAttribute attr = statementList.FindAttribute(SyntaxConsts.DefinitionScope);
            attr = statementList.FindAttribute(SyntaxConsts.DefinitionScopeEnd);
            if (null != attr) {
                AddAttribute(attr);
            }
            return result;
        }

        /// <summary>
        /// Braces are optional: a leading '{' is consumed if present, and only then is a closing
        /// '}' required. The scope attributes are placed at the position of the first token.
        /// </summary>
        protected bool ParseTemplateMethodBlock() {
            // Grammar:
            // '{' [<statements>] '}'

            bool result = true;

            Point bodyPoint = TokenPosition;
            bool parenths = false;

            if (Token == (int)CsLexerToken.lbrace) {
              MoveNext();
              parenths = true;
            }

            AddAttribute(new SyntaxAttribute(bodyPoint, SyntaxConsts.BlockScope, null));
            AddAttribute(new SyntaxAttribute(bodyPoint, SyntaxConsts.DefinitionScope, null));
            //Is '}' met ?
            if ((Token != (int)CsLexerToken.rbrace) &&
                !ParseTemplateMethodStatementList()) {
                result = false;
            }

            if (parenths) {
              if (Expected(CsLexerToken.rbrace)) {
                AddAttribute(new SyntaxAttribute(prevPosition, SyntaxConsts.DefinitionScopeEnd, null));
              } else {
                result = false;
              }
            }
            return result;
        }

        /// <summary>
        /// Parses statements until end of input or until the lexer has seen a "&lt;#+" opener. At
        /// that point hasMethodBlocks becomes true and control returns, so ParseClassBody can pass
        /// the remaining tokens to the member parser.
        /// </summary>
        protected bool ParseTemplateMethodStatementList() {
            // Grammar:
            // <statements> := <statement>+
            //
            // Where statement is defined as follows:

            // <statement>  := <block> | <local_variable_declaration> ';' | <named_loop> | <expression> ';' | <defin_expression>
            //              | <selection_statement> | <unamed_loop> | <jump> ';' | '#' <block> |
            //              | <label_statement> | <exp_statement> | <fixed_block> | <try_block>
            //              | <lock_block> | <using_block> | <checked_block> | <unsafe_block> | <ambgious_expression>
            bool result = true;

            while (!Eof && !hasMethodBlocks) {
                if (!ParseStatement()) {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Treats templateBlocks as start/end pairs in document order and returns true when the
        /// position lies after a start and no more than one column past its end; a start without an
        /// end extends to the maximum point. Because blocks are ordered, a position at or before a
        /// start ends the search. Example: with blocks (2,0) and (10,0), position (5,0) is inside,
        /// (11,0) is still inside because of the one-column allowance, and (1,0) and (12,0) are
        /// outside.
        /// </summary>
        private bool IsTemplateBlock(Point position) {
            int currentBlock = 0;
            while (currentBlock < templateBlocks.Count) {
                Point start = templateBlocks[currentBlock++];
                Point end = (currentBlock < templateBlocks.Count) ? templateBlocks[currentBlock++] : new Point(int.MaxValue, int.MaxValue);

                if ((position.Y < start.Y) || ((position.Y == start.Y) && (position.X <= start.X))) {
                    return false;
                }

                if (((start.Y < position.Y) && (end.Y > position.Y)) ||
                  ((start.Y == position.Y) && (start.X < position.X) && ((position.Y < end.Y) || ((position.Y == end.Y) && (position.X <= end.X + 1)))) ||
                  ((position.Y == end.Y) && (position.X <= end.X + 1))) {
                    return true;
                }
            }
            return false;
        }

        #region ICodeLexer
        /// <summary>
        /// The ICodeLexer members are minimal: no token stream, no delimiters, no words, every
        /// position counts as plain text, and Text maps to the parser's own text.
        /// </summary>
        int ICodeLexer.GetNextToken(ref int state, string sourceText, ref int sourceOffset, int line) {
            return -1;
        }

        string ICodeLexer.Text {
            get { return Text; }
            set { Text = value; }
        }

        IList<char> ICodeLexer.GetSupportedDelimiters(string delimiters) {
            return delimitersArr;
        }

        string ICodeLexer.GetWord(object item, int position) {
            return string.Empty;
        }

        bool ICodeLexer.IsPlainText(object item, int position, bool isCharTyped, bool isValid) {
            return true;
        }

        char[] delimitersArr = new char[0];

        object syncObject = new object();
        object ICodeLexer.SyncObject {
            get { return this.syncObject; }
        }

        event EventHandler ICodeLexer.EnabledChanged {
          add { this.EnabledChanged += value; }
          remove { this.EnabledChanged -= value; }
        }

        /// <summary>
        /// Returns true here, whereas LanguageParser returns false.
        /// </summary>
        bool ICodeLexer.UseNativeHighlighting {
            get { return true; }
        }
        #endregion

        List<TemplateParserParameter> templateParameters = new List<TemplateParserParameter>();
        List<TemplateParserParameter> IParameterization.TemplateParameters {
          get { return templateParameters; }
        }

        /// <summary>
        /// Returns a fresh parser, so template parameters and recorded block state are not carried
        /// over.
        /// </summary>
        object ICloneable.Clone() {
          return new CsTemplateParser();
        }
    }
}
