/*
 * Extends the base class-editing frame with a drop-down for a class's inheritance modifier. The
 * constructor fills the drop-down with the names of the ClassInheritanceModifier enum.
 * InitControlsValues selects the name of the edited class's current modifier. AcceptChanges lets
 * the base commit its own fields first, then parses the chosen name back into the enum and applies
 * it through ActionProvider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Ole.UndoManager;
using Devart.Common;

namespace EntityDeveloper.EditorDialogs
{
    public class ClassFrame : BaseClassFrame
    {
        protected ComboBox cbInheritance;
        protected Label lbInheritance;
        private IContainer components;

        #region Constructors
        public ClassFrame()
            : base("Class Editor")
        {
            InitializeComponent();
            cbInheritance.Items.AddRange(Enum.GetNames(typeof(ClassInheritanceModifier)));
        }
        #endregion

        #region Initialization
        protected override void InitControlsValues()
        {
            base.InitControlsValues();
            cbInheritance.Text = ((Class)ModifiedClass).InheritanceModifier.ToString();
        }
        #endregion

        #region AcceptChanges
        public override void AcceptChanges()
        {
            // The base changes are committed before the inheritance modifier is set.
            base.AcceptChanges();
            // The combo text is one of the names loaded in the constructor, so Enum.Parse maps it
            // back to the matching modifier value.
            ActionProvider.SetClassInheritanceModifier((Class)ModifiedClass, (ClassInheritanceModifier)
               Enum.Parse(typeof(ClassInheritanceModifier), cbInheritance.Text));
        }
	#endregion

        #region Dispose, InitializeComponent
	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	
	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
            this.lbInheritance = new System.Windows.Forms.Label();
            this.cbInheritance = new System.Windows.Forms.ComboBox();
            this.pnTop.SuspendLayout();
            this.pnProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnTop
            // 
            this.pnTop.Controls.Add(this.cbInheritance);
            this.pnTop.Controls.Add(this.lbInheritance);
            this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.tbName, 0);
            this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
            this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
            // 
            // lbInheritance
            // 
            this.lbInheritance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbInheritance.AutoSize = true;
            this.lbInheritance.Location = new System.Drawing.Point(267, 39);
            this.lbInheritance.Name = "lbInheritance";
            this.lbInheritance.Size = new System.Drawing.Size(107, 13);
            this.lbInheritance.TabIndex = 9;
            this.lbInheritance.Text = "&Inheritance Modifier:";
            // 
            // cbInheritance
            // 
            this.cbInheritance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInheritance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInheritance.FormattingEnabled = true;
            this.cbInheritance.Location = new System.Drawing.Point(384, 36);
            this.cbInheritance.Name = "cbInheritance";
            this.cbInheritance.Size = new System.Drawing.Size(145, 21);
            this.cbInheritance.TabIndex = 10;
            // 
            // ClassFrame
            // 
            this.Name = "ClassFrame";
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.pnProperties.ResumeLayout(false);
            this.pnProperties.PerformLayout();
            this.ResumeLayout(false);

        }
	#endregion
	#endregion
    }
}
