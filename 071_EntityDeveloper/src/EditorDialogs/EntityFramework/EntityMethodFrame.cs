/*
 * Editor frame for an entity-model method, built on MethodFrame. It adds a choice of backing
 * storage procedure, a code editor for the defining expression, and Scale/Precision/MaxLength
 * boxes for parameters. InitControlsValues fills the controls from Method and only then hooks
 * cbSource's EditValueChanged, so the first selection is not written back. Choosing a storage
 * function makes the method a function import and, after confirmation, regenerates its parameters,
 * while "(None)" clears them. AcceptChanges then settles the method kind from the
 * defining-expression text and the chosen procedure.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using VelneNo.Editor;
using System;
using System.Linq;
using EntityDeveloper.EntityFramework.Storage;
using System.Reflection;
using EntityDeveloper.NetShell;
using Devart.Shell;
using EntityDeveloper.Storage;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;
using VelneNo.Syntax.Lexer;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
	internal class EntityMethodFrame : MethodFrame
	{
		private System.ComponentModel.IContainer components;
		private Label lbScale;
		private Label lbSource;
		private Label lbPrecision;
		private Label lbMaxLength;
		private ComboBoxEdit cbSource;
		private TextBox tbScale;
		private TextBox tbPrecision;
		private TextBox tbMaxLength;
		private TabPage tpDefiningExpression;
		public const string RegenerateParametersQuestion = "Do you want to regenerate Parameters collection for Method?";
		public const string ConfirmationCaption = "Confirmation";
		public const string ParameterMappingError = "Cannot map Parameters collection when ConnectionString property not initialized.";
		private Parser parser;
		private TextSource textSource;
		protected Control definingExpressionEdit;


	    protected Label definingExpressionLabel;
		private CheckBox chkQueryableResult;
		/// <summary>
		/// Text of the last handled cbSource selection. While it is still empty, before
		/// InitControlsValues sets it, AssignStorageProcedure ignores text changes, so filling the
		/// combo during setup neither clears nor regenerates parameters.
		/// </summary>
		private string oldSelectedItem = "";

		public EntityMethodFrame()
		{
			InitializeComponent();
			Size = new System.Drawing.Size(600, 350);

			// The code editor is created only at run time, and CreateCodeEditor receives the field
			// by ref; the Enter handler is attached in both cases.
			if (!DesignMode)
			{
				DocumentUtils.CreateCodeEditor(ref definingExpressionEdit, NetShell.ParserType.CSharp, null);
			}
            definingExpressionEdit.Enter += definingExpressionEdit_Enter;
		}


		/// <summary>
		/// Sorted by each value's name text, not by its numeric value.
		/// </summary>
		protected override List<object> GetScalarTypesList()
		{
			var types = new List<object>();
			foreach (var type in Enum.GetValues(typeof(EntityDataType)))
			{
				types.Add(type);
			}
			return types.OrderBy(x => x.ToString()).ToList();
		}

		/// <summary>
		/// Model enum types are appended after the sorted scalar types, in model order.
		/// </summary>
		protected override List<object> GetParameterTypesList()
		{
			var types = GetScalarTypesList();
			foreach (var type in Method.Model.EnumTypes)
			{
				types.Add(type);
			}
			return types;
		}

		protected override List<ComplexType> GetComplexTypesList()
		{
			var types = new List<ComplexType>();
			foreach (ComplexType type in Method.Model.ComplexTypes.OrderBy(x=>x.Name))
			{
				types.Add(type);
			}
			return types;
		}

		/// <summary>
		/// Casts ModifiedMethod, so SetMethod must have been given an EntityMethod before any
		/// member that reads Method runs.
		/// </summary>
		public EntityMethod Method
		{
			get { return (EntityMethod)ModifiedMethod; }
		}

		public void SetMethod(EntityMethod value)
		{
			ModifiedMethod = value;
		}

		
		protected override void InitControlsValues()
		{
			base.InitControlsValues();
			// Collection Result can be edited only while no storage procedure is mapped.
			chkQueryableResult.Enabled = Method.StorageProcedure == null;
			chkQueryableResult.Checked = Method.CollectionResult;

            definingExpressionEdit.Text = Method.DefiningExpression;

            // "(None)" is always the first entry, followed by the non-composable storage functions
            // sorted by their string form.
            cbSource.Properties.Items.Add("(None)");
			cbSource.Properties.Items.AddRange(
				Method.Model.StorageModel.Functions.Where(x => !((StorageFunction)x).IsComposable).OrderBy(x => x.ToString())
				.ToList());

			if(Method.StorageProcedure != null)
				cbSource.SelectedItem = Method.StorageProcedure;
			else
				cbSource.SelectedItem = "(None)";

			oldSelectedItem = cbSource.Text;
        
            // Hooked after the selection is set, so that assignment does not run InitValueHandler.
            cbSource.EditValueChanged += InitValueHandler;

			InitInterfacesControl();
        }

		/// <summary>
		/// Before the popup opens, this reads the DevExpress repository item's non-public property
		/// store by reflection. If no popup size is stored yet, it stores one as wide as the combo
		/// and 150 pixels high.
		/// </summary>
		private void QueryCbSource(object sender, CancelEventArgs e)
		{
			DevExpress.XtraEditors.ComboBoxEdit cb = (DevExpress.XtraEditors.ComboBoxEdit)sender;
			FieldInfo fld = typeof(DevExpress.XtraEditors.Repository.RepositoryItem).GetField("_propertyStore",
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			HybridDictionary stor = (HybridDictionary)typeof(DevExpress.XtraEditors.Repository.RepositoryItem).GetProperty(
				"PropertyStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cb.Properties, null);
			if (stor["ComboPopupSize"] == null)
				stor["ComboPopupSize"] = new System.Drawing.Size(cb.Size.Width, 150);
		}

		/// <summary>
		/// A storage function turns the method into a function import mapped to it. Any other item
		/// only clears the procedure and leaves MethodKind as it was. A mapped procedure also
		/// forces Collection Result on.
		/// </summary>
		private void InitValueHandler(object sender, EventArgs e)
		{
            if (cbSource.SelectedItem is StorageFunction)
			{
				Method.MethodKind = EntityMethodKind.FunctionImport;
				Method.StorageProcedure = (StorageFunction)cbSource.SelectedItem;
			}
			else
			{
				Method.StorageProcedure = null;
			}

			chkQueryableResult.Enabled = Method.StorageProcedure == null;
			if (Method.StorageProcedure != null)
				chkQueryableResult.Checked = true;

			InitInterfacesControl();
			cbSource.Focus();
		}

		/// <summary>
		/// Button 0 is the Edit button inserted in InitializeComponent and is shown only for a
		/// storage function.
		/// </summary>
		private void InitInterfacesControl()
		{
		    EditorButton button = cbSource.Properties.Buttons[0];
			button.Visible = cbSource.SelectedItem is StorageFunction;
		}

	    /// <summary>
	    /// Text plus a procedure shows an error and sets DialogResult to None, which keeps the
	    /// dialog open, although base.AcceptChanges has already run. Text alone makes a
	    /// model-defined function. Empty text always yields FunctionImport, and a former
	    /// model-defined function without a procedure also gets its DefiningExpression overwritten
	    /// by that text.
	    /// </summary>
	    public override void AcceptChanges()
		{
			base.AcceptChanges();
			if (!string.IsNullOrEmpty(definingExpressionEdit.Text))
			{
				if (Method.StorageProcedure != null)
				{
					ServiceManager.Messages.ShowError(
						ServiceManager.Windows.DialogOwner,
						 "Method cannot be mapped to the stored procedure and have defining expression at the same time, these are two different kinds of method.\r\n" +
						"Please select the required method kind.");
					((Form)GetBaseDialog).DialogResult = DialogResult.None;
					return;
				}

				Method.MethodKind = EntityMethodKind.ModelDefinedFunction;
				Method.DefiningExpression = definingExpressionEdit.Text;
				Method.CollectionResult = chkQueryableResult.Checked;
			}
			else if (Method.StorageProcedure != null ||
				Method.MethodKind != EntityMethodKind.ModelDefinedFunction)
			{
				Method.MethodKind = EntityMethodKind.FunctionImport;
			}
			else
			{
				Method.MethodKind = EntityMethodKind.FunctionImport;
				Method.DefiningExpression = definingExpressionEdit.Text;
			}
		}

		/// <summary>
		/// Glyph buttons are ignored; the OK-kind Edit button opens the editor for the selected
		/// function, with list updates suspended around the call.
		/// </summary>
		private void btnEditRecordType_Click(object sender, ButtonPressedEventArgs e)
		{
			if (e.Button.Kind == ButtonPredefines.Glyph)
			{
				return;
			}
			if (e.Button.Kind == ButtonPredefines.OK)
			{
				StorageFunction function = cbSource.SelectedItem as StorageFunction;
				if (function != null)
				{
                    cbSource.Properties.BeginUpdate();
                    ((IStorageDialogProvider)Services.GetDialogProvider(Model)).ShowFunctionEditor(function, true);
                    cbSource.Properties.EndUpdate();
				}
			}
		}

		protected override void SetParameterControlsDataBindings()
		{
			base.SetParameterControlsDataBindings();

			// Each box is bound to the current parameter with formatting enabled.
			tbScale.DataBindings.Add("Text", methodParameterBindingSource.Current, "Scale", true);
			tbPrecision.DataBindings.Add("Text", methodParameterBindingSource.Current, "Precision", true);
			tbMaxLength.DataBindings.Add("Text", methodParameterBindingSource.Current, "MaxLength", true);
		}

		/// <summary>
		/// Enum-typed parameters get no scale, precision or max length.
		/// </summary>
		protected override void ParameterTypeChanged(object type)
		{
			tbScale.Enabled = !(type is EnumType);
			tbPrecision.Enabled = !(type is EnumType);
			tbMaxLength.Enabled = !(type is EnumType);
		}

		/// <summary>
		/// Runs only when the text differs from the last handled one. If the vendor is missing, the
		/// error is shown but the question is still asked. Answering no keeps the old parameters.
		/// The binding source is detached while ResetMethodFromFunction rewrites them and is
		/// rebound afterwards.
		/// </summary>
		private void AssignStorageProcedure()
		{
			if (cbSource.Text != oldSelectedItem)
			{
				if (oldSelectedItem == String.Empty) return;
				oldSelectedItem = cbSource.Text;
				if (cbSource.SelectedItem is String && (String)cbSource.SelectedItem == "(None)")
				{
					methodParameterBindingSource.DataSource = null;
					Method.Parameters.Clear();
				}
				else
				{
					if (Services.GetVendor(Method.Model) == null)
					{
						ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ParameterMappingError);
					}
					if (ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, RegenerateParametersQuestion, ConfirmationCaption))
					{
						methodParameterBindingSource.DataSource = null;

						StorageFunction function =
							(StorageFunction)cbSource.SelectedItem;

						StorageActionProvider.ResetMethodFromFunction(Method, function);

                         methodParameterBindingSource.DataSource = Method.Parameters;

						InitReturnTypeControls();
					}
				}
			}
		}

		private void cbSource_TextChanged(object sender, EventArgs e)
		{
			AssignStorageProcedure();
		}

		/// <summary>
		/// Attached to Leave of all three boxes; the sender's Name picks the property. Nothing is
		/// written while changeListOrder is set or no valid parameter is selected. Unparseable
		/// text, such as "abc" or "", lands in the catch, which reloads all three boxes from the
		/// parameter.
		/// </summary>
		private void tbScale_KeyPress(object sender, EventArgs e)
		{
			if (!changeListOrder)
			{
				int index = lsbParameters.SelectedIndex;
				if (index > -1 && index < Method.Parameters.Count)
				{

					EntityMethodParameter param = (EntityMethodParameter)Method.Parameters[index];

					try
					{
						switch (((Control)sender).Name)
						{
							case "tbScale":
								param.Scale = Int32.Parse(((Control)sender).Text);
								break;
							case "tbPrecision":
								param.Precision = Int32.Parse(((Control)sender).Text);
								break;
							case "tbMaxLength":
								param.MaxLength = Int32.Parse(((Control)sender).Text);
								break;
							default:
								break;
						}
					}
					catch
					{
						tbScale.Text = param.Scale.ToString();
						tbPrecision.Text = param.Precision.ToString();
						tbMaxLength.Text = param.MaxLength.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Never cancels; it turns off further validation for the box after its first Validating
		/// event.
		/// </summary>
		private void tbScalePrecisionMaxLength_Validating(object sender, CancelEventArgs e)
		{
			((TextBox)sender).CausesValidation = false;
		}


		public void SelectDefiningExpressionTab(bool select)
		{
			if (select)
				tbcMethod.SelectTab(tpDefiningExpression);
		}

	    /// <summary>
	    /// Whitespace-only text such as "  " is cleared on entry, so AcceptChanges does not treat
	    /// it as a defining expression.
	    /// </summary>
	    private void definingExpressionEdit_Enter(object sender, EventArgs e)
		{
			if (definingExpressionEdit.Text != string.Empty && definingExpressionEdit.Text.Trim() == string.Empty)
				definingExpressionEdit.Text = string.Empty;
		}

	    protected override void Dispose(bool disposing)
	    {
	        if (disposing && (components != null))
	        {
	            components.Dispose();
	        }
	        base.Dispose(disposing);
	    }

        /// <summary>
        /// Places the new tab, combo, checkbox and parameter boxes into containers inherited from
        /// MethodFrame. The combo hides its text editor, so values come only from the list.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityMethodFrame));
            this.cbSource = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkQueryableResult = new System.Windows.Forms.CheckBox();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.tbPrecision = new System.Windows.Forms.TextBox();
            this.tbMaxLength = new System.Windows.Forms.TextBox();
            this.lbScale = new System.Windows.Forms.Label();
            this.lbSource = new System.Windows.Forms.Label();
            this.lbPrecision = new System.Windows.Forms.Label();
            this.lbMaxLength = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).BeginInit();
            this.tpDefiningExpression = new System.Windows.Forms.TabPage();
            this.definingExpressionEdit = new VelneNo.Editor.SyntaxEdit();
            this.parser = new VelneNo.Syntax.Parser();
            this.textSource = new VelneNo.Editor.TextSource.TextSource();
            this.definingExpressionLabel = new System.Windows.Forms.Label();
            this.tpGeneral.SuspendLayout();
            this.tpDefiningExpression.SuspendLayout();
            this.tpParameters.SuspendLayout();
            this.gbParameterSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpDefiningExpression
            // 
            this.tpDefiningExpression.Controls.Add(this.definingExpressionEdit);
            this.tpDefiningExpression.Controls.Add(this.definingExpressionLabel);
            this.tpDefiningExpression.Location = new System.Drawing.Point(4, 22);
            this.tpDefiningExpression.Name = "tpDefiningExpression";
            this.tpDefiningExpression.Padding = new System.Windows.Forms.Padding(3);
            this.tpDefiningExpression.Size = new System.Drawing.Size(789, 415);
            this.tpDefiningExpression.TabIndex = 3;
            this.tpDefiningExpression.Text = "Defining Expression";
            this.tpDefiningExpression.UseVisualStyleBackColor = true;
            // 
            // definingExpressionEdit
            // 
            this.definingExpressionEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.definingExpressionEdit.BackColor = System.Drawing.SystemColors.Window;
            this.definingExpressionEdit.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.definingExpressionEdit.Font = new System.Drawing.Font("Courier New", 10F);
            this.definingExpressionEdit.Location = new System.Drawing.Point(13, 36);
            this.definingExpressionEdit.Name = "tbDefiningExpression";
            this.definingExpressionEdit.Size = new System.Drawing.Size(761, 370);
            this.definingExpressionEdit.TabIndex = 3;
            this.parser.DefaultState = 0;
            this.parser.Enabled = true;
            this.parser.XmlScheme = resources.GetString("parser.XmlScheme");
            this.textSource.Lexer = parser;
            this.textSource.Text = "";
            // 
            // definingExpressionLabel
            // 
            this.definingExpressionLabel.AutoSize = true;
            this.definingExpressionLabel.Location = new System.Drawing.Point(9, 15);
            this.definingExpressionLabel.Name = "lbDefiningExpression";
            this.definingExpressionLabel.Size = new System.Drawing.Size(41, 13);
            this.definingExpressionLabel.TabIndex = 2;
            this.definingExpressionLabel.Text = "&Entity SQL:";
            // 
            // tbcMethod
            // 
            this.tbcMethod.Controls.Add(this.tpDefiningExpression);
            // 
            // methodParameterBindingSource
            // 
            this.methodParameterBindingSource.DataSource = typeof(EntityDeveloper.EntityFramework.EntityMethodParameter);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.chkQueryableResult);
            this.tpGeneral.Controls.Add(this.cbSource);
            this.tpGeneral.Controls.Add(this.lbSource);
            this.tpGeneral.Controls.SetChildIndex(this.lbSource, 0);
            this.tpGeneral.Controls.SetChildIndex(this.cbSource, 0);
            this.tpGeneral.Controls.SetChildIndex(this.chkQueryableResult, 0);
            // 
            // tpParameters
            // 
            this.tpParameters.Controls.SetChildIndex(this.lsbParameters, 0);
            this.tpParameters.Controls.SetChildIndex(this.gbParameterSettings, 0);
            // 
            // gbParameterSettings
            // 
            this.gbParameterSettings.Controls.Add(this.lbScale);
            this.gbParameterSettings.Controls.Add(this.tbScale);
            this.gbParameterSettings.Controls.Add(this.lbPrecision);
            this.gbParameterSettings.Controls.Add(this.tbPrecision);
            this.gbParameterSettings.Controls.Add(this.lbMaxLength);
            this.gbParameterSettings.Controls.Add(this.tbMaxLength);
            this.gbParameterSettings.Controls.SetChildIndex(this.tbMaxLength, 0);
            this.gbParameterSettings.Controls.SetChildIndex(this.lbMaxLength, 0);
            this.gbParameterSettings.Controls.SetChildIndex(this.tbPrecision, 0);
            this.gbParameterSettings.Controls.SetChildIndex(this.lbPrecision, 0);
            this.gbParameterSettings.Controls.SetChildIndex(this.tbScale, 0);
            this.gbParameterSettings.Controls.SetChildIndex(this.lbScale, 0);
            // 
            // chkQueryableResult
            // 
            this.chkQueryableResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.chkQueryableResult.AutoSize = true;
            this.chkQueryableResult.Location = new System.Drawing.Point(115, 65);
            this.chkQueryableResult.Name = "chkQueryableResult";
            this.chkQueryableResult.TabIndex = 4;
            this.chkQueryableResult.Text = "Collection &Result";
            this.chkQueryableResult.UseVisualStyleBackColor = true;
            // 
            // lbSource
            // 
            this.lbSource.AutoSize = true;
            this.lbSource.Location = new System.Drawing.Point(10, 40);
            this.lbSource.Name = "lbSource";
            this.lbSource.Size = new System.Drawing.Size(44, 13);
            this.lbSource.TabIndex = 2;
            this.lbSource.Text = "&Storage Procedure:";
            // 
            // cbSource
            // 
            this.cbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSource.Location = new System.Drawing.Point(115, 37);
            this.cbSource.Name = "cbSource";
            this.cbSource.Size = new System.Drawing.Size(150, 21);
            this.cbSource.TabIndex = 3;
            // 
            // cbSource.Properties
            // 
            this.cbSource.Properties.Buttons.Insert(0, new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.OK) { Caption = "Edit" });
            this.cbSource.Properties.ActionButtonIndex = 1;
            this.cbSource.Properties.PopupSizeable = true;
            this.cbSource.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbSource.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.QueryCbSource);
            this.cbSource.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnEditRecordType_Click);
            // 
            // lbScale
            // 
            this.lbScale.AutoSize = true;
            this.lbScale.Location = new System.Drawing.Point(6, 152);
            this.lbScale.Name = "lbScale";
            this.lbScale.Size = new System.Drawing.Size(36, 13);
            this.lbScale.TabIndex = 18;
            this.lbScale.Text = "&Scale:";
            // 
            // lbPrecision
            // 
            this.lbPrecision.AutoSize = true;
            this.lbPrecision.Location = new System.Drawing.Point(6, 125);
            this.lbPrecision.Name = "lbPrecision";
            this.lbPrecision.Size = new System.Drawing.Size(53, 13);
            this.lbPrecision.TabIndex = 16;
            this.lbPrecision.Text = "Pre&cision:";
            // 
            // lbMaxLength
            // 
            this.lbMaxLength.AutoSize = true;
            this.lbMaxLength.Location = new System.Drawing.Point(6, 98);
            this.lbMaxLength.Name = "lbMaxLength";
            this.lbMaxLength.Size = new System.Drawing.Size(67, 13);
            this.lbMaxLength.TabIndex = 14;
            this.lbMaxLength.Text = "&Max Length:";
            // 
            // tbMethodName
            // 
            this.tbMethodName.Location = new System.Drawing.Point(115, 10);
            this.tbMethodName.Size = new System.Drawing.Size(150, 21);
            // 
            // tbScale
            // 
            this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbScale.Location = new System.Drawing.Point(73, 149);
            this.tbScale.Name = "tbScale";
            this.tbScale.Size = new System.Drawing.Size(242, 21);
            this.tbScale.TabIndex = 19;
            this.tbScale.Leave += new System.EventHandler(this.tbScale_KeyPress);
            this.tbScale.Validating += new System.ComponentModel.CancelEventHandler(this.tbScalePrecisionMaxLength_Validating);
            // 
            // tbPrecision
            // 
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Location = new System.Drawing.Point(73, 122);
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(242, 21);
            this.tbPrecision.TabIndex = 17;
            this.tbPrecision.Leave += new System.EventHandler(this.tbScale_KeyPress);
            this.tbPrecision.Validating += new System.ComponentModel.CancelEventHandler(this.tbScalePrecisionMaxLength_Validating);
            // 
            // tbMaxLength
            // 
            this.tbMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMaxLength.Location = new System.Drawing.Point(73, 95);
            this.tbMaxLength.Name = "tbMaxLength";
            this.tbMaxLength.Size = new System.Drawing.Size(242, 21);
            this.tbMaxLength.TabIndex = 15;
            this.tbMaxLength.Leave += new System.EventHandler(this.tbScale_KeyPress);
            this.tbMaxLength.Validating += new System.ComponentModel.CancelEventHandler(this.tbScalePrecisionMaxLength_Validating);
            // 
            // EntityMethodFrame
            // 
            this.HelpKeyword = HelpKeywords.UForms_GenerationTemplate_MethodEditor;
            this.Name = "EntityMethodFrame";
            ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).EndInit();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tpDefiningExpression.ResumeLayout(false);
            this.tpDefiningExpression.PerformLayout();
            this.tpParameters.ResumeLayout(false);
            this.tpParameters.PerformLayout();
            this.gbParameterSettings.ResumeLayout(false);
            this.gbParameterSettings.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
