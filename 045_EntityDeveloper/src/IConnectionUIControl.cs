/*
 * Contract for a connection editor control: its builder, its security keywords, property loading
 * and disposal by its host.
 */
using System.Data.Common;

namespace EntityDeveloper
{
	public interface IConnectionUIControl
	{
		DbConnectionStringBuilder ConnectionStringBuilder { get; }
		string[] SecurityKeywords { get; }

		void LoadProperties();
		void HostDispose();
	}
}
