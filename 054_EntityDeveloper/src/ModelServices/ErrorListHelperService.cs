/*
 * Declares service interfaces for opening preview documents, filling and showing an error list,
 * and creating search providers. The first two carry explicit Guid attributes, which fix the GUID
 * that each interface type reports.
 */
using System.ComponentModel.Design;
using Devart.Shell;

namespace EntityDeveloper.ModelServices
{
    [System.Runtime.InteropServices.Guid("0CC348AD-7575-476D-9FCB-B82A783C220A")]
    public interface IPreviewDocumentFactoryService
    {
        void CreateDocument(string objectName, ModelQueryExecutor executor);
        void CreateDocument(string schema, string name, 
			System.Data.Common.DbDataAdapter dataAdapter, ContextModel contextModel);
    }

    [System.Runtime.InteropServices.Guid("0D3A105E-A49B-41D0-8DFA-93351B5043C4")]
    public interface IErrorListHelperService
    {
        void Clear();
        void AddModelEntry(ContextModel contextModel, string message, ErrorCategory errorCategory, object tag);
        void ActivateErrorWindow();
    }

    /// <summary>
    /// Also inherits Initialize and Model from IModelContainer.
    /// </summary>
    public interface ISearchService : IModelContainer
    {
        EntityDeveloper.NetShell.SearchTargetProvider CreateSearchProvider();
    }
}
