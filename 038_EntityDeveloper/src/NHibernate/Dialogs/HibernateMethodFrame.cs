/*
 * Provides a WinForms editor frame for a HibernateMethod, split into two tabs. The General tab
 * edits the name, the return type, and whether the method is backed by a stored procedure or by
 * SQL text. The Parameters tab lists the method's own parameter collection through a BindingSource
 * and edits the selected parameter through data-bound controls. ModifiedMethod must be assigned
 * before Load, because the Load handler reads it to fill every control. Return type, procedure
 * name and the table-valued flag are written to the method as they change, while AcceptChanges
 * applies the name and the final procedure/SQL choice.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Devart.UniDAC.Entity.Model;

using EntityDeveloper.EditorDialogs;
using EntityDeveloper.SyntaxEditors;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;
using EntityDeveloper.SQLServerUtils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.LookAndFeel;

namespace EntityDeveloper.NHibernate.Dialogs
{
	public class HibernateMethodFrame : EditorDialogs.BaseDialogFrame
	{
		private PopupContainerEdit returnTypePopup;
		private HibernateTypeControl hibernateTypeControl;
		/// <summary>
		/// Set true only while ItemUp/ItemDown run; both Leave handlers check it so that focus
		/// leaving a parameter control during a move does not write into the parameter at the
		/// selected index.
		/// </summary>
		protected bool changeListOrder;

		public HibernateMethodFrame() : base("Method Editor")
		{
			InitializeComponent();

			// Created without a model; its Model is assigned in the Load handler once the edited
			// method is known.
			hibernateTypeControl = new HibernateTypeControl(null);
			hibernateTypeControl.Dock = DockStyle.Fill;
			hibernateTypeControl.ShowNoneType = true;
			hibernateTypeControl.ShowClasses = true;
			hibernateTypeControl.ShowCustom = true;
			hibernateTypeControl.CustomTypeSelected += new TypeControlEvent(hibernateTypeControl_CustomTypeSelected);

			// The popup hosts the type control; QueryResultValue later supplies the type chosen
			// there as the editor's value.
			PopupContainerControl returnTypeControll = new PopupContainerControl();
			returnTypeControll.Controls.Add(hibernateTypeControl);
			
			returnTypePopup = new PopupContainerEdit();
			returnTypePopup.LookAndFeel.UseDefaultLookAndFeel = false;
			returnTypePopup.LookAndFeel.Style = LookAndFeelStyle.Flat;
			returnTypePopup.Properties.PopupControl = returnTypeControll;

			// The popup takes over the designer combo box's position, size, anchoring and tab
			// order; the combo box is then hidden and serves only as a layout placeholder.
			returnTypePopup.Location = cbReturnType.Location;
			returnTypePopup.Size = cbReturnType.Size;
			returnTypePopup.Anchor = cbReturnType.Anchor;
			returnTypePopup.TabIndex = cbReturnType.TabIndex;
			returnTypePopup.Popup += new EventHandler(TypeControlPopuped);
			returnTypePopup.QueryResultValue += new QueryResultValueEventHandler(returnTypeCE_QueryResultValue);
			returnTypePopup.EditValueChanged += new EventHandler(returnTypeCE_EditValueChanged);
			

			cbReturnType.Visible = false;
			pnMain.Controls.Add(returnTypePopup);
			
			// The items are the HibernateType values themselves, so the SelectedItem binding can
			// exchange them directly with a parameter's Type.
			foreach (HibernateType type in Enum.GetValues(typeof(HibernateType)))
			{
				cbParameterDataType.Items.Add(type);
			}

			// Unlike the data type list, this combo holds enum names as strings, which is why its
			// binding uses Text rather than SelectedItem.
			cbParameterDirection.Items.AddRange(Enum.GetNames(typeof(ParameterDirection)));
		}
		HibernateMethod modifiedMethod;
		public HibernateMethod ModifiedMethod
		{
			get {return modifiedMethod;}
			set {modifiedMethod = value;}
		}

		
		/// <summary>
		/// Write-only: true switches to the Parameters tab, false leaves the current tab unchanged.
		/// </summary>
		public bool ToParameterPage
		{
			set
			{
				if (value)
				{
					tabControl.SelectTab(tpParameters);
				}
			}
		}

		#region Control handlers

		#region Control popup

		void HibernateMethodFrame_Load(object sender, System.EventArgs e)
		{
			tbName.Text = ModifiedMethod.Name;

			hibernateTypeControl.Model = modifiedMethod.Model;
			hibernateTypeControl.SelectedType = modifiedMethod.ReturnType;

			returnTypePopup.EditValue = modifiedMethod.ReturnType;

			// A non-empty Procedure selects procedure mode, otherwise SQL mode. Checking a radio
			// button raises CheckedChanged, which runs Method_EnableProcSQLTextboxes. Setting the
			// procedure text raises TextChanged, which writes the same value back to the method.
			if (!String.IsNullOrEmpty(modifiedMethod.Procedure))
			{
				rbProcedure.Checked = true;
				tbStoredProcedure.Text = modifiedMethod.Procedure;
			}
			else
			{
				rbSql.Checked = true;
				tbSQL.Text = modifiedMethod.SQL;
			}
			// Raises CheckedChanged, so the handler writes this same value back into the method.
			chbTableValuedFunction.Checked = modifiedMethod.TableValuedFunction;
			
			// Called explicitly because CheckedChanged fires only when a radio button's state
			// actually changes.
			Method_EnableProcSQLTextboxes();

			// The binding source wraps the method's own Parameters collection, so add, remove and
			// move operate on the method directly.
			modifiedMethodBindingSource.DataSource = modifiedMethod.Parameters;
			lsbParameters.DataSource = modifiedMethodBindingSource;
			lsbParameters.DisplayMember = "Name";
		}

		/// <summary>
		/// Procedure mode leaves SQL untouched. SQL mode clears Procedure and forces
		/// TableValuedFunction to false, so the method never keeps both sources.
		/// </summary>
		public override void AcceptChanges()
		{
			CheckPropertyFromTextBox(modifiedMethod, "Name", tbName, null);
			if (rbProcedure.Checked)
			{
				modifiedMethod.Procedure = tbStoredProcedure.Text;
				modifiedMethod.TableValuedFunction = chbTableValuedFunction.Checked;
			}
			else
			{
				modifiedMethod.Procedure = "";
				modifiedMethod.SQL = tbSQL.Text;
				modifiedMethod.TableValuedFunction = false;
			}
		}

		/// <summary>
		/// If the method rejects the type with EDApplicationException, the editor is reverted to
		/// the stored type before the exception is rethrown.
		/// </summary>
		private void returnTypeCE_EditValueChanged(object sender, EventArgs e)
		{
			try
			{
				modifiedMethod.ReturnType = returnTypePopup.EditValue;
			}
			catch (EDApplicationException)
			{
				returnTypePopup.EditValue = modifiedMethod.ReturnType;
				throw;
			}
		}

		private void TypeControlPopuped(object sender, EventArgs e)
		{
			// Re-syncs the control with the stored type each time the popup opens, so the
			// selection starts from the method's current value.
			hibernateTypeControl.SelectedType = modifiedMethod.ReturnType;
		}

		private void returnTypeCE_QueryResultValue(object sender, QueryResultValueEventArgs e)
		{
			e.Value = hibernateTypeControl.SelectedType;
		}

		private void hibernateTypeControl_CustomTypeSelected(HibernateTypeControl hibernateType)
		{
			// Assigning EditValue raises EditValueChanged, which stores the custom type in the
			// method.
			returnTypePopup.EditValue = hibernateTypeControl.SelectedType;
		}

		#endregion

		/// <summary>
		/// Documentation of the edited method
		/// </summary>
		public override Documentation Documentation
		{
			get {return ModifiedMethod.Documentation;}
		}

		/// <summary>
		/// Focusing object name textbox
		/// </summary>
		private void HibernateMethodFrame_ParentChanged(object sender, EventArgs e)
		{
			// The hosting form is known only once the frame has a parent, so focusing the name box
			// is deferred to that form's Shown event.
			Form form = FindForm();
			if (form != null)
			{
				form.Shown += new EventHandler(Form_Shown);
			}
		}

		private void Form_Shown(object sender, EventArgs e)
		{
			tbName.Focus();
		}

		/// <summary>
		/// Adding Method Parameter items to the Parameters List
		/// </summary>
		private void btAddParameter_Click(object sender, EventArgs e)
		{
			// Probes for the first unused "ParameterN". For example, with Parameter1 and
			// Parameter3 present the loop stops at 2 and names the new one Parameter2.
			int newParameterIndex = 1;
			while (NamesValidator.IsParameterExists(ModifiedMethod, "Parameter" + newParameterIndex.ToString()))
			{
				newParameterIndex++;
			}

			MethodParameter parameterAdded = ModifiedMethod.Model.CreateNewMethodParameter();
            parameterAdded.Name = "Parameter" + newParameterIndex.ToString();			
			parameterAdded.ParentMethod = ModifiedMethod;
			// Adding through the binding source inserts into the method's collection and raises
			// ListChanged. Selecting the last item then makes the new parameter current, so its
			// fields are bound for editing.
			modifiedMethodBindingSource.Add(parameterAdded);
			lsbParameters.SelectedIndex = lsbParameters.Items.Count - 1;
			tbParameterName.Focus();
		}

		/// <summary>
		/// Removing Method Parameter items from the Parameters List
		/// </summary>
		private void btRemoveParamater_Click(object sender, EventArgs e)
		{			
			EditorDialogs.UpDownNavigation.RemoveMethodItem(modifiedMethodBindingSource, btParameterUp, btParameterDown);
            
			CheckPropertyFromTextBox(modifiedMethod, "Name", tbName, null);
		}

		/// <summary>
		/// Navigate to the upper item for parameters
		/// </summary>
		private void btParameterUp_Click(object sender, EventArgs e)
		{
			changeListOrder = true;
			// ItemUp and ItemDown are always wrapped by the flag so the Leave handlers skip their
			// write-back during the move.
			EditorDialogs.UpDownNavigation.ItemUp(modifiedMethodBindingSource);
			changeListOrder = false;
		}

		/// <summary>
		/// Navigate to the down item for parameters
		/// </summary>
		private void btParameterDown_Click(object sender, EventArgs e)
		{
			changeListOrder = true;
			EditorDialogs.UpDownNavigation.ItemDown(modifiedMethodBindingSource);
			changeListOrder = false;
		}

		/// <summary>
		/// Enable/disable navigation buttons
		/// </summary>
		private void lsbParameters_SelectedIndexChanged(object sender, EventArgs e)
		{
			EditorDialogs.UpDownNavigation.ReplaceItemsButtonsBehaviour(modifiedMethodBindingSource, btParameterUp, btParameterDown);
		}

		/// <summary>
		/// Disabling of the textbox to prevent raised expceptions on cancel
		/// </summary>
		private void TextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			((TextBox)sender).CausesValidation = false;
		}

		/// <summary>
		/// Parameter name validation
		/// </summary>
		private void tbParameterName_Leave(object sender, EventArgs e)
		{
			// Skipped while reordering, or when the selection does not address an existing
			// parameter.
			if (!changeListOrder && lsbParameters.SelectedIndex > -1 && 
				lsbParameters.SelectedIndex < ModifiedMethod.Parameters.Count)
			{
				MethodParameter methodParameter = ModifiedMethod.Parameters[lsbParameters.SelectedIndex];

				try
				{
                    // Setting Name may throw for an invalid name. The text box is then restored to
                    // the stored name and the exception rethrown. The finally block refreshes the
                    // current item either way, so the list box shows the name actually held.
                    methodParameter.Name = tbParameterName.Text;
				}
				catch(Exception)
				{
                    tbParameterName.Text = methodParameter.Name;
					throw;
				}
				finally
				{
					modifiedMethodBindingSource.ResetCurrentItem();
				}
			}
		}

		/// <summary>
		/// Handler for lsbParameters selection
		/// </summary>
		private void modifiedMethodBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			//clear all (if not cleared results with unhandling exceptions)
			foreach (Control parameterControl in gbParameterSettings.Controls)
			{
				// Bindings must be removed before rebinding to the new Current item. Adding a
				// second binding for the same property to a control throws in Windows Forms.
				if (parameterControl is TextBox ||
					parameterControl is ComboBox)
				{
					parameterControl.DataBindings.Clear();
				}
			}

			//add binding
			if (modifiedMethodBindingSource.Current != null)
			{
				// With no current item, the controls stay unbound.
				SetParameterControlsDataBindings();
			}
		}

		/// <summary>
		/// Virtual so a derived frame can bind more controls. Only TextBox and ComboBox bindings
		/// inside gbParameterSettings are cleared by the CurrentChanged handler, so any added
		/// binding must be on such a control.
		/// </summary>
		protected virtual void SetParameterControlsDataBindings()
		{
			// lsbParameters handles and manages databindings
			tbParameterName.DataBindings.Add(new Binding("Text", 
				modifiedMethodBindingSource.Current, "Name", true));
			// The value is pushed to the parameter explicitly in cbParameterDataType_Leave.
			cbParameterDataType.DataBindings.Add(new Binding("SelectedItem", 
				modifiedMethodBindingSource.Current, "Type", true));
			cbParameterDirection.DataBindings.Add(new Binding("Text", 
				modifiedMethodBindingSource.Current, "Direction", true));
			tbParameterSource.DataBindings.Add(new Binding("Text", 
				modifiedMethodBindingSource.Current, "Source", true));
			tbParameterDBType.DataBindings.Add(new Binding("Text", 
				modifiedMethodBindingSource.Current, "DbType", true));
		}

		/// <summary>
		/// Method navigation buttons enabling
		/// </summary>
		private void modifiedMethodBindingSource_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// Runs on every list change (add, remove, move), so the Remove button and the settings
			// group follow the parameter count.
			EditorDialogs.UpDownNavigation.EnableNavigation(modifiedMethodBindingSource,
				btRemoveParamater, gbParameterSettings);
		}

		/// <summary>
		/// Removing the selected parameter on Delete key
		/// </summary>
		private void btRemoveParamater_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				EditorDialogs.UpDownNavigation.RemoveMethodItem(modifiedMethodBindingSource, btParameterUp, btParameterDown);
			}
		}

		/// <summary>
		/// Dropping all data displayed on Method panel if the panel is being disabled
		/// </summary>
		private void gbParameterSettings_EnabledChanged(object sender, EventArgs e)
		{
			// Only disabling clears the fields; re-enabling leaves refilling them to the bindings
			// set on CurrentChanged.
			if (!gbParameterSettings.Enabled)
			{
				foreach (Control parameterSettingControl in gbParameterSettings.Controls)
				{
					if (parameterSettingControl is TextBox)
					{
						parameterSettingControl.Text = string.Empty;
					}
					else if (parameterSettingControl is ComboBox)
					{
						((ComboBox)parameterSettingControl).SelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>
		/// On parameter type combobox leave.
		/// </summary>
		private void cbParameterDataType_Leave(object sender, EventArgs e)
		{
			if (!changeListOrder &&
				lsbParameters.SelectedIndex > -1 && 
				lsbParameters.SelectedIndex < ModifiedMethod.Parameters.Count)
			{
				((Control)sender).DataBindings["SelectedItem"].WriteValue();
			}
		}

		/// <summary>
		/// Procedure and sql textboxes enable/disable on check
		/// </summary>
		private void rbSqlProcedure_CheckedChanged(object sender, EventArgs e)
		{
			Method_EnableProcSQLTextboxes();
		}

		private void Method_EnableProcSQLTextboxes()
		{
			// Procedure-only inputs, including parameter Source and Server Type, are enabled only
			// in procedure mode.
			tbStoredProcedure.Enabled = rbProcedure.Checked;
			chbTableValuedFunction.Enabled = rbProcedure.Checked;

            tbParameterSource.Enabled = rbProcedure.Checked;
            lbParameterSource.Enabled = rbProcedure.Checked;
            tbParameterDBType.Enabled = rbProcedure.Checked;
            lbParameterDBType.Enabled = rbProcedure.Checked;
			
			if (!rbProcedure.Checked)
			{
				// Clearing the text raises TextChanged when it changes, which writes an empty
				// Procedure into the method. Unchecking likewise stores false.
				tbStoredProcedure.Text = "";
				chbTableValuedFunction.Checked = false;
			}

			if (rbProcedure.Checked)
			{
				// In procedure mode the SQL box is disabled and only displays the SQL the method
				// reports.
				tbSQL.Text = modifiedMethod.SQL;
			}
			
			tbSQL.Enabled = rbSql.Checked;
		}

		/// <summary>
		/// Procedure textbox text changed
		/// </summary>
		private void Method_ProcedureChanged(object sender, EventArgs e)
		{
			// Written immediately rather than in AcceptChanges. The SQL box is then re-read from
			// the method, so its display follows each edit.
			ModifiedMethod.Procedure = tbStoredProcedure.Text;
			if (rbProcedure.Checked)
			{
				tbSQL.Text = modifiedMethod.SQL;
			}
		}

		private void Method_chbTableValuedFunction_Click(object sender, EventArgs e)
		{
			// Wired to CheckedChanged, so this runs for programmatic changes as well as clicks.
			ModifiedMethod.TableValuedFunction = chbTableValuedFunction.Checked;
			if (rbProcedure.Checked)
			{
				tbSQL.Text = modifiedMethod.SQL;
			}
		}


        private void tabControl_Deselected(object sender, TabControlEventArgs e)
        {
            // Leaving the Parameters tab in procedure mode re-reads SQL from the method, so the
            // General tab shows it after parameter edits.
            if (e.TabPage == tpParameters && rbProcedure.Checked)
            {
                tbSQL.Text = modifiedMethod.SQL;
            }
        }


		#endregion

        #region Designer generated code

		private System.ComponentModel.IContainer components;
		System.Windows.Forms.ComboBox cbReturnType;
		protected System.Windows.Forms.GroupBox gbParameterSettings;
		System.Windows.Forms.TextBox tbParameterName;
		System.Windows.Forms.ComboBox cbParameterDataType;
		System.Windows.Forms.ToolTip tooltip;
		System.Windows.Forms.Button btParameterUp;
		System.Windows.Forms.Button btParameterDown;
		System.Windows.Forms.Button btRemoveParamater;
		System.Windows.Forms.Button btAddParameter;

		protected System.Windows.Forms.ListBox lsbParameters;
		System.Windows.Forms.BindingSource modifiedMethodBindingSource;
		System.Windows.Forms.Label lbParameterSource;
		System.Windows.Forms.TextBox tbParameterSource;
		FixedPanel pnSource;
		System.Windows.Forms.TabControl tabControl;
		System.Windows.Forms.TabPage tpGeneral;
		FixedPanel pnMain;
		System.Windows.Forms.CheckBox chbTableValuedFunction;
		System.Windows.Forms.TextBox tbSQL;
		System.Windows.Forms.RadioButton rbSql;
		System.Windows.Forms.RadioButton rbProcedure;
		System.Windows.Forms.TextBox tbName;
		System.Windows.Forms.ComboBox cbParameterDirection;
		System.Windows.Forms.TextBox tbStoredProcedure;
		System.Windows.Forms.TabPage tpParameters;
		System.Windows.Forms.Label lbParameterDBType;
		System.Windows.Forms.TextBox tbParameterDBType;
		private System.Windows.Forms.Label lbReturnDirection;


		#region Component Designer generated code

		/// <summary>
		/// Disposes the designer container, which owns the tooltip and the binding source.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Designer layout and event wiring. The binding source starts with the MethodParameter
		/// type as its DataSource, so bindings have a schema until Load supplies the real
		/// collection.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label lbName;
            System.Windows.Forms.Label lbType;
            System.Windows.Forms.Label lbReturnType;
            System.Windows.Forms.Label nameLabel1;
            System.Windows.Forms.Label lbParameterName;
            this.lbReturnDirection = new System.Windows.Forms.Label();
            this.pnSource = new EntityDeveloper.FixedPanel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.pnMain = new EntityDeveloper.FixedPanel();
            this.tbStoredProcedure = new System.Windows.Forms.TextBox();
            this.chbTableValuedFunction = new System.Windows.Forms.CheckBox();
            this.tbSQL = new System.Windows.Forms.TextBox();
            this.rbSql = new System.Windows.Forms.RadioButton();
            this.rbProcedure = new System.Windows.Forms.RadioButton();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbReturnType = new System.Windows.Forms.ComboBox();
            this.tpParameters = new System.Windows.Forms.TabPage();
            this.btParameterDown = new System.Windows.Forms.Button();
            this.btParameterUp = new System.Windows.Forms.Button();
            this.btRemoveParamater = new System.Windows.Forms.Button();
            this.btAddParameter = new System.Windows.Forms.Button();
            this.gbParameterSettings = new System.Windows.Forms.GroupBox();
            this.cbParameterDirection = new System.Windows.Forms.ComboBox();
            this.lbParameterDBType = new System.Windows.Forms.Label();
            this.tbParameterDBType = new System.Windows.Forms.TextBox();
            this.lbParameterSource = new System.Windows.Forms.Label();
            this.tbParameterSource = new System.Windows.Forms.TextBox();
            this.tbParameterName = new System.Windows.Forms.TextBox();
            this.cbParameterDataType = new System.Windows.Forms.ComboBox();
            this.lsbParameters = new System.Windows.Forms.ListBox();
            this.tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.modifiedMethodBindingSource = new System.Windows.Forms.BindingSource(this.components);
            lbType = new System.Windows.Forms.Label();
            nameLabel1 = new System.Windows.Forms.Label();
            lbParameterName = new System.Windows.Forms.Label();
            lbReturnType = new System.Windows.Forms.Label();
            lbName = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.pnMain.SuspendLayout();
            this.tpParameters.SuspendLayout();
            this.gbParameterSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modifiedMethodBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lbName
            // 
            lbName.AutoSize = true;
            lbName.Location = new System.Drawing.Point(10, 6);
            lbName.Name = "lbName";
            lbName.Size = new System.Drawing.Size(38, 13);
            lbName.TabIndex = 0;
            lbName.Text = "&Name:";
            // 
            // lbType
            // 
            lbType.AutoSize = true;
            lbType.Location = new System.Drawing.Point(6, 47);
            lbType.Name = "lbType";
            lbType.Size = new System.Drawing.Size(35, 13);
            lbType.TabIndex = 2;
            lbType.Text = "&Type:";
            // 
            // nameLabel1
            // 
            nameLabel1.AutoSize = true;
            nameLabel1.Location = new System.Drawing.Point(6, 17);
            nameLabel1.Name = "nameLabel1";
            nameLabel1.Size = new System.Drawing.Size(38, 13);
            nameLabel1.TabIndex = 0;
            nameLabel1.Text = "&Name:";
            // 
            // lbParameterName
            // 
            lbParameterName.AutoSize = true;
            lbParameterName.Location = new System.Drawing.Point(11, 9);
            lbParameterName.Name = "lbParameterName";
            lbParameterName.Size = new System.Drawing.Size(87, 13);
            lbParameterName.TabIndex = 24;
            lbParameterName.Text = "&Parameter Name";
            // 
            // lbReturnType
            // 
            lbReturnType.AutoSize = true;
            lbReturnType.Location = new System.Drawing.Point(10, 36);
            lbReturnType.Name = "lbReturnType";
            lbReturnType.Size = new System.Drawing.Size(71, 13);
            lbReturnType.TabIndex = 2;
            lbReturnType.Text = "Return &Type:";
            // 
            // lbReturnDirection
            // 
            this.lbReturnDirection.AutoSize = true;
            this.lbReturnDirection.Location = new System.Drawing.Point(6, 77);
            this.lbReturnDirection.Name = "lbParameterDirection";
            this.lbReturnDirection.Size = new System.Drawing.Size(53, 13);
            this.lbReturnDirection.TabIndex = 4;
            this.lbReturnDirection.Text = "&Direction:";
            // 
            // pnSource
            // 
            this.pnSource.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnSource.Location = new System.Drawing.Point(3, 423);
            this.pnSource.Name = "pnSource";
            this.pnSource.Size = new System.Drawing.Size(468, 10);
            this.pnSource.TabIndex = 1;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpGeneral);
            this.tabControl.Controls.Add(this.tpParameters);
            this.tabControl.Location = new System.Drawing.Point(9, 9);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(482, 462);
            this.tabControl.TabIndex = 0;
            this.tabControl.Deselected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Deselected);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.pnSource);
            this.tpGeneral.Controls.Add(this.pnMain);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(474, 436);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // pnMain
            // 
            this.pnMain.Controls.Add(this.tbStoredProcedure);
            this.pnMain.Controls.Add(this.chbTableValuedFunction);
            this.pnMain.Controls.Add(this.tbSQL);
            this.pnMain.Controls.Add(this.rbSql);
            this.pnMain.Controls.Add(this.rbProcedure);
            this.pnMain.Controls.Add(lbName);
            this.pnMain.Controls.Add(lbReturnType);
            this.pnMain.Controls.Add(this.tbName);
            this.pnMain.Controls.Add(this.cbReturnType);
            this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnMain.Location = new System.Drawing.Point(3, 3);
            this.pnMain.Name = "pnMain";
            this.pnMain.Size = new System.Drawing.Size(468, 430);
            this.pnMain.TabIndex = 0;
            // 
            // tbStoredProcedure
            // 
            this.tbStoredProcedure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStoredProcedure.Location = new System.Drawing.Point(130, 64);
            this.tbStoredProcedure.Name = "tbStoredProcedure";
            this.tbStoredProcedure.Size = new System.Drawing.Size(329, 21);
            this.tbStoredProcedure.TabIndex = 5;
            this.tbStoredProcedure.TextChanged += new System.EventHandler(this.Method_ProcedureChanged);
            // 
            // chbTableValuedFunction
            // 
            this.chbTableValuedFunction.AutoSize = true;
            this.chbTableValuedFunction.Location = new System.Drawing.Point(130, 95);
            this.chbTableValuedFunction.Name = "chbTableValuedFunction";
            this.chbTableValuedFunction.Size = new System.Drawing.Size(132, 17);
            this.chbTableValuedFunction.TabIndex = 6;
            this.chbTableValuedFunction.Text = "Table-&Valued Function";
            this.chbTableValuedFunction.UseVisualStyleBackColor = true;
            this.chbTableValuedFunction.CheckedChanged += new System.EventHandler(this.Method_chbTableValuedFunction_Click);
            // 
            // tbSQL
            // 
            this.tbSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSQL.Location = new System.Drawing.Point(130, 124);
            this.tbSQL.Multiline = true;
            this.tbSQL.Name = "tbSQL";
            this.tbSQL.Size = new System.Drawing.Size(329, 293);
            this.tbSQL.TabIndex = 8;
            // 
            // rbSql
            // 
            this.rbSql.AutoSize = true;
            this.rbSql.Location = new System.Drawing.Point(10, 123);
            this.rbSql.Name = "rbSql";
            this.rbSql.Size = new System.Drawing.Size(48, 17);
            this.rbSql.TabIndex = 7;
            this.rbSql.TabStop = true;
            this.rbSql.Text = "&SQL:";
            this.rbSql.UseVisualStyleBackColor = true;
            this.rbSql.CheckedChanged += new System.EventHandler(this.rbSqlProcedure_CheckedChanged);
            // 
            // rbProcedure
            // 
            this.rbProcedure.AutoSize = true;
            this.rbProcedure.Location = new System.Drawing.Point(10, 64);
            this.rbProcedure.Name = "rbProcedure";
            this.rbProcedure.Size = new System.Drawing.Size(113, 17);
            this.rbProcedure.TabIndex = 4;
            this.rbProcedure.TabStop = true;
            this.rbProcedure.Text = "Stored &Procedure:";
            this.rbProcedure.UseVisualStyleBackColor = true;
            this.rbProcedure.CheckedChanged += new System.EventHandler(this.rbSqlProcedure_CheckedChanged);
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Location = new System.Drawing.Point(130, 3);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(329, 21);
            this.tbName.TabIndex = 1;
            // 
            // cbReturnType
            // 
            this.cbReturnType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbReturnType.Location = new System.Drawing.Point(130, 33);
            this.cbReturnType.Name = "cbReturnType";
            this.cbReturnType.Size = new System.Drawing.Size(329, 21);
            this.cbReturnType.TabIndex = 3;
            // 
            // tpParameters
            // 
            this.tpParameters.Controls.Add(this.btParameterDown);
            this.tpParameters.Controls.Add(this.btParameterUp);
            this.tpParameters.Controls.Add(this.btRemoveParamater);
            this.tpParameters.Controls.Add(this.btAddParameter);
            this.tpParameters.Controls.Add(this.gbParameterSettings);
            this.tpParameters.Controls.Add(this.lsbParameters);
            this.tpParameters.Controls.Add(lbParameterName);
            this.tpParameters.Location = new System.Drawing.Point(4, 22);
            this.tpParameters.Name = "tpParameters";
            this.tpParameters.Padding = new System.Windows.Forms.Padding(3);
            this.tpParameters.Size = new System.Drawing.Size(474, 436);
            this.tpParameters.TabIndex = 1;
            this.tpParameters.Text = "Parameters";
            this.tpParameters.UseVisualStyleBackColor = true;
            // 
            // btParameterDown
            // 
            this.btParameterDown.Enabled = false;
            this.btParameterDown.Image = global::EntityDeveloper.Properties.Resources.ArrowDown;
            this.btParameterDown.Location = new System.Drawing.Point(172, 55);
            this.btParameterDown.Name = "btParameterDown";
            this.btParameterDown.Size = new System.Drawing.Size(27, 23);
            this.btParameterDown.TabIndex = 29;
            this.btParameterDown.TabStop = false;
            this.btParameterDown.UseVisualStyleBackColor = true;
            this.btParameterDown.Click += new System.EventHandler(this.btParameterDown_Click);
            // 
            // btParameterUp
            // 
            this.btParameterUp.Enabled = false;
            this.btParameterUp.Image = global::EntityDeveloper.Properties.Resources.ArrowUp;
            this.btParameterUp.Location = new System.Drawing.Point(172, 26);
            this.btParameterUp.Name = "btParameterUp";
            this.btParameterUp.Size = new System.Drawing.Size(27, 23);
            this.btParameterUp.TabIndex = 28;
            this.btParameterUp.TabStop = false;
            this.btParameterUp.UseVisualStyleBackColor = true;
            this.btParameterUp.Click += new System.EventHandler(this.btParameterUp_Click);
            // 
            // btRemoveParamater
            // 
            this.btRemoveParamater.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btRemoveParamater.Enabled = false;
            this.btRemoveParamater.Location = new System.Drawing.Point(90, 408);
            this.btRemoveParamater.Name = "btRemoveParamater";
            this.btRemoveParamater.Size = new System.Drawing.Size(73, 23);
            this.btRemoveParamater.TabIndex = 27;
            this.btRemoveParamater.Text = "&Remove";
            this.btRemoveParamater.UseVisualStyleBackColor = true;
            this.btRemoveParamater.Click += new System.EventHandler(this.btRemoveParamater_Click);
            // 
            // btAddParameter
            // 
            this.btAddParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btAddParameter.Location = new System.Drawing.Point(10, 408);
            this.btAddParameter.Name = "btAddParameter";
            this.btAddParameter.Size = new System.Drawing.Size(73, 23);
            this.btAddParameter.TabIndex = 26;
            this.btAddParameter.Text = "&Add";
            this.btAddParameter.UseVisualStyleBackColor = true;
            this.btAddParameter.Click += new System.EventHandler(this.btAddParameter_Click);
            // 
            // gbParameterSettings
            // 
            this.gbParameterSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbParameterSettings.Controls.Add(this.lbReturnDirection);
            this.gbParameterSettings.Controls.Add(this.cbParameterDirection);
            this.gbParameterSettings.Controls.Add(this.lbParameterDBType);
            this.gbParameterSettings.Controls.Add(this.tbParameterDBType);
            this.gbParameterSettings.Controls.Add(this.lbParameterSource);
            this.gbParameterSettings.Controls.Add(this.tbParameterSource);
            this.gbParameterSettings.Controls.Add(nameLabel1);
            this.gbParameterSettings.Controls.Add(this.tbParameterName);
            this.gbParameterSettings.Controls.Add(this.cbParameterDataType);
            this.gbParameterSettings.Controls.Add(lbType);
            this.gbParameterSettings.Enabled = false;
            this.gbParameterSettings.Location = new System.Drawing.Point(208, 19);
            this.gbParameterSettings.Name = "gbParameterSettings";
            this.gbParameterSettings.Size = new System.Drawing.Size(251, 383);
            this.gbParameterSettings.TabIndex = 30;
            this.gbParameterSettings.TabStop = false;
            this.gbParameterSettings.EnabledChanged += new System.EventHandler(this.gbParameterSettings_EnabledChanged);
            // 
            // cbParameterDirection
            // 
            this.cbParameterDirection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbParameterDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParameterDirection.FormattingEnabled = true;
            this.cbParameterDirection.Location = new System.Drawing.Point(82, 74);
            this.cbParameterDirection.Name = "cbParameterDirection";
            this.cbParameterDirection.Size = new System.Drawing.Size(159, 21);
            this.cbParameterDirection.TabIndex = 5;
            // 
            // lbParameterDBType
            // 
            this.lbParameterDBType.AutoSize = true;
            this.lbParameterDBType.Location = new System.Drawing.Point(6, 137);
            this.lbParameterDBType.Name = "lbParameterDBType";
            this.lbParameterDBType.Size = new System.Drawing.Size(70, 13);
            this.lbParameterDBType.TabIndex = 8;
            this.lbParameterDBType.Text = "S&erver Type:";
            // 
            // tbParameterDBType
            // 
            this.tbParameterDBType.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.tbParameterDBType.Location = new System.Drawing.Point(82, 134);
            this.tbParameterDBType.Name = "tbParameterDBType";
            this.tbParameterDBType.Size = new System.Drawing.Size(159, 21);
            this.tbParameterDBType.TabIndex = 9;
            // 
            // lbParameterSource
            // 
            this.lbParameterSource.AutoSize = true;
            this.lbParameterSource.Location = new System.Drawing.Point(6, 107);
            this.lbParameterSource.Name = "lbParameterSource";
            this.lbParameterSource.Size = new System.Drawing.Size(40, 13);
            this.lbParameterSource.TabIndex = 6;
            this.lbParameterSource.Text = "&Source";
            // 
            // tbParameterSource
            // 
            this.tbParameterSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbParameterSource.Location = new System.Drawing.Point(82, 104);
            this.tbParameterSource.Name = "tbParameterSource";
            this.tbParameterSource.Size = new System.Drawing.Size(159, 21);
            this.tbParameterSource.TabIndex = 7;
            // 
            // tbParameterName
            // 
            this.tbParameterName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbParameterName.Location = new System.Drawing.Point(82, 14);
            this.tbParameterName.Name = "tbParameterName";
            this.tbParameterName.Size = new System.Drawing.Size(159, 21);
            this.tbParameterName.TabIndex = 1;
            this.tbParameterName.Leave += new System.EventHandler(this.tbParameterName_Leave);
            // 
            // cbParameterDataType
            // 
            this.cbParameterDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbParameterDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParameterDataType.Location = new System.Drawing.Point(82, 44);
            this.cbParameterDataType.Name = "cbParameterDataType";
            this.cbParameterDataType.Size = new System.Drawing.Size(159, 21);
            this.cbParameterDataType.TabIndex = 3;
            this.cbParameterDataType.Leave += new System.EventHandler(this.cbParameterDataType_Leave);
            // 
            // lsbParameters
            // 
            this.lsbParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lsbParameters.IntegralHeight = false;
            this.lsbParameters.Location = new System.Drawing.Point(10, 26);
            this.lsbParameters.Name = "lsbParameters";
            this.lsbParameters.Size = new System.Drawing.Size(153, 376);
            this.lsbParameters.TabIndex = 25;
            this.lsbParameters.SelectedIndexChanged += new System.EventHandler(this.lsbParameters_SelectedIndexChanged);
            this.lsbParameters.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btRemoveParamater_KeyDown);
            // 
            // modifiedMethodBindingSource
            // 
            this.modifiedMethodBindingSource.DataSource = typeof(EntityDeveloper.MethodParameter);
            this.modifiedMethodBindingSource.CurrentChanged += new System.EventHandler(this.modifiedMethodBindingSource_CurrentChanged);
            this.modifiedMethodBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.modifiedMethodBindingSource_ListChanged);
            // 
            // HibernateMethodFrame
            // 
            this.Controls.Add(this.tabControl);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.frmMethodGeneral;
            this.Name = "HibernateMethodFrame";
            this.Size = new System.Drawing.Size(500, 481);
            this.Load += new System.EventHandler(this.HibernateMethodFrame_Load);
            this.ParentChanged += new System.EventHandler(this.HibernateMethodFrame_ParentChanged);
            this.tabControl.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.pnMain.ResumeLayout(false);
            this.pnMain.PerformLayout();
            this.tpParameters.ResumeLayout(false);
            this.tpParameters.PerformLayout();
            this.gbParameterSettings.ResumeLayout(false);
            this.gbParameterSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modifiedMethodBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		#endregion
	}
}
