/*
 * Builds change descriptions: GetChangesText writes the rename text, then the main changes a
 * derived class reports, then " was changed." or " were changed." depending on how many it
 * reported.
 */
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    public abstract class DifferenceBase
    {
        protected const string AndText = ", ";
        protected const string WasChangedText = " was changed.";
        protected const string WereChangedText = " were changed.";

        protected bool renamed;

        public bool Renamed
        {
            get
            {
                return renamed;
            }
        }

        public virtual bool Empty
        {
            get
            {
                return !Renamed;
            }
        }

        /// <summary>
        /// Example: a derived class that appends two names and returns 2 gives their text plus "
        /// were changed."; returning 0 adds no suffix.
        /// </summary>
        public string GetChangesText()
        {
            StringBuilder sb = new StringBuilder();

            if (Renamed)
                AddRenamedChangesText(sb);

            int mainChangesCount = AddMainChangesText(sb);
            if (mainChangesCount > 0)
            {
                if (mainChangesCount == 1)
                    sb.Append(WasChangedText);
                else
                    sb.Append(WereChangedText);
            }

            return sb.ToString();
        }

        protected virtual int AddMainChangesText(StringBuilder sb)
        {
            return 0;
        }

        protected virtual void AddRenamedChangesText(StringBuilder sb)
        {
        }
    }
}
