using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("25FCCC9D-455F-54AD-B5D3-8C03C75AFB63")]
    public interface IErrorListService
    {
        /// <summary>
        /// Lock SyncRoot while reading Count and the indexer together, so the list cannot change
        /// between calls.
        /// </summary>
        object SyncRoot { get; }
        IError this[int index] { get; }
        int Count { get; }
        IWindow Window { get; }

        void RequestInitialSynchronization();
        void Add(IError error);
        void Add(IList<IError> error);
        void Clear();
        void RemoveError(IError error);
        void RemoveErrors(IErrorProvider errorProvider);
        void RemoveErrors(string moniker);
        /// <summary>
        /// Removes every error for which criteria returns true.
        /// </summary>
        void RemoveErrors(Predicate<IError> criteria);
        void SortErrors(Comparison<IError> comparison);
        void ForEach(Predicate<IError> action);
        void NavigateToError(IError error);
        void SelectError(IError error);

        event EventHandler<ErrorListEventArgs> ErrorsAdded;
        event EventHandler<ErrorListEventArgs> InitialSynchronize;
        event EventHandler<ErrorListEventArgs> ErrorsChanged;
        event EventHandler<ErrorListEventArgs> ErrorsRemoved;
    }
}
