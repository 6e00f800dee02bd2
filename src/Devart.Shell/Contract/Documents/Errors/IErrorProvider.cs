namespace Devart.Shell
{
    public interface IErrorProvider
    {
        /// <summary>
        /// Takes the same values as Error's constructor, minus the provider itself.
        /// </summary>
        IError AddError(ErrorCategory category, string description, string moniker, TextSpan span);
        bool CanNavigate(IError error);
        void NavigateToError(IError error);
        void OnRemoveError(IError error);
    }
}
