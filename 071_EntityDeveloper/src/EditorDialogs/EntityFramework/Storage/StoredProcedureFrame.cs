/*
 * Edits one StorageFunction in a two-tab frame: a General tab of text boxes, combos and check
 * boxes, and a Parameters tab listing the function's parameters. LoadFunction must run first; it
 * fills the controls and binds function.Parameters through parametersBindingSource to the list
 * box. Each time the current parameter changes, the detail controls are rebound to it, and Leave
 * handlers push their edits into it straight away. General fields are written back only in
 * AcceptChanges, while add, remove and reorder change the parameter list at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell.ServiceManager;
using EntityDeveloper;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
	internal class StoredProcedureFrame : BaseDialogFrame
	{
		private StorageFunction function;
		/// <summary>
		/// Set only around an up or down move; while it is true, both Leave handlers return before
		/// writing control values into a parameter.
		/// </summary>
		private bool isMoving;
		/// <summary>
		/// Primitive type names sorted by name in LoadFunction. The first entry becomes the type of
		/// each new parameter, and the list stays empty when there is no manifest provider.
		/// </summary>
		private List<string> primitiveTypeNames;
		private IContainer components;
		private BindingSource parametersBindingSource;
		private TabPage tpParameters;
		private Button btParameterDown;
		private Button btParameterUp;
		private Button btRemoveParameter;
		private Button btAddParameter;
		private GroupBox gbParameterSettings;
		private TextBox tbParameterName;
		private ComboBox cbParameterDataType;
		private ComboBox cbDirection;
		private ListBox lsbParameters;
		private TabPage tpGeneral;
		private TextBox tbFunctionName;
		private TabControl tbcFunction;
		private TextBox tbMaxLength;
		private TextBox tbPrecision;
		private TextBox tbScale;
		private ComboBox cbReturnType;
		private TextBox tbSchema;
		private TextBox tbStoredProcedure;
		private ComboBox cbParameterTypeSemantics;
		private CheckBox chBuiltIn;
		private CheckBox chAggregate;
		private CheckBox chNiladic;
		private TextBox tbResultSetParameter;
		private CheckBox chConcealed;
		public StorageFunction GetCurrentFunction()
		{
			return this.function;
		}
		/// <summary>
		/// Combo items and primitiveTypeNames are appended, not replaced, so this is meant to run
		/// once on a freshly built frame.
		/// </summary>
		public void LoadFunction(StorageFunction value)
		{
			this.function = value;
			this.tbFunctionName.Text = this.function.Name;
			this.tbSchema.Text = this.function.Schema;
			this.tbStoredProcedure.Text = this.function.StoreProcedureName;
			this.cbParameterTypeSemantics.Text = this.function.ParameterTypeSemantics.ToString();
			this.tbResultSetParameter.Text = this.function.ResultSetParameterName;
			this.chAggregate.Checked = this.function.Aggregate;
			this.chBuiltIn.Checked = this.function.BuiltIn;
			this.chNiladic.Checked = this.function.NiladicFunction;
			this.chConcealed.Checked = this.function.IsConcealedFunction;
			// The list box reads from the binding source, not from the list itself, so a change of
			// selection moves Current and fires CurrentChanged, which rebinds the detail controls.
			this.parametersBindingSource.DataSource = this.function.Parameters;
			this.lsbParameters.DataSource = this.parametersBindingSource;
			this.lsbParameters.DisplayMember = "Name";
			// "(None)" is always the first return-type item, and AcceptChanges reads it as "no
			// return type".
			this.cbReturnType.Items.Add("(None)");
			// With any link in this chain missing, the data-type combo stays empty and the
			// return-type combo offers only "(None)".
			if (this.function.StorageModel != null && this.function.StorageModel.EntityContextModel != null && this.function.StorageModel.EntityContextModel.ManifestProvider != null)
			{
				foreach (StoragePrimitiveType storagePrimitiveType in from primitiveType in this.function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes
				orderby primitiveType.Name
				select primitiveType)
				{
					this.cbParameterDataType.Items.Add(storagePrimitiveType.Name);
					this.cbReturnType.Items.Add(storagePrimitiveType.Name);
					this.primitiveTypeNames.Add(storagePrimitiveType.Name);
				}
			}
			if (string.IsNullOrEmpty(this.function.ReturnType))
			{
				this.cbReturnType.Text = "(None)";
				return;
			}
			this.cbReturnType.Text = this.function.ReturnType;
		}
		public void SelectParametersTab(bool value)
		{
			if (value)
			{
				this.tbcFunction.SelectTab(this.tpParameters);
			}
		}
		/// <summary>
		/// If any of the four text checks throws, the error is shown, DialogResult is reset to None
		/// so the dialog stays open, and none of the later fields are saved.
		/// </summary>
		public override void AcceptChanges()
		{
			try
			{
				this.CheckPropertyFromTextBox(this.function, "Name", this.tbFunctionName);
				this.CheckPropertyFromTextBox(this.function, "Schema", this.tbSchema);
				this.CheckPropertyFromTextBox(this.function, "StoreProcedureName", this.tbStoredProcedure);
				this.CheckPropertyFromTextBox(this.function, "ResultSetParameterName", this.tbResultSetParameter);
			}
			catch (Exception ae)
			{
				Messages.ShowError(Windows.DialogOwner, ae);
				base.GetBaseDialog.DialogResult = DialogResult.None;
				return;
			}
			// The combo offers only enum names, so its text parses back to the enum value chosen.
			this.function.ParameterTypeSemantics = (StorageParameterTypeSemantics)Enum.Parse(typeof(StorageParameterTypeSemantics), this.cbParameterTypeSemantics.Text.Trim());
			this.function.Aggregate = this.chAggregate.Checked;
			this.function.BuiltIn = this.chBuiltIn.Checked;
			this.function.NiladicFunction = this.chNiladic.Checked;
			this.function.IsConcealedFunction = this.chConcealed.Checked;
			// Example: with return type "(None)", IsComposable becomes false and ReturnType
			// becomes empty. With a real type and Concealed checked, IsComposable keeps its
			// previous value.
			if (this.cbReturnType.Text == "(None)")
			{
				this.function.IsComposable = false;
				this.function.ReturnType = string.Empty;
				return;
			}
			if (!this.function.IsConcealedFunction)
			{
				this.function.IsComposable = true;
			}
			this.function.ReturnType = this.cbReturnType.Text;
		}
		public StoredProcedureFrame() : base("Storage Procedure Editor")
		{
			this.InitializeComponent();
			this.primitiveTypeNames = new List<string>(15);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			// Both drop-down lists hold the enum member names, which match the ToString and
			// Enum.Parse round trip used in LoadFunction and AcceptChanges.
			this.cbDirection.Items.AddRange(Enum.GetNames(typeof(ParameterDirection)));
			this.cbParameterTypeSemantics.Items.AddRange(Enum.GetNames(typeof(StorageParameterTypeSemantics)));
		}
		/// <summary>
		/// Adds the parameter through the binding source so it enters function.Parameters at once.
		/// Selecting the last row makes it Current, which binds the detail controls before focus
		/// moves to the name box.
		/// </summary>
		private void btAddParameter_Click(object sender, EventArgs e)
		{
			StorageParameter storageParameter = new StorageParameter();
			storageParameter.Function = this.function;
			storageParameter.Name = StorageNames.CreateParameterName(this.function);
			if (this.primitiveTypeNames.Count > 0)
			{
				storageParameter.Type = this.primitiveTypeNames[0];
			}
			this.parametersBindingSource.Add(storageParameter);
			this.lsbParameters.SelectedIndex = this.lsbParameters.Items.Count - 1;
			this.tbParameterName.Focus();
		}
		private void btRemoveParameter_Click(object sender, EventArgs e)
		{
			this.RemoveCurrentParameter();
		}
		private void RemoveCurrentParameter()
		{
			if (this.parametersBindingSource.Current != null)
			{
				bool flag;
				StorageParameter storageParameter = this.parametersBindingSource.Current as StorageParameter;
				// Removal goes ahead only when this returns true, and the flag it outputs is
				// passed on to RemoveParameter.
				if (this.function.StorageModel.EntityActionProvider.a(storageParameter, out flag))
				{
					this.parametersBindingSource.RemoveCurrent();
					this.function.RemoveParameter(storageParameter, flag);
					// Refreshes the up and down buttons for the shortened list and its new current
					// row.
					UpDownNavigation.ReplaceItemsButtonsBehaviour(this.parametersBindingSource, this.btParameterUp, this.btParameterDown);
				}
			}
		}
		private void btParameterUp_Click(object sender, EventArgs e)
		{
			this.isMoving = true;
			UpDownNavigation.ItemUp(this.parametersBindingSource);
			this.isMoving = false;
		}
		private void btParameterDown_Click(object sender, EventArgs e)
		{
			this.isMoving = true;
			UpDownNavigation.ItemDown(this.parametersBindingSource);
			this.isMoving = false;
		}
		private void lsbParameters_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpDownNavigation.ReplaceItemsButtonsBehaviour(this.parametersBindingSource, this.btParameterUp, this.btParameterDown);
		}
		/// <summary>
		/// After its first Validating event, a text box stops causing validation, so later moves of
		/// focus away from it raise no more Validating.
		/// </summary>
		private void TextBox_Validating(object sender, CancelEventArgs e)
		{
			((TextBox)sender).CausesValidation = false;
		}
		/// <summary>
		/// The name is assigned here rather than through the binding, so a rejected name can be
		/// caught and reported.
		/// </summary>
		private void tbParameterName_Leave(object sender, EventArgs e)
		{
			if (this.isMoving)
			{
				return;
			}
			// SelectedIndex is -1 when the list is empty, so this also covers a parameter tab with
			// no rows.
			if (this.lsbParameters.SelectedIndex <= -1 || this.lsbParameters.SelectedIndex >= this.function.Parameters.Count)
			{
				return;
			}
			StorageParameter storageParameter = (StorageParameter)this.function.Parameters[this.lsbParameters.SelectedIndex];
			try
			{
				storageParameter.Name = this.tbParameterName.Text;
			}
			catch (Exception ex)
			{
				base.ShowWhenInvalid(this.tbParameterName, ex.Message, this.tbParameterName.Text);
				// Puts the last accepted name back into the box after the message.
				this.tbParameterName.Text = storageParameter.Name;
			}
			finally
			{
				// Runs on success or failure, so the list box shows the parameter's current name
				// either way.
				this.parametersBindingSource.ResetCurrentItem();
			}
		}
		private void ParameterControl_Leave(object sender, EventArgs e)
		{
			if (this.isMoving)
			{
				return;
			}
			// The "Text" binding exists only while there is a current parameter, and this range
			// check keeps the lookup from running otherwise.
			if (this.lsbParameters.SelectedIndex <= -1 || this.lsbParameters.SelectedIndex >= this.function.Parameters.Count)
			{
				return;
			}
			((Control)sender).DataBindings["Text"].WriteValue();
		}
		private void parametersBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			// Clears the old bindings first, because a control cannot hold two bindings on "Text".
			// Labels are skipped because they have no bindings.
			foreach (Control obj in this.gbParameterSettings.Controls)
			{
				Control control = obj;
				if (control is TextBox || control is ComboBox)
				{
					control.DataBindings.Clear();
				}
			}
			if (this.parametersBindingSource.Current != null)
			{
				// Passing true enables formatting, so numeric properties such as Scale and
				// Precision are converted to and from text.
				this.tbParameterName.DataBindings.Add(new Binding("Text", this.parametersBindingSource.Current, "Name", true));
				this.cbDirection.DataBindings.Add(new Binding("Text", this.parametersBindingSource.Current, "Direction", true));
				this.cbParameterDataType.DataBindings.Add(new Binding("Text", this.parametersBindingSource.Current, "Type", true));
				this.tbScale.DataBindings.Add(new Binding("Text", this.parametersBindingSource.Current, "Scale", true));
				this.tbPrecision.DataBindings.Add(new Binding("Text", this.parametersBindingSource.Current, "Precision", true));
				this.tbMaxLength.DataBindings.Add(new Binding("Text", this.parametersBindingSource.Current, "MaxLength", true));
			}
		}
		private void parametersBindingSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Enables or disables the Remove button and the detail group on each list change, such
			// as an add, a remove or a new DataSource.
			UpDownNavigation.EnableNavigation(this.parametersBindingSource, this.btRemoveParameter, this.gbParameterSettings);
		}
		private void lsbParameters_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				this.RemoveCurrentParameter();
			}
		}
		private void gbParameterSettings_EnabledChanged(object sender, EventArgs e)
		{
			// When the group is disabled, for example after the last parameter is removed, its
			// text boxes are blanked and its combos unselected so that no values from a former
			// parameter remain on screen.
			if (!this.gbParameterSettings.Enabled)
			{
				foreach (Control control in this.gbParameterSettings.Controls)
				{
					if (control is TextBox)
					{
						control.Text = "";
					}
					else if (control is ComboBox)
					{
						((ComboBox)control).SelectedIndex = -1;
					}
				}
				return;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds the layout and wires the events. The labels are locals because nothing else
		/// refers to them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.parametersBindingSource = new BindingSource(this.components);
			this.tpParameters = new TabPage();
			this.btParameterDown = new Button();
			this.btParameterUp = new Button();
			this.btRemoveParameter = new Button();
			this.btAddParameter = new Button();
			this.gbParameterSettings = new GroupBox();
			this.tbScale = new TextBox();
			this.tbPrecision = new TextBox();
			this.tbMaxLength = new TextBox();
			this.tbParameterName = new TextBox();
			this.cbParameterDataType = new ComboBox();
			this.cbDirection = new ComboBox();
			this.lsbParameters = new ListBox();
			this.tpGeneral = new TabPage();
			this.chConcealed = new CheckBox();
			this.tbResultSetParameter = new TextBox();
			this.chNiladic = new CheckBox();
			this.chBuiltIn = new CheckBox();
			this.chAggregate = new CheckBox();
			this.cbParameterTypeSemantics = new ComboBox();
			this.tbStoredProcedure = new TextBox();
			this.tbSchema = new TextBox();
			this.tbFunctionName = new TextBox();
			this.cbReturnType = new ComboBox();
			this.tbcFunction = new TabControl();
			Label label = new Label();
			Label label2 = new Label();
			Label label3 = new Label();
			Label label4 = new Label();
			Label label5 = new Label();
			Label label6 = new Label();
			Label label7 = new Label();
			Label label8 = new Label();
			Label label9 = new Label();
			Label label10 = new Label();
			Label label11 = new Label();
			Label label12 = new Label();
			Label label13 = new Label();
			((ISupportInitialize)this.parametersBindingSource).BeginInit();
			this.tpParameters.SuspendLayout();
			this.gbParameterSettings.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tbcFunction.SuspendLayout();
			base.SuspendLayout();
			label.AutoSize = true;
			label.Location = new Point(8, 6);
			label.Name = "lbParameterName";
			label.Size = new Size(87, 13);
			label.TabIndex = 1;
			label.Text = "&Parameter Name";
			label2.AutoSize = true;
			label2.Location = new Point(6, 71);
			label2.Name = "lbType";
			label2.Size = new Size(61, 13);
			label2.TabIndex = 9;
			label2.Text = "Data &Type:";
			label3.AutoSize = true;
			label3.Location = new Point(6, 44);
			label3.Name = "lbDirection";
			label3.Size = new Size(53, 13);
			label3.TabIndex = 7;
			label3.Text = "&Direction:";
			label4.AutoSize = true;
			label4.Location = new Point(6, 17);
			label4.Name = "nameLabel1";
			label4.Size = new Size(38, 13);
			label4.TabIndex = 5;
			label4.Text = "&Name:";
			label5.AutoSize = true;
			label5.Location = new Point(10, 12);
			label5.Name = "lbName";
			label5.Size = new Size(38, 13);
			label5.TabIndex = 0;
			label5.Text = "&Name:";
			label6.AutoSize = true;
			label6.Location = new Point(6, 98);
			label6.Name = "lbMaxLength";
			label6.Size = new Size(67, 13);
			label6.TabIndex = 11;
			label6.Text = "&Max Length:";
			label7.AutoSize = true;
			label7.Location = new Point(6, 125);
			label7.Name = "lbPrecision";
			label7.Size = new Size(53, 13);
			label7.TabIndex = 13;
			label7.Text = "Pre&cision:";
			label8.AutoSize = true;
			label8.Location = new Point(6, 152);
			label8.Name = "lbScale";
			label8.Size = new Size(36, 13);
			label8.TabIndex = 15;
			label8.Text = "&Scale:";
			label9.AutoSize = true;
			label9.Location = new Point(10, 39);
			label9.Name = "lbReturnType";
			label9.Size = new Size(71, 13);
			label9.TabIndex = 2;
			label9.Text = "&Return Type:";
			label10.AutoSize = true;
			label10.Location = new Point(10, 66);
			label10.Name = "bbSchema";
			label10.Size = new Size(48, 13);
			label10.TabIndex = 4;
			label10.Text = "&Schema:";
			label11.AutoSize = true;
			label11.Location = new Point(10, 93);
			label11.Name = "lbStoredProcedure";
			label11.Size = new Size(95, 13);
			label11.TabIndex = 6;
			label11.Text = "Stored &Procedure:";
			label12.AutoSize = true;
			label12.Location = new Point(10, 120);
			label12.Name = "lbParameterTypeSemantics";
			label12.Size = new Size(112, 13);
			label12.TabIndex = 8;
			label12.Text = "Parameter Se&mantics:";
			label13.AutoSize = true;
			label13.Location = new Point(10, 147);
			label13.Name = "lbResultSetParameter";
			label13.Size = new Size(113, 13);
			label13.TabIndex = 10;
			label13.Text = "R&esult Set Parameter:";
			this.parametersBindingSource.CurrentChanged += this.parametersBindingSource_CurrentChanged;
			this.parametersBindingSource.ListChanged += this.parametersBindingSource_ListChanged;
			this.tpParameters.AutoScroll = true;
			this.tpParameters.Controls.Add(this.btParameterDown);
			this.tpParameters.Controls.Add(this.btParameterUp);
			this.tpParameters.Controls.Add(this.btRemoveParameter);
			this.tpParameters.Controls.Add(this.btAddParameter);
			this.tpParameters.Controls.Add(this.gbParameterSettings);
			this.tpParameters.Controls.Add(this.lsbParameters);
			this.tpParameters.Controls.Add(label);
			this.tpParameters.Location = new Point(4, 22);
			this.tpParameters.Name = "tpParameters";
			this.tpParameters.Padding = new Padding(3);
			this.tpParameters.Size = new Size(439, 238);
			this.tpParameters.TabIndex = 1;
			this.tpParameters.Text = "Parameters";
			this.tpParameters.UseVisualStyleBackColor = true;
			this.btParameterDown.Enabled = false;
			this.btParameterDown.Image = global::EntityDeveloper.Properties.Resources.ArrowDown;
			this.btParameterDown.Location = new Point(169, 52);
			this.btParameterDown.Name = "btParameterDown";
			this.btParameterDown.Size = new Size(27, 23);
			this.btParameterDown.TabIndex = 21;
			this.btParameterDown.TabStop = false;
			this.btParameterDown.UseVisualStyleBackColor = true;
			this.btParameterDown.Click += this.btParameterDown_Click;
			this.btParameterUp.Enabled = false;
			this.btParameterUp.Image = global::EntityDeveloper.Properties.Resources.ArrowUp;
			this.btParameterUp.Location = new Point(169, 23);
			this.btParameterUp.Name = "btParameterUp";
			this.btParameterUp.Size = new Size(27, 23);
			this.btParameterUp.TabIndex = 20;
			this.btParameterUp.TabStop = false;
			this.btParameterUp.UseVisualStyleBackColor = true;
			this.btParameterUp.Click += this.btParameterUp_Click;
			this.btRemoveParameter.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btRemoveParameter.Enabled = false;
			this.btRemoveParameter.Location = new Point(87, 207);
			this.btRemoveParameter.Name = "btRemoveParamater";
			this.btRemoveParameter.Size = new Size(73, 23);
			this.btRemoveParameter.TabIndex = 4;
			this.btRemoveParameter.Text = "&Remove";
			this.btRemoveParameter.UseVisualStyleBackColor = true;
			this.btRemoveParameter.Click += this.btRemoveParameter_Click;
			this.btAddParameter.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btAddParameter.Location = new Point(7, 207);
			this.btAddParameter.Name = "btAddParameter";
			this.btAddParameter.Size = new Size(73, 23);
			this.btAddParameter.TabIndex = 3;
			this.btAddParameter.Text = "&Add";
			this.btAddParameter.UseVisualStyleBackColor = true;
			this.btAddParameter.Click += this.btAddParameter_Click;
			this.gbParameterSettings.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.gbParameterSettings.Controls.Add(label8);
			this.gbParameterSettings.Controls.Add(this.tbScale);
			this.gbParameterSettings.Controls.Add(label7);
			this.gbParameterSettings.Controls.Add(this.tbPrecision);
			this.gbParameterSettings.Controls.Add(label6);
			this.gbParameterSettings.Controls.Add(this.tbMaxLength);
			this.gbParameterSettings.Controls.Add(label4);
			this.gbParameterSettings.Controls.Add(this.tbParameterName);
			this.gbParameterSettings.Controls.Add(this.cbParameterDataType);
			this.gbParameterSettings.Controls.Add(label3);
			this.gbParameterSettings.Controls.Add(this.cbDirection);
			this.gbParameterSettings.Controls.Add(label2);
			this.gbParameterSettings.Enabled = false;
			this.gbParameterSettings.Location = new Point(205, 16);
			this.gbParameterSettings.Name = "gbParameterSettings";
			this.gbParameterSettings.Size = new Size(227, 182);
			this.gbParameterSettings.TabIndex = 23;
			this.gbParameterSettings.TabStop = false;
			this.gbParameterSettings.EnabledChanged += this.gbParameterSettings_EnabledChanged;
			this.tbScale.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbScale.Location = new Point(73, 149);
			this.tbScale.Name = "tbScale";
			this.tbScale.Size = new Size(144, 21);
			this.tbScale.TabIndex = 16;
			this.tbScale.Leave += this.ParameterControl_Leave;
			this.tbScale.Validating += this.TextBox_Validating;
			this.tbPrecision.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbPrecision.Location = new Point(73, 122);
			this.tbPrecision.Name = "tbPrecision";
			this.tbPrecision.Size = new Size(144, 21);
			this.tbPrecision.TabIndex = 14;
			this.tbPrecision.Leave += this.ParameterControl_Leave;
			this.tbPrecision.Validating += this.TextBox_Validating;
			this.tbMaxLength.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbMaxLength.Location = new Point(73, 95);
			this.tbMaxLength.Name = "tbMaxLength";
			this.tbMaxLength.Size = new Size(144, 21);
			this.tbMaxLength.TabIndex = 12;
			this.tbMaxLength.Leave += this.ParameterControl_Leave;
			this.tbMaxLength.Validating += this.TextBox_Validating;
			this.tbParameterName.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbParameterName.Location = new Point(73, 14);
			this.tbParameterName.Name = "tbParameterName";
			this.tbParameterName.Size = new Size(144, 21);
			this.tbParameterName.TabIndex = 6;
			this.tbParameterName.Leave += this.tbParameterName_Leave;
			this.tbParameterName.Validating += this.TextBox_Validating;
			this.cbParameterDataType.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.cbParameterDataType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbParameterDataType.Location = new Point(73, 68);
			this.cbParameterDataType.Name = "cbParameterDataType";
			this.cbParameterDataType.Size = new Size(144, 21);
			this.cbParameterDataType.TabIndex = 10;
			this.cbParameterDataType.Leave += this.ParameterControl_Leave;
			this.cbDirection.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.cbDirection.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbDirection.FormattingEnabled = true;
			this.cbDirection.Location = new Point(73, 41);
			this.cbDirection.Name = "cbDirection";
			this.cbDirection.Size = new Size(144, 21);
			this.cbDirection.TabIndex = 8;
			this.cbDirection.Leave += this.ParameterControl_Leave;
			this.lsbParameters.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left);
			this.lsbParameters.IntegralHeight = false;
			this.lsbParameters.Location = new Point(7, 23);
			this.lsbParameters.Name = "lsbParameters";
			this.lsbParameters.Size = new Size(153, 175);
			this.lsbParameters.TabIndex = 2;
			this.lsbParameters.SelectedIndexChanged += this.lsbParameters_SelectedIndexChanged;
			this.lsbParameters.KeyDown += this.lsbParameters_KeyDown;
			this.tpGeneral.AutoScroll = true;
			this.tpGeneral.Controls.Add(this.chConcealed);
			this.tpGeneral.Controls.Add(this.tbResultSetParameter);
			this.tpGeneral.Controls.Add(label13);
			this.tpGeneral.Controls.Add(this.chNiladic);
			this.tpGeneral.Controls.Add(this.chBuiltIn);
			this.tpGeneral.Controls.Add(this.chAggregate);
			this.tpGeneral.Controls.Add(this.cbParameterTypeSemantics);
			this.tpGeneral.Controls.Add(label12);
			this.tpGeneral.Controls.Add(this.tbStoredProcedure);
			this.tpGeneral.Controls.Add(label11);
			this.tpGeneral.Controls.Add(this.tbSchema);
			this.tpGeneral.Controls.Add(label10);
			this.tpGeneral.Controls.Add(this.tbFunctionName);
			this.tpGeneral.Controls.Add(label5);
			this.tpGeneral.Controls.Add(label9);
			this.tpGeneral.Controls.Add(this.cbReturnType);
			this.tpGeneral.Location = new Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new Padding(3);
			this.tpGeneral.Size = new Size(439, 238);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			this.tpGeneral.UseVisualStyleBackColor = true;
			this.chConcealed.AutoSize = true;
			this.chConcealed.Location = new Point(235, 197);
			this.chConcealed.Name = "chConcealed";
			this.chConcealed.Size = new Size(120, 17);
			this.chConcealed.TabIndex = 15;
			this.chConcealed.Text = "&Concealed Function";
			this.chConcealed.UseVisualStyleBackColor = true;
			this.tbResultSetParameter.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbResultSetParameter.Location = new Point(129, 144);
			this.tbResultSetParameter.Name = "tbResultSetParameter";
			this.tbResultSetParameter.Size = new Size(303, 21);
			this.tbResultSetParameter.TabIndex = 11;
			this.chNiladic.AutoSize = true;
			this.chNiladic.Location = new Point(235, 174);
			this.chNiladic.Name = "chNiladic";
			this.chNiladic.Size = new Size(56, 17);
			this.chNiladic.TabIndex = 14;
			this.chNiladic.Text = "N&iladic";
			this.chNiladic.UseVisualStyleBackColor = true;
			this.chBuiltIn.AutoSize = true;
			this.chBuiltIn.Location = new Point(129, 197);
			this.chBuiltIn.Name = "chBuiltIn";
			this.chBuiltIn.Size = new Size(59, 17);
			this.chBuiltIn.TabIndex = 13;
			this.chBuiltIn.Text = "&Built In";
			this.chBuiltIn.UseVisualStyleBackColor = true;
			this.chAggregate.AutoSize = true;
			this.chAggregate.Location = new Point(129, 174);
			this.chAggregate.Name = "chAggregate";
			this.chAggregate.Size = new Size(77, 17);
			this.chAggregate.TabIndex = 12;
			this.chAggregate.Text = "&Aggregate";
			this.chAggregate.UseVisualStyleBackColor = true;
			this.cbParameterTypeSemantics.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.cbParameterTypeSemantics.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbParameterTypeSemantics.FormattingEnabled = true;
			this.cbParameterTypeSemantics.Location = new Point(129, 117);
			this.cbParameterTypeSemantics.Name = "cbParameterTypeSemantics";
			this.cbParameterTypeSemantics.Size = new Size(303, 21);
			this.cbParameterTypeSemantics.TabIndex = 9;
			this.tbStoredProcedure.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbStoredProcedure.Location = new Point(129, 90);
			this.tbStoredProcedure.Name = "tbStoredProcedure";
			this.tbStoredProcedure.Size = new Size(303, 21);
			this.tbStoredProcedure.TabIndex = 7;
			this.tbSchema.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbSchema.Location = new Point(129, 63);
			this.tbSchema.Name = "tbSchema";
			this.tbSchema.Size = new Size(303, 21);
			this.tbSchema.TabIndex = 5;
			this.tbFunctionName.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbFunctionName.Location = new Point(129, 9);
			this.tbFunctionName.Name = "tbFunctionName";
			this.tbFunctionName.Size = new Size(303, 21);
			this.tbFunctionName.TabIndex = 1;
			this.cbReturnType.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.cbReturnType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbReturnType.Location = new Point(129, 36);
			this.cbReturnType.Name = "cbReturnType";
			this.cbReturnType.Size = new Size(303, 21);
			this.cbReturnType.TabIndex = 3;
			this.tbcFunction.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.tbcFunction.Controls.Add(this.tpGeneral);
			this.tbcFunction.Controls.Add(this.tpParameters);
			this.tbcFunction.Location = new Point(0, 0);
			this.tbcFunction.Name = "tbcFunction";
			this.tbcFunction.SelectedIndex = 0;
			this.tbcFunction.Size = new Size(447, 264);
			this.tbcFunction.TabIndex = 0;
			base.Controls.Add(this.tbcFunction);
			this.HelpKeyword = HelpKeywords.EfStoreProcedureEditorDialog;
			base.Name = "FunctionFrame";
			base.Size = new Size(447, 274);
			((ISupportInitialize)this.parametersBindingSource).EndInit();
			this.tpParameters.ResumeLayout(false);
			this.tpParameters.PerformLayout();
			this.gbParameterSettings.ResumeLayout(false);
			this.gbParameterSettings.PerformLayout();
			this.tpGeneral.ResumeLayout(false);
			this.tpGeneral.PerformLayout();
			this.tbcFunction.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
