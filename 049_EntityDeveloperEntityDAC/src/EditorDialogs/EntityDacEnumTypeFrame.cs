/*
 * Adapts the shared enum editing frame for EntityDAC by hiding the access, underlying-type and
 * flag controls and giving their space to the external checkbox and the members grid.
 */
using System.Windows.Forms;
using System.Drawing;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityDAC.EditorDialogs {
	public class EntityDacEnumTypeFrame : EnumFrame {
		public EntityDacEnumTypeFrame() {
			this.lbAccess.Visible = false;
			this.cbAccess.Visible = false;
			this.lbUnderlyingType.Visible = false;
			this.cbUnderlyingType.Visible = false;
			this.cbIsFlag.Visible = false;

			this.chkExternal.Location = cbAccess.Location;

			// The members label and grid move up 50 pixels, and the grid grows by 50, so its
			// bottom edge stays where it was.
			int offset = 50;
			lbMembers.Location = new Point(lbMembers.Location.X, lbMembers.Location.Y - offset);
			gridMembers.Location = new Point(gridMembers.Location.X, gridMembers.Location.Y - offset);
			gridMembers.Size = new Size(gridMembers.Size.Width, gridMembers.Size.Height + offset);
		}
	}
}
