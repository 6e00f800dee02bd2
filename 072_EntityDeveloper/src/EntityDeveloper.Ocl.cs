/*
 * Describes the EFCore provider to its ProviderInfo base through a fixed GUID, name and key.
 */
using System;

namespace EntityDeveloper {
    internal class EFCoreProviderInfo : ProviderInfo {
        private EFCoreProviderInfo() {
        }
        public override Guid ProviderGuid() {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }
        public override string ProviderName() {
            return "EFCore";
        }
        public override string ProviderKey() {
            return "EFCoreProviderID";
        }
        /// <summary>
        /// With the constructor private, this runs once per type and is the only place that creates
        /// an instance.
        /// </summary>
        static EFCoreProviderInfo() {
            mc = new EFCoreProviderInfo();
        }
    }
}
