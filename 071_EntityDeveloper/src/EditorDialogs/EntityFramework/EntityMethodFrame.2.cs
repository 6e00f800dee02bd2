/*
 * An editor frame for an EntityMethod. It lets the user either map the method to a non-composable
 * storage function or write an Entity SQL defining expression, and it edits each parameter's
 * Scale, Precision and MaxLength. InitControlsValues loads the controls from ModifiedMethod and
 * only then subscribes to source changes. Choosing a storage function changes MethodKind and the
 * collection-result checkbox at once. AcceptChanges decides the final method kind from the
 * expression text and the chosen procedure.
 */
namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using EntityDeveloper.EntityFramework;
    using EntityDeveloper.EntityFramework.Storage;
    using EntityDeveloper.Storage;
    using VelneNo.Editor.TextSource;
    using VelneNo.Syntax;
    using VelneNo.Syntax.Lexer;
    using System.Reflection;
    using VelneNo.Editor;
    using System.Collections.Specialized;
    using Devart.Shell;
    using System.Linq;

    internal class EntityMethodFrame : MethodFrame
    {
        /// <summary>
        /// Prompt and error texts used by RegenerateParameters when the selected source changes.
        /// </summary>
        public const string ConfirmRegenerate = "Do you want to regenerate Parameters collection for Method?";
        public const string Confirmation = "Confirmation";
        public const string VendorNotSet = "Cannot map Parameters collection when ConnectionString property not initialized.";

        private IContainer components;

        private Label lbSource;
        private Label lbScale;
        private Label lbPrecision;
        private Label lbMaxLength;
        private ComboBoxEdit cbSource;
        private TextBox tbScale;
        private TextBox tbPrecision;
        private TextBox tbMaxLength;
        private TabPage tpDefiningExpression;
        /// <summary>
        /// Typed as Control and left protected because the constructor passes it by ref to
        /// CreateCodeEditor, which can assign a different control to it, so handlers must be
        /// attached after that call.
        /// </summary>
        protected Control tbDefiningExpression;
        private Parser parser;
        private TextSource textSource;
        private CheckBox chkQueryableResult;
        protected Label lbDefiningExpression;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Das Designer, das unterstützt wird, kann den Code in dieser Methode ändern. 
        // Der Inhalt der Methode kann nicht in einem Code-Editor geändert werden.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityMethodFrame));
            this.cbSource = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkQueryableResult = new System.Windows.Forms.CheckBox();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.tbPrecision = new System.Windows.Forms.TextBox();
            this.tbMaxLength = new System.Windows.Forms.TextBox();
            this.lbSource = new System.Windows.Forms.Label();
            this.lbMaxLength = new System.Windows.Forms.Label();
            this.lbPrecision = new System.Windows.Forms.Label();
            this.lbScale = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).BeginInit();
            this.tpDefiningExpression = new System.Windows.Forms.TabPage();
            tbDefiningExpression = new VelneNo.Editor.SyntaxEdit();
            this.parser = new VelneNo.Syntax.Parser();
            this.textSource = new VelneNo.Editor.TextSource.TextSource();
            this.lbDefiningExpression = new System.Windows.Forms.Label();
            this.tpGeneral.SuspendLayout();
            this.tpDefiningExpression.SuspendLayout();
            this.tpParameters.SuspendLayout();
            this.gbParameterSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpDefiningExpression
            // 
            this.tpDefiningExpression.Controls.Add(tbDefiningExpression);
            this.tpDefiningExpression.Controls.Add(this.lbDefiningExpression);
            this.tpDefiningExpression.Location = new System.Drawing.Point(4, 22);
            this.tpDefiningExpression.Name = "tpDefiningExpression";
            this.tpDefiningExpression.Padding = new System.Windows.Forms.Padding(3);
            this.tpDefiningExpression.Size = new System.Drawing.Size(789, 415);
            this.tpDefiningExpression.TabIndex = 3;
            this.tpDefiningExpression.Text = "Defining Expression";
            this.tpDefiningExpression.UseVisualStyleBackColor = true;
            // 
            // tbDefiningExpression
            // 
            tbDefiningExpression.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            tbDefiningExpression.BackColor = System.Drawing.SystemColors.Window;
            tbDefiningExpression.Cursor = System.Windows.Forms.Cursors.IBeam;
            tbDefiningExpression.Font = new System.Drawing.Font("Courier New", 10F);
            tbDefiningExpression.Location = new System.Drawing.Point(13, 36);
            tbDefiningExpression.Name = "tbDefiningExpression";
            tbDefiningExpression.Size = new System.Drawing.Size(761, 370);
            tbDefiningExpression.TabIndex = 3;
            // 
            // parser
            // 
            this.parser.DefaultState = 0;
            this.parser.Enabled = true;
            this.parser.XmlScheme = resources.GetString("parser.XmlScheme");
            this.textSource.Lexer = this.parser;
            this.textSource.Text = "";
            // 
            // lbDefiningExpression
            // 
            this.lbDefiningExpression.AutoSize = true;
            this.lbDefiningExpression.Location = new System.Drawing.Point(9, 15);
            this.lbDefiningExpression.Name = "lbDefiningExpression";
            this.lbDefiningExpression.Size = new System.Drawing.Size(41, 13);
            this.lbDefiningExpression.TabIndex = 2;
            this.lbDefiningExpression.Text = "&Entity SQL:";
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
            this.chkQueryableResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))));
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
            this.cbSource.Properties.Buttons.Insert(0, new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph) { Caption = "Edit" });
            this.cbSource.Properties.ActionButtonIndex = 1;
            this.cbSource.Properties.PopupSizeable = true;
            this.cbSource.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbSource.Size = new System.Drawing.Size(150, 21);
            this.cbSource.TabIndex = 3;
            this.cbSource.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbSource_QueryPopUp);
            this.cbSource.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cbSource_ButtonClick);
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
            this.tbScale.Leave += new System.EventHandler(tbControl_Leave);
            this.tbScale.Validating += new System.ComponentModel.CancelEventHandler(tbControl_Validating);
            // 
            // tbPrecision
            // 
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Location = new System.Drawing.Point(73, 122);
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(242, 21);
            this.tbPrecision.TabIndex = 17;
            this.tbPrecision.Leave += new System.EventHandler(this.tbControl_Leave);
            this.tbPrecision.Validating += new System.ComponentModel.CancelEventHandler(this.tbControl_Validating);
            // 
            // tbMaxLength
            // 
            this.tbMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMaxLength.Location = new System.Drawing.Point(73, 95);
            this.tbMaxLength.Name = "tbMaxLength";
            this.tbMaxLength.Size = new System.Drawing.Size(242, 21);
            this.tbMaxLength.TabIndex = 15;
            this.tbMaxLength.Leave += new System.EventHandler(this.tbControl_Leave);
            this.tbMaxLength.Validating += new System.ComponentModel.CancelEventHandler(this.tbControl_Validating);
            // 
            // EntityMethodFrame
            // 
            this.HelpKeyword = EntityDeveloper.HelpKeywords.idh_frm_winClientEdit_msl;
            this.Name = "EntityMethodFrame";
            ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).EndInit();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tpParameters.ResumeLayout(false);
            this.tpParameters.PerformLayout();
            this.gbParameterSettings.ResumeLayout(false);
            this.gbParameterSettings.PerformLayout();
            this.tpDefiningExpression.ResumeLayout(false);
            this.tpDefiningExpression.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Source combobox text captured by InitControlsValues; RegenerateParameters compares
        /// against it and does nothing while it is still empty.
        /// </summary>
        private string primarySource = "";

        public EntityMethodFrame()
            : base()
        {
            this.InitializeComponent();

            // Overrides the size set by the designer.
            this.Size = new Size(600, 350);
    
            // In the designer the SyntaxEdit built by InitializeComponent is kept; at run time it
            // is swapped for the shared SQL code editor.
            if (!base.DesignMode) 
            {
                EntityDeveloper.NetShell.DocumentUtils.CreateCodeEditor(ref tbDefiningExpression, NetShell.ParserType.SqlServer);
            }
            // Attached after the possible swap so the handler lands on the control that is
            // actually shown.
            tbDefiningExpression.Enter += tbDefiningExpression_Enter;
        }

        /// <summary>
        /// Sorted by the enum member names, not by numeric value; for example Binary comes before
        /// Int32 whatever their underlying numbers.
        /// </summary>
        protected override List<object> GetScalarTypesList()
        {
            List<object> list = new List<object>(); 
            foreach(var value in Enum.GetValues(typeof(EntityDeveloper.EntityFramework.EntityDataType)))
                list.Add(value);

            return list.OrderBy(x => x.ToString()).ToList();
        }

        /// <summary>
        /// Scalar types come first in name order, followed by the model's enum types in model
        /// order, which are not sorted.
        /// </summary>
        protected override List<object> GetParameterTypesList()
        {
            List<object> list = this.GetScalarTypesList();
            foreach (EnumType type in this.ModifiedMethod.Model.EnumTypes)
                list.Add(type);
            return list;
        }

        protected override List<ComplexType> GetComplexTypesList()
        {
            List<ComplexType> list = new List<ComplexType>();
            foreach (ComplexType type in this.ModifiedMethod.Model.ComplexTypes.OrderBy(c => c.Name))
                list.Add(type);
            return list;
        }

        public EntityMethod ModifiedMethod
        {
            // A hard cast, so the base must hold an EntityMethod or an InvalidCastException is
            // thrown.
            get { return (EntityMethod)base.ModifiedMethod; }
            set { base.ModifiedMethod = value; }
        }

        protected override void InitControlsValues()
        {
            base.InitControlsValues();

            // The collection-result flag can only be edited when no storage procedure is mapped.
            chkQueryableResult.Enabled = this.ModifiedMethod.StorageProcedure == null;
            chkQueryableResult.Checked = this.ModifiedMethod.CollectionResult;
            tbDefiningExpression.Text = this.ModifiedMethod.DefiningExpression;

            // The string "(None)" is a sentinel at index 0 that RegenerateParameters and the
            // selection logic compare against.
            cbSource.Properties.Items.Add("(None)");
            // Only non-composable storage functions are offered, ordered by their display text.
            cbSource.Properties.Items.AddRange(
                ModifiedMethod.Model.StorageModel.Functions
                    .Where(f => ((StorageFunction)f).IsComposable == false)
                    .ToList()
                    .OrderBy(f => f.ToString())
                    .ToList()
                    .ToArray());
            
            if (this.ModifiedMethod.StorageProcedure != null)
                cbSource.SelectedItem = ModifiedMethod.StorageProcedure;
            else
                cbSource.SelectedItem = "(None)";

            // Captured before the EditValueChanged handler is attached, so the initial selection
            // does not count as a user change.
            primarySource = cbSource.Text;

            // Subscribed only now so that assigning SelectedItem above does not rewrite MethodKind
            // or force the checkbox.
            this.cbSource.EditValueChanged += new System.EventHandler(this.cbSource_EditValueChanged);

            RefreshSourceCombobox();
        }

        /// <summary>
        /// Reads the DevExpress editor's non-public PropertyStore through reflection. If
        /// ComboPopupSize is still unset, it seeds the entry with the combo width by 150 pixels. A
        /// size already stored there, such as one the user resized to, is left alone.
        /// </summary>
        private void cbSource_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ComboBoxEdit combo = (ComboBoxEdit)sender;
            FieldInfo fi = typeof(RepositoryItem).GetField("_propertyStore", BindingFlags.NonPublic | BindingFlags.Instance);
            PropertyInfo pi = typeof(RepositoryItem).GetProperty("PropertyStore", BindingFlags.NonPublic | BindingFlags.Instance);
            HybridDictionary props = (HybridDictionary)pi.GetValue(combo.Properties, null);

            if (props["ComboPopupSize"] == null)
                props["ComboPopupSize"] = new Size(combo.Size.Width, 150);
        }

        private void cbSource_EditValueChanged(object sender, EventArgs e)
        {
            // Picking a function makes the method a FunctionImport. Picking "(None)" only clears
            // the procedure and leaves MethodKind as it was.
            if (cbSource.SelectedItem is StorageFunction)
            {
                ModifiedMethod.MethodKind = EntityMethodKind.FunctionImport;
                ModifiedMethod.StorageProcedure = (StorageFunction)cbSource.SelectedItem;
            }
            else
                ModifiedMethod.StorageProcedure = null;

            chkQueryableResult.Enabled = ModifiedMethod.StorageProcedure == null;

            // A mapped procedure always forces a collection result and locks the checkbox.
            if (ModifiedMethod.StorageProcedure != null)
                chkQueryableResult.Checked = true;

            RefreshSourceCombobox();
            cbSource.Focus();
        }

        private void RefreshSourceCombobox()
        {
            // Button 0 is the Edit glyph inserted in InitializeComponent, so it shows only when a
            // storage function is selected.
            cbSource.Properties.Buttons[0].Visible = cbSource.SelectedItem is StorageFunction;
        }
    
        /// <summary>
        /// Runs after the base has accepted its own changes. Text made only of whitespace still
        /// counts as a defining expression here.
        /// </summary>
        public override void AcceptChanges()
        {
            base.AcceptChanges();
            if (!String.IsNullOrEmpty(this.tbDefiningExpression.Text))
            {
                if (ModifiedMethod.StorageProcedure != null)
                {
                    ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner,
                        "Method cannot be mapped to the stored procedure and have defining expression at the same time, " +
                        "these are two different kinds of method." + Environment.NewLine + "Please select the required method kind.");
                    // Setting DialogResult to None keeps the dialog open so the user can remove
                    // either the expression or the procedure.
                    GetBaseDialog.DialogResult = DialogResult.None;
                    return ;
                }
                ModifiedMethod.MethodKind = EntityDeveloper.EntityFramework.EntityMethodKind.ModelDefinedFunction;
                ModifiedMethod.DefiningExpression = tbDefiningExpression.Text;
                // The collection-result flag is written back only on this path.
                ModifiedMethod.CollectionResult = chkQueryableResult.Checked;
			}
            else if(this.ModifiedMethod.StorageProcedure != null || ModifiedMethod.MethodKind != EntityMethodKind.ModelDefinedFunction)
            {
                ModifiedMethod.MethodKind = EntityMethodKind.FunctionImport;
            }
        }

        private void cbSource_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The Delete button is ignored, and the Glyph (Edit) button opens the storage function
            // editor for the selected function.
            if (e.Button.Kind == ButtonPredefines.Delete)
                return;

            if (e.Button.Kind == ButtonPredefines.Glyph)
            {
                StorageFunction storageFunction = cbSource.SelectedItem as StorageFunction;
                if (storageFunction != null)
                {
                    // Updates to the item list are suspended while the modal editor is open, then
                    // resumed after it closes.
                    cbSource.Properties.BeginUpdate();
                    ((IStorageDialogProvider)Services.GetDialogProvider(this.Model)).ShowFunctionEditor(storageFunction, true);
                    cbSource.Properties.EndUpdate();
                }
            }
        }

        protected override void SetParameterControlsDataBindings()
        {
            base.SetParameterControlsDataBindings();

            // Binds to the parameter object that is current at the time of binding, with
            // formatting enabled, so the bound parameter changes only when bindings are set again.
            this.tbScale.DataBindings.Add(new Binding("Text", this.methodParameterBindingSource.Current, "Scale", true));
            this.tbPrecision.DataBindings.Add(new Binding("Text", this.methodParameterBindingSource.Current, "Precision", true));
            this.tbMaxLength.DataBindings.Add(new Binding("Text", this.methodParameterBindingSource.Current, "MaxLength", true));
        }

        protected override void ParameterTypeChanged(object type)
        {
            // The three facet boxes are disabled for enum types and enabled for every other type.
            this.tbScale.Enabled = !(type is EnumType);
            this.tbPrecision.Enabled = !(type is EnumType);
            this.tbMaxLength.Enabled = !(type is EnumType);
        }

        private void RegenerateParameters()
        {
            // Runs only on a real change from a non-empty captured text. For example, going from
            // "(None)" to a function name asks the user about regeneration, while picking the same
            // text again does nothing.
            if (cbSource.Text != primarySource && primarySource != string.Empty)
            {
                primarySource = cbSource.Text;
                if (cbSource.SelectedItem is string && (string)cbSource.SelectedItem == "(None)")
                {
                    // The data source is detached before clearing so the list does not bind to a
                    // collection while it is being emptied.
                    methodParameterBindingSource.DataSource = null;
                    ModifiedMethod.Parameters.Clear();
                }
                else
                {
                    // The missing-vendor error is only shown; the confirmation question still
                    // follows.
                    if (Services.GetVendor(ModifiedMethod.Model) == null)
                        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, VendorNotSet);
                    if (ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner,
                                ConfirmRegenerate, Confirmation))
                    {
                        this.methodParameterBindingSource.DataSource = null;

                        // Any item other than "(None)" is a StorageFunction, given how
                        // InitControlsValues fills the list.
                        StorageFunction sp = (StorageFunction)cbSource.SelectedItem;
                        EntityFrameworkStorageActionProvider.RebuildMethodFromStorage(ModifiedMethod, sp);
                        methodParameterBindingSource.DataSource = ModifiedMethod.Parameters;
                        // The rebuild can change the return type, so the base return-type controls
                        // are refreshed after the parameters are bound again.
                        base.InitReturnTypeControls();
                    }
                }
            }
        }
      
        private void cbSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            RegenerateParameters();
        }

        private void tbControl_Leave(object sender, EventArgs e)
    	{
    		// Skipped while the list order is changing, and when no parameter is selected or the
    		// index is past the end of the collection.
    		if (!changeListOrder && lsbParameters.SelectedIndex > -1 && lsbParameters.SelectedIndex < ModifiedMethod.Parameters.Count )
    		{
    			EntityMethodParameter param = (EntityMethodParameter)ModifiedMethod.Parameters[lsbParameters.SelectedIndex];
                try
                {
                    switch (((Control)sender).Name)
                    {
                        case "tbScale":
                            param.Scale = Int32.Parse(((TextBox)sender).Text);
                            break;
                        case "tbPrecision":
                            param.Precision = Int32.Parse(((TextBox)sender).Text);
                            break;
                        case "tbMaxLength":
                            param.MaxLength = Int32.Parse(((TextBox)sender).Text);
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

        private void tbControl_Validating(object sender, CancelEventArgs e)
        {
            ((TextBox)sender).CausesValidation = false;
        }

        /// <summary>
        /// Write-only property: true switches to the Defining Expression tab, and false does
        /// nothing.
        /// </summary>
        public bool ToDefiningExpressionPage
        {
            set
            {
                if (value)
                    tbcMethod.SelectTab(tpDefiningExpression);
            }
        }

        private void tbDefiningExpression_Enter(object sender, EventArgs e)
        {
            if (this.tbDefiningExpression.Text != string.Empty)
            {
                // Text made only of whitespace, such as "  ", is emptied on entry, so
                // AcceptChanges then treats the method as having no defining expression.
                if (this.tbDefiningExpression.Text.Trim() == string.Empty)
                    this.tbDefiningExpression.Text = string.Empty;
            }
        }	
    }
}
