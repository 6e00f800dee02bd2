/*
 * Complex-type variant of the general page. It sets the complex type help keyword and, through
 * CreatePropertyGrid, uses EntityPropertyGrid as its property grid, so complex types get the same
 * type list and Default Value column as entity classes.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    internal class EntityComplexTypeFrame : ComplexTypeFrame
    {
        private IContainer components;

        public EntityComplexTypeFrame()
        {
            InitializeComponent();
            HelpKeyword = HelpKeywords.EFComplexTypeGeneralPage;
        }

        protected override PropertyMappingsViewGrid CreatePropertyGrid()
        {
            return new EntityPropertyGrid();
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
            // EntityComplexTypeFrame
            // 
            this.Name = "EntityComplexTypeFrame";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
