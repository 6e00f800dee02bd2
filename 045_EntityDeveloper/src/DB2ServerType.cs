/*
 * Distinguishes DB2 server platforms, with Unknown as the zero default.
 */
namespace EntityDeveloper
{
	internal enum DB2ServerType
	{
		Unknown,
		zOS,
		iSeries,
		LUW
	}
}
