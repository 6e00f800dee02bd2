namespace EntityDeveloper {
    using System;

    internal class DataAccessProvider : ProviderDescriptor
    {
        private DataAccessProvider()
        {
        }

        public override Guid ProviderId()
        {
            return new Guid("0D57F262-3493-4EB2-8454-8F6F74FBB93F");
        }

        public override string ProviderName()
        {
            return "DataAccess";
        }

        public override string ProviderInvariantName()
        {
            return "DAProviderID";
        }

        static DataAccessProvider()
        {
            qf = new DataAccessProvider();
        }
    }
}
