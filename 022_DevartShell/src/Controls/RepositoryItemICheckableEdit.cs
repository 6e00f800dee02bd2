/*
 * Repository item for the ICheckable editor. EditorInfo ties together the editor, this repository
 * type, ICheckableViewInfo and a standard check painter. The check state shown for a value is
 * taken from the object itself when the value is an ICheckable.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;

namespace Devart.Shell.Controls
{
	public class RepositoryItemICheckableEdit : RepositoryItemCheckEdit
	{
		public static readonly DevExpress.XtraEditors.Registrator.EditorClassInfo EditorInfo = new EditorClassInfo("ICheckableEdit", typeof(ICheckableEdit), typeof(RepositoryItemICheckableEdit), typeof(ICheckableViewInfo), new CheckEditPainter(), false);
		public RepositoryItemICheckableEdit()
			: base()
		{
		}

		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
		{
			get { return EditorInfo; }
		}

        protected override CheckState GetStateByValue(object val, bool allowGrayed)
        {
            ICheckable checkable = val as ICheckable;
            if (checkable == null)
                return base.GetStateByValue(val, allowGrayed);
            // Returns the object's own state, including Indeterminate, whatever allowGrayed is set
            // to.
            return checkable.CheckState;
        }
    }
}
