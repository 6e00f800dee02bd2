/*
 * Editor frame for a data access method, adding schema, procedure and table-valued-function
 * controls to the base method frame. InitControlsValues copies the method's values into the
 * controls. AcceptChanges writes them back after the base frame has applied its own. The type
 * lists come from DataAccessType values, the context model's enum types and the model's complex
 * types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Common.Utils;
using EntityDeveloper.DataAccess;
using EntityDeveloper.Mapping.DataAccess.Schema;
using Devart.Common;

namespace EntityDeveloper.EditorDialogs.DataAccess
{
    public class DataAccessMethodFrame : MethodFrame
    {
        private IContainer components;
        private TextBox tbSchema;
        private TextBox tbProcedure;
        private CheckBox chbTableValuedFunction;
        private NumericUpDown tbParameterSize;

        public DataAccessMethodFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sorts the DataAccessType values by their text, then appends the context model's enum
        /// types in stored order, so enums follow all built-in types.
        /// </summary>
        protected override List<object> GetScalarTypesList()
        {
            List<object> result = new List<object>();
            foreach (object type in Enum.GetValues(typeof(DataAccessType)))
            {
                result.Add(type);
            }
            result = result.OrderBy(t => t.ToString()).ToList();
            foreach (var item in ModifiedMethod.ContextModel.EnumTypes)
            {
                result.Add(item);
            }
            return result;
        }

        protected override List<ComplexType> GetComplexTypesList()
        {
            List<ComplexType> result = new List<ComplexType>();
            foreach (ComplexType type in ModifiedMethod.Model.ComplexTypes.OrderBy(t => t.Name))
            {
                result.Add(type);
            }
            return result;
        }

        /// <summary>
        /// Hides the base property with a cast, which throws InvalidCastException if the frame
        /// holds any other method type.
        /// </summary>
        public new DataAccessMethod ModifiedMethod
        {
            get { return (DataAccessMethod)base.ModifiedMethod; }
            set { base.ModifiedMethod = value; }
        }

        protected override void InitControlsValues()
        {
            base.InitControlsValues();
            tbSchema.Text = ModifiedMethod.Schema;
            tbProcedure.Text = ModifiedMethod.Procedure;
            chbTableValuedFunction.Checked = ModifiedMethod.TableValuedFunction;
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            // If the Procedure check raises, the error is shown and DialogResult None keeps the
            // dialog open. Schema and the flag are then not written, while changes made by
            // base.AcceptChanges remain.
            try
            {
                CheckPropertyFromTextBox(ModifiedMethod, "Procedure", tbProcedure, null);
            }
            catch (Exception ex)
            {
                Messages.ShowError(Windows.DialogOwner, ex);
                GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }
            ModifiedMethod.Schema = tbSchema.Text;
            ModifiedMethod.TableValuedFunction = chbTableValuedFunction.Checked;
        }

        protected override void SetParameterControlsDataBindings()
        {
            base.SetParameterControlsDataBindings();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the parameter size controls and the table-valued checkbox are created
        /// hidden, and the parameter binding source is typed to DataAccessParameter.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbProcedure = new TextBox();
            this.tbParameterSize = new NumericUpDown();
            this.tbSchema = new TextBox();
            this.chbTableValuedFunction = new CheckBox();
            Label lbSource = new Label();
            Label lbSchema;
            Label lbParameterSize = new Label();
            lbSchema = new Label();
            ((ISupportInitialize)(this.srcMethod)).BeginInit();
            ((ISupportInitialize)(this.methodParameterBindingSource)).BeginInit();
            this.tpGeneral.SuspendLayout();
            this.tbcMethod.SuspendLayout();
            this.tpParameters.SuspendLayout();
            this.gbParameterSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbMethodName
            // 
            this.tbMethodName.Location = new Point(76, 10);
            this.tbMethodName.Size = new Size(189, 21);
            // 
            // methodParameterBindingSource
            // 
            this.methodParameterBindingSource.DataSource = typeof(DataAccessParameter);
            // 
            // lsbParameters
            // 
            this.lsbParameters.Size = new Size(153, 239);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.tbSchema);
            this.tpGeneral.Controls.Add(lbSchema);
            this.tpGeneral.Controls.Add(this.tbProcedure);
            this.tpGeneral.Controls.Add(lbSource);
            this.tpGeneral.Controls.Add(this.chbTableValuedFunction);
            this.tpGeneral.Controls.SetChildIndex(this.cbAccess, 0);
            this.tpGeneral.Controls.SetChildIndex(this.tbMethodName, 0);
            this.tpGeneral.Controls.SetChildIndex(this.cbInheritanceModifier, 0);
            this.tpGeneral.Controls.SetChildIndex(lbSource, 0);
            this.tpGeneral.Controls.SetChildIndex(this.tbProcedure, 0);
            this.tpGeneral.Controls.SetChildIndex(lbSchema, 0);
            this.tpGeneral.Controls.SetChildIndex(this.tbSchema, 0);
            // 
            // tpParameters
            // 
            this.tpParameters.Size = new Size(537, 304);
            this.tpParameters.Controls.SetChildIndex(this.lsbParameters, 0);
            this.tpParameters.Controls.SetChildIndex(this.gbParameterSettings, 0);
            // 
            // gbParameterSettings
            // 
            this.gbParameterSettings.Controls.Add(lbParameterSize);
            this.gbParameterSettings.Controls.Add(this.tbParameterSize);
            this.gbParameterSettings.Size = new Size(325, 246);
            this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterSize, 0);
            this.gbParameterSettings.Controls.SetChildIndex(lbParameterSize, 0);
            // 
            // lbSource
            // 
            lbSource.AutoSize = true;
            lbSource.Location = new Point(10, 67);
            lbSource.Name = "lbSource";
            lbSource.Size = new Size(60, 13);
            lbSource.TabIndex = 4;
            lbSource.Text = "&Procedure:";
            // 
            // lbParameterSize
            // 
            lbParameterSize.AutoSize = true;
            lbParameterSize.Location = new Point(6, 98);
            lbParameterSize.Name = "lbParameterSize";
            lbParameterSize.Size = new Size(48, 13);
            lbParameterSize.TabIndex = 6;
            lbParameterSize.Text = "&Size:";
            lbParameterSize.Visible = false;
            // 
            // tbProcedure
            // 
            this.tbProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbProcedure.Location = new Point(76, 64);
            this.tbProcedure.Name = "tbProcedure";
            this.tbProcedure.Size = new Size(189, 21);
            this.tbProcedure.TabIndex = 5;
            // 
            // tbParameterSize
            // 
            this.tbParameterSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbParameterSize.Location = new Point(73, 95);
            this.tbParameterSize.Name = "tbParameterSize";
            this.tbParameterSize.Size = new Size(242, 21);
            this.tbParameterSize.TabIndex = 7;
            this.tbParameterSize.Visible = false;
            // 
            // tbSchema
            // 
            this.tbSchema.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbSchema.Location = new Point(76, 37);
            this.tbSchema.Name = "tbSchema";
            this.tbSchema.Size = new Size(189, 21);
            this.tbSchema.TabIndex = 3;
            // 
            // lbSchema
            // 
            lbSchema.AutoSize = true;
            lbSchema.Location = new Point(10, 40);
            lbSchema.Name = "lbSchema";
            lbSchema.Size = new Size(48, 13);
            lbSchema.TabIndex = 2;
            lbSchema.Text = "&Schema:";
            // 
            // chbTableValuedFunction
            // 
            this.chbTableValuedFunction.AutoSize = true;
            this.chbTableValuedFunction.Location = new Point(274, 66);
            this.chbTableValuedFunction.Name = "chbTableValuedFunction";
            this.chbTableValuedFunction.Size = new Size(132, 17);
            this.chbTableValuedFunction.TabIndex = 7;
            this.chbTableValuedFunction.Text = "Table-&Valued Function";
            this.chbTableValuedFunction.UseVisualStyleBackColor = true;
            this.chbTableValuedFunction.Visible = false;
            // 
            // DataAccessMethodFrame
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.HelpKeyword = HelpKeywords.DataAccessMethodEditor;
            this.Name = "DataAccessMethodFrame";
            this.Controls.SetChildIndex(this.tbcMethod, 0);
            ((ISupportInitialize)(this.srcMethod)).EndInit();
            ((ISupportInitialize)(this.methodParameterBindingSource)).EndInit();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tbcMethod.ResumeLayout(false);
            this.tpParameters.ResumeLayout(false);
            this.tpParameters.PerformLayout();
            this.gbParameterSettings.ResumeLayout(false);
            this.gbParameterSettings.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
