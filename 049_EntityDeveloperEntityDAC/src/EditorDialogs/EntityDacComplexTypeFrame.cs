/*
 * Specializes the shared complex type editor frame: it sets its own help keyword, hides the access
 * label and combo box, and supplies an EntityDacPropertyGrid as the property mapping grid.
 */
using System.Windows.Forms;
using EntityDeveloper.EntityDAC.Designer;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
	internal partial class EntityDacComplexTypeFrame : EntityDeveloper.EditorDialogs.ComplexTypeFrame
    {
        public EntityDacComplexTypeFrame()
            : base()
		{
            InitializeComponent();
            HelpKeyword = HelpKeywords.LinqComplexTypeEditor;

            lbAccess.Visible = false;
            cbAccess.Visible = false;
        }

        protected override void InitControlsValues()
        {
            base.InitControlsValues();
        }

        /// <summary>
        /// Returns a new EntityDacPropertyGrid on every call, in place of the base frame's grid
        /// type.
        /// </summary>
        protected override EntityDeveloper.EditorDialogs.PropertyMappingsViewGrid CreatePropertyGrid()
        {
            return new EntityDacPropertyGrid();
        }
    }
}
