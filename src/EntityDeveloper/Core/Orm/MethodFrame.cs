using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs
{
  // The method editor the ORM plug-ins extend (EntityMethodFrame, DataAccessMethodFrame, ...): a
  // General page (name, return type) and a Parameters page (list of parameters, each with name,
  // type and direction). The subclasses supply the type lists and add their own controls and pages.
  public class MethodFrame : BaseDialogFrame
  {
    /// <summary>
    /// Stands for "no return type" in the list. AcceptChanges turns it back into null.
    /// </summary>
    private const string NoneItem = "(None)";

    private Method modifiedMethod;

    protected TabControl tbcMethod;
    protected TabPage tpGeneral;
    protected TabPage tpParameters;
    protected Label lbMethodName;
    protected TextBox tbMethodName;
    protected GroupBox gbReturnType;
    protected Label lbReturnType;
    protected ComboBox cbReturnType;
    protected Label lbAccess;
    protected ComboBox cbAccess;
    protected Label inheritanceModifierLabel;
    protected ComboBox cbInheritanceModifier;
    protected Label lbSchema;
    protected TextBox tbSchema;
    protected Label lbProcedure;
    protected TextBox tbProcedure;
    protected ListBox lsbParameters;
    protected Button btAddParameter;
    protected Button btRemoveParameter;
    protected Button btParameterUp;
    protected Button btParameterDown;
    protected GroupBox gbParameterSettings;
    protected Label lbParameterName;
    protected TextBox tbParameterName;
    protected Label lbParameterType;
    protected ComboBox cbParameterType;
    protected Label lbDirection;
    protected ComboBox cbDirection;
    protected Label lbParameterSize;
    protected TextBox tbParameterSize;
    protected BindingSource methodParameterBindingSource;
    protected BindingSource srcMethod;
    protected Button btDocumentation;
    // Set while the parameter list is reordered, so handlers of the list's selection leave the parameters alone.
    protected bool changeListOrder;

    public MethodFrame() : base("Method Editor")
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      tbcMethod = new TabControl { Dock = DockStyle.Fill, Name = "tbcMethod" };
      tpGeneral = new TabPage("General") { Name = "tpGeneral", UseVisualStyleBackColor = true };
      tpParameters = new TabPage("Parameters") { Name = "tpParameters", UseVisualStyleBackColor = true };
      methodParameterBindingSource = new BindingSource();

      lbMethodName = new Label { Text = "&Name:", Location = new Point(10, 13), AutoSize = true };
      tbMethodName = new TextBox { Name = "tbMethodName", Location = new Point(115, 10), Size = new Size(250, 21) };
      gbReturnType = new GroupBox { Text = "Return Type", Name = "gbReturnType", Location = new Point(375, 4), Size = new Size(160, 60) };
      lbReturnType = new Label { Text = "&Return Type:", Location = new Point(10, 40), AutoSize = true };
      cbReturnType = new ComboBox { Name = "cbReturnType", Location = new Point(115, 37), Size = new Size(250, 21), DropDownStyle = ComboBoxStyle.DropDownList };
      btDocumentation = new Button { Text = "D&ocumentation...", Name = "btDocumentation", Location = new Point(10, 175), Size = new Size(110, 23) };
      btDocumentation.Click += (s, e) => ShowDocumentation();
      srcMethod = new BindingSource();
      lbAccess = new Label { Text = "&Access:", Location = new Point(10, 67), AutoSize = true };
      cbAccess = new ComboBox { Name = "cbAccess", Location = new Point(115, 64), Size = new Size(150, 21), DropDownStyle = ComboBoxStyle.DropDownList };
      inheritanceModifierLabel = new Label { Text = "&Inheritance Modifier:", Location = new Point(10, 94), AutoSize = true };
      cbInheritanceModifier = new ComboBox { Name = "cbInheritanceModifier", Location = new Point(115, 91), Size = new Size(150, 21), DropDownStyle = ComboBoxStyle.DropDownList };
      lbSchema = new Label { Text = "&Schema:", Location = new Point(10, 121), AutoSize = true, Visible = false };
      tbSchema = new TextBox { Name = "tbSchema", Location = new Point(115, 118), Size = new Size(250, 21), Visible = false };
      lbProcedure = new Label { Text = "&Procedure:", Location = new Point(10, 148), AutoSize = true, Visible = false };
      tbProcedure = new TextBox { Name = "tbProcedure", Location = new Point(115, 145), Size = new Size(250, 21), Visible = false };
      cbAccess.Items.AddRange(Enum.GetValues(typeof(MemberAccess)).Cast<object>().ToArray());
      cbInheritanceModifier.Items.AddRange(Enum.GetValues(typeof(MemberInheritanceModifier)).Cast<object>().ToArray());
      tpGeneral.Controls.AddRange(new Control[] { lbMethodName, tbMethodName, lbReturnType, cbReturnType, lbAccess, cbAccess,
        inheritanceModifierLabel, cbInheritanceModifier, lbSchema, tbSchema, lbProcedure, tbProcedure, gbReturnType, btDocumentation });

      lsbParameters = new ListBox { Name = "lsbParameters", Location = new Point(10, 10), Size = new Size(200, 250), DisplayMember = "Name",
        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left };
      btAddParameter = new Button { Text = "&Add", Location = new Point(10, 266), Size = new Size(48, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
      btRemoveParameter = new Button { Text = "&Remove", Location = new Point(61, 266), Size = new Size(60, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
      btParameterUp = new Button { Text = "&Up", Location = new Point(124, 266), Size = new Size(42, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
      btParameterDown = new Button { Text = "&Down", Location = new Point(168, 266), Size = new Size(42, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
      gbParameterSettings = new GroupBox { Text = "Parameter Settings", Name = "gbParameterSettings", Location = new Point(220, 10), Size = new Size(300, 250) };
      lbParameterName = new Label { Text = "N&ame:", Location = new Point(10, 25), AutoSize = true };
      tbParameterName = new TextBox { Name = "tbParameterName", Location = new Point(100, 22), Size = new Size(180, 21) };
      lbParameterType = new Label { Text = "&Type:", Location = new Point(10, 52), AutoSize = true };
      cbParameterType = new ComboBox { Name = "cbParameterType", Location = new Point(100, 49), Size = new Size(180, 21), DropDownStyle = ComboBoxStyle.DropDownList };
      lbDirection = new Label { Text = "D&irection:", Location = new Point(10, 79), AutoSize = true };
      cbDirection = new ComboBox { Name = "cbDirection", Location = new Point(100, 76), Size = new Size(180, 21), DropDownStyle = ComboBoxStyle.DropDownList };
      lbParameterSize = new Label { Text = "&Size:", Location = new Point(10, 106), AutoSize = true, Visible = false };
      tbParameterSize = new TextBox { Name = "tbParameterSize", Location = new Point(100, 103), Size = new Size(80, 21), Visible = false };
      // A method's parameters go in, out or both ways; a function's return value is no parameter here.
      cbDirection.Items.AddRange(Enum.GetValues(typeof(ParameterDirection)).Cast<ParameterDirection>().Where(d => d != ParameterDirection.ReturnValue).Cast<object>().ToArray());
      gbParameterSettings.Controls.AddRange(new Control[] { lbParameterName, tbParameterName, lbParameterType, cbParameterType,
        lbDirection, cbDirection, lbParameterSize, tbParameterSize });
      tpParameters.Controls.AddRange(new Control[] { lsbParameters, btAddParameter, btRemoveParameter, btParameterUp, btParameterDown, gbParameterSettings });

      tbcMethod.TabPages.Add(tpGeneral);
      tbcMethod.TabPages.Add(tpParameters);
      Controls.Add(tbcMethod);
      Size = new Size(560, 340);

      lsbParameters.SelectedIndexChanged += (s, e) => { if (!changeListOrder) SelectParameter(); };
      cbParameterType.SelectionChangeCommitted += (s, e) => ParameterTypeChanged(cbParameterType.SelectedItem);
      btAddParameter.Click += (s, e) => AddParameter();
      btRemoveParameter.Click += (s, e) => RemoveParameter();
      btParameterUp.Click += (s, e) => MoveParameter(-1);
      btParameterDown.Click += (s, e) => MoveParameter(1);
    }

    public Method ModifiedMethod
    {
      get { return modifiedMethod; }
      set
      {
        modifiedMethod = value;
        // The controls are filled only for a non-null method; with null they keep their previous
        // values.
        Model = value != null ? value.Model : null;
        if (value != null)
          InitControlsValues();
      }
    }

    public override Documentation Documentation
    {
      get { return ModifiedMethod != null ? ModifiedMethod.Documentation : null; }
    }

    public bool ToParameterPage
    {
      set
      {
        // Only true switches the page; false leaves the current tab selected.
        if (value)
          tbcMethod.SelectedTab = tpParameters;
      }
    }

    // The scalar types a method may return or take.
    protected virtual List<object> GetScalarTypesList()
    {
      return new List<object>();
    }

    protected virtual List<object> GetParameterTypesList()
    {
      return GetScalarTypesList();
    }

    protected virtual List<ComplexType> GetComplexTypesList()
    {
      // Sorted by name, like the classes in the return type list.
      return ModifiedMethod.Model.ComplexTypes.OrderBy(c => c.Name).ToList();
    }

    protected virtual void InitControlsValues()
    {
      srcMethod.DataSource = ModifiedMethod;
      tbMethodName.Text = ModifiedMethod.Name;
      InitReturnTypeControls();
      cbParameterType.Items.Clear();
      // The items go in before the parameters are bound, so the type combo box can select a bound
      // parameter's type.
      cbParameterType.Items.AddRange(GetParameterTypesList().ToArray());
      methodParameterBindingSource.DataSource = ModifiedMethod.Parameters;
      RefreshParameterList();
    }

    // Fills the return type list (none, the scalar types, the complex types and the classes) and
    // selects the method's return type.
    protected void InitReturnTypeControls()
    {
      cbReturnType.Items.Clear();
      cbReturnType.Items.Add(NoneItem);
      cbReturnType.Items.AddRange(GetScalarTypesList().ToArray());
      cbReturnType.Items.AddRange(GetComplexTypesList().Cast<object>().ToArray());
      cbReturnType.Items.AddRange(ModifiedMethod.Model.Classes.OrderBy(c => c.Name).Cast<object>().ToArray());
      object returnType = ModifiedMethod.ReturnType;
      // Index 0 is the (None) item. A return type missing from the lists is appended so it can
      // still be shown and kept.
      int index = returnType == null ? 0 : cbReturnType.Items.IndexOf(returnType);
      if (index < 0)
      {
        cbReturnType.Items.Add(returnType);
        index = cbReturnType.Items.Count - 1;
      }
      cbReturnType.SelectedIndex = index;
    }

    // Binds the parameter settings to the selected parameter (methodParameterBindingSource.Current).
    protected virtual void SetParameterControlsDataBindings()
    {
      foreach (Control control in gbParameterSettings.Controls)
        control.DataBindings.Clear();
      // With no current parameter, every control stays unbound.
      if (methodParameterBindingSource.Current == null)
        return;
      // The name is written back on validation; the type and direction are written as soon as they
      // change.
      tbParameterName.DataBindings.Add(new Binding("Text", methodParameterBindingSource.Current, "Name", true, DataSourceUpdateMode.OnValidation));
      cbParameterType.DataBindings.Add(new Binding("SelectedItem", methodParameterBindingSource.Current, "Type", true, DataSourceUpdateMode.OnPropertyChanged));
      cbDirection.DataBindings.Add(new Binding("SelectedItem", methodParameterBindingSource.Current, "Direction", true, DataSourceUpdateMode.OnPropertyChanged));
    }

    // Called when the selected parameter gets another type (or is selected): subclasses enable the facets that type has.
    protected virtual void ParameterTypeChanged(object type)
    {
    }

    public override void AcceptChanges()
    {
      // Validating first writes a pending name edit into its parameter before the method is
      // updated.
      ValidateChildren();
      if (ModifiedMethod.Name != tbMethodName.Text)
        ModifiedMethod.Name = tbMethodName.Text;
      object returnType = NoneItem.Equals(cbReturnType.SelectedItem) ? null : cbReturnType.SelectedItem;
      // Assigned only on a real change, so an unchanged return type is not set again.
      if (!Equals(ModifiedMethod.ReturnType, returnType))
        ModifiedMethod.ReturnType = returnType;
    }

    private void RefreshParameterList()
    {
      // Keeps the SelectedIndexChanged handler out of the way while the items are replaced.
      changeListOrder = true;
      lsbParameters.Items.Clear();
      lsbParameters.Items.AddRange(ModifiedMethod.Parameters.Cast<object>().ToArray());
      changeListOrder = false;
      // Selecting index 0 runs SelectParameter through the handler. An empty list raises no
      // selection change, so SelectParameter is called directly to disable the settings.
      if (lsbParameters.Items.Count > 0)
        lsbParameters.SelectedIndex = 0;
      else
        SelectParameter();
    }

    private void SelectParameter()
    {
      int index = lsbParameters.SelectedIndex;
      gbParameterSettings.Enabled = index >= 0;
      if (index >= 0)
        methodParameterBindingSource.Position = index;
      // The parameter controls are bound to the selected parameter; with none, they are unbound.
      if (index >= 0)
        SetParameterControlsDataBindings();
      else
        foreach (Control control in gbParameterSettings.Controls)
          control.DataBindings.Clear();
      if (index >= 0)
        ParameterTypeChanged(ModifiedMethod.Parameters[index].Type);
    }

    private void AddParameter()
    {
      MethodParameter parameter = ModifiedMethod.Model.CreateNewMethodParameter();
      string name = "Parameter";
      // Example: with "Parameter" and "Parameter1" taken, the new parameter is named "Parameter2".
      for (int i = 1; ModifiedMethod.Parameters.Any(p => p.Name == name); i++)
        name = "Parameter" + i;
      parameter.Name = name;
      ModifiedMethod.AddParameter(parameter);
      methodParameterBindingSource.ResetBindings(false);
      RefreshParameterList();
      // After the rebuild, the new parameter is the last item and is selected.
      lsbParameters.SelectedIndex = lsbParameters.Items.Count - 1;
    }

    private void RemoveParameter()
    {
      int index = lsbParameters.SelectedIndex;
      if (index < 0)
        return;
      ModifiedMethod.RemoveParameter(ModifiedMethod.Parameters[index]);
      methodParameterBindingSource.ResetBindings(false);
      RefreshParameterList();
      if (lsbParameters.Items.Count > 0)
        lsbParameters.SelectedIndex = Math.Min(index, lsbParameters.Items.Count - 1);
    }

    private void MoveParameter(int offset)
    {
      int index = lsbParameters.SelectedIndex;
      int target = index + offset;
      // Moving the first parameter up or the last one down does nothing.
      if (index < 0 || target < 0 || target >= ModifiedMethod.Parameters.Count)
        return;
      MethodParameter parameter = ModifiedMethod.Parameters[index];
      ModifiedMethod.Parameters.RemoveAt(index);
      ModifiedMethod.Parameters.Insert(target, parameter);
      RefreshParameterList();
      // The rebuild selects index 0, so the moved parameter is reselected at its new place.
      lsbParameters.SelectedIndex = target;
    }
  }
}
