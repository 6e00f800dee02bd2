namespace Devart.Data.MySql.DurableInstancing
{
	/// <summary>
	/// Names the available cache modes: Default, Fast and Safe.
	/// </summary>
	enum CacheMode
	{
		Default,
		Fast,
		Safe
	}
}
