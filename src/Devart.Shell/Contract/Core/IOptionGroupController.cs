using System.Collections.Generic;

namespace Devart.Shell
{
    /// Describes and edits the options of a group shown in the options grid.
    public interface IOptionGroupController
    {
        /// <summary>
        /// Every member takes the context and the group as well as the option name, so one
        /// controller can serve several groups.
        /// </summary>
        bool HasSpecialEditor(object context, IOptionGroup optionGroup, string optionName);
        bool IsEnabled(object context, IOptionGroup optionGroup, string optionName);
        bool IsVisible(object context, IOptionGroup optionGroup, string optionName);
        string GetName(object context, IOptionGroup optionGroup, string optionName);
        string GetDisplayText(object context, IOptionGroup optionGroup, string optionName);
        string GetDescription(object context, IOptionGroup optionGroup, string optionName);
        object GetValue(object context, IOptionGroup optionGroup, string optionName);
        object GetDefaultValue(object context, IOptionGroup optionGroup, string optionName);
        /// <summary>
        /// Names of other options affected by the change are added to optionsToRefresh.
        /// </summary>
        void SetValue(object context, IOptionGroup optionGroup, string optionName, object value, ICollection<string> optionsToRefresh);
        bool OnValueChanging(object context, IOptionGroup optionGroup, string optionName, object newValue, ICollection<string> optionsToRefresh);
        bool Edit(object context, IOptionGroup optionGroup, string optionName, ICollection<string> optionsToRefresh);
    }
}
