using System;

namespace EntityDeveloper
{
    class LinqConnectProvider : DataProviderBase
    {
        #region Singleton pattern

        /// <summary>
        /// Private, so the instance made by the static constructor is the only one.
        /// </summary>
        private LinqConnectProvider()
        {
        }

        static LinqConnectProvider()
        {
            instance = new LinqConnectProvider();
        }

        #endregion

        #region DataProviderBase implementation

        /// <summary>
        /// Gets the GUID of data provider to be used to work with data source.
        /// </summary>
        public override Guid GetProviderGuid()
        {
            // Each call builds a new Guid, but from the same constant string, so every call
            // returns an equal value.
            return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
        }

        /// <summary>
        /// Gets the name of data source to be used as menu item and element property value.
        /// </summary>
        public override string GetProviderName()
        {
            return "LinqConnect";
        }
        /// <summary>
        /// Gets the name to be used for Domain Model connection parameter.
        /// </summary>
        public override string GetProviderKey()
        {
            return "LCProviderID";
        }

        #endregion
    }
}
