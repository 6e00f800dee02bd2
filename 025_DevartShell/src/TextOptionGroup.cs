/*
 * Holds the text editor's options: named settings with defaults registered in the constructor,
 * plus a sorted map from style name to TextElement for fonts and colours. FillByDefault builds the
 * style entries. SetDefaults uses it to refill the live map, and GetDefaults uses it to build a
 * fresh map. Copying, loading and saving run the base option handling and an EditorStylesAggregate
 * created with this group. FontName and FontSize are read and written through the "Plain Text"
 * entry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

using Microsoft.VisualStudio.Shell;
using VelneNo.Common;
using TextEditorSR = Devart.Shell.Win.TextEditorSR;

using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
  #region TextOptionGroup

  internal sealed class TextOptionGroup : SimpleOptionGroup, IEditorStylesOptionGroup
  {
    /// <summary>
    /// Live style map keyed by style name, empty after construction; Styles and GetValue hand out
    /// this same instance, so changes made through them change the group.
    /// </summary>
    public SortedList FontColorsOptions;
    private EditorStylesAggregate aggregate;

    public TextOptionGroup()
    {
      aggregate = new EditorStylesAggregate(this);
      // Options
      AddOption("ShowLineNumbers", false);
      AddOption("ShowWhiteSpaces", false);
      AddOption("WordWrap", false);
      AddOption("ShowIndicatorMargin", true);
      AddOption("ShowVScroll", true);
      AddOption("ShowHScroll", true);
      AddOption("ShowNavigationBar", true);
      AddOption("HideNavigationBarIfEmpty", true);
      // The default indent style comes from a shell feature flag: Block when it is set, Smart
      // otherwise.
      AddOption("IndentStyle", ServiceManager.Shell.InitParameters.Features.BlockIndentStyleAsDefault ? IndentStyle.Block : IndentStyle.Smart);
      // Indent size and tab size both default to 2.
      AddOption("IndentSize", 2);
      AddOption("TabSize", 2);
      AddOption("VirtualWhitespace", false);
      AddOption("KeepTabs", false);
      AddOption("BracketMatching", true);
      AddOption("AutoListMembers", true);
      AddOption("ShowAfterFirstCharTyped", true);
      AddOption("ShowParameterInfo", true);
      AddOption("ShowQuickInfo", true);
      AddOption("CommittedBySpace", false);
      AddOption("BreakAfterCommit", false);

      // Printing options: line numbers and whitespace off, text header on.
      AddOption("PrintLinenumbers", false);
      AddOption("PrintWhitespace", false);
      AddOption("PrintTextHeader", true);

      FontColorsOptions = new SortedList(25);
    }

    /// <summary>
    /// Resets the base options, then refills the style map; entries are written by key, so existing
    /// entries with these names are replaced and any others stay.
    /// </summary>
    public override void SetDefaults()
    {
      base.SetDefaults();
      FillByDefault(FontColorsOptions);
    }

    public override object GetValue(string optionName)
    {
      // The style option name returns the map itself instead of a value kept by the base group.
      if (optionName == StylesOptionName)
        return Styles;
      return base.GetValue(optionName);
    }

    /// <summary>
    /// Without AdvancedFontsColorsList only "Plain Text" and "SelectedLine" are added; with it,
    /// breakpoint, syntax and XML styles follow. In that branch "SelectedLine" and "Plain Text" are
    /// assigned again with the same settings, replacing the entries under those keys.
    /// </summary>
    private void FillByDefault(SortedList listToFill)
    {
      TextElement res;
      // Items and Foreground, passed to the constructors that take an explicit control set.
      TextElementControls controls = TextElementControls.Items | TextElementControls.Foreground;
      res = new TextElement(FontStyle.Regular, SystemColors.ControlText, SystemColors.Window, TextEditorSR.TextEditorOption_PlainText);
      // Plain Text enables Items, Foreground and Background.
      res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
      listToFill["Plain Text"] = res;

      res = new TextElement(FontStyle.Regular, Color.FromArgb(255, 219, 163), Color.FromArgb(0,0,128), TextEditorSR.TextEditorOption_SelectedLine, controls, false);
      listToFill["SelectedLine"] = res;

      res = new TextElement(FontStyle.Regular, Color.DarkGreen, Color.Transparent, TextEditorSR.TextEditorOption_Region);

      // The feature flag is read through the IShell service, not through ServiceManager.Shell as
      // in the constructor.
      if (ServiceManager.GetService<Devart.Shell.Interfaces.ED.IShell>().InitParameters.Features.AdvancedFontsColorsList)
      {
        res = new TextElement(FontStyle.Regular, Color.Empty, Color.FromArgb(219, 224, 204), TextEditorSR.TextEditorOption_BraceMatching, TextElementControls.Items | TextElementControls.Background, false);
        listToFill["BraceMatching"] = res;

        res = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed, TextEditorSR.TextEditorOption_Breakpoint, controls, false);
        listToFill["Breakpoint"] = res;

        res = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed, TextEditorSR.TextEditorOption_BreakpointDisabled, controls, true);
        listToFill["BreakpointDisabled"] = res;

        res = new TextElement(FontStyle.Regular, Color.Yellow, Color.Maroon, TextEditorSR.TextEditorOption_BreakpointError, controls, false);
        listToFill["BreakpointInvalid"] = res;

        res = new TextElement(FontStyle.Regular, Color.Blue, Color.White, TextEditorSR.TextEditorOption_BuiltinDataType);
        listToFill["DataType"] = res;

        res = new TextElement(FontStyle.Regular, Color.Maroon, Color.White, TextEditorSR.TextEditorOption_BuiltinFunction);
        listToFill["Function"] = res;

        res = new TextElement(FontStyle.Regular, Color.Black, Color.LightGreen, TextEditorSR.TextEditorOption_CallReturn, controls, false);
        listToFill["CallReturn"] = res;

        res = new TextElement(FontStyle.Regular, Color.DarkGray, Color.Transparent, TextEditorSR.TextEditorOption_Comment);
        listToFill["Comment"] = res;

        res = new TextElement(FontStyle.Regular, Color.Black, Color.Yellow, TextEditorSR.TextEditorOption_CurrentStatement, controls, false);
        listToFill["CurrentStatement"] = res;

        res = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, TextEditorSR.TextEditorOption_Identifier);
        listToFill["Identifier"] = res;

        res = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, TextEditorSR.TextEditorOption_Keyword);
        listToFill["Keyword"] = res;

        res = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent, TextEditorSR.TextEditorOption_Number);
        listToFill["Number"] = res;

        res = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent, TextEditorSR.TextEditorOption_ProgramBlockLabel);
        listToFill["ProgramLabel"] = res;

        res = new TextElement(FontStyle.Regular, Color.FromArgb(255, 219, 163), Color.FromArgb(0, 0, 128), TextEditorSR.TextEditorOption_SelectedLine, controls, false);
        listToFill["SelectedLine"] = res;

        res = new TextElement(FontStyle.Regular, Color.DarkGreen, Color.Transparent, TextEditorSR.TextEditorOption_Region);
        listToFill["Region"] = res;

        // Select Marker and Whitespace narrow EnabledControls to Foreground alone after
        // construction.
        res = new TextElement(FontStyle.Regular, Color.Lavender, Color.Transparent, TextEditorSR.TextEditorOption_SelectMarker, controls, true);
        res.EnabledControls = TextElementControls.Foreground;
        listToFill["Select Marker"] = res;

        res = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent, TextEditorSR.TextEditorOption_String);
        listToFill["String"] = res;

        res = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, TextEditorSR.TextEditorOption_Operator);
        listToFill["Operator"] = res;

        res = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent, TextEditorSR.TextEditorOption_Whitespace);
        res.EnabledControls = TextElementControls.Foreground;
        listToFill["Whitespace"] = res;

        res = new TextElement(FontStyle.Regular, SystemColors.ControlText, SystemColors.Window, TextEditorSR.TextEditorOption_PlainText);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["Plain Text"] = res;

        res = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, TextEditorSR.TextEditorOption_XmlIdents);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        // The lowercase keys hold the XML styles, each enabling Items, Foreground and Background.
        listToFill["idents"] = res;

        res = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent, TextEditorSR.TextEditorOption_XmlNumbers);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["numbers"] = res;

        res = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, TextEditorSR.TextEditorOption_XmlReswords);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["reswords"] = res;

        // Among the XML styles, only comments are italic, and only special reserved words are
        // bold.
        res = new TextElement(FontStyle.Italic, Color.Silver, Color.Transparent, TextEditorSR.TextEditorOption_XmlComments);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["comments"] = res;

        res = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, TextEditorSR.TextEditorOption_XmlStrings);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["strings"] = res;

        res = new TextElement(FontStyle.Bold, Color.Magenta, Color.Transparent, TextEditorSR.TextEditorOption_XmlSpecialReswords);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["specialreswords"] = res;

        res = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent, TextEditorSR.TextEditorOption_XmlTagnames);
        res.EnabledControls = TextElementControls.Items | TextElementControls.Foreground | TextElementControls.Background;
        listToFill["tagnames"] = res;
      }
    }

    /// <summary>
    /// Style data is copied through the aggregate before the base options; loading and saving run
    /// the base first.
    /// </summary>
    public override void CopyTo(IOptionGroup optionGroup)
    {
      aggregate.CopyTo(optionGroup);
      base.CopyTo(optionGroup);
    }

    public override void Load(Microsoft.Win32.RegistryKey key)
    {
      base.Load(key);
      aggregate.Load(key);
    }

    public override void Load(IObjectStorage storage)
    {
      base.Load(storage);
      aggregate.Load(storage);
    }

    public override void Save(Microsoft.Win32.RegistryKey key)
    {
      base.Save(key);
      aggregate.Save(key);
    }

    public override void Save(XmlWriter xmlOut)
    {
      base.Save(xmlOut);
      aggregate.Save(xmlOut);
    }

    #region IEditorStylesOptionsGroup Members

    /// <summary>
    /// Builds a new map and leaves FontColorsOptions untouched; font name and size are returned
    /// separately as "Courier New" and TextElement.DefaultFontSize.
    /// </summary>
    public IDictionary GetDefaults(out string fontName, out float fontSize)
    {
      SortedList res = new SortedList(50);
      FillByDefault(res);
      fontName = "Courier New";
      fontSize = TextElement.DefaultFontSize;
      return res;
    }

    public string StylesOptionName
    {
      get { return "FontColorsOptions"; }
    }

    public IDictionary Styles
    {
      get { return FontColorsOptions; }
    }

    public string FontName
    {
      // Requires a "Plain Text" entry, which FillByDefault always adds; without it the lookup
      // yields null and the property access throws.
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

  #endregion
}
