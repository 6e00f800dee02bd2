using System;

namespace EntityDeveloper
{
	/// <summary>
	/// The <b>DataAccess</b> feature meta information class. <br/>
	/// This class contains some members for getting the meta info.
	/// </summary>
	internal class DataAccessProvider : ProviderBase
	{
		/// <summary>
		/// Private so the static constructor's object stays the only one; other code reaches the
		/// provider through Instance.
		/// </summary>
		private DataAccessProvider()
		{
			
		}
		
		
		public override Guid Id
		{
			get
			{
				// A fresh Guid is built on each read, but from a fixed string, so every read gives
				// an equal value.
				return new Guid("0D57F262-3493-4EB2-8454-8F6F74FBB93F");
			}
		}
		
		
		public override String DisplayName
		{
			get
			{
				return "DataAccess";
			}
		}
		
		
		public override String InvariantName
		{
			get
			{
				return "DAProviderID";
			}
		}

		static DataAccessProvider()
		{
			Instance = new DataAccessProvider();
		}
	}
}
