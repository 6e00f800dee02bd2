/*
 * Stores a ParseMode value whose setter rejects anything whose integer form lies outside 0 through
 * 3.
 */
using System;

namespace Newtonsoft.Json.Linq
{
    internal class ModeSettings
    {
        private ParseMode mode;

        public ParseMode Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                // Comparing the integer form also catches values outside the named members, so
                // assigning (ParseMode)4 throws and leaves the stored mode unchanged.
                if ((int) value < 0 || (int) value > 3)
                    throw new ArgumentOutOfRangeException("value");
                this.mode = value;
            }
        }
    }
}
