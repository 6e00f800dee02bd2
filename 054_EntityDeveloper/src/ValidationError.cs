/*
 * Represents one validation finding: a message, a severity, a numeric code and the objects it
 * concerns. A new error has an empty message, Error severity, code -1 and no targets. The Targets
 * list cannot be replaced but is filled by callers, and Binded is true once it holds any target.
 */
using System.Collections.Generic;

namespace EntityDeveloper
{
    public class ValidationError
    {
        public ValidationError()
        {
            message = string.Empty;
            serevity = ValidationErrorSerevity.Error;
            code = -1;
            targets = new List<IValidable>();
        }

        private int code;
        public int ErrorCode
        {
            get { return code; }
            set { code = value; }
        }

        private string message;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        private ValidationErrorSerevity serevity;
        public ValidationErrorSerevity Severity
        {
            get { return serevity; }
            set { serevity = value; }
        }

        private List<IValidable> targets;
        public List<IValidable> Targets
        {
            get { return targets; }
        }

        public bool Binded
        {
            get { return targets.Count > 0; }
        }
    }
}
