namespace Devart.Shell
{
    /// <summary>
    /// This GUID is the key ServiceManager.GetService&lt;IOptionService&gt;() looks the service up
    /// by. Changing it breaks lookups that use the old id.
    /// </summary>
    [System.Runtime.InteropServices.Guid("71650D89-00EF-5609-A906-612B02C4212B")]
    public interface IOptionService
    {
        void EditOptions(string navigateTo);
        void EditOptions(string navigateTo, bool showIconInForm);
        object GetDefaultValue(string groupId, string optionName);
        object GetValue(string groupId, string optionName);
        void SetValue(string groupId, string optionName, object value);
        IOptionGroup GetOptionGroup(string groupId);
        IOptionGroup StartEditGroup(string groupId);
        bool FinishEditGroup(string groupId, bool applyChanges);
        event OptionsChangedEventHandler OptionsChanged;
    }
}
