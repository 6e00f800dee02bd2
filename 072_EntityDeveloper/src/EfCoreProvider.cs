/*
 * Returns fixed identity values for an EF Core provider; the static constructor builds an instance
 * through the private constructor.
 */
using System;

internal class EfCoreProvider : ProviderDescriptor {
	private EfCoreProvider() {
		
	}

	public override Guid GetProviderGuid() {
	    // A constant string, so every call returns an equal Guid.
	    return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
	}

	public override string GetDisplayName() {

		return "EFCore";
		
	}

	public override string GetInvariantName() {
		return "EFCoreProviderID";
	}

	static EfCoreProvider() {
		mc = new EfCoreProvider();
	}
}
