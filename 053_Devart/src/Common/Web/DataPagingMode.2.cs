namespace Devart.Common.Web
{
	/// <summary>
	/// Defines data paging strategy.
	/// </summary>
	public enum DataPagingMode
	{
		/// <summary>
		/// No paging is performed, all data is returned in one bunch.
		/// </summary>
		Disabled = 0,
		/// <summary>
		/// Perfoms automatic (server-side) paging data.
		/// </summary>
		Auto = 1,
		/// <summary>
		/// Each data control is responsible for doing the paging.
		/// </summary>
		Manual = 2
	}
}
