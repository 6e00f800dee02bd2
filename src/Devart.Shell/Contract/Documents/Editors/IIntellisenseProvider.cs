namespace Devart.Shell
{
    public interface IIntellisenseProvider
    {
        /// <summary>
        /// Callers check Enabled before invoking the completion commands below.
        /// </summary>
        bool Enabled { get; }
        void CompleteWord();
        void MemberList();
        void ParameterInfo();
        void QuickInfo();
    }
}
