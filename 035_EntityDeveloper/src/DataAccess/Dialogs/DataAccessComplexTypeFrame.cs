/*
 * An editor frame for a complex type that adds struct and external flags to the base
 * ComplexTypeFrame. InitControlsValues fills the name box with the type's full name and sets both
 * check boxes. AcceptChanges parses the name box back into a name and a namespace and stores the
 * flags. The property grid is a DataAccessColumnMappingGrid.
 */
namespace EntityDeveloper.DataAccess.Dialogs
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using DevExpress.XtraTreeList;
	using DevExpress.XtraTreeList.Nodes;
	using DevExpress.XtraEditors;
	
	using EntityDeveloper.EditorDialogs;
	using EntityDeveloper.Mapping;

	public class DataAccessComplexTypeFrame : ComplexTypeFrame
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox chkIsStruct;
		private System.Windows.Forms.CheckBox chkExternal;
		private System.Windows.Forms.ToolTip toolTip1;

		public DataAccessComplexTypeFrame()
		{
			InitializeComponent();
		}
		
		
		protected override void InitControlsValues()
		{
			base.InitControlsValues();
			
			DataAccessComplexType dbClass = (DataAccessComplexType)ModifiedClass;

			// The name box holds name and namespace combined; AcceptChanges splits them again with
			// ParseClassName.
			this.tbName.Text = BaseClass.GetFullName(dbClass.Name, dbClass.Namespace, null);
			this.chkIsStruct.Checked = dbClass.IsStruct;
			this.chkExternal.Checked = dbClass.IsExternal;
		}

		public override void AcceptChanges()
		{
			// The base runs first, then Name and Namespace are overwritten from the parsed text.
			base.AcceptChanges();
			
			string clsName, clsNamespace, accessor;
			// The parsed accessor is not used here.
			BaseClass.ParseClassName(this.tbName.Text, out clsName, out clsNamespace, out accessor);
			DataAccessComplexType dbClass = (DataAccessComplexType)ModifiedClass;
			
			dbClass.Name = clsName;
			dbClass.Namespace = clsNamespace;
			dbClass.IsStruct = this.chkIsStruct.Checked;
			dbClass.IsExternal = this.chkExternal.Checked;
		}

		protected override PropertyMappingsViewGrid CreatePropertyGrid()
		{
			return new DataAccessColumnMappingGrid();
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.chkIsStruct = new System.Windows.Forms.CheckBox();
			this.chkExternal = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.srcClass)).BeginInit();
			this.pnTop.SuspendLayout();
			this.pnProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbAccess
			// 
			this.toolTip1.SetToolTip(this.cbAccess, "Specifies the visibility level of the type.");
			// 
			// tbName
			// 
			this.toolTip1.SetToolTip(this.tbName, "Name of the type.");
			// 
			// lbAccess
			// 
			this.lbAccess.Size = new System.Drawing.Size(49, 13);
			this.lbAccess.Text = "&Modifier:";
			this.toolTip1.SetToolTip(this.lbAccess, "Specifies the visibility level of the type.");
			// 
			// pnTop
			// 
			this.pnTop.Controls.Add(this.chkIsStruct);
			this.pnTop.Controls.Add(this.chkExternal);
			this.pnTop.Size = new System.Drawing.Size(541, 56);
			this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
			this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
			this.pnTop.Controls.SetChildIndex(this.tbName, 0);
			this.pnTop.Controls.SetChildIndex(this.lbName, 0);
			this.pnTop.Controls.SetChildIndex(this.chkIsStruct, 0);
			// 
			// pnProperties
			// 
			this.pnProperties.Location = new System.Drawing.Point(0, 56);
			this.pnProperties.Size = new System.Drawing.Size(541, 265);
			// 
			// pnGrid
			// 
			this.pnGrid.Size = new System.Drawing.Size(517, 222);
			// 
			// lbName
			// 
			this.toolTip1.SetToolTip(this.lbName, "Name of the type.");
			// 
			// chkIsStruct
			// 
			this.chkIsStruct.AutoSize = true;
			this.chkIsStruct.Location = new System.Drawing.Point(75, 36);
			this.chkIsStruct.Name = "chkIsStruct";
			this.chkIsStruct.Size = new System.Drawing.Size(67, 17);
			this.chkIsStruct.TabIndex = 3;
			this.chkIsStruct.Text = "Is &Struct";
			this.toolTip1.SetToolTip(this.chkIsStruct, "Determines whether this complex type will be defined as a value type or as a refer" +
						"ence type in the generated code.");
			this.chkIsStruct.UseVisualStyleBackColor = true;
			// 
			// chkExternal
			// 
			this.chkExternal.AutoSize = true;
			this.chkExternal.Location = new System.Drawing.Point(165, 36);
			this.chkExternal.Name = "chkExternal";
			this.chkExternal.Size = new System.Drawing.Size(78, 17);
			this.chkExternal.TabIndex = 4;
			this.chkExternal.Text = "Is &External";
			this.toolTip1.SetToolTip(this.chkExternal, "Indicates that the complex type is a reference to an external type. If the value " +
						"is set to \'True\', code generation is disabled for this complex type.");
			this.chkExternal.UseVisualStyleBackColor = true;
			// 
			// DataAccessComplexTypeFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.ComplexTypeEditor;
			this.Name = "DataAccessComplexTypeFrame";
			((System.ComponentModel.ISupportInitialize)(this.srcClass)).EndInit();
			this.pnTop.ResumeLayout(false);
			this.pnTop.PerformLayout();
			this.pnProperties.ResumeLayout(false);
			this.pnProperties.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Disposing components also disposes toolTip1, which was created with that container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
