// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Globalization;
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
    // What an editor lets be typed: with MaskType Numeric, a number in the EditMask format
    // ("n0": no fraction digits); with RegEx, text matching the EditMask expression.
    public class MaskProperties
    {
        public AutoCompleteType AutoComplete { get; set; }
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = string.Empty;

        // Whether the text may stand in the editor (empty text always may: it is being typed).
        public bool Accepts(string text)
        {
            if (string.IsNullOrEmpty(text)) return true;
            switch (MaskType)
            {
                case MaskType.Numeric:
                    string sep = Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    string group = Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);
                    string pattern = "^-?[\\d" + group + "]*" + (HasFraction ? "(" + sep + "\\d*)?" : "") + "$";
                    return Regex.IsMatch(text, pattern);
                case MaskType.RegEx:
                    return Regex.IsMatch(text, "^(?:" + (EditMask ?? string.Empty) + ")$");
                default:
                    return true;
            }
        }

        // A numeric format with a precision ("n0", "d") takes no fraction; one without takes it.
        bool HasFraction
        {
            get
            {
                string m = (EditMask ?? string.Empty).Trim().ToLowerInvariant();
                if (m.StartsWith("d")) return false;
                if (m.Length > 1 && char.IsLetter(m[0])) return m.Substring(1) != "0";
                return true;
            }
        }

        public void Assign(MaskProperties source)
        {
            AutoComplete = source.AutoComplete;
            MaskType = source.MaskType;
            EditMask = source.EditMask;
        }
    }
}
