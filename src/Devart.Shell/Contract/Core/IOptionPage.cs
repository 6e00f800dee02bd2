using System.Collections.Generic;

namespace Devart.Shell
{
    /// A page of the options dialog.
    public interface IOptionPage
    {
        /// <summary>
        /// HelpKeyword, IsPageAvailable, CanResetPageDefaults and OptionGroupId are get-only, so a
        /// page fixes them itself and callers can only read them.
        /// </summary>
        string HelpKeyword { get; }
        bool IsPageAvailable { get; }
        bool CanResetPageDefaults { get; }
        string OptionGroupId { get; }
        IEnumerable<string> PageOptions { get; }
        void UpdateFromGroup(IOptionGroup group);
        void LoadToControls();
        void NavigateToItem(string itemPath);
        void ValidateControls();
        void ApplyChanges();
        void DiscardChanges();
    }
}
