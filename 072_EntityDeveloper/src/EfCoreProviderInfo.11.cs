/*
 * Supplies the EF Core provider's fixed GUID, display name and invariant name as overrides.
 */
using System;

namespace EntityDeveloper {
    internal class EfCoreProviderInfo : ProviderInfoBase {
        private EfCoreProviderInfo() { }

        public override Guid ProviderId() { return new Guid("4217975B-31C7-4809-8939-15912B544B7E"); }
        public override string DisplayName() { return "EFCore"; }
        public override string InvariantName() { return "EFCoreProviderID"; }

        /// <summary>
        /// Runs once before the type is first used; the private constructor makes this the only
        /// instance created.
        /// </summary>
        static EfCoreProviderInfo() { lf = new EfCoreProviderInfo(); }
    }
}
