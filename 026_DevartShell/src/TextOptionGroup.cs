/*
 * Holds the text editor's option defaults and its table of named font and color styles. The
 * constructor registers each simple option with its default value and leaves the style table
 * empty. SetDefaults fills the table, GetDefaults builds a separate default table together with a
 * default font, and GetValue exposes the table under StylesOptionName. Copying, loading and saving
 * pass through both the base option group and an EditorStylesAggregate built around this group.
 * FontName and FontSize read and write the "Plain Text" style.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using Microsoft.Win32;

using Devart.Shell.Utils;

namespace Devart.Shell
{
  /// <summary>
  /// Adds to the SimpleOptionGroup name/value options the style table and font members required by
  /// IEditorStylesOptionGroup.
  /// </summary>
  internal sealed class TextOptionGroup : SimpleOptionGroup, IEditorStylesOptionGroup
  {
    /// <summary>
    /// Style table keyed by style name with TextElement values, kept sorted by key; the constructor
    /// creates it empty and SetDefaults adds the defaults.
    /// </summary>
    public SortedList FontColorsOptions;

    /// <summary>
    /// Created with this group and called by CopyTo, Load and Save alongside the base
    /// implementations.
    /// </summary>
    EditorStylesAggregate aggregate;

    public TextOptionGroup() : base()
    {
      aggregate = new EditorStylesAggregate(this);

      AddOption("ShowLineNumbers",false);
      AddOption("ShowWhiteSpaces",false);
      AddOption("WordWrap",false);
      AddOption("ShowIndicatorMargin",true);
      AddOption("ShowVScroll",true);
      AddOption("ShowHScroll",true);
      AddOption("ShowNavigationBar",true);
      AddOption("HideNavigationBarIfEmpty",true);
      // The default indent style depends on a shell feature flag: Block when
      // BlockIndentStyleAsDefault is set, otherwise Smart.
      AddOption("IndentStyle",ServiceManager.Shell.InitParameters.Features.BlockIndentStyleAsDefault ? IndentStyle.Block : IndentStyle.Smart);
      // Indent size and tab size both default to 2.
      AddOption("IndentSize",2);
      AddOption("TabSize",2);
      AddOption("VirtualWhitespace",false);
      AddOption("KeepTabs",false);
      AddOption("BracketMatching",true);
      AddOption("AutoListMembers",true);
      AddOption("ShowAfterFirstCharTyped",true);
      AddOption("ShowParameterInfo",true);
      AddOption("ShowQuickInfo",true);
      AddOption("CommittedBySpace",false);
      AddOption("BreakAfterCommit",false);
      AddOption("PrintLinenumbers",false);
      AddOption("PrintWhitespace",false);
      AddOption("PrintTextHeader",true);

      // The 25 only sets the initial capacity; SortedList grows as entries are added.
      FontColorsOptions = new SortedList(25);
    }

    /// <summary>
    /// Base defaults first, then the style defaults go into the existing table: an entry with the
    /// same name is replaced, and entries with other names stay.
    /// </summary>
    public override void SetDefaults()
    {
      base.SetDefaults();
      FillByDefault(FontColorsOptions);
    }

    /// <summary>
    /// The style table is not a simple option, so its name is answered here with the table itself;
    /// every other name goes to the base lookup.
    /// </summary>
    public override object GetValue(string optionName)
    {
      if (optionName == StylesOptionName)
        return Styles;
      return base.GetValue(optionName);
    }

    /// <summary>
    /// Adds the default style for each name into listToFill. Without the advanced list only "Plain
    /// Text" and "SelectedLine" are added. With AdvancedFontsColorsList set the rest follow, and
    /// "Plain Text" and "SelectedLine" are assigned again with the same values, which the
    /// SortedList indexer treats as a replacement, not a duplicate.
    /// </summary>
    private void FillByDefault(SortedList listToFill)
    {
      TextElement textElement = null;
      
      // Flag set reused by several styles: foreground color and foreground styles, without
      // background.
      TextElementControls allLangForeground = TextElementControls.Foreground | TextElementControls.ForegroundStyles;

      // new styles
      textElement = new TextElement(FontStyle.Regular, SystemColors.ControlText, SystemColors.Window,
        TextEditorSR.TextEditorOption_PlainText);
      // Plain Text gets the background flag as well, unlike SelectedLine, which is limited to the
      // foreground set above.
      textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
      listToFill["Plain Text"] = textElement;

      // universal highligting styles
      textElement = new TextElement(FontStyle.Regular, Color.FromArgb(255, 219, 163), Color.FromArgb(0, 0, 128),
        TextEditorSR.TextEditorOption_SelectedLine, allLangForeground, false);
      listToFill["SelectedLine"] = textElement;

      textElement = new TextElement(FontStyle.Regular, Color.DarkGreen, Color.Transparent,
        TextEditorSR.TextEditorOption_Region);

      // styles shown only in the advanced fonts and colors list
      if (ServiceManager.GetService<IShell>().InitParameters.Features.AdvancedFontsColorsList)
      {
        // Everything from here on is added only when the shell's features turn on the advanced
        // list; the IShell service is looked up each time FillByDefault runs.
        textElement = new TextElement(FontStyle.Regular, Color.Empty, Color.FromArgb(219, 224, 204),
          TextEditorSR.TextEditorOption_BraceMatching, TextElementControls.Foreground | TextElementControls.Background, false);
        listToFill["BraceMatching"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed,
          TextEditorSR.TextEditorOption_Breakpoint, allLangForeground, false);
        listToFill["Breakpoint"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed,
          TextEditorSR.TextEditorOption_BreakpointDisabled, allLangForeground, true);
        listToFill["BreakpointDisabled"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Yellow, Color.Maroon,
          TextEditorSR.TextEditorOption_BreakpointError, allLangForeground, false);
        // The key is "BreakpointInvalid" although the caption resource is the BreakpointError one;
        // lookups must use this key.
        listToFill["BreakpointInvalid"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Blue, Color.White,
          TextEditorSR.TextEditorOption_BuiltinDataType);
        listToFill["DataType"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Maroon, Color.White,
          TextEditorSR.TextEditorOption_BuiltinFunction);
        listToFill["Function"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Black, Color.LightGreen,
          TextEditorSR.TextEditorOption_CallReturn, allLangForeground, false);
        listToFill["CallReturn"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.DarkGray, Color.Transparent,
          TextEditorSR.TextEditorOption_Comment);
        listToFill["Comment"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Black, Color.Yellow,
          TextEditorSR.TextEditorOption_CurrentStatement, allLangForeground, false);
        listToFill["CurrentStatement"] = textElement;

        textElement = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent,
          TextEditorSR.TextEditorOption_Identifier);
        listToFill["Identifier"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent,
          TextEditorSR.TextEditorOption_Keyword);
        listToFill["Keyword"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent,
          TextEditorSR.TextEditorOption_Number);
        listToFill["Number"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent,
          TextEditorSR.TextEditorOption_ProgramBlockLabel);
        listToFill["ProgramLabel"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.FromArgb(255, 219, 163), Color.FromArgb(0, 0, 128),
          TextEditorSR.TextEditorOption_SelectedLine, allLangForeground, false);
        listToFill["SelectedLine"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.DarkGreen, Color.Transparent,
          TextEditorSR.TextEditorOption_Region);
        listToFill["Region"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Lavender, Color.Transparent,
          TextEditorSR.TextEditorOption_SelectMarker, allLangForeground, true);
        // Replaces the flags passed to the constructor, leaving Select Marker with the foreground
        // flag only.
        textElement.EnabledControls = TextElementControls.Foreground;
        listToFill["Select Marker"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent,
          TextEditorSR.TextEditorOption_String);
        listToFill["String"] = textElement;

        textElement = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent,
          TextEditorSR.TextEditorOption_Operator);
        listToFill["Operator"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent,
          TextEditorSR.TextEditorOption_Whitespace);
        // Whitespace, like Select Marker, ends up with the foreground flag only.
        textElement.EnabledControls = TextElementControls.Foreground;
        listToFill["Whitespace"] = textElement;

        textElement = new TextElement(FontStyle.Regular, SystemColors.ControlText, SystemColors.Window,
          TextEditorSR.TextEditorOption_PlainText);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["Plain Text"] = textElement;

        // The lowercase keys from here down are named apart from the styles above; each of them
        // gets background, foreground and foreground-style flags.
        textElement = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlIdents);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["idents"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlNumbers);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["numbers"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlReswords);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["reswords"] = textElement;

        // "comments" is the only default drawn in italic, and "specialreswords" below is the only
        // one in bold.
        textElement = new TextElement(FontStyle.Italic, Color.Silver, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlComments);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["comments"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlStrings);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["strings"] = textElement;

        textElement = new TextElement(FontStyle.Bold, Color.Magenta, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlSpecialReswords);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["specialreswords"] = textElement;

        textElement = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent,
          TextEditorSR.TextEditorOption_XmlTagnames);
        textElement.EnabledControls = TextElementControls.Background | TextElementControls.Foreground | TextElementControls.ForegroundStyles;
        listToFill["tagnames"] = textElement;
      }
    }

    /// <summary>
    /// The aggregate copies the styles before the base copies the simple options.
    /// </summary>
    public override void CopyTo(IOptionGroup optionGroup)
    {
      aggregate.CopyTo(optionGroup);
      base.CopyTo(optionGroup);      
    }

    #region Load  Save
    /// <summary>
    /// Load and Save, in both forms, run the base class first and the aggregate second.
    /// </summary>
    public override void Load(RegistryKey key)
    {
      base.Load(key);
      aggregate.Load(key);
    }
    public override void Load(IObjectStorage storage)
    {
      base.Load(storage);
      aggregate.Load(storage);
    }

    public override void Save(RegistryKey key)
    {
      base.Save(key);
      aggregate.Save(key);
    }
    public override void Save(XmlWriter xmlOut)
    {
      base.Save(xmlOut);
      aggregate.Save(xmlOut);
    }
    #endregion

    #region IEditorStylesOptionGroup

    /// <summary>
    /// Builds a fresh table, so FontColorsOptions is left as it is; 50 is only the starting
    /// capacity. The out parameters give the default font, "Courier New" at
    /// TextElement.DefaultFontSize.
    /// </summary>
    public System.Collections.IDictionary GetDefaults(out string fontName, out float fontSize)
    {
      SortedList result = new SortedList(50);
      FillByDefault(result);
      fontName = "Courier New";
      fontSize = TextElement.DefaultFontSize;
      return result;
    }

    /// <summary>
    /// The name under which GetValue returns the style table; it matches the field name
    /// FontColorsOptions.
    /// </summary>
    public string StylesOptionName { get { return "FontColorsOptions"; } }    
    public IDictionary Styles { get { return FontColorsOptions; } }

    /// <summary>
    /// Both properties go through the "Plain Text" entry; the SortedList indexer returns null for a
    /// missing key, so the entry must already be in the table, as SetDefaults puts it there.
    /// </summary>
    public string FontName
    {
      get { return ((TextElement)FontColorsOptions["Plain Text"]).FontName; }
      set { ((TextElement)FontColorsOptions["Plain Text"]).FontName = value; }
    }
    public float FontSize
    {
      get { return ((TextElement)FontColorsOptions["Plain Text"]).FontSize; }
      set { ((TextElement)FontColorsOptions["Plain Text"]).FontSize = value; }
    }
    #endregion
  }
}
