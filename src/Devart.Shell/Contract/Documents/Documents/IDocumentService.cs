using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.Documents looks the service up by this GUID through Type.GUID.
    /// </summary>
    [System.Runtime.InteropServices.Guid("E704B38A-3208-5741-9EC9-E0B677EC40E8")]
    public interface IDocumentService : IList
    {
        /// <summary>
        /// Adds a typed indexer next to IList's object indexer.
        /// </summary>
        IDocument this[int index] { get; }
        IDocument ActiveDocument { get; set; }

        int Add(IDocument document);
        /// <summary>
        /// This typed Remove returns an int, whereas IList.Remove returns nothing.
        /// </summary>
        int Remove(IDocument document);
        IDocument FindDocument(string moniker);
        bool IsFileDocument(string moniker);
        IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item);
        IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal);
        bool IsDocumentViewSupported(Guid factoryId, string moniker, string documentView);
        void RegisterDocumentFactory(Guid factoryId, IDocumentFactory factory);
        IDocumentFactory GetFactory(Guid factoryId);
        IList<Guid> GetFactoryList(string moniker, bool excludeUniversalFactories);
        ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsages usageMask);
        string GetFactoryName(Guid factoryId);
        Guid GetFactoryModuleId(Guid factoryId);
        void NotifyDocumentChanged(IDocument document, bool reloaded);
        /// <summary>
        /// Both close methods return a bool, so a caller learns whether the close went through.
        /// </summary>
        bool CloseDocument(IDocument document, SaveOptions saveOptions);
        bool CloseDocuments(ICollection documents, SaveOptions saveOptions);
        bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName);
        bool SaveDocuments(ICollection documents, SaveOptions saveOptions);

        event DocumentEventHandler DocumentAdded;
        event EventHandler ActiveDocumentChanged;
        event DocumentEventHandler DocumentActivated;
        event DocumentClosingEventHandler DocumentClosing;
        event DocumentEventHandler DocumentClosed;
        event DocumentEventHandler DocumentDeactivated;
        event DocumentSavingEventHandler DocumentSaving;
        event DocumentSavedEventHandler DocumentSaved;
        event DocumentEventHandler DocumentChanged;
        event DocumentEventHandler DocumentReloaded;
    }
}
