/*
 * Mutable holder of four provider switches, all false on construction; ServiceLocator keeps one
 * shared instance and turns batching on at startup, and SchemaFilterBase reads the caching switch
 * to decide history-table aliasing and name casing.
 */
namespace Devart.Common.Entity
{
    internal class ProviderFlags
    {
        /// <summary>
        /// Plain fields with no synchronization; a change made through a setter is seen by every
        /// later reader of the shared instance.
        /// </summary>
        private bool directQueryEnabled;
        private bool batchEnabled;
        private bool cachingEnabled;
        private bool loggingEnabled;

        public ProviderFlags()
        {
            SetDirectQueryEnabled(false);
            SetBatchEnabled(false);
            SetCachingEnabled(false);
            SetLoggingEnabled(false);
        }

        public bool GetDirectQueryEnabled()
        {
            return directQueryEnabled;
        }

        public void SetDirectQueryEnabled(bool value)
        {
            directQueryEnabled = value;
        }

        public bool GetBatchEnabled()
        {
            return batchEnabled;
        }

        public void SetBatchEnabled(bool value)
        {
            batchEnabled = value;
        }

        public bool GetCachingEnabled()
        {
            return cachingEnabled;
        }

        public void SetCachingEnabled(bool value)
        {
            cachingEnabled = value;
        }

        public bool GetLoggingEnabled()
        {
            return loggingEnabled;
        }

        public void SetLoggingEnabled(bool value)
        {
            loggingEnabled = value;
        }
    }
}
