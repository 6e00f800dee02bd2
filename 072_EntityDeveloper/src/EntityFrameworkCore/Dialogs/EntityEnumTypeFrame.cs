/*
 * Edits enum types through the inherited EnumFrame. This frame only renames the access label
 * caption and names the control, and loading and accepting values are left entirely to the base
 * frame.
 */
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
    public class EntityEnumTypeFrame : EnumFrame
    {
        private System.ComponentModel.IContainer components = null;

        public EntityEnumTypeFrame()
            : base()
        {
            InitializeComponent();
        }

        protected override void InitControlsValues()
        {
            base.InitControlsValues();
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // lbAccess
            // 
            this.lbAccess.Text = "&Modifier:";
            // 
            // EntityEnumTypeFrame
            // 
            this.Name = "EntityEnumTypeFrame";
            this.ResumeLayout(false);
        }
    }
}
