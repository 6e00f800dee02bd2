/*
 * Callback contract for model change notices: property changes before and after, collection
 * changes, the phases of a transaction's start and end, and the bounds of event groups.
 */
using Devart.ObjectModel;

namespace Devart.ObjectModel
{
    public interface INotificationListener
    {
        void PropertyChanged(DomModelPropertyChangedEventArgs e);

        void PorpertyChanging(DomModelPropertyChangingEventArgs e);

        void ListChanged(DomModelCollectionChangedEventArgs e);

        void TransactionStarting();

        void TransactionStarted();
        void TransactionEnding(TranscationEndingEventArgs e);
        void TransactionEnded(TranscationEndedEventArgs e);

        void EventGroupStarted();
        void EventGroupEnded();
    }
}
