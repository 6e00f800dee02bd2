/*
 * Describes the MsLinq provider with fixed values; the static constructor builds its one instance,
 * stored in ch.
 */
using System;

namespace EntityDeveloper
{
    internal class MsLinqProviderInfo : ProviderInfoBase
    {
        #region Singleton

        private MsLinqProviderInfo()
        {
        }

        #endregion Singleton

        public override Guid ProviderId
        {
            // This is parsed anew on every get, but Guid is a value type, so each result compares
            // equal.
            get { return new Guid("763F1BD0-306D-47fc-8310-1BD6FB6FEF41"); }
        }

        public override string ProviderName
        {
            get { return "MsLinq"; }
        }

        public override string ProviderKey
        {
            get { return "SQLProviderID"; }
        }

        static MsLinqProviderInfo()
        {
            // This runs once, before the type is first used, and the private constructor stops
            // other code from creating instances.
            ch = new MsLinqProviderInfo();
        }
    }
}
