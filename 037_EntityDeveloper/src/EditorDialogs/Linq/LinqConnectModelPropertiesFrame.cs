/*
 * A WinForms frame extends the LINQ model properties frame with three more settings: detecting
 * Many-to-Many associations, detecting Table Per Type inheritance, and the target framework.
 * Assigning ModifiedLinqContextModel calls the base setter and then loads these settings into the
 * controls. AcceptChanges runs the base version first and then writes the controls back into the
 * same model's Settings. The target framework is stored as a combo box index, so the order of the
 * frameworks array, the switch in the setter and the if-chain in AcceptChanges must all agree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using EntityDeveloper;
using System.Data.Common;
using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq
{
	using ModelSettings = EntityDeveloper.ModelSettings;
	public class LinqConnectModelPropertiesFrame : LinqModelPropertiesFrame
	{
		#region Static

		/// <summary>
		/// Item order sets the combo indices used in both directions, for example index 4 is ".NET
		/// Core" and index 8 is "Windows Phone 7".
		/// </summary>
		private static string[] frameworks = { ".NET Framework", "Silverlight 4", "Silverlight 5", "Metro", ".NET Core", "Windows Phone Silverlight", "Windows Phone 8" , "Windows Phone 7.1", "Windows Phone 7" };

		#endregion

		#region Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.CheckBox chbDetectManyToMany;
		private System.Windows.Forms.ComboBox cbTargetFramework;
		private System.Windows.Forms.Label lbTargetFramework;
		private System.Windows.Forms.CheckBox chbDetectTPTInheritance;

		#endregion

		/// <summary>
		/// Disposing the container also disposes the tooltip created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Moves and re-tab-orders controls inherited from the base frame, adds the four new
		/// controls, and brings each listed control to the front with SetChildIndex 0.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
			this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
			this.cbTargetFramework = new System.Windows.Forms.ComboBox();
			this.lbTargetFramework = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chbPreserveSchemaName
			// 
			this.chbPreserveSchemaName.Location = new System.Drawing.Point(129, 316);
			this.chbPreserveSchemaName.TabIndex = 21;
			// 
			// tbConnectionStringName
			// 
			this.tbConnectionStringName.Location = new System.Drawing.Point(149, 435);
			this.tbConnectionStringName.TabIndex = 26;
			// 
			// chbConnectionStringInAppConfig
			// 
			this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(129, 412);
			this.chbConnectionStringInAppConfig.TabIndex = 25;
			// 
			// chbUseDatabaseComments
			// 
			this.chbUseDatabaseComments.Location = new System.Drawing.Point(129, 340);
			this.chbUseDatabaseComments.TabIndex = 22;
			// 
			// chbResaveConnection
			// 
			this.chbResaveConnection.Location = new System.Drawing.Point(149, 462);
			this.chbResaveConnection.TabIndex = 27;
			// 
			// chbReadOnlyComputedColumns
			// 
			this.chbReadOnlyComputedColumns.Location = new System.Drawing.Point(129, 295);
			this.chbReadOnlyComputedColumns.TabIndex = 20;
			// 
			// chbDetectManyToMany
			// 
			this.chbDetectManyToMany.AutoSize = true;
			this.chbDetectManyToMany.Location = new System.Drawing.Point(129, 364);
			this.chbDetectManyToMany.Name = "chbDetectManyToMany";
			this.chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
			this.chbDetectManyToMany.TabIndex = 23;
			this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
			this.toolTip.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatically.");
			this.chbDetectManyToMany.UseVisualStyleBackColor = true;
			// 
			// chbDetectTPTInheritance
			// 
			this.chbDetectTPTInheritance.AutoSize = true;
			this.chbDetectTPTInheritance.Location = new System.Drawing.Point(129, 388);
			this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
			this.chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
			this.chbDetectTPTInheritance.TabIndex = 24;
			this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
			this.toolTip.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automatically.");
			this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
			// 
			// cbTargetFramework
			// 
			this.cbTargetFramework.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.cbTargetFramework.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTargetFramework.FormattingEnabled = true;
			this.cbTargetFramework.Location = new System.Drawing.Point(129, 266);
			this.cbTargetFramework.Name = "cbTargetFramework";
			this.cbTargetFramework.Size = new System.Drawing.Size(321, 21);
			this.cbTargetFramework.TabIndex = 18;
			// 
			// lbTargetFramework
			// 
			this.lbTargetFramework.AutoSize = true;
			this.lbTargetFramework.Location = new System.Drawing.Point(11, 269);
			this.lbTargetFramework.Name = "lbTargetFramework";
			this.lbTargetFramework.Size = new System.Drawing.Size(99, 13);
			this.lbTargetFramework.TabIndex = 17;
			this.lbTargetFramework.Text = "Target &Framework:";
			// 
			// LinqConnectModelPropertiesFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.chbDetectTPTInheritance);
			this.Controls.Add(this.cbTargetFramework);
			this.Controls.Add(this.lbTargetFramework);
			this.Controls.Add(this.chbDetectManyToMany);
			this.Name = "LinqConnectModelPropertiesFrame";
			this.Size = new System.Drawing.Size(461, 485);
			this.Controls.SetChildIndex(this.chbReadOnlyComputedColumns, 0);
			this.Controls.SetChildIndex(this.chbResaveConnection, 0);
			this.Controls.SetChildIndex(this.chbPreserveSchemaName, 0);
			this.Controls.SetChildIndex(this.chbUseDatabaseComments, 0);
			this.Controls.SetChildIndex(this.chbConnectionStringInAppConfig, 0);
			this.Controls.SetChildIndex(this.tbConnectionStringName, 0);
			this.Controls.SetChildIndex(this.chbDetectManyToMany, 0);
			this.Controls.SetChildIndex(this.lbTargetFramework, 0);
			this.Controls.SetChildIndex(this.cbTargetFramework, 0);
			this.Controls.SetChildIndex(this.chbDetectTPTInheritance, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Ctor

		/// <summary>
		/// The framework names are added after InitializeComponent because the combo box is only
		/// created there.
		/// </summary>
		public LinqConnectModelPropertiesFrame()
		{
			InitializeComponent();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.HelpKeyword = HelpKeywords.Linq_View_ModelPropertiesDialog;

			cbTargetFramework.Items.AddRange(frameworks);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter reads value.Settings directly, so a null model cannot be assigned here.
		/// </summary>
		public override LinqContextModel ModifiedLinqContextModel
		{
			get
			{
				return base.ModifiedLinqContextModel;
			}
			set
			{
				base.ModifiedLinqContextModel = value;
				chbDetectManyToMany.Checked = value.Settings.DetectManyToManyAssociations;
				chbDetectTPTInheritance.Checked = value.Settings.DetectTPTInheritance;
				switch(value.Settings.TargetFramework)
				{
					case TargetFramework.WindowsPhone7:
						cbTargetFramework.SelectedIndex = 8;
						break;
					case TargetFramework.WindowsPhone71:
						cbTargetFramework.SelectedIndex = 7;
						break;
					case TargetFramework.WindowsPhone8:
						cbTargetFramework.SelectedIndex = 6;
						break;
					case TargetFramework.WindowsPhoneSilverlight:
						cbTargetFramework.SelectedIndex = 5;
						break;
					case TargetFramework.Metro:
						cbTargetFramework.SelectedIndex = 3;
						break;
					case TargetFramework.Silverlight5:
						cbTargetFramework.SelectedIndex = 2;
						break;
					case TargetFramework.Silverlight4:
						cbTargetFramework.SelectedIndex = 1;
						break;
					// Values with no case of their own go here: any value for which IsNetCore
					// returns true selects index 4, and every other value, such as Default,
					// selects index 0.
					default:
						if( value.Settings.TargetFramework.IsNetCore() )
						{
							cbTargetFramework.SelectedIndex = 4;
						}
						else
						{
							cbTargetFramework.SelectedIndex = 0;
						}
						break;
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes back by index; index 4 always stores NetCore3, whichever .NET Core value was
		/// loaded.
		/// </summary>
		public override void AcceptChanges()
		{
			// The base frame saves its own settings before this frame saves its three.
			base.AcceptChanges();

			ModifiedLinqContextModel.Settings.DetectManyToManyAssociations = chbDetectManyToMany.Checked;
			ModifiedLinqContextModel.Settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;

			// If no item is selected, SelectedIndex is -1, so the final else stores
			// TargetFramework.Default.
			if(cbTargetFramework.SelectedIndex == 8)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.WindowsPhone7;
			else if(cbTargetFramework.SelectedIndex == 7)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.WindowsPhone71;
			else if(cbTargetFramework.SelectedIndex == 6)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.WindowsPhone8;
			else if(cbTargetFramework.SelectedIndex == 5)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.WindowsPhoneSilverlight;
			else if(cbTargetFramework.SelectedIndex == 4)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.NetCore3;
			else if(cbTargetFramework.SelectedIndex == 3)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.Metro;
			else if(cbTargetFramework.SelectedIndex == 2)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.Silverlight5;
			else if(cbTargetFramework.SelectedIndex == 1)
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.Silverlight4;
			else
				ModifiedLinqContextModel.Settings.TargetFramework = TargetFramework.Default;
		}

		#endregion

	}
}
