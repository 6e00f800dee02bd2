/*
 * Describes the LinqConnect provider to ProviderBase through fixed id, name and key overrides, and
 * builds its instance once during type initialization.
 */
namespace EntityDeveloper {
    using System;

    internal class LinqConnectProvider: ProviderBase {
        /// <summary>
        /// Private, so within the shown code the static constructor is where the instance is
        /// created.
        /// </summary>
        private LinqConnectProvider() {
        }

        static LinqConnectProvider() {
            em = new LinqConnectProvider();
        }

        public override Guid ProviderId() {
            return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
        }

        public override String ProviderName() {
            return "LinqConnect";
        }

        public override String ProviderKey() {
            return "LCProviderID";
        }
    }
}
