using System;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper
{
  // Edits two sets of naming rules side by side: one for objects (classes, tables), one for their
  // members (properties, columns). InitFrame loads them, AcceptChanges writes the edits back.
  public class NamingRulesFrame : FixedUserControl
  {
    protected GroupBox gbObjectNames, gbMemberNames;
    /// <summary>
    /// The two "Remove invalid characters" boxes, reachable by derived frames. They are hidden by
    /// default.
    /// </summary>
    protected CheckBox cbObjectRemoveIinvalidCharacters, cbMemberRemoveIinvalidCharacters;
    /// <summary>
    /// Controls of the object group and of the member group, built by CreateRuleControls.
    /// </summary>
    readonly RuleControls objectControls, memberControls;
    /// <summary>
    /// Set by InitFrame, which must come first. AcceptChanges writes into these same objects.
    /// </summary>
    NamingRules objectRules, memberRules;

    class RuleControls
    {
      public ComboBox Case, Pluralization;
      public TextBox RemovePrefixes, RemoveSuffixes, AddPrefix, AddSuffix;
      public CheckBox RemoveUnderscores, RemoveInvalidCharacters;
    }

    public NamingRulesFrame()
    {
      gbObjectNames = new GroupBox { Name = "gbObjectNames", Location = new Point(0, 10), Size = new Size(245, 295), Text = "&Object Names" };
      gbMemberNames = new GroupBox { Name = "gbMemberNames", Location = new Point(250, 10), Size = new Size(245, 295), Text = "&Member Names" };
      objectControls = CreateRuleControls(gbObjectNames);
      memberControls = CreateRuleControls(gbMemberNames);
      cbObjectRemoveIinvalidCharacters = objectControls.RemoveInvalidCharacters;
      cbMemberRemoveIinvalidCharacters = memberControls.RemoveInvalidCharacters;
      Controls.Add(gbObjectNames);
      Controls.Add(gbMemberNames);
      Size = new Size(500, 316);
    }

    static RuleControls CreateRuleControls(GroupBox group)
    {
      // y moves down 27 per row and 23 per check box: six rows from 20 put the first check box at
      // 182 and the second at 205. tab numbers the controls in the order they are added.
      int y = 20, tab = 0;
      // A label takes the tab index just before its editor, so the label's & mnemonic moves focus
      // to that editor.
      Func<string, Control, Control> row = (text, editor) =>
      {
        // The offset of 3 lines the label's text up with the 21-high editor.
        group.Controls.Add(new Label { Text = text, AutoSize = true, Location = new Point(6, y + 3), TabIndex = tab++ });
        editor.Location = new Point(126, y);
        editor.Size = new Size(108, 21);
        editor.TabIndex = tab++;
        group.Controls.Add(editor);
        y += 27;
        return editor;
      };
      Func<string, CheckBox> check = text =>
      {
        CheckBox box = new CheckBox { Text = text, AutoSize = true, Location = new Point(6, y), TabIndex = tab++ };
        group.Controls.Add(box);
        y += 23;
        return box;
      };
      RuleControls c = new RuleControls();
      c.Case = (ComboBox)row("&Case:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
      c.Pluralization = (ComboBox)row("P&luralization:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
      c.RemovePrefixes = (TextBox)row("&Remove prefixes:", new TextBox());
      c.RemoveSuffixes = (TextBox)row("Re&move suffixes:", new TextBox());
      c.AddPrefix = (TextBox)row("Add &prefix:", new TextBox());
      c.AddSuffix = (TextBox)row("Add &suffix:", new TextBox());
      c.RemoveUnderscores = check("Remove &underscores");
      c.RemoveInvalidCharacters = check("Remove &invalid characters");
      // Hidden unless a derived frame shows it. Save writes it only when visible; otherwise the
      // rule's value is kept.
      c.RemoveInvalidCharacters.Visible = false;
      return c;
    }

    public string ObjectGroupText { get { return gbObjectNames.Text; } set { gbObjectNames.Text = value; } }
    public string MemberGroupText { get { return gbMemberNames.Text; } set { gbMemberNames.Text = value; } }

    // The NameCase names the case lists offer.
    protected virtual string[] SupportNameCaseNames { get { return Enum.GetNames(typeof(NameCase)); } }

    public void InitFrame(NamingRules objectRules, NamingRules memberRules)
    {
      this.objectRules = objectRules;
      this.memberRules = memberRules;
      InitControls();
    }

    protected virtual void InitControls()
    {
      Load(objectControls, objectRules);
      Load(memberControls, memberRules);
    }

    void Load(RuleControls c, NamingRules rules)
    {
      // Cleared first so that calling InitFrame again doesn't duplicate the items.
      c.Case.Items.Clear();
      // If the rule's case isn't in this list, the list shows no selection and Save keeps the
      // rule's case.
      c.Case.Items.AddRange(SupportNameCaseNames);
      c.Pluralization.Items.Clear();
      c.Pluralization.Items.AddRange(Enum.GetNames(typeof(Pluralization)));
      // Items are enum names, so the selection is matched by the value's ToString.
      c.Case.SelectedItem = rules.CodeCase.ToString();
      c.Pluralization.SelectedItem = rules.Pluralization.ToString();
      c.RemovePrefixes.Text = rules.RemovePrefixes;
      c.RemoveSuffixes.Text = rules.RemoveSuffixes;
      c.AddPrefix.Text = rules.AddPrefix;
      c.AddSuffix.Text = rules.AddSuffix;
      c.RemoveUnderscores.Checked = rules.RemoveUnderscores;
      c.RemoveInvalidCharacters.Checked = rules.RemoveInvalidCharacters;
    }

    public virtual void AcceptChanges()
    {
      Save(objectControls, objectRules);
      Save(memberControls, memberRules);
    }

    static void Save(RuleControls c, NamingRules rules)
    {
      // With nothing selected, the rule's case stays as it was.
      if (c.Case.SelectedItem != null)
        rules.CodeCase = (NameCase)Enum.Parse(typeof(NameCase), c.Case.SelectedItem.ToString());
      if (c.Pluralization.SelectedItem != null)
        rules.Pluralization = (Pluralization)Enum.Parse(typeof(Pluralization), c.Pluralization.SelectedItem.ToString());
      // The texts are always written; an empty box stores an empty string.
      rules.RemovePrefixes = c.RemovePrefixes.Text;
      rules.RemoveSuffixes = c.RemoveSuffixes.Text;
      rules.AddPrefix = c.AddPrefix.Text;
      rules.AddSuffix = c.AddSuffix.Text;
      rules.RemoveUnderscores = c.RemoveUnderscores.Checked;
      if (c.RemoveInvalidCharacters.Visible)
        rules.RemoveInvalidCharacters = c.RemoveInvalidCharacters.Checked;
    }
  }
}
