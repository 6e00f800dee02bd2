using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs.EntityFrameworkCore;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
  // The model properties page of the model wizard: the context class name, its namespace, the
  // default namespace of the entities and the EF Core version the code is generated for.
  internal class REWizEntityModelPropertiesFrame : REWizBaseFrame
  {
    /// <summary>
    /// Only these versions are offered, in this order.
    /// </summary>
    private static readonly EntityFrameworkCoreVersion[] versions =
    {
      EntityFrameworkCoreVersion.Version1, EntityFrameworkCoreVersion.Version2, EntityFrameworkCoreVersion.Version3,
      EntityFrameworkCoreVersion.Version5, EntityFrameworkCoreVersion.Version6, EntityFrameworkCoreVersion.Version7,
      EntityFrameworkCoreVersion.Version8
    };

    private readonly TextBox tbContextClassName = new TextBox();
    private readonly TextBox tbContextNamespace = new TextBox();
    private readonly TextBox tbDefaultNamespace = new TextBox();
    private readonly ComboBox cbEfVersion = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

    public REWizEntityModelPropertiesFrame()
    {
      int y = 8;
      AddRow("Context &Name:", tbContextClassName, ref y);
      AddRow("Context N&amespace:", tbContextNamespace, ref y);
      AddRow("&Entity Namespace:", tbDefaultNamespace, ref y);
      AddRow("EF Core &Version:", cbEfVersion, ref y);
      // The items are display labels, turned back into versions by ParseEfVersion, so it must
      // accept every label GetEfVersionLabel gives.
      cbEfVersion.Items.AddRange(versions.Select(v => (object)EntityModelPropertiesFrame.GetEfVersionLabel(v)).ToArray());
      Size = new Size(480, y + 8);
    }

    private void AddRow(string text, Control editor, ref int y)
    {
      Controls.Add(new Label { AutoSize = true, Location = new Point(8, y + 3), Text = text });
      editor.Location = new Point(150, y);
      editor.Width = 300;
      editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      Controls.Add(editor);
      // Each row is 28 pixels high. Four rows from y = 8 end at y = 120, giving a frame height of
      // 128.
      y += 28;
    }

    private EntityContextModel EntityModel
    {
      get { return Model as EntityContextModel; }
    }

    public override bool OnActivate()
    {
      // Filled on each activation, so coming back to the page shows the model's current values.
      EntityContextModel model = EntityModel;
      if (model != null)
      {
        tbContextClassName.Text = model.Name;
        tbContextNamespace.Text = model.ContextNamespace;
        tbDefaultNamespace.Text = model.DefaultNamespace;
        cbEfVersion.SelectedItem = EntityModelPropertiesFrame.GetEfVersionLabel(model.Settings.EntityFrameworkCoreVersion);
      }
      return true;
    }

    public override bool OnDeactivate()
    {
      EntityContextModel model = EntityModel;
      if (model != null)
      {
        model.Name = tbContextClassName.Text.Trim();
        model.ContextNamespace = tbContextNamespace.Text.Trim();
        model.DefaultNamespace = tbDefaultNamespace.Text.Trim();
        // With nothing selected, the model's version is left unchanged.
        if (cbEfVersion.SelectedItem != null)
          model.Settings.EntityFrameworkCoreVersion = EntityModelPropertiesFrame.ParseEfVersion((string)cbEfVersion.SelectedItem);
      }
      // Always true: the page does no checks and never blocks moving on.
      return true;
    }
  }
}
