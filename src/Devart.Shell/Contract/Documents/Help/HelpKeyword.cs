namespace Devart.Shell
{
    public class HelpKeyword
    {
        public HelpKeyword(string value, HelpKeywordUsage usage)
        {
            Value = value;
            Usage = usage;
        }

        public string Value { get; private set; }
        public HelpKeywordUsage Usage { get; private set; }

        /// <summary>
        /// Returns only Value, so Usage is lost when the keyword is shown or compared as text.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
