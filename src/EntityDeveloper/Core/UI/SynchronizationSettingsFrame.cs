using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.Dialogs
{
  // Edits how model-first synchronization names the storage: the target schema and the column
  // name rules of ModelFirstSettings (each rule may use the keywords listed beside it).
  public class SynchronizationSettingsFrame : UserControl
  {
    ContextModel model;
    readonly TextBox tbSchema, tbPrimaryKey, tbForeignKey, tbComplexType, tbDiscriminator, tbTptKey;

    public SynchronizationSettingsFrame()
    {
      // y is the top of the next row; AddRow moves it down.
      int y = 8;
      tbSchema = AddRow("Target &schema:", null, ref y);
      tbPrimaryKey = AddRow("&Primary key column:", ModelFirstSettings.PrimaryKeyColumnRulesKeywords, ref y);
      tbForeignKey = AddRow("&Foreign key column:", ModelFirstSettings.ForeignKeyColumnRuleKeywords, ref y);
      tbComplexType = AddRow("&Complex type column:", ModelFirstSettings.ComplexTypePropertyColumnRuleKeywords, ref y);
      tbDiscriminator = AddRow("TPH &discriminator column:", ModelFirstSettings.TPHDiscriminatorColumnRuleKeywords, ref y);
      tbTptKey = AddRow("&TPT key column:", ModelFirstSettings.TPTPrimaryKeyColumnRuleKeywords, ref y);
      Size = new Size(415, 350);
    }

    /// <summary>
    /// Adds a caption and a text box at y, and for keywords a gray line listing them below. y grows
    /// by 26, or by 44 with keywords: the first row at 8 puts the next at 34 or 52.
    /// </summary>
    TextBox AddRow(string caption, string[] keywords, ref int y)
    {
      Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(3, y + 3) });
      TextBox box = new TextBox { Location = new Point(160, y), Width = 245, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      Controls.Add(box);
      y += 26;
      if (keywords != null)
      {
        Controls.Add(new Label { Text = string.Join(", ", keywords), AutoSize = true, ForeColor = SystemColors.GrayText, Location = new Point(160, y - 2) });
        y += 18;
      }
      return box;
    }

    public ContextModel Model
    {
      get { return model; }
      set
      {
        model = value;
        // With no model the boxes keep whatever text they had.
        if (model == null)
          return;
        // The boxes show the rules as stored; AcceptChanges writes them back.
        ModelFirstSettings s = model.Settings.ModelFirstSettings;
        tbSchema.Text = s.TargetSchema;
        tbPrimaryKey.Text = s.PrimaryKeyColumnRule;
        tbForeignKey.Text = s.ForeignKeyColumnRule;
        tbComplexType.Text = s.ComplexTypePropertyColumnRule;
        tbDiscriminator.Text = s.TPHDiscriminatorColumnRule;
        tbTptKey.Text = s.TPTPrimaryKeyColumnRule;
      }
    }

    // Writes the edits into the model's settings; with save false nothing is written.
    public void AcceptChanges(bool save)
    {
      // Nothing is written without a model either.
      if (!save || model == null)
        return;
      // Every field is written back, even an unchanged one.
      ModelFirstSettings s = model.Settings.ModelFirstSettings;
      s.TargetSchema = tbSchema.Text;
      s.PrimaryKeyColumnRule = tbPrimaryKey.Text;
      s.ForeignKeyColumnRule = tbForeignKey.Text;
      s.ComplexTypePropertyColumnRule = tbComplexType.Text;
      s.TPHDiscriminatorColumnRule = tbDiscriminator.Text;
      s.TPTPrimaryKeyColumnRule = tbTptKey.Text;
    }
  }
}
