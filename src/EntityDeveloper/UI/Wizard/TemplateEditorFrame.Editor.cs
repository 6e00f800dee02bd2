using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Devart.Shell;
using Devart.TemplateEditor.Language;
using EntityDeveloper.NetShell;
using EntityDeveloper.TemplateEngine;

namespace EntityDeveloper.EditorDialogs
{
  // The code editor half of the template editor frame (051 EditorDialogs/TemplateEditorFrame.cs):
  // the shell's code editor takes the place of the designer's text box, its source parses the
  // template after each change (the frame files the parse errors), and F12 on an include
  // directive opens the included template.
  internal partial class TemplateEditorFrame
  {
    private static readonly Regex includeExpr = new Regex(@"<#@\s*include\s+file\s*=\s*""(?<File>[^""]+)""", RegexOptions.IgnoreCase);

    public event OpenTemplateIncludeEventHandler OpenTemplateInclude;

    private void CreateCodeEditor()
    {
      ICodeEditor editor = (ICodeEditor)ServiceManager.GetService<ITextEditorService>().CreateEditor(TextEditorType.CodeEditor);
      Control editorControl = (Control)editor;
      editorControl.Name = rtbText.Name;
      editorControl.Dock = DockStyle.Fill;
      editorControl.Font = rtbText.Font;
      editorControl.TabIndex = rtbText.TabIndex;

      SuspendLayout();
      Controls.Remove(rtbText);
      rtbText.Dispose();
      rtbText = editorControl;
      Controls.Add(editorControl);
      ResumeLayout();

      TemplateTextSource source = new TemplateTextSource();
      source.Parsed += textSource_Parsed;
      editor.Source = source;
      textEditor = editor;

      editor.TextChanged += delegate
      {
        source.Parse(editor.Text, string.IsNullOrEmpty(fileName) ? string.Empty : Path.GetDirectoryName(fileName));
        rtbText_TextChanged(editor, EventArgs.Empty);
      };
      editor.KeyDown += textEditor_OpenIncludeKeyDown;
      // The context menu comes from the Visual Studio theme service, which only exists there.
      if (vsThemeService != null)
        editor.MouseAction += textEditor_MouseAction;
      OpenTemplateInclude += TemplateEditorFrame_OpenTemplateInclude;
    }

    private void textEditor_OpenIncludeKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.F12 || e.Modifiers != Keys.None)
        return;
      string[] lines = textEditor.Text.Split('\n');
      int line = textEditor.CaretPosition.Y;
      if (line < 0 || line >= lines.Length)
        return;
      Match match = includeExpr.Match(lines[line]);
      if (match.Success && OpenTemplateInclude != null)
      {
        OpenTemplateInclude(this, new OpenTemplateIncludeEventArgs(match.Groups["File"].Value));
        e.Handled = true;
      }
    }
  }
}
