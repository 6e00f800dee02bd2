/*
 * Edits one server type mapping rule in a modal dialog. The constructor fills the .NET type list
 * from the EntityDataType names and the server type list from the server's data types. The Rule
 * setter copies the rule into the controls. Choosing a server type turns the length, precision and
 * scale groups on or off by that type's support flags. The Ok handler parses the six optional
 * bounds, checks them, and writes them back into Rule only after every check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell.Controls;
using EntityDeveloper.EntityDAC;

namespace EntityDeveloper.Options
{
  public class TypeMappingRuleForm : SizeableDialog {

    /// <summary>
    /// newRule enables the server type combo and its label, which start disabled in
    /// InitializeComponent, so an existing rule's server type cannot be changed. newRule also skips
    /// the parent-range checks in btOk_Click.
    /// </summary>
    public TypeMappingRuleForm(ServerOptions serverOptions, bool newRule) {
      InitializeComponent();

      this.newRule = newRule;
      this.serverOptions = serverOptions;

      this.helpKeyword = HelpKeywordProvider.GetFullKeyword(HelpKeywords.TypeMappingRuleForm);      

      // This replaces the ".NET &Type:" caption set by InitializeComponent, so it must run after
      // that call.
      lbNetType.Text = "&Type:";
      // The combo holds exactly the EntityDataType names, and its text editor is disabled, so the
      // Enum.Parse in btOk_Click gets either one of these names or an empty string.
      this.cbNetType.Properties.Items.AddRange(Enum.GetNames(typeof(EntityDataType)));
      this.cbServerType.Properties.Items.AddRange(
        serverOptions.ServerInfo.ServerDataTypes.Select(t => t.Name).ToList());

      if (newRule) {
        cbServerType.Enabled = true;
        lbServerType.Enabled = true;
      }
    }

    /// <summary>
    /// Must be set before Ok is clicked, because btOk_Click writes the edited values into this same
    /// object in place.
    /// </summary>
    public ServerTypeMappingRule Rule {
      get { return rule; }
      set { 
        rule = value;
        InitControls();
      }
    }

    /// <summary>
    /// A null rule leaves the controls as they are. A rule with no Type leaves the .NET type empty,
    /// which btOk_Click then rejects.
    /// </summary>
    private void InitControls() {
      if (rule != null) {
        chbEnabled.Checked = rule.Enabled;
        cbServerType.Text = rule.ServerTypeName;
        if (rule.Type != null)
          cbNetType.Text = EntityDacTypeHelper.ToEntityType(rule.Type).ToString();
        else cbNetType.Text = string.Empty;

        // Null bounds are stored as null EditValue, so the box shows its NullText "Any".
        tbPrecisionStart.EditValue = rule.PrecisionMin;
        tbPrecisionTo.EditValue = rule.PrecisionMax;

        tbScaleFrom.EditValue = rule.ScaleMin;
        tbScaleTo.EditValue = rule.ScaleMax;

        tbLengthFrom.EditValue = rule.LengthMin;
        tbLengthTo.EditValue = rule.LengthMax;
      }
    }

    protected override string HelpKeyword {
      get { return helpKeyword; }
      set { helpKeyword = value; }
    }

    /// <summary>
    /// Shared by all six bound boxes: a cleared box yields null, meaning "no bound", instead of
    /// failing the numeric mask's parse.
    /// </summary>
    private void tbNullableTextBoxes_ParseEditValue(object sender, DevExpress.XtraEditors.Controls.ConvertEditValueEventArgs e) {
      if (Equals(e.Value, string.Empty)) {
        e.Value = null;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The match is an exact, case-sensitive name comparison. A typed name that is not in the list
    /// enables all three groups.
    /// </summary>
    private void cbServerType_SelectedIndexChanged(object sender, EventArgs e) {
      PredefineServerDataType dataType = serverOptions.ServerInfo.ServerDataTypes.FirstOrDefault(
        t => string.Equals(t.Name, cbServerType.Text));

      if (dataType != null) {
        gbLength.Enabled = dataType.IsLengthSupport;
        gbPrecision.Enabled = dataType.IsPrecisionSupport;
        gbScale.Enabled = dataType.IsScaleSupport;
      }
      else {
        gbLength.Enabled = true;
        gbPrecision.Enabled = true;
        gbScale.Enabled = true;
      }
    }

    /// <summary>
    /// A box counts as Enabled only while its parent group is enabled, so a group switched off for
    /// the chosen server type leaves its two bounds null. Those nulls then overwrite any bounds
    /// stored in the rule.
    /// </summary>
    private void btOk_Click(object sender, EventArgs e) {
      int? precisionStart = null;
      int? precisionTo = null;
      int? scaleFrom = null;
      int? scaleTo = null;
      int? lengthFrom = null;
      int? lengthTo = null;
      try {

      // Text equal to NullText ("Any") also means no bound. NumberStyles.Number accepts the group
      // separators the "n0" mask shows, so "1,000" in an en-US culture gives 1000. Unparseable or
      // overflowing text throws and reaches the rethrowing catch.
      if (tbPrecisionStart.Enabled) {
        if (string.IsNullOrEmpty(tbPrecisionStart.Text) || tbPrecisionStart.Text == tbPrecisionStart.Properties.NullText) {
          precisionStart = null;
        }
        else {
          precisionStart = int.Parse(tbPrecisionStart.Text, System.Globalization.NumberStyles.Number);
        }
      }

      if (tbPrecisionTo.Enabled) {
        if (string.IsNullOrEmpty(tbPrecisionTo.Text) || tbPrecisionTo.Text == tbPrecisionTo.Properties.NullText) {
          precisionTo = null;
        }
        else {
          precisionTo = int.Parse(tbPrecisionTo.Text, System.Globalization.NumberStyles.Number);
        }
      }
      
      if (tbScaleFrom.Enabled) {
        if (String.IsNullOrEmpty(tbScaleFrom.Text) || tbScaleFrom.Text == tbScaleFrom.Properties.NullText) {
          scaleFrom = null;
        }
        else {
          scaleFrom = int.Parse(tbScaleFrom.Text, System.Globalization.NumberStyles.Number);
        }
      }

      if (tbScaleTo.Enabled) {
        if (string.IsNullOrEmpty(tbScaleTo.Text) || tbScaleTo.Text == tbScaleTo.Properties.NullText) {
          scaleTo = null;
        }
        else {
          scaleTo = int.Parse(tbScaleTo.Text, System.Globalization.NumberStyles.Number);
        }
      }

      if (tbLengthFrom.Enabled) {
        if (string.IsNullOrEmpty(tbLengthFrom.Text) || tbLengthFrom.Text == tbLengthFrom.Properties.NullText) {
          lengthFrom = null;
        }
        else {
          lengthFrom = int.Parse(tbLengthFrom.Text, System.Globalization.NumberStyles.Number);
        }
      }

      if (tbLengthTo.Enabled) {
        if (string.IsNullOrEmpty(tbLengthTo.Text) || tbLengthTo.Text == tbLengthTo.Properties.NullText) {
          lengthTo = null;
        }
        else {
          lengthTo = int.Parse(tbLengthTo.Text, System.Globalization.NumberStyles.Number);
        }
      }

        // Checked only when both ends are set. For example, From 10 and To 5 throws, while From 5
        // and To 5 passes.
        if (precisionStart.HasValue && precisionTo.HasValue) {
          if ((precisionStart > precisionTo) && precisionStart.HasValue && precisionTo.HasValue)
            throw new EDApplicationException("The defined interval for Precision is incorrect." +
              "The lowest value of the interval cannot exceed its highest value.");
        }

        if (scaleFrom.HasValue && scaleTo.HasValue) {
          if (scaleFrom > scaleTo && scaleFrom.HasValue && scaleTo.HasValue)
            throw new EDApplicationException("The defined interval for Scale is incorrect." +
              "The lowest value of the interval cannot exceed its highest value.");
        }

        if (lengthFrom.HasValue && lengthTo.HasValue) {
          if ((lengthFrom > lengthTo) && lengthFrom.HasValue && lengthTo.HasValue)
            throw new EDApplicationException("The defined interval for Length is incorrect." +
              "The lowest value of the interval cannot exceed its highest value.");
        }

        // For an existing rule, the parent is the first entry of TypeMappingRules whose
        // PartialRules contains this rule. If no entry matches, the range checks are skipped.
        if (!newRule) {
          ServerTypeMappingRule mainRule = serverOptions.TypeMappingRules.
            FirstOrDefault(r => r.PartialRules.Contains(Rule));

          if (mainRule != null) {
            // Each bound is compared only when both it and the parent's matching bound are set.
            // For example, a parent PrecisionMin of 5 and a sub-rule From of 3 throws, while a
            // null From passes.
            if (mainRule.PrecisionMin.HasValue && precisionStart.HasValue) {
              if ((precisionStart < mainRule.PrecisionMin) && precisionStart.HasValue && mainRule.PrecisionMin.HasValue)
                throw new EDApplicationException("The minimum value of Precision in the sub-rule is out of the range of the general rule.");
            }

            if (mainRule.PrecisionMax.HasValue && precisionTo.HasValue)
              if ((precisionTo > mainRule.PrecisionMax) && precisionTo.HasValue && mainRule.PrecisionMax.HasValue)
                throw new EDApplicationException("The maximum value of Precision in the sub-rule is out of the range of the general rule.");

            if (mainRule.ScaleMin.HasValue && scaleFrom.HasValue)
              if ((scaleFrom < mainRule.ScaleMin) && scaleFrom.HasValue && mainRule.ScaleMin.HasValue)
                throw new EDApplicationException("The minimum value of Scale in the sub-rule is out of the range of the general rule.");

            if (mainRule.ScaleMax.HasValue && scaleTo.HasValue)
              if ((scaleTo > mainRule.ScaleMax) && scaleTo.HasValue && mainRule.ScaleMax.HasValue)
                throw new EDApplicationException("The maximum value of Scale in the sub-rule is out of the range of the general rule.");

            if (mainRule.LengthMin.HasValue && lengthFrom.HasValue)
              if ((lengthFrom < mainRule.LengthMin) && lengthFrom.HasValue && mainRule.LengthMin.HasValue)
                throw new EDApplicationException("The minimum value of Length in the sub-rule is out of the range of the general rule.");

            if (mainRule.LengthMax.HasValue && lengthTo.HasValue)
              if ((lengthTo > mainRule.LengthMax) && lengthTo.HasValue && mainRule.LengthMax.HasValue)
                throw new EDApplicationException("The maximum value of Length in the sub-rule is out of the range of the general rule.");
          }
        }

        // These type checks run after the numeric checks, so a bad interval is reported before a
        // missing type.
        if (string.IsNullOrEmpty(cbServerType.Text))
          throw new EDApplicationException("Server type is not specified for the rule.");
        if (string.IsNullOrEmpty(cbNetType.Text))
          throw new EDApplicationException(".NET type is not specified for the rule.");

        Rule.Enabled = chbEnabled.Checked;
        Rule.ServerTypeName = cbServerType.Text;
        // The chosen enum name is turned back into a .NET type, the reverse of the ToEntityType
        // call in InitControls.
        Rule.Type = EntityDacTypeHelper.ToNetType((EntityDataType)Enum.Parse(typeof(EntityDataType), cbNetType.Text));

        Rule.LengthMin = lengthFrom;
        Rule.LengthMax = lengthTo;

        Rule.PrecisionMin = precisionStart;
        Rule.PrecisionMax = precisionTo;

        Rule.ScaleMin = scaleFrom;
        Rule.ScaleMax = scaleTo;
        // Set only once the checks pass (a button's DialogResult closes a modal form on Mono
        // before its Click handler runs), so a failed check keeps the dialog open.
        this.DialogResult = DialogResult.OK;
      }
      catch {
        // The exception is rethrown so the caller can report it, and Rule stays unchanged
        // because all assignments come after the checks.
        this.DialogResult = DialogResult.None;
        throw;
      }
    }

    /// <summary>
    /// Disposes the designer container, when one exists, before the base form.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// The six bound boxes use an integer "n0" mask with null input allowed, and each routes
    /// through tbNullableTextBoxes_ParseEditValue. Ok is the AcceptButton but has no DialogResult
    /// of its own, so the form closes with OK only through btOk_Click. Cancel closes through its
    /// DialogResult.Cancel.
    /// </summary>
    private void InitializeComponent() {
      this.btCancel = new FixedButton();
      this.btOk = new FixedButton();
      this.chbEnabled = new DevExpress.XtraEditors.CheckEdit();
      this.gbServerType = new DevExpress.XtraEditors.GroupControl();
      this.gbPrecision = new DevExpress.XtraEditors.GroupControl();
      this.lbPrecisionTo = new DevExpress.XtraEditors.LabelControl();
      this.lbPrecisionFrom = new DevExpress.XtraEditors.LabelControl();
      this.tbPrecisionTo = new DevExpress.XtraEditors.TextEdit();
      this.tbPrecisionStart = new DevExpress.XtraEditors.TextEdit();
      this.cbServerType = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lbServerType = new DevExpress.XtraEditors.LabelControl();
      this.gbLength = new DevExpress.XtraEditors.GroupControl();
      this.lbLengthTo = new DevExpress.XtraEditors.LabelControl();
      this.lbLengthFrom = new DevExpress.XtraEditors.LabelControl();
      this.tbLengthTo = new DevExpress.XtraEditors.TextEdit();
      this.tbLengthFrom = new DevExpress.XtraEditors.TextEdit();
      this.gbScale = new DevExpress.XtraEditors.GroupControl();
      this.lbScaleTo = new DevExpress.XtraEditors.LabelControl();
      this.lbScaleFrom = new DevExpress.XtraEditors.LabelControl();
      this.tbScaleTo = new DevExpress.XtraEditors.TextEdit();
      this.tbScaleFrom = new DevExpress.XtraEditors.TextEdit();
      this.lbNetType = new DevExpress.XtraEditors.LabelControl();
      this.cbNetType = new DevExpress.XtraEditors.ComboBoxEdit();
      ((System.ComponentModel.ISupportInitialize)(this.chbEnabled.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbServerType)).BeginInit();
      this.gbServerType.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gbPrecision)).BeginInit();
      this.gbPrecision.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbPrecisionTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbPrecisionStart.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbServerType.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbLength)).BeginInit();
      this.gbLength.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbLengthTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbLengthFrom.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbScale)).BeginInit();
      this.gbScale.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbScaleTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbScaleFrom.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbNetType.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(322, 218);
      this.btCancel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 101;
      this.btCancel.Text = "Cancel";
      // 
      // btOk
      // 
      this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btOk.Location = new System.Drawing.Point(241, 218);
      this.btOk.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(75, 23);
      this.btOk.TabIndex = 100;
      this.btOk.Text = "Ok";
      this.btOk.Click += new System.EventHandler(this.btOk_Click);
      // 
      // chbEnabled
      // 
      this.chbEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chbEnabled.AutoSize = true;
      this.chbEnabled.Location = new System.Drawing.Point(244, 14);
      this.chbEnabled.Name = "chbEnabled";
      this.chbEnabled.TabIndex = 3;
      this.chbEnabled.Text = "&Enabled";
      // 
      // gbServerType
      // 
      this.gbServerType.Controls.Add(this.gbPrecision);
      this.gbServerType.Controls.Add(this.cbServerType);
      this.gbServerType.Controls.Add(this.lbServerType);
      this.gbServerType.Controls.Add(this.gbLength);
      this.gbServerType.Controls.Add(this.gbScale);
      this.gbServerType.LookAndFeel.UseDefaultLookAndFeel = false;
      this.gbServerType.Location = new System.Drawing.Point(10, 44);
      this.gbServerType.Name = "gbServerType";
      this.gbServerType.Size = new System.Drawing.Size(389, 162);
      this.gbServerType.TabIndex = 4;
      this.gbServerType.TabStop = false;
      this.gbServerType.Text = "&Server Type";
      // 
      // gbPrecision
      // 
      this.gbPrecision.Controls.Add(this.lbPrecisionTo);
      this.gbPrecision.Controls.Add(this.lbPrecisionFrom);
      this.gbPrecision.Controls.Add(this.tbPrecisionTo);
      this.gbPrecision.Controls.Add(this.tbPrecisionStart);
      this.gbPrecision.LookAndFeel.UseDefaultLookAndFeel = false;
      this.gbPrecision.Location = new System.Drawing.Point(14, 71);
      this.gbPrecision.Name = "gbPrecision";
      this.gbPrecision.Size = new System.Drawing.Size(118, 78);
      this.gbPrecision.TabIndex = 8;
      this.gbPrecision.TabStop = false;
      this.gbPrecision.Text = "&Precision";
      this.gbPrecision.UseDisabledStatePainter = false;
      // 
      // lbPrecisionTo
      // 
      this.lbPrecisionTo.AutoSize = true;
      this.lbPrecisionTo.Location = new System.Drawing.Point(6, 50);
      this.lbPrecisionTo.Name = "lbPrecisionTo";
      this.lbPrecisionTo.Size = new System.Drawing.Size(23, 13);
      this.lbPrecisionTo.TabIndex = 3;
      this.lbPrecisionTo.Text = "To:";
      // 
      // lbPrecisionFrom
      // 
      this.lbPrecisionFrom.AutoSize = true;
      this.lbPrecisionFrom.Location = new System.Drawing.Point(6, 23);
      this.lbPrecisionFrom.Name = "lbPrecisionFrom";
      this.lbPrecisionFrom.Size = new System.Drawing.Size(35, 13);
      this.lbPrecisionFrom.TabIndex = 1;
      this.lbPrecisionFrom.Text = "From:";
      // 
      // tbPrecisionTo
      // 
      this.tbPrecisionTo.Properties.NullText = "Any";
      this.tbPrecisionTo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbPrecisionTo.Properties.Mask.EditMask = "n0";
      this.tbPrecisionTo.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.tbPrecisionTo.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.tbNullableTextBoxes_ParseEditValue);
      this.tbPrecisionTo.Location = new System.Drawing.Point(47, 47);
      this.tbPrecisionTo.Name = "tbPrecisionTo";
      this.tbPrecisionTo.Size = new System.Drawing.Size(60, 21);
      this.tbPrecisionTo.TabIndex = 4;
      // 
      // tbPrecisionStart
      // 
      this.tbPrecisionStart.Properties.NullText = "Any";
      this.tbPrecisionStart.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbPrecisionStart.Properties.Mask.EditMask = "n0";
      this.tbPrecisionStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.tbPrecisionStart.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.tbNullableTextBoxes_ParseEditValue);
      this.tbPrecisionStart.Location = new System.Drawing.Point(47, 20);
      this.tbPrecisionStart.Name = "tbPrecisionStart";
      this.tbPrecisionStart.Size = new System.Drawing.Size(60, 21);
      this.tbPrecisionStart.TabIndex = 2;
      // 
      // cbServerType
      // 
      this.cbServerType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbServerType.Location = new System.Drawing.Point(14, 42);
      this.cbServerType.Name = "cbServerType";
      this.cbServerType.Size = new System.Drawing.Size(366, 21);
      this.cbServerType.TabIndex = 7;
      this.cbServerType.Enabled = false;
      this.cbServerType.SelectedIndexChanged += new System.EventHandler(this.cbServerType_SelectedIndexChanged);
      // 
      // lbServerType
      // 
      this.lbServerType.AutoSize = true;
      this.lbServerType.Location = new System.Drawing.Point(15, 24);
      this.lbServerType.Name = "lbServerType";
      this.lbServerType.Size = new System.Drawing.Size(38, 13);
      this.lbServerType.TabIndex = 6;
      this.lbServerType.Enabled = false;
      this.lbServerType.Text = "&Name:";
      // 
      // gbLength
      // 
      this.gbLength.Controls.Add(this.lbLengthTo);
      this.gbLength.Controls.Add(this.lbLengthFrom);
      this.gbLength.Controls.Add(this.tbLengthTo);
      this.gbLength.Controls.Add(this.tbLengthFrom);
      this.gbLength.LookAndFeel.UseDefaultLookAndFeel = false;
      this.gbLength.Location = new System.Drawing.Point(262, 71);
      this.gbLength.Name = "gbLength";
      this.gbLength.Size = new System.Drawing.Size(118, 78);
      this.gbLength.TabIndex = 10;
      this.gbLength.TabStop = false;
      this.gbLength.Text = "&Length";
      this.gbLength.UseDisabledStatePainter = false;
      // 
      // lbLengthTo
      // 
      this.lbLengthTo.AutoSize = true;
      this.lbLengthTo.Location = new System.Drawing.Point(6, 50);
      this.lbLengthTo.Name = "lbLengthTo";
      this.lbLengthTo.Size = new System.Drawing.Size(23, 13);
      this.lbLengthTo.TabIndex = 3;
      this.lbLengthTo.Text = "To:";
      // 
      // lbLengthFrom
      // 
      this.lbLengthFrom.AutoSize = true;
      this.lbLengthFrom.Location = new System.Drawing.Point(6, 23);
      this.lbLengthFrom.Name = "lbLengthFrom";
      this.lbLengthFrom.Size = new System.Drawing.Size(35, 13);
      this.lbLengthFrom.TabIndex = 1;
      this.lbLengthFrom.Text = "From:";
      // 
      // tbLengthTo
      // 
      this.tbLengthTo.Properties.NullText = "Any";
      this.tbLengthTo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbLengthTo.Properties.Mask.EditMask = "n0";
      this.tbLengthTo.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.tbLengthTo.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.tbNullableTextBoxes_ParseEditValue);
      this.tbLengthTo.Location = new System.Drawing.Point(47, 47);
      this.tbLengthTo.Name = "tbLengthTo";
      this.tbLengthTo.Size = new System.Drawing.Size(60, 21);
      this.tbLengthTo.TabIndex = 4;
      // 
      // tbLengthFrom
      // 
      this.tbLengthFrom.Properties.NullText = "Any";
      this.tbLengthFrom.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbLengthFrom.Properties.Mask.EditMask = "n0";
      this.tbLengthFrom.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.tbLengthFrom.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.tbNullableTextBoxes_ParseEditValue);
      this.tbLengthFrom.Location = new System.Drawing.Point(47, 20);
      this.tbLengthFrom.Name = "tbLengthFrom";
      this.tbLengthFrom.Size = new System.Drawing.Size(60, 21);
      this.tbLengthFrom.TabIndex = 2;
      // 
      // gbScale
      // 
      this.gbScale.Controls.Add(this.lbScaleTo);
      this.gbScale.Controls.Add(this.lbScaleFrom);
      this.gbScale.Controls.Add(this.tbScaleTo);
      this.gbScale.Controls.Add(this.tbScaleFrom);
      this.gbScale.LookAndFeel.UseDefaultLookAndFeel = false;
      this.gbScale.Location = new System.Drawing.Point(138, 71);
      this.gbScale.Name = "gbScale";
      this.gbScale.Size = new System.Drawing.Size(118, 78);
      this.gbScale.TabIndex = 9;
      this.gbScale.TabStop = false;
      this.gbScale.Text = "S&cale";
      this.gbScale.UseDisabledStatePainter = false;
      // 
      // lbScaleTo
      // 
      this.lbScaleTo.AutoSize = true;
      this.lbScaleTo.Location = new System.Drawing.Point(6, 50);
      this.lbScaleTo.Name = "lbScaleTo";
      this.lbScaleTo.Size = new System.Drawing.Size(23, 13);
      this.lbScaleTo.TabIndex = 3;
      this.lbScaleTo.Text = "To:";
      // 
      // lbScaleFrom
      // 
      this.lbScaleFrom.AutoSize = true;
      this.lbScaleFrom.Location = new System.Drawing.Point(6, 23);
      this.lbScaleFrom.Name = "lbScaleFrom";
      this.lbScaleFrom.Size = new System.Drawing.Size(35, 13);
      this.lbScaleFrom.TabIndex = 1;
      this.lbScaleFrom.Text = "From:";
      // 
      // tbScaleTo
      // 
      this.tbScaleTo.Properties.NullText = "Any";
      this.tbScaleTo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbScaleTo.Properties.Mask.EditMask = "n0";
      this.tbScaleTo.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.tbScaleTo.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.tbNullableTextBoxes_ParseEditValue);
      this.tbScaleTo.Location = new System.Drawing.Point(47, 47);
      this.tbScaleTo.Name = "tbScaleTo";
      this.tbScaleTo.Size = new System.Drawing.Size(60, 21);
      this.tbScaleTo.TabIndex = 4;
      // 
      // tbScaleFrom
      // 
      this.tbScaleFrom.Properties.NullText = "Any";
      this.tbScaleFrom.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbScaleFrom.Properties.Mask.EditMask = "n0";
      this.tbScaleFrom.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.tbScaleFrom.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.tbNullableTextBoxes_ParseEditValue);
      this.tbScaleFrom.Location = new System.Drawing.Point(47, 20);
      this.tbScaleFrom.Name = "tbScaleFrom";
      this.tbScaleFrom.Size = new System.Drawing.Size(60, 21);
      this.tbScaleFrom.TabIndex = 2;
      // 
      // lbNetType
      // 
      this.lbNetType.AutoSize = true;
      this.lbNetType.Location = new System.Drawing.Point(10, 15);
      this.lbNetType.Name = "lbNetType";
      this.lbNetType.Size = new System.Drawing.Size(61, 13);
      this.lbNetType.TabIndex = 1;
      this.lbNetType.Text = ".NET &Type:";
      // 
      // cbNetType
      // 
      this.cbNetType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbNetType.Location = new System.Drawing.Point(77, 12);
      this.cbNetType.Name = "cbNetType";
      this.cbNetType.Size = new System.Drawing.Size(150, 21);
      this.cbNetType.TabIndex = 2;
      // 
      // TypeMappingRuleForm
      // 
      this.AcceptButton = this.btOk;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(409, 253);
      this.Controls.Add(this.lbNetType);
      this.Controls.Add(this.cbNetType);
      this.Controls.Add(this.chbEnabled);
      this.Controls.Add(this.gbServerType);
      this.Controls.Add(this.btOk);
      this.Controls.Add(this.btCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.Name = "TypeMappingRuleForm";
      this.ShowIcon = false;
      this.Text = "Type Mapping Rule Editor";
      ((System.ComponentModel.ISupportInitialize)(this.chbEnabled.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbServerType)).EndInit();
      this.gbServerType.ResumeLayout(false);
      this.gbServerType.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gbPrecision)).EndInit();
      this.gbPrecision.ResumeLayout(false);
      this.gbPrecision.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbPrecisionTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbPrecisionStart.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbServerType.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbLength)).EndInit();
      this.gbLength.ResumeLayout(false);
      this.gbLength.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbLengthTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbLengthFrom.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbScale)).EndInit();
      this.gbScale.ResumeLayout(false);
      this.gbScale.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbScaleTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbScaleFrom.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbNetType.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #region Private member variables
    /// <summary>
    /// Backs the HelpKeyword override and is filled in the constructor.
    /// </summary>
    private string helpKeyword;
    /// <summary>
    /// The rule being edited, shared between InitControls and btOk_Click.
    /// </summary>
    private ServerTypeMappingRule rule;
    /// <summary>
    /// Supplies the server data types for the combo and support flags, and the rule list searched
    /// for a parent rule.
    /// </summary>
    private ServerOptions serverOptions;
    /// <summary>
    /// Fixed at construction. It selects between a new rule, whose server type can be chosen, and
    /// an existing rule, which is checked against its parent.
    /// </summary>
    private bool newRule;

    private System.ComponentModel.IContainer components;
    private FixedButton btCancel;
    private FixedButton btOk;
    private DevExpress.XtraEditors.CheckEdit chbEnabled;
    private DevExpress.XtraEditors.GroupControl gbServerType;
    private DevExpress.XtraEditors.GroupControl gbPrecision;
    private DevExpress.XtraEditors.LabelControl lbPrecisionTo;
    private DevExpress.XtraEditors.LabelControl lbPrecisionFrom;
    private DevExpress.XtraEditors.TextEdit tbPrecisionTo;
    private DevExpress.XtraEditors.TextEdit tbPrecisionStart;
    private DevExpress.XtraEditors.ComboBoxEdit cbServerType;
    private DevExpress.XtraEditors.LabelControl lbServerType;
    private DevExpress.XtraEditors.GroupControl gbLength;
    private DevExpress.XtraEditors.LabelControl lbLengthTo;
    private DevExpress.XtraEditors.LabelControl lbLengthFrom;
    private DevExpress.XtraEditors.TextEdit tbLengthTo;
    private DevExpress.XtraEditors.TextEdit tbLengthFrom;
    private DevExpress.XtraEditors.GroupControl gbScale;
    private DevExpress.XtraEditors.LabelControl lbScaleTo;
    private DevExpress.XtraEditors.LabelControl lbScaleFrom;
    private DevExpress.XtraEditors.TextEdit tbScaleTo;
    private DevExpress.XtraEditors.TextEdit tbScaleFrom;
    private DevExpress.XtraEditors.LabelControl lbNetType;
    private DevExpress.XtraEditors.ComboBoxEdit cbNetType;
    #endregion
  }
}
