using System;

namespace EntityDeveloper
{
    internal class EntityProviderDescriptor
        : ProviderBase
    {
        // Methods
        private EntityProviderDescriptor() {
        }

        /// <summary>
        /// The static constructor creates the single shared Instance before first use; the private
        /// constructor prevents any other instance from being made.
        /// </summary>
        static EntityProviderDescriptor() {
            Instance = new EntityProviderDescriptor();
        }

        public override Guid ProviderGuid() {
            // This identifier must stay fixed, since it identifies this provider.
            return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
        }

        public override string ShortName() {
            return "EF";
        }

        public override string ProviderKey() {
            return "DOTProviderID";
        }

        // Fields
        public static EntityProviderDescriptor Instance;
    }
}
