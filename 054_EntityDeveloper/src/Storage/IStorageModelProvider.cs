/*
 * Declares read-only access to a StorageModelBase.
 */
namespace EntityDeveloper.Storage
{
    public interface IStorageModelProvider
    {
        StorageModelBase StorageModel { get; }
    }
}
