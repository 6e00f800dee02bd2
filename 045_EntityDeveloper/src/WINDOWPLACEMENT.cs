/*
 * Mirrors the Win32 WINDOWPLACEMENT layout, with its points and rectangle flattened into ints, so
 * the field order must stay as it is.
 */
namespace EntityDeveloper
{
	internal struct WINDOWPLACEMENT
	{
		public int length;
		public int flags;
		public int showCmd;
		public int ptMinPosition_x;
		public int ptMinPosition_y;
		public int ptMaxPosition_x;
		public int ptMaxPosition_y;
		public int rcNormalPosition_left;
		public int rcNormalPosition_top;
		public int rcNormalPosition_right;
		public int rcNormalPosition_bottom;
	}
}
