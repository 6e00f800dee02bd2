/*
 * Settings for a new-item dialog, passed as one value type. A default instance has null strings,
 * arrays and references, false flags and an empty DialogSize, and assignment copies every field.
 */
using System.Drawing;
namespace Devart.Shell
{
    public struct NewItemFormInitParams
    {
        public string[] Groups;
        public IProject Project;
        public INode Node;
        public string DialogCaption;
        public string LabelCategoriesText;
        public string LabelTemplatesText;
        public Size DialogSize;
        public string LabelNameText;
        public string ButtonNewText;
        public string ButtonCancelText;
        public string ButtonHelpText;
        public bool ShowCategories;
        public bool HideHelpButton;
        public bool HideDescription;
        public string HelpKeyword;
    }
}
