/*
 * Hosts a text editor that picks how much language analysis to run based on document size, and
 * keeps a navigation bar of types and members in step with the caret. Size limits move the editor
 * between three modes: a full parser, a scheme-driven lexer that only highlights, or no lexer at
 * all. SetLanguage is the single place that replaces the lexer. When a full parser is installed,
 * its reparse event refills the two navigation combos, and caret moves reselect their entries. The
 * class also passes outlining events on, exposes comment/uncomment and completion commands, and
 * forwards focus, painting and coordinate calls to the inner edit control.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

using Devart.Common;

using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Syntax;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax.CodeCompletion;


namespace Devart.Shell
{
  /// <summary>
  /// Wraps the inner syntax edit control from the base class and implements the editor interfaces
  /// on top of it. Language and parsing mode live in languageType and parsingType, and only
  /// SetLanguage should change both together.
  /// </summary>
  internal class SyntaxEditor : TextEditor, ICollapsableEditor, ISyntaxEditor, ICodeEditor, ITextEditor, IIntellisenseProvider
  {
    // image indexes
    private const int cClassImage = 0;
    private const int cConstImage = 1;
    private const int cDelegateImage = 2;
    private const int cEnumImage = 3;
    private const int cEventImage = 4;
    private const int cFieldImage = 5;
    private const int cInterfaceImage = 6;
    private const int cMethodImage = 7;
    private const int cPropImage = 8;
    private const int cStructImage = 9;
    private const int cImageDelta = 10;
    /// <summary>
    /// Full uses a language parser with a syntax tree, Lexer uses a scheme file for highlighting
    /// only, and None disables highlighting.
    /// </summary>
    private enum ParsingType { Full, Lexer, None };
    /// <summary>
    /// Both limits are in bytes. They stay 0 until a caller sets them through the public
    /// properties, which recompute the mode.
    /// </summary>
    private int syntaxHighlightMaxSize;
    private int advancedTextEditorFeaturesMaxSize;
    private NavigationBar navBar;
    private ImageList imageList;
    /// <summary>
    /// Nonzero while UpdateCombo changes a selection in code, so ComboSelectedIndexChanged does not
    /// move the caret in response.
    /// </summary>
    private int updateCount;
    private LanguageTypes languageType;
    private ParsingType parsingType;
    /// <summary>
    /// One font shared by every instance for drawing combo item text.
    /// </summary>
    private static Font combosFont = new Font("Tahoma", 8F);

    public SyntaxEditor() : base()
    {
      // Set before InitializeComponent, because that method reads ShowNavigationBar to set the
      // bar's starting visibility.
      SetProperty("AllowNavigationBar", true);
      InitializeComponent();

      // The editor starts with no language and no lexer. The first text change or LanguageType
      // assignment chooses a mode.
      languageType = LanguageTypes.None;
      parsingType = ParsingType.None;

      syntaxEdit.SourceStateChanged += SourceStateChanged;
      syntaxEdit.CustomDraw += SyntaxEditCustomDraw;

      syntaxEdit.SyntaxPaint.SyntaxErrorsHints = false;
      syntaxEdit.Scrolling.DisableRedrawOnScrolling = true;
      
      // collapsing region support
      CustomOutlining co = syntaxEdit.Outlining as CustomOutlining;
      // Outlining events are forwarded only when the inner control uses CustomOutlining, since
      // that type declares them.
      if (CanOutlining && co != null)
      {
        co.BeforeCollapseChanged += EditBeforeCollapseChanged;
        co.AfterCollapseChanged += EditAfterCollapseChanged;
        co.RegionScanCompleted += EditRegionScanCompeted;
      }
    }

    #region Accessors
    internal override bool ShowNavigationBar
    {
      get
      {
        return base.ShowNavigationBar;
      }
      set
      {
        // The bar can show only while the current lexer is a full parser, because only a parser
        // yields the syntax tree that fills the combos.
        if (syntaxEdit != null)
          navBar.Visible = syntaxEdit.Source.Lexer is ISyntaxParser ? value : false;
        base.ShowNavigationBar = value;
      }
    }

    internal override bool HideNavigationBarIfEmpty
    {
      get
      {
        return base.HideNavigationBarIfEmpty;
      }
      set
      {
        base.HideNavigationBarIfEmpty = value;
        // This can hide the bar when it becomes empty but never shows it, because the result is
        // ANDed with the current visibility. TextReparsed and SetLanguage handle showing it again.
        if (navBar != null)
          navBar.Visible = ((!value || navBar.CbTypes.Items.Count != 0 || navBar.CbMembers.Items.Count != 0) && navBar.Visible);
      }
    }
    #endregion

    #region Protected
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      // Every text edit re-checks the size limits, so typing past a limit switches the parsing
      // mode right away.
      CheckParsingType(LanguageType);
    }

    protected override void CreateSyntaxEdit()
    {
      base.CreateSyntaxEdit();
      syntaxEdit.BorderStyle = EditBorderStyle.None;
    }
    #endregion

    #region Private
    /// <summary>
    /// Moves one step between modes by comparing the text size with the two limits. Upward moves
    /// happen as soon as a limit is exceeded, but downward moves need the size to fall 1024 bytes
    /// below it, so edits near a limit do not flip the mode back and forth. Example: with
    /// AdvancedTextEditorFeaturesMaxSize 100000, Full drops to Lexer at 50001 chars (100002 bytes)
    /// and returns to Full only below 98976 bytes, that is at 49487 chars or fewer.
    /// </summary>
    private void CheckParsingType(LanguageTypes languageType)
    {
      // Cant use Encoding.Default.GetByteCount - too low performance
      int documentSizeInBytes = this.TextLength * 2;
      switch (parsingType)
      {
        case ParsingType.Full:
          if (documentSizeInBytes > SyntaxHighlightMaxSize)
          {
            SetLanguage(languageType, ParsingType.None);
            return;
          }
          if (documentSizeInBytes > AdvancedTextEditorFeaturesMaxSize)
          {
            SetLanguage(languageType, ParsingType.Lexer);
            return;
          }
          break;
        case ParsingType.Lexer:
          if (documentSizeInBytes > SyntaxHighlightMaxSize)
          {
            SetLanguage(languageType, ParsingType.None);
            return;
          }
          if (documentSizeInBytes < AdvancedTextEditorFeaturesMaxSize - 1024)
          {
            SetLanguage(languageType, ParsingType.Full);
            return;
          }
          break;
        case ParsingType.None:
          // From None the checks run from richest mode to poorest, so a small document jumps
          // straight to Full without passing through Lexer.
          if (documentSizeInBytes < AdvancedTextEditorFeaturesMaxSize - 1024)
          {
            SetLanguage(languageType, ParsingType.Full);
            return;
          }
          if (documentSizeInBytes < SyntaxHighlightMaxSize - 1024)
            SetLanguage(languageType, ParsingType.Lexer);
          break;
      }
    }

    private void InitializeComponent()
    {
      this.navBar = new Devart.Shell.NavigationBar();
      this.imageList = new System.Windows.Forms.ImageList();
      this.navBar.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlCombo
      // 
      this.navBar.Dock = System.Windows.Forms.DockStyle.Top;
      this.navBar.Name = "pnlCombo";
      this.navBar.Visible = this.ShowNavigationBar;
      this.navBar.CbMembers.SelectedIndexChanged += new System.EventHandler(this.ComboSelectedIndexChanged);
      this.navBar.CbMembers.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboDrawItem);
      this.navBar.CbMembers.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.ComboFormatEditValue);
      this.navBar.CbTypes.SelectedIndexChanged += new System.EventHandler(this.ComboSelectedIndexChanged);
      this.navBar.CbTypes.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboDrawItem);
      this.navBar.CbTypes.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.ComboFormatEditValue);
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Magenta;
      this.imageList.Images.AddStrip(Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Images.SyntaxEditor.bmp")));
      // 
      // SyntaxEditor
      // 
      this.Controls.Add(this.navBar);
      this.navBar.ResumeLayout(false);
      this.ResumeLayout(false);
      ServiceManager.Windows.AdjustControlsStyle(this.navBar);
      components.Add(navBar.CbMembers);
      components.Add(navBar.CbTypes);
      navBar.Height = navBar.CbTypes.Height + 4;
    }

    /// <summary>
    /// Raised by a full parser after each reparse. It rebuilds both combos from the new tree and
    /// then decides whether the bar should be shown.
    /// </summary>
    private void TextReparsed(object sender, EventArgs e)
    {
      if (syntaxEdit.Lexer is ISyntaxParser)
      {
        FillCombo(navBar.CbTypes, syntaxEdit.Lexer as ISyntaxParser);
        FillCombo(navBar.CbMembers, syntaxEdit.Lexer as ISyntaxParser);
        // The bar should show when either combo has entries, or when empty bars are not to be
        // hidden.
        bool visible = navBar.CbTypes.Items.Count != 0 || navBar.CbMembers.Items.Count != 0 || !this.HideNavigationBarIfEmpty;
        // Visibility changes only when the value differs and the bar is enabled at all, so most
        // reparses cost no relayout.
        if (navBar.Visible != visible && ShowNavigationBar)
        {
          // disable repaint navigationbar, textedit and all toolbars
          UnsafeNativeMethods.SendMessage(this.Handle, (int)UnsafeNativeMethods.WM.SETREDRAW, 0, 0);
          try
          {
            // Show navigation bar, title bar and all toolbars
            navBar.Visible = visible;
            UpdateScrollBarsAppearance();
          }
          finally
          {
            // enable repaint editor and all toolbars
            UnsafeNativeMethods.SendMessage(this.Handle, (int)UnsafeNativeMethods.WM.SETREDRAW, 1, 0);
            this.Invalidate(true);
          }
        }
      }
    }

    /// <summary>
    /// Caret or selection moves reselect the combo entries that enclose the caret. Nothing happens
    /// without a full parser.
    /// </summary>
    protected override void OnSelectionChanged()
    {
      base.OnSelectionChanged();
      if (syntaxEdit.Lexer is ISyntaxParser)
      {
        UpdateCombo(navBar.CbTypes, syntaxEdit.Lexer as ISyntaxParser);
        UpdateCombo(navBar.CbMembers, syntaxEdit.Lexer as ISyntaxParser);
      }
    }

    private void SourceStateChanged(object sender, NotifyEventArgs e)
    {
      // Covers caret moves reported by the text source itself, but only when the PositionChanged
      // flag is set.
      if (syntaxEdit.Lexer is ISyntaxParser && (e.State & NotifyState.PositionChanged) != 0)
      {
        UpdateCombo(navBar.CbTypes, syntaxEdit.Lexer as ISyntaxParser);
        UpdateCombo(navBar.CbMembers, syntaxEdit.Lexer as ISyntaxParser);
      }
    }

    private void SyntaxEditCustomDraw(object sender, CustomDrawEventArgs e)
    {
      // Setting Handled for syntax-error draws stops the error markup from being painted.
      if ((e.DrawState & DrawState.SyntaxError) != 0)
        e.Handled = true;
      // Before plain text in drawing style 1 is painted outside a selection, tokens that match a
      // type name get a teal color.
      if (e.DrawInfo.Style == 1 && e.DrawStage == DrawStage.Before &&
        (e.DrawState & DrawState.Selection) == 0 && 
        syntaxEdit.Lexer is ISyntaxParser)
      {
        IEditLineStyle style = syntaxEdit.LineStyles[syntaxEdit.MarkerToStyleMap[(int)TextMarkerType.Symbol]];
        // When the painter colors already equal the Symbol marker style, the token is treated as
        // marked and is not recolored.
        if (style.ForeColor != e.Painter.TextColor || style.BackColor != e.Painter.BackColor)
        {
          foreach (object item in navBar.CbTypes.Items)
          {
            // Compares the short node name with the drawn text, so nested types with the same name
            // all match.
            if (((ISyntaxNode)item).Name == e.DrawInfo.Text)
            {
              e.Painter.TextColor = Color.Teal;
            }
          }
        }
      }
    }

    /// <summary>
    /// A user choice in either combo moves the caret to the chosen node and returns focus to the
    /// editor.
    /// </summary>
    private void ComboSelectedIndexChanged(object sender, EventArgs e)
    {
      if (updateCount > 0) return;
      if (sender is ComboBox)
      {
        object selectedItem = ((ComboBox)sender).SelectedItem;
        if (selectedItem != null && selectedItem is ISyntaxNode)
        {
          syntaxEdit.MoveTo(((ISyntaxNode)selectedItem).Position);
          syntaxEdit.Focus();
        }
      }
    }

    private void ComboDrawItem(object sender, DrawItemEventArgs e)
    {
      ComboBox combo = (ComboBox)sender;
      // The OS can call this with index -1, for example for an empty edit area, and that index is
      // out of range.
      if (e.Index < 0 || e.Index >= combo.Items.Count) return;

      e.DrawBackground();

      bool disabled = ((e.State & DrawItemState.Disabled) != 0);
      bool hasFocus = ((e.State & DrawItemState.Focus) != 0) && ((e.State & DrawItemState.NoFocusRect) == 0);
      bool selected = ((e.State & DrawItemState.Selected) != 0);
      if (hasFocus)
        e.DrawFocusRectangle();

      object item = combo.Items[e.Index];
      string str = string.Empty;
      if (item != null && item is ISyntaxNode)
      {
        ISyntaxNode node = (ISyntaxNode)item;
        str = GetFormattedText(node);

        // The icon takes the left edge, up to 16 pixels wide, and the text starts one pixel to the
        // right of it.
        Rectangle imageRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, Math.Min(e.Bounds.Width, imageList.ImageSize.Width), e.Bounds.Height);
        Rectangle textRect = new Rectangle(imageRect.Right + 1, e.Bounds.Top, e.Bounds.Width - imageRect.Right - 1, e.Bounds.Height);

        if (e.State == DrawItemState.HotLight)
          e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);

        int imageIndex = 0;
        // The base icon comes from the node kind and the scope band from its Modifiers attribute.
        // The icon is drawn only when the sum lands inside the loaded strip.
        IsValidNode((NetNodeType)node.NodeType, out imageIndex);
        imageIndex += ScopeImageIndex(node);
        if (imageIndex >= 0 && imageIndex < imageList.Images.Count)
          e.Graphics.DrawImage(imageList.Images[imageIndex], imageRect);

        // Enabled and unselected items use the combo ForeColor, which UpdateCombo turns gray when
        // no item encloses the caret.
        Brush m_brush = new SolidBrush(combo.ForeColor);
        if (disabled) m_brush = Brushes.Gray;
        else if (selected) m_brush = SystemBrushes.HighlightText;

        e.Graphics.DrawString(str, combosFont, m_brush, textRect);
      }
    }

    /// <summary>
    /// Supplies the same formatted text for the combo edit portion that ComboDrawItem paints in the
    /// list.
    /// </summary>
    private void ComboFormatEditValue(object sender, ListControlConvertEventArgs e)
    {
      if (e.ListItem != null && e.ListItem is ISyntaxNode)
      {
        var node = (ISyntaxNode)e.ListItem;
        e.Value = GetFormattedText(node);
      }
    }

    /// <summary>
    /// Rebuilds a combo from the whole syntax tree. Which list is built depends on which combo is
    /// passed in, and the selection is then set to match the caret.
    /// </summary>
    private void FillCombo(ComboBox combo, ISyntaxParser parser)
    {
      combo.Items.Clear();
      
      if (parser != null)
      {
        IList<ISyntaxNode> nodeList = new List<ISyntaxNode>();
        
        // The types combo lists classes, structs and interfaces. The members combo lists methods,
        // constructors, indexers, fields, properties and events, so enums, delegates and constants
        // appear in neither.
        NetNodeType[] validNodeTypes = combo == navBar.CbTypes ?
          new NetNodeType[] { NetNodeType.ClassType, NetNodeType.StructType, NetNodeType.InterfaceType } :
          new NetNodeType[] { NetNodeType.MethodDef, NetNodeType.ConstructorDef, NetNodeType.IndexerDef, NetNodeType.FieldDef, NetNodeType.PropertyDef, NetNodeType.EventDef };

        GetNodeList(ref nodeList, parser.SyntaxTree.Root, validNodeTypes);
        foreach (ISyntaxNode node in nodeList)
          combo.Items.Add(node);
      }

      // This also runs when parser is null, so the selection is reset after Clear.
      UpdateCombo(combo, parser);
    }

    private void UpdateCombo(ComboBox combo, ISyntaxParser parser)
    {
      updateCount++;
      try
      {
        int index = -1;
        // Walks from the innermost node at the caret out to the root. The first ancestor found in
        // the combo is the enclosing type or member to select.
        for (ISyntaxNode node = parser.GetNodeAt(syntaxEdit.Position); node != null; node = node.Parent)
        {
          index = combo.Items.IndexOf(node);
          if (index >= 0) break;
        }

        if (index >= 0)
        {
          combo.SelectedIndex = index;
          combo.ForeColor = SystemColors.WindowText;
        }
        else
        {
          // Without an enclosing entry the first item is still shown, but grayed, so the caret is
          // visibly outside every listed entry.
          if (combo.Items.Count > 0)
            combo.SelectedIndex = 0;
          combo.ForeColor = Color.Gray;
        }
      }
      finally
      {
        updateCount--;
      }
    }

    /// <summary>
    /// Pre-order depth-first walk, so nodes are added in document order with each parent before its
    /// children. A node is added at most once even if its type appears twice in nodeTypes.
    /// </summary>
    private void GetNodeList(ref IList<ISyntaxNode> nodeList, ISyntaxNode rootNode, NetNodeType[] nodeTypes)
    {
      if (rootNode == null)
        return;

      foreach (NetNodeType t in nodeTypes)
      {
        if (rootNode.NodeType == (int)t)
        {
          nodeList.Add(rootNode);
          break;
        }
      }
      if (rootNode.HasChildren)
      {
        foreach (ISyntaxNode node in rootNode.ChildList)
          GetNodeList(ref nodeList, node, nodeTypes);
      }
    }

    /// <summary>
    /// Types are shown fully qualified by joining the names of every named ancestor with dots, for
    /// example N.Outer.Inner. Members are shown by name, plus a parameter list for methods,
    /// constructors and indexers.
    /// </summary>
    private string GetFormattedText(ISyntaxNode node)
    {
      string nodeName = string.Empty;

      if (node != null)
      {
        if (node.NodeType == (int)NetNodeType.ClassType || node.NodeType == (int)NetNodeType.StructType || node.NodeType == (int)NetNodeType.InterfaceType)
        {
          nodeName = node.Name;
          for (ISyntaxNode parentNode = node.Parent; parentNode != null; parentNode = parentNode.Parent)
            nodeName = parentNode.Name != string.Empty ? string.Format("{0}.{1}", parentNode.Name, nodeName) : nodeName;
        }
        else
        {
          string param = IsParamNode((NetNodeType)node.NodeType) ? GetParamText(node) : string.Empty;
          nodeName = param != string.Empty ? string.Format("{0}{1}", node.Name, param) : node.Name;
        }
      }
      return nodeName;
    }

    /// <summary>
    /// Builds "(type name, ...)" from the ParamDef children of the node's ParamList. The result is
    /// always wrapped in parentheses, so a method with no parameters gives "()". Example: int x and
    /// string s give "(int x, string s)".
    /// </summary>
    private string GetParamText(ISyntaxNode node)
    {
      string param = string.Empty;
      ISyntaxNode parametersNode = node.FindNode((int)NetNodeType.ParamList);
      if (parametersNode != null && parametersNode.HasChildren)
      {
        foreach( ISyntaxNode n in parametersNode.ChildList)
        {
          if (n.NodeType == (int)NetNodeType.ParamDef)
          {
            string modifier = string.Empty;
            string type = string.Empty;
            if (n.HasAttributes)
            {
              foreach (ISyntaxAttribute a in n.AttributeList)
              {
                // Modifiers and ref markers are appended with a leading space, so several can
                // build up on one parameter.
                if (a.Name == NetNodeType.Modifiers.ToString() || a.Name == NetNodeType.Ref.ToString())
                  modifier += " " + (string)a.Value;
                if (a.Name == NetNodeType.TypeName.ToString())
                  type = (string)a.Value;
              }
            }
            string paramInfo = JoinWithSpace(new string[] { modifier, type, n.Name });
            param = param != string.Empty ? param + ", " + paramInfo : paramInfo;
          }
        }
      }
      return "(" + param + ")";
    }

    private bool IsParamNode(NetNodeType nodeType)
    {
      return nodeType == NetNodeType.MethodDef || nodeType == NetNodeType.ConstructorDef || nodeType == NetNodeType.IndexerDef;
    }

    /// <summary>
    /// Joins with single spaces and skips empty entries after the first. Example: {"", "int", "x"}
    /// gives "int x".
    /// </summary>
    private string JoinWithSpace(string[] arr)
    {
      string joinStr = string.Empty;
      foreach (string str in arr)
      {
        if (joinStr == string.Empty)
          joinStr = str;
        else if (str != string.Empty)
          joinStr = joinStr + " " + str;
      }
      return joinStr;
    }

    /// <summary>
    /// Maps a node kind to its base icon. It returns false with index -1 for kinds that have no
    /// icon, and constants share the property icon.
    /// </summary>
    private bool IsValidNode(NetNodeType nodeType, out int imageIndex)
    {
      bool isValid = false;
      switch (nodeType)
      {
        case NetNodeType.ClassType:
          isValid = true;
          imageIndex = cClassImage;
          break;
        case NetNodeType.ConstructorDef:
          isValid = true;
          imageIndex = cMethodImage;
          break;
        case NetNodeType.DelegateType:
          isValid = true;
          imageIndex = cDelegateImage;
          break;
        case NetNodeType.IndexerDef:
          isValid = true;
          imageIndex = cMethodImage;
          break;
        case NetNodeType.EnumType:
          isValid = true;
          imageIndex = cEnumImage;
          break;
        case NetNodeType.EventDef:
          isValid = true;
          imageIndex = cEventImage;
          break;
        case NetNodeType.FieldDef:
          isValid = true;
          imageIndex = cFieldImage;
          break;
        case NetNodeType.InterfaceType:
          isValid = true;
          imageIndex = cInterfaceImage;
          break;
        case NetNodeType.ConstDef:
          isValid = true;
          imageIndex = cPropImage;
          break;
        case NetNodeType.MethodDef:
          isValid = true;
          imageIndex = cMethodImage;
          break;
        case NetNodeType.PropertyDef:
          isValid = true;
          imageIndex = cPropImage;
          break;
        case NetNodeType.StructType:
          isValid = true;
          imageIndex = cStructImage;
          break;
        default:
          isValid = false;
          imageIndex = -1;
          break;
      }
      return isValid;
    }

    /// <summary>
    /// Returns the offset of the scope band: 10 for private, 20 for protected, 30 for public.
    /// Missing or other modifiers give 0, the unscoped band.
    /// </summary>
    private int ScopeImageIndex(ISyntaxNode node)
    {
      ISyntaxAttribute attribute = node.FindAttribute(NetNodeType.Modifiers.ToString());
      if (attribute != null)
      {
        string value = attribute.Value.ToString().ToLower();
        switch (value)
        {
          case "private":
            return cImageDelta;
          case "protected":
            return 2 * cImageDelta;
          case "public":
            return 3 * cImageDelta;
          default:
            return 0;
        }
      }
      return 0;
    }

    /// <summary>
    /// Detaches the reparse handler from the outgoing parser and empties both combos, so stale
    /// nodes are not shown or recolored after the lexer is replaced.
    /// </summary>
    private void DisableSyntaxParser()
    {
      if (syntaxEdit.Source.Lexer is ISyntaxParser)
      {
        ((ISyntaxParser)syntaxEdit.Source.Lexer).TextReparsed -= TextReparsed;
        navBar.CbTypes.Items.Clear();
        navBar.CbMembers.Items.Clear();
      }
    }

    /// <summary>
    /// Replaces the lexer whenever the language or the mode changes, and does nothing when both are
    /// unchanged. The old lexer is unhooked and disposed before anything new is built.
    /// </summary>
    private void SetLanguage(LanguageTypes newLanguageType, ParsingType newParsingType)
    {
      if (languageType != newLanguageType || parsingType != newParsingType)
      {
        languageType = newLanguageType;
        parsingType = newParsingType;

        DisableSyntaxParser();

        if (syntaxEdit.Source.Lexer is IDisposable)
          ((IDisposable)syntaxEdit.Source.Lexer).Dispose();
        syntaxEdit.Source.Lexer = null;

        VelneNo.Syntax.Lexer.Lexer parser = null;
        // In Full mode a dedicated parser is tried first. If the language has none, as with IL or
        // Python, the code falls through to the scheme lexer, which is also the only choice in
        // Lexer mode.
        if (parsingType != ParsingType.None)
        {
          if (parsingType == ParsingType.Full)
          {
            switch (languageType)
            {
              case LanguageTypes.C:
                parser = new VelneNo.Syntax.Parsers.CParser();
                break;
              case LanguageTypes.CS:
                parser = new VelneNo.Syntax.Parsers.CsParser();
                break;
              case LanguageTypes.VB:
                parser = new VelneNo.Syntax.Parsers.VbParser();
                break;
              case LanguageTypes.JScript:
                parser = new VelneNo.Syntax.Parsers.JsParser();
                break;
              case LanguageTypes.JavaScript:
                parser = new VelneNo.Syntax.Parsers.JavaScriptParser();
                break;
              case LanguageTypes.XML:
                parser = new VelneNo.Syntax.XmlParser();
                break;
              case LanguageTypes.HTML:
                parser = new VelneNo.Syntax.HtmlParser();
                break;
              case LanguageTypes.MSSql:
                parser = new VelneNo.Syntax.Parsers.SqlParser();
                break;
            }
          }

          if (parser == null)
          {
            string schemeFileName = null;
            switch (languageType)
            {
              case LanguageTypes.C:
                schemeFileName = "c.xml";
                break;
              case LanguageTypes.CS:
                schemeFileName = "c#.xml";
                break;
              case LanguageTypes.VB:
                schemeFileName = "vb_NET.xml";
                break;
              case LanguageTypes.JScript:
                schemeFileName = "java.xml";
                break;
              case LanguageTypes.JavaScript:
                schemeFileName = "java_script.xml";
                break;
              case LanguageTypes.XML:
                schemeFileName = "xml.xml";
                break;
              case LanguageTypes.HTML:
                schemeFileName = "html.xml";
                break;
              case LanguageTypes.MSSql:
                schemeFileName = "ms_sql.xml";
                break;
              case LanguageTypes.IL:
                schemeFileName = "il.xml";
                break;
              case LanguageTypes.Assembler:
                schemeFileName = "assembler.xml";
                break;
              case LanguageTypes.Delphi:
                schemeFileName = "delphi.xml";
                break;
              case LanguageTypes.DFMFiles:
                schemeFileName = "dfm_files.xml";
                break;
              case LanguageTypes.PHP:
                schemeFileName = "php.xml";
                break;
              case LanguageTypes.CSS:
                schemeFileName = "css.xml";
                break;
              case LanguageTypes.Python:
                schemeFileName = "python.xml";
                break;
              case LanguageTypes.Perl:
                schemeFileName = "perl.xml";
                break;
              case LanguageTypes.Ruby:
                schemeFileName = "Ruby.xml";
                break;
              default:
                break;
            }

            if (schemeFileName != null)
            {
              // The scheme is read from an embedded resource named after the file. Any failure
              // leaves parser null, so the document shows without highlighting instead of
              // throwing.
              try
              {
                parser = new VelneNo.Syntax.Lexer.Lexer();
                using (StreamReader sr = new StreamReader(GetType().Assembly.GetManifestResourceStream(String.Format("SyntaxSchemes.{0}", schemeFileName))))
                  parser.Scheme.LoadStream(sr);
              }
              catch { parser = null; }
            }
          }
        }

        syntaxEdit.Source.Lexer = parser;
        CustomOutlining outlining = syntaxEdit.Outlining as CustomOutlining;
        // The outlining cache belongs to the old lexer's regions and would be stale.
        if (outlining != null)
          outlining.ClearCache();

        if (parser is ISyntaxParser)
        {
          ((ISyntaxParser)parser).Options &= ~SyntaxOptions.DisableInheritEmpty;
          ((ISyntaxParser)parser).TextReparsed += TextReparsed;

          // The PositionChanged flag is cleared first so SourceStateChanged does not react before
          // the tree exists. Parsing is deferred while a BeginUpdate block is open.
          syntaxEdit.Source.State &= ~NotifyState.PositionChanged;
          if (syntaxEdit.Source.UpdateCount == 0)
            ((ISyntaxParser)parser).ReparseText();
        }

        // disable repaint navigationbar, textedit and all toolbars
        UnsafeNativeMethods.SendMessage(this.Handle, (int)UnsafeNativeMethods.WM.SETREDRAW, 0, 0);
        try
        {
          // Show navigation bar, title bar and all toolbars
          navBar.Visible = parser is ISyntaxParser && ShowNavigationBar &&
                  (navBar.CbTypes.Items.Count != 0 || navBar.CbMembers.Items.Count != 0 || !HideNavigationBarIfEmpty);
          UpdateScrollBarsAppearance();
        }
        finally
        {
          // enable repaint editor and all toolbars
          UnsafeNativeMethods.SendMessage(this.Handle, (int)UnsafeNativeMethods.WM.SETREDRAW, 1, 0);
          this.Invalidate(true);
        }
      }
    }

    /// <summary>
    /// Recomputes the mode from scratch, without the 1024-byte margin, after a limit property
    /// changes. A limit of 0 turns its feature off: highlight 0 gives None, and advanced 0 gives
    /// Lexer.
    /// </summary>
    private void EditorPerformanceOptionsChanged()
    {
      // Counts bytes in the system default encoding, so the result can differ from the
      // two-bytes-per-char estimate in CheckParsingType.
      int size = Encoding.Default.GetByteCount(this.Text);
      ParsingType parsingType = ParsingType.Full;
      if (SyntaxHighlightMaxSize == 0 || size > SyntaxHighlightMaxSize)
        parsingType = ParsingType.None;
      else if (AdvancedTextEditorFeaturesMaxSize == 0 || size > AdvancedTextEditorFeaturesMaxSize)
        parsingType = ParsingType.Lexer;

      SetLanguage(this.LanguageType, parsingType);
    }
    #endregion

    #region Public
    #region ICollapsableEditor Members
    public IList<ICollapsableRegion> GetCollapsableRegions()
    {
      CustomOutlining outlining = syntaxEdit.Outlining as CustomOutlining;
      // Returns null, not an empty list, when the inner control has no CustomOutlining.
      return outlining != null ? outlining.GetCollapsableRegions() : null;
    }
    public bool IsRegionScanCompleted
    {
      get
      {
        CustomOutlining outlining = syntaxEdit.Outlining as CustomOutlining;
        // Without custom outlining there is nothing to scan, so the scan counts as complete.
        return outlining == null || outlining.IsRegionScanCompleted;
      }
    }
    public event EventHandler BeforeCollapseChanged;
    public event EventHandler AfterCollapseChanged;
    public event EventHandler RegionScanCompleted;
    /// <summary>
    /// These handlers re-raise the outlining events with this editor as sender, so subscribers see
    /// the outer control.
    /// </summary>
    private void EditBeforeCollapseChanged(object sender, EventArgs e)
    {
      if (BeforeCollapseChanged != null)
        BeforeCollapseChanged(this, EventArgs.Empty);
    }
    private void EditAfterCollapseChanged(object sender, EventArgs e)
    {
      if (AfterCollapseChanged != null)
        AfterCollapseChanged(this, EventArgs.Empty);
    }
    private void EditRegionScanCompeted(object sender, EventArgs e)
    {
      if (RegionScanCompleted != null)
        RegionScanCompleted(this, EventArgs.Empty);
    }
    #endregion

    /// <summary>
    /// Must be paired with EndUpdate. Edits in between group into one undo step, and SetLanguage
    /// skips immediate reparsing meanwhile.
    /// </summary>
    public void BeginUpdate()
    {
      syntaxEdit.Source.BeginUpdate(UpdateReason.CompoundRedoUndo);
    }

    public void EndUpdate()
    {
      syntaxEdit.Source.EndUpdate();
    }

    /// <summary>
    /// Asks the parser for the declaration at the caret and moves the caret there. Call
    /// CanGotoDefinition first, because this dereferences the lexer as a parser directly.
    /// </summary>
    public void GotoDefinition()
    {
      ISyntaxNode decl = (syntaxEdit.Lexer as ISyntaxParser).FindDeclaration(string.Empty, syntaxEdit.Position) as ISyntaxNode;
      if (decl != null)
      {
        syntaxEdit.Position = decl.Position;
        syntaxEdit.Invalidate();
      }
    }

    public bool CanGotoDefinition()
    {
      // CanParse is checked first, so the lookup runs only when a full parser is present.
      return CanParse && (syntaxEdit.Lexer as ISyntaxParser).FindDeclaration(string.Empty, syntaxEdit.Position) is ISyntaxNode;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Setting a new value triggers a full re-evaluation of the parsing mode. Assigning the same
    /// value does nothing.
    /// </summary>
    public int SyntaxHighlightMaxSize
    {
      get { return syntaxHighlightMaxSize; }
      set
      {
        if (syntaxHighlightMaxSize != value)
        {
          syntaxHighlightMaxSize = value;
          EditorPerformanceOptionsChanged();
        }
      }
    }

    public int AdvancedTextEditorFeaturesMaxSize
    {
      get { return advancedTextEditorFeaturesMaxSize; }
      set
      {
        if (advancedTextEditorFeaturesMaxSize != value)
        {
          advancedTextEditorFeaturesMaxSize = value;
          EditorPerformanceOptionsChanged();
        }
      }
    }

    public bool CanParse
    {
      get { return syntaxEdit.Lexer != null && syntaxEdit.Lexer is ISyntaxParser; }
    }

    public bool CanOutlining
    {
      get { return syntaxEdit.Outlining != null; }
    }

    public Control DragDropTarget
    {
      get
      {
        return syntaxEdit;
      }
    }

    /// <summary>
    /// The interface key events forward to the outer control's events.
    /// </summary>
    event KeyEventHandler ITextEditor.KeyUp
    {
      add { base.KeyUp += value; }
      remove { base.KeyUp -= value; }
    }

    event KeyEventHandler ITextEditor.KeyDown
    {
      add { base.KeyDown += value; }
      remove { base.KeyDown -= value; }
    }

    /// <summary>
    /// CheckParsingType may already switch to the new language with a new mode. The following
    /// SetLanguage is then a no-op, and otherwise it applies the language with the mode kept.
    /// </summary>
    public LanguageTypes LanguageType
    {
      get
      {
        return languageType;
      }
      set
      {
        CheckParsingType(value);
        SetLanguage(value, parsingType);
      }
    }
    public Color SymbolsPrecisionTextColor
    {
      // Reads and writes the style named after the Symbol marker, whose colors
      // SyntaxEditCustomDraw compares against.
      get { return syntaxEdit.LineStyles[syntaxEdit.LineStyles.IndexOfName(TextMarkerType.Symbol.ToString())].ForeColor; }
      set { syntaxEdit.LineStyles[syntaxEdit.LineStyles.IndexOfName(TextMarkerType.Symbol.ToString())].ForeColor = value; }
    }
    public Color SymbolsPrecisionBackgroundColor
    {
      get { return syntaxEdit.LineStyles[syntaxEdit.LineStyles.IndexOfName(TextMarkerType.Symbol.ToString())].BackColor; }
      set { syntaxEdit.LineStyles[syntaxEdit.LineStyles.IndexOfName(TextMarkerType.Symbol.ToString())].BackColor = value; }
    }
    #endregion

    #region ICodeEditor Members
    public LanguageService.ISource Source
    {
      // The language service source is not exposed, and the setter ignores assignments.
      get
      {
        return null;
      }
      set
      {
        // controlled by internal syntaxEditor
      }
    }
    /// <summary>
    /// Runs inside one compound action so it undoes in one step. An empty selection is widened to
    /// the current line first.
    /// </summary>
    public void CommentCode()
    {
      StartCompoundAction(TextEditorSR.CommentBlockAction);
      try
      {
        if (SyntaxEdit.Selection.IsEmpty)
          SyntaxEdit.SelectLine();

        SyntaxEdit.Selection.CommentSelection();
        SyntaxEdit.AdjustSelection();
      }
      finally
      {
        FinishCompoundAction();
      }
    }

    public void UncommentCode()
    {
      StartCompoundAction(TextEditorSR.UncommentBlockAction);
      try
      {
        if (SyntaxEdit.Selection.IsEmpty)
          SyntaxEdit.SelectLine();
        else
        {
          // no need in adjustment if line selection has been done
          // some EOL symbol problems
          int selectionStart, selectionSize;
          // Finds the display line at the bottom of the selection. If part of that line is
          // selected, the selection is extended to the line end before uncommenting.
          int posY = SyntaxEdit.DisplayLines.PointToDisplayPoint(0, SyntaxEdit.Selection.SelectionRect.Bottom).Y;
          if (SyntaxEdit.Selection.GetSelectionForLine(posY, out selectionStart, out selectionSize))
            SyntaxEdit.Selection.SelectLineEnd();
        }

        SyntaxEdit.Selection.UncommentSelection();
        SyntaxEdit.AdjustSelection();
      }
      finally
      {
        FinishCompoundAction();
      }
    }

    public void CompleteWord()
    {
      StartCompoundAction(TextEditorSR.AutoCompletionAction);
      try
      {
        SyntaxEdit.CompleteWord();
      }
      finally
      {
        FinishCompoundAction();
      }
    }

    public void InsertCodeSnippet(object codeSnippet)
    {
    }

    public void MemberList()
    {
      // Opens the member list only when the completion box is not already open.
      if (!SyntaxEdit.CodeCompletionBox.Visible)
        SyntaxEdit.ListMembers();
    }

    public void ParameterInfo()
    {
      SyntaxEdit.ParameterInfo();
    }

    public void QuickInfo()
    {
      SyntaxEdit.QuickInfo();
    }

    public void ToggleOutlining(bool currentBlockOnly)
    {
      // Applies to every edit view that shares the text source, so split views collapse together.
      // currentBlockOnly toggles only the block at each view's caret line.
      foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits)
      {
        if (edit.Outlining != null && edit.Outlining.AllowOutlining)
        {
          if (currentBlockOnly)
          {
            if (edit.Outlining.IsCollapsed(edit.Position.Y))
              edit.Outlining.Expand(edit.Position.Y);
            else
              edit.Outlining.Collapse(edit.Position.Y);
          }
          else
            (edit.Outlining as ICollapsable).ToggleOutlining();
        }
      }
    }
    #endregion

    #region ITextEditor Members
    public override void Activate()
    {
      // When the inner window is not visible yet but the control sits on a form, making it the
      // active control lets focus land once it is shown. Otherwise it is focused directly.
      if (UnsafeNativeMethods.IsWindowVisible(syntaxEdit.Handle) == 0 && this.FindForm() != null)
        this.ActiveControl = syntaxEdit;
      else
        syntaxEdit.Focus();
    }

    public double GetLineHeight()
    {
      return syntaxEdit.Painter.LineHeight;
    }

    public void Redraw(bool immediately)
    {
      // Refresh paints synchronously, while Invalidate only queues a repaint.
      if (immediately)
        syntaxEdit.Refresh();
      else
        syntaxEdit.Invalidate();
    }

    /// <summary>
    /// Coordinates are relative to the inner edit control, not this outer container.
    /// </summary>
    public Point ClientToScreen(Point p)
    {
      return syntaxEdit.PointToScreen(p);
    }

    public Point ScreenToClient(Point p)
    {
      return syntaxEdit.PointToClient(p);
    }

    /// <summary>
    /// Intellisense availability follows the outer control's Enabled state.
    /// </summary>
    bool IIntellisenseProvider.Enabled
    {
      get { return base.Enabled; }
    }
    #endregion
  }
}
