/*
 * Lets a caller run a document's query and check whether running it is enabled.
 */
namespace EntityDeveloper.NetShell
{
    internal interface IQueryDocument
    {
        void RunQuery();

        bool ExecuteEnabled { get; }
    }
}
