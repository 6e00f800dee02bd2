/*
 * Supplies fixed LinqConnect provider details (GUID, name, key) through ProviderInfoBase
 * overrides, with a single instance set up by the static constructor.
 */
using System;

namespace EntityDeveloper {
	
	
	internal class LinqConnectProviderInfo : ProviderInfoBase {
		/// <summary>
		/// Private, so the static constructor below is the only place this class creates the object
		/// stored in Instance.
		/// </summary>
		private LinqConnectProviderInfo() { }
		
		public override Guid ProviderId {
			get {
				return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
			}
		}
		
		public override string ProviderName {
			get {
				return "LinqConnect";
			}
		}
		
		public override string ProviderIdKey {
			get {
				return "LCProviderID";
			}
		}
		
		static LinqConnectProviderInfo() {
			Instance = new LinqConnectProviderInfo();
		}
	}
}
