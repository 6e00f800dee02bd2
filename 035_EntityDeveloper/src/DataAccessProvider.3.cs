/*
 * Describes a data provider through three fixed values, a GUID, a name and an invariant name,
 * overriding members of ProviderBase.
 */
namespace EntityDeveloper
{
    internal class DataAccessProvider : ProviderBase
    {
        private static readonly DataAccessProvider Instance = new DataAccessProvider();

        /// <summary>
        /// Being private, this constructor leaves Instance as the only object of this class.
        /// </summary>
        private DataAccessProvider()
        {
        }

        public override System.Guid ProviderGuid
        {
            get
            {
                #region Data Access GUID
                // A new Guid is parsed from the same literal on every get, so each call returns an
                // equal value.
                return new System.Guid("0D57F262-3493-4EB2-8454-8F6F74FBB93F");
                #endregion
            }
        }

        public override string ProviderName
        {
            get
            {
                return "DataAccess";
            }
        }

        public override string InvariantName
        {
            get
            {
                return "DAProviderID";
            }
        }
    }
}
