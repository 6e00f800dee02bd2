/*
 * Exposes one shared object whose overrides of h's members return a fixed identity: a constant
 * GUID, the name "EFCore" and the key "EFCoreProviderID".
 */
namespace EntityDeveloper
{
    internal class EFCoreProviderInfo : h
    {
        /// <summary>
        /// Being private, this constructor keeps Instance the only object of this class.
        /// </summary>
        private EFCoreProviderInfo()
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override System.Guid ProviderId()
        {
            return new System.Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string ProviderName()
        {
            return "EFCore";
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string ProviderKey()
        {
            return "EFCoreProviderID";
        }

        internal readonly static EFCoreProviderInfo Instance;

        static EFCoreProviderInfo()
        {
            // The static constructor runs once, before Instance is first read.
            Instance = new EFCoreProviderInfo();
        }
    }
}
