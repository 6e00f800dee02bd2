using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
    partial class EntityDacInheritanceFrame
    {
        private System.ComponentModel.IContainer components;

        private EntityDacTPHInheritanceFrame TPHInheritanceFrame;
        private System.Windows.Forms.Label lbBaseClass;
        private System.Windows.Forms.Label lbDerivedClass;
        private System.Windows.Forms.ComboBox cbDerivedClass;
        private System.Windows.Forms.ComboBox cbBaseClass;
        private System.Windows.Forms.Label lbInheritenceType;
        private System.Windows.Forms.ComboBox cbInheritenceType;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
          this.lbBaseClass = new System.Windows.Forms.Label();
          this.lbDerivedClass = new System.Windows.Forms.Label();
          this.cbDerivedClass = new System.Windows.Forms.ComboBox();
          this.cbBaseClass = new System.Windows.Forms.ComboBox();
          this.TPHInheritanceFrame = new EntityDacTPHInheritanceFrame();
          this.lbInheritenceType = new System.Windows.Forms.Label();
          this.cbInheritenceType = new System.Windows.Forms.ComboBox();
          this.TPTInheritanceFrame = new EntityDacTPTInheritanceFrame();
          this.SuspendLayout();
          //
          // lbBaseClass
          //
          this.lbBaseClass.AutoSize = true;
          this.lbBaseClass.Name = "lbBaseClass";
          this.lbBaseClass.Size = new System.Drawing.Size(62, 13);
          this.lbBaseClass.Location = new System.Drawing.Point(10, 63);
          this.lbBaseClass.TabIndex = 2;
          this.lbBaseClass.Text = "&Base Class:";
          //
          // lbDerivedClass
          //
          this.lbDerivedClass.AutoSize = true;
          this.lbDerivedClass.Name = "lbDerivedClass";
          this.lbDerivedClass.Size = new System.Drawing.Size(76, 13);
          this.lbDerivedClass.Location = new System.Drawing.Point(213, 63);
          this.lbDerivedClass.TabIndex = 4;
          this.lbDerivedClass.Text = "&Derived Class:";
          //
          // cbDerivedClass
          //
          this.cbDerivedClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.cbDerivedClass.Name = "cbDerivedClass";
          this.cbDerivedClass.Size = new System.Drawing.Size(185, 21);
          this.cbDerivedClass.Location = new System.Drawing.Point(213, 79);
          this.cbDerivedClass.TabIndex = 5;
          this.cbDerivedClass.SelectedIndexChanged += new System.EventHandler(this.cbDerivedClass_SelectedIndexChanged);
          //
          // cbBaseClass
          //
          this.cbBaseClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.cbBaseClass.Name = "cbBaseClass";
          this.cbBaseClass.Size = new System.Drawing.Size(185, 21);
          this.cbBaseClass.Location = new System.Drawing.Point(10, 79);
          this.cbBaseClass.TabIndex = 3;
          this.cbBaseClass.SelectedIndexChanged += new System.EventHandler(this.cbBaseClass_SelectedIndexChanged);
          //
          // TPHInheritanceFrame
          //
          this.TPHInheritanceFrame.ModifiedInheritance = null;
          this.TPHInheritanceFrame.Name = "TPHInheritanceFrame";
          this.TPHInheritanceFrame.Location = new System.Drawing.Point(0, 110);
          this.TPHInheritanceFrame.Size = new System.Drawing.Size(410, 90);
          this.TPHInheritanceFrame.TabIndex = 6;
          this.TPHInheritanceFrame.Visible = false;
          //
          // lbInheritenceType
          //
          this.lbInheritenceType.AutoSize = true;
          this.lbInheritenceType.Location = new System.Drawing.Point(
              10, 14);
          this.lbInheritenceType.Name = "lbInheritenceType";
          this.lbInheritenceType.Size = new System.Drawing.Size(89, 13);
          this.lbInheritenceType.TabIndex = 0;
          this.lbInheritenceType.Text = "Inheritence &Type";
          //
          // cbInheritenceType
          //
          this.cbInheritenceType.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
          this.cbInheritenceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.cbInheritenceType.FormattingEnabled = true;
          this.cbInheritenceType.Location = new System.Drawing.Point(
              10, 30);
          this.cbInheritenceType.Name = "cbInheritenceType";
          this.cbInheritenceType.Size = new System.Drawing.Size(185, 21);
          this.cbInheritenceType.TabIndex = 1;
          this.cbInheritenceType.SelectedIndexChanged += new EventHandler(this.cbInheritenceType_SelectedIndexChanged);
          //
          // TPTInheritanceFrame
          //
          this.TPTInheritanceFrame.Location = new System.Drawing.Point(0, 110);
          this.TPTInheritanceFrame.ModifiedInheritance = null;
          this.TPTInheritanceFrame.Name = "TPTInheritanceFrame";
          this.TPTInheritanceFrame.Size = new System.Drawing.Size(408, 109);
          this.TPTInheritanceFrame.TabIndex = 7;
          this.TPTInheritanceFrame.Visible = false;
          //
          // InheritanceFrame
          //
          this.Controls.Add(this.TPTInheritanceFrame);
          this.Controls.Add(this.cbInheritenceType);
          this.Controls.Add(this.lbInheritenceType);
          this.Controls.Add(this.TPHInheritanceFrame);
          this.Controls.Add(this.cbBaseClass);
          this.Controls.Add(this.cbDerivedClass);
          this.Controls.Add(this.lbDerivedClass);
          this.Controls.Add(this.lbBaseClass);
          this.Controls.SetChildIndex(this.lbInheritenceType, 0);
          this.Controls.SetChildIndex(this.cbInheritenceType, 0);
          this.Controls.SetChildIndex(this.TPTInheritanceFrame, 0);
          this.Controls.SetChildIndex(this.TPHInheritanceFrame, 0);
          this.Controls.SetChildIndex(this.lbBaseClass, 0);
          this.Controls.SetChildIndex(this.lbDerivedClass, 0);
          this.Controls.SetChildIndex(this.cbDerivedClass, 0);
          this.Controls.SetChildIndex(this.cbBaseClass, 0);
          this.Name = "EntityDacInheritanceFrame";
          this.Size = new System.Drawing.Size(410, 218);
          this.ParentChanged += new System.EventHandler(this.EntityDacInheritanceFrame_ParentChanged);
          this.ResumeLayout(false);
          this.PerformLayout();
        }
        #endregion

        private EntityDacTPTInheritanceFrame TPTInheritanceFrame;
    }
}
