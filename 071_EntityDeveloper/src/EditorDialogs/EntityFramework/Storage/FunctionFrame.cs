/*
 * Edits one storage function in a two-tab frame. The ModifiedFunction setter copies the function's
 * fields into the General tab, fills the type lists and binds the function's Parameters list to
 * the list box through a BindingSource. Each time the current parameter changes, the parameter
 * editors are rebound to it, and their values are written back when an editor loses focus.
 * AcceptChanges copies the General tab back to the function and keeps the dialog open if a text
 * property is rejected. The setter must run before any handler, since every handler reads
 * modifiedFunction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;
using System.Linq;
using EntityDeveloper.Storage;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    internal partial class FunctionFrame : BaseDialogFrame
    {
        #region Constructors

        public FunctionFrame()
            : base("Storage Procedure Editor")
        {
            InitializeComponent();
            this.dbDataTypes = new List<string>(15);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // Both combos hold enum names, so the setter can show a value with ToString and
            // AcceptChanges can read it back with Enum.Parse.
            cbDirection.Items.AddRange(Enum.GetNames(typeof(EntityDeveloper.ParameterDirection)));
            this.cbParameterTypeSemantics.Items.AddRange(Enum.GetNames(typeof(StorageParameterTypeSemantics)));
        }

        #endregion Constructors

        #region Properties

        EntityDeveloper.EntityFramework.Storage.StorageFunction modifiedFunction;
        public StorageFunction ModifiedFunction
        {
            get
            {
                return modifiedFunction;
            }
            set
            {
                modifiedFunction = value;
                this.tbFunctionName.Text = modifiedFunction.Name;
                this.tbSchema.Text = modifiedFunction.Schema;
                this.tbStoredProcedure.Text = modifiedFunction.StoreProcedureName;
                this.cbParameterTypeSemantics.Text = modifiedFunction.ParameterTypeSemantics.ToString();
                this.tbResultSetParameter.Text = modifiedFunction.ResultSetParameterName;

                chAggregate.Checked = modifiedFunction.Aggregate;
                chBuiltIn.Checked = modifiedFunction.BuiltIn;
                chNiladic.Checked = modifiedFunction.NiladicFunction;
                chConcealed.Checked = modifiedFunction.IsConcealedFunction;

                // The list box is bound to the BindingSource rather than to the list itself, so
                // adding, removing or reordering through the source keeps the list box, the
                // current item and the parameter editors in step.
                this.functionParameterBindingSource.DataSource = modifiedFunction.Parameters;
                this.lsbParameters.DataSource = functionParameterBindingSource;
                this.lsbParameters.DisplayMember = "Name";

                // "(None)" goes in before the type names and marks a function with no return type;
                // AcceptChanges checks for this exact text.
                this.cbReturnType.Items.Add("(None)");

                // Type names are loaded only when the whole chain down to the manifest provider
                // exists. Otherwise the return type combo holds only "(None)", the data type combo
                // is empty and new parameters get no default type.
                if (modifiedFunction.StorageModel != null &&
                    modifiedFunction.StorageModel.EntityContextModel != null && 
                    modifiedFunction.StorageModel.EntityContextModel.ManifestProvider != null)
                {
                    foreach(StoragePrimitiveType storagePrimitiveType in modifiedFunction.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(o => o.Name))
                    {
                        this.cbParameterDataType.Items.Add(storagePrimitiveType.Name);
                        this.cbReturnType.Items.Add(storagePrimitiveType.Name);
                        this.dbDataTypes.Add(storagePrimitiveType.Name);
                    }
                }

                // A null or empty ReturnType is shown as "(None)", which AcceptChanges turns back
                // into an empty string.
                if (string.IsNullOrEmpty(modifiedFunction.ReturnType))
                    this.cbReturnType.Text = "(None)";
                else
                    this.cbReturnType.Text = modifiedFunction.ReturnType;
            }
        }

        /// <summary>
        /// Write-only; false leaves the current tab selected.
        /// </summary>
        public bool ToParameterPage
        {
            set
            {
                if (value)
                    this.tbcFunction.SelectTab(tpParameters);
            }
        }

        #endregion Properties

        #region BaseDialogFrame Members

        public override void AcceptChanges()
        {
            // The text properties go through CheckPropertyFromTextBox first. If any call throws,
            // the error is shown, DialogResult None keeps the dialog open, and none of the later
            // properties are copied.
            try
            {
                base.CheckPropertyFromTextBox(modifiedFunction, "Name", this.tbFunctionName);
                base.CheckPropertyFromTextBox(modifiedFunction, "Schema", this.tbSchema);
                base.CheckPropertyFromTextBox(modifiedFunction, "StoreProcedureName", this.tbStoredProcedure);
                base.CheckPropertyFromTextBox(modifiedFunction, "ResultSetParameterName", this.tbResultSetParameter);
            }
            catch (System.Exception ex)
			{
                Messages.ShowError(Windows.DialogOwner, ex);
                GetBaseDialog.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            // The combo is a drop-down list filled with the enum names, so its text normally
            // parses back to a member.
            modifiedFunction.ParameterTypeSemantics = (StorageParameterTypeSemantics)Enum.Parse(typeof(StorageParameterTypeSemantics), this.cbParameterTypeSemantics.Text.Trim());
            modifiedFunction.Aggregate = chAggregate.Checked;
            modifiedFunction.BuiltIn = chBuiltIn.Checked;
            modifiedFunction.NiladicFunction = chNiladic.Checked;
			modifiedFunction.IsConcealedFunction = chConcealed.Checked;

            // "(None)" clears the return type and makes the function non-composable. With a real
            // type, IsComposable is set to true only for non-concealed functions; for a concealed
            // one it is left as it was.
            if (this.cbReturnType.Text == "(None)")
            {
                modifiedFunction.IsComposable = false;
                modifiedFunction.ReturnType = string.Empty;
            }
            else
            {
                if (!modifiedFunction.IsConcealedFunction)
                {
                    modifiedFunction.IsComposable = true;
                }
                modifiedFunction.ReturnType = cbReturnType.Text;
            }
        }

        #endregion BaseDialogFrame Members

        #region Event Handlers

        #region Parameters Events

        private void btAddParameter_Click(object sender, EventArgs e)
        {
            // The new parameter gets a name from the validator and the first type name in sorted
            // order. For example, with types "bigint" and "int" it gets "bigint". Adding through
            // the binding source raises ListChanged, which updates the enabled state of the Remove
            // button and the settings group. Then the last list item is selected and the name box
            // gets focus.
            StorageParameter modifiedParameter = new StorageParameter();
            modifiedParameter.Function = this.modifiedFunction;
            modifiedParameter.Name = StorageNamesValidator.GetValidParameterName(modifiedFunction);

            if (dbDataTypes.Count > 0)
            {
                modifiedParameter.Type = dbDataTypes[0];
            }

            this.functionParameterBindingSource.Add(modifiedParameter);
            this.lsbParameters.SelectedIndex = lsbParameters.Items.Count - 1;
            this.tbParameterName.Focus();
        }

        private void btRemoveParamater_Click(object sender, EventArgs e)
        {
            this.RemoveCurrentParamater();
        }

        private void RemoveCurrentParamater()
        {
            // Nothing happens without a current item. The action provider decides whether the
            // parameter may go, and only on success is it removed from the binding source and from
            // the function, with the uncertainRemoved flag passed on.
            if (functionParameterBindingSource.Current != null)
            {
                bool success = false;
                bool uncertainRemoved = false;
                StorageParameter current = functionParameterBindingSource.Current as StorageParameter;
                success = modifiedFunction.StorageModel.EntityActionProvider.CanDeleteFunctionParameter(current, out uncertainRemoved);
                if (success)
                {
                    functionParameterBindingSource.RemoveCurrent();
                    modifiedFunction.RemoveParameter(current, uncertainRemoved);
                    UpDownNavigation.ReplaceItemsButtonsBehaviour(functionParameterBindingSource, btParameterUp, btParameterDown);
                }
            }
        }

        /// <summary>
        /// While this flag is set, the Leave handlers skip writing values back, so no editor value
        /// is written during ItemUp or ItemDown.
        /// </summary>
        bool changeListOrder;
        private void btParameterUp_Click(object sender, EventArgs e)
        {
            this.changeListOrder = true;
            UpDownNavigation.ItemUp(functionParameterBindingSource);
            this.changeListOrder = false;
        }

        private void btParameterDown_Click(object sender, EventArgs e)
        {
            this.changeListOrder = true;
            UpDownNavigation.ItemDown(functionParameterBindingSource);
            this.changeListOrder = false;
        }

        private void lsbParameters_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpDownNavigation.ReplaceItemsButtonsBehaviour(functionParameterBindingSource, btParameterUp, btParameterDown);
        }

        /// <summary>
        /// Turning off CausesValidation on the sender means that box raises Validating only once;
        /// later focus changes no longer validate it.
        /// </summary>
        private void tbParameterName_Validating(object sender, CancelEventArgs e)
        {
            ((TextBox)sender).CausesValidation = false;
        }

        private void tbParameterName_Leave(object sender, EventArgs e)
        {
            // The index is checked against the function's own Parameters count before indexing, so
            // an empty list or no selection does nothing.
            if (!changeListOrder && lsbParameters.SelectedIndex > -1 && lsbParameters.SelectedIndex < modifiedFunction.Parameters.Count)
            {
                StorageParameter currentParameter = (StorageParameter)modifiedFunction.Parameters[lsbParameters.SelectedIndex];
                try
                {
                    // The name is assigned directly so a rejected name can be caught. The message
                    // is shown and the box reverts to the stored name. ResetCurrentItem then
                    // refreshes the list box text in either case.
                    currentParameter.Name = tbParameterName.Text;
                }
                catch(Exception ex)
                {
                    ShowWhenInvalid(tbParameterName, ex.Message, tbParameterName.Text);
                    this.tbParameterName.Text = currentParameter.Name;
                }
                finally
                {
                    functionParameterBindingSource.ResetCurrentItem();
                }
            }
        }

        private void cbControls_Leave(object sender, EventArgs e)
        {
            // The write runs only when a valid row is selected and no reorder is in progress. It
            // pushes the editor's bound Text into the current parameter right away instead of
            // waiting for the binding's own update.
            if (!changeListOrder && lsbParameters.SelectedIndex > -1 && lsbParameters.SelectedIndex < modifiedFunction.Parameters.Count)
            {
                ((Control)sender).DataBindings["Text"].WriteValue();
            }
        }

        private void methodParameterBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            // Every TextBox and ComboBox binding is cleared before rebinding, so editors stop
            // writing into the previously current parameter. With no current item, the editors
            // stay unbound.
            foreach (Control control in this.gbParameterSettings.Controls)
            {
                if (control is TextBox || control is ComboBox)
                {
                    control.DataBindings.Clear();
                }
            }

            if (functionParameterBindingSource.Current != null)
            {
                tbParameterName.DataBindings.Add("Text", functionParameterBindingSource.Current, "Name", true);
                cbDirection.DataBindings.Add("Text", functionParameterBindingSource.Current, "Direction", true);
                cbParameterDataType.DataBindings.Add("Text", functionParameterBindingSource.Current, "Type", true);
                tbScale.DataBindings.Add("Text", functionParameterBindingSource.Current, "Scale", true);
                tbPrecision.DataBindings.Add("Text", functionParameterBindingSource.Current, "Precision", true);
                tbMaxLength.DataBindings.Add("Text", functionParameterBindingSource.Current, "MaxLength", true);
            }
        }

        private void methodParameterBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Any list change, such as an add, remove or move, re-evaluates whether the Remove
            // button and the settings group are enabled.
            UpDownNavigation.EnableNavigation(functionParameterBindingSource, btRemoveParamater, gbParameterSettings);
        }

        private void lsbParameters_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                this.RemoveCurrentParamater();
            }
        }

        private void gbParameterSettings_EnabledChanged(object sender, EventArgs e)
        {
            // When the group is disabled, its text boxes are emptied and its combos set to no
            // selection, so values from the last parameter are not left on screen.
            if (!gbParameterSettings.Enabled)
            {
                foreach (Control control in this.gbParameterSettings.Controls)
                {
                    if (control is TextBox)
                        control.Text = string.Empty;
                    else if (control is ComboBox)
                        ((ComboBox)control).SelectedIndex = -1;
                }
            }
        }
        /// <summary>
        /// Filled by the ModifiedFunction setter in the same alphabetical order as the combos;
        /// btAddParameter_Click uses index 0 as the default type.
        /// </summary>
        private List<string> dbDataTypes;
        #endregion Parameters Events

        #endregion Event Handlers
    }
}
