/*
 * Foreign key referential actions, with Unsupported as the zero default.
 */
namespace Devart.Common.Entity.Migrations
{
	internal enum ForeignKeyAction
	{
		Unsupported,
		NoAction,
		Cascade,
		Restrict,
		SetNull,
		SetDefault
	}
}
