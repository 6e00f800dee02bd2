/*
 * Lets a cloud data vendor be asked to reload its cached metadata.
 */
namespace EntityDeveloper
{
	public interface ICloudVendor
	{
		void RefreshCacheMetadata();
	}
}
