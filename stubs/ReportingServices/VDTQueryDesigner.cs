// Stand-in for the Report Designer's visual query designer base (not available here), written from its
// callers: a text editor for a query's text and a one-line editor for a procedure or table name, both
// writing back to the report's command.
using System;
using System.Windows.Forms;
using Microsoft.ReportingServices.DataProcessing;

namespace Microsoft.ReportingServices.QueryDesigners
{
  public class VDTQueryDesigner : UserControl
  {
    protected IDbCommand m_command;

    public CommandType[] SupportedCommandTypes { get; set; }

    // The host hands the designer the report's command before it initializes it.
    public IDbCommand Command
    {
      get { return m_command; }
      set { m_command = value; }
    }

    public virtual bool InitializeQueryDesigner()
    {
      return InitQueryDesigner();
    }

    protected bool InitQueryDesigner()
    {
      TextBox editor = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
      return ShowEditor(editor);
    }

    protected bool InitializeStoredProcQueryDesigner()
    {
      TextBox editor = new TextBox { Dock = DockStyle.Top };
      return ShowEditor(editor);
    }

    private bool ShowEditor(TextBox editor)
    {
      if (m_command == null || (SupportedCommandTypes != null && Array.IndexOf(SupportedCommandTypes, m_command.CommandType) < 0))
        return false;
      Controls.Clear();
      editor.Text = m_command.CommandText;
      editor.TextChanged += (sender, e) => m_command.CommandText = editor.Text;
      Controls.Add(editor);
      return true;
    }
  }
}
