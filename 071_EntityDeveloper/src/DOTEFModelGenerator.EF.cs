using System;

namespace EntityDeveloper
{
	/// <summary>
	/// Implements the model generator singleton instance for the Entity Framework provider.
	/// </summary>
	internal class ProviderDescriptor : DOTModelGenerator
	{
		/// <summary>
		/// Private so the instance built by the static constructor is the only one; other code
		/// cannot create a second descriptor.
		/// </summary>
		private ProviderDescriptor()
		{
		}

		static ProviderDescriptor()
		{
			// -----------------------------------------------------------------
			// Singletone instance
			// -----------------------------------------------------------------
			sm_Instance = new ProviderDescriptor();
		}

		/// <summary>
		/// Gets the scripting provider object ID.
		/// </summary>
		public override Guid ProviderGuid
		{
			get
			{
				// Fixed value that identifies this provider; changing it makes the provider appear
				// as a different one.
				return new Guid( 0xD1EDFB1D, 0x5B43, 0x4362, 0xB1, 0x9B, 0xC3, 0x5C, 0x4E, 0x4C, 0xDE, 0x5C );
			}
		}

		/// <summary>
		/// Gets the scripting provider ID.
		/// <para>Used to create the full name of SettingsStorage, i.e. 'SettingsStorage.DOTProviderID'</para>
		/// </summary>
		public override string ShortName
		{
			get
			{
				// Becomes part of the settings storage name, so changing it moves settings to a
				// new storage name.
				return "EF";
			}
		}

		/// <summary>
		/// Gets the settings key that identifies the provider.
		/// </summary>
		public override string InvariantName
		{
			get
			{
				return "DOTProviderID";
			}
		}
	}
}
