/*
 * List of validation findings with severity filters. Errors, Warnings, UnbindingErrors and the
 * message lists each build a new list, in list order, on every read, so changing those lists does
 * not affect this one. HasErrors counts only Error severity: a list holding just two warnings is
 * not IsEmpty, yet HasErrors is false.
 */
using System.Collections.Generic;

namespace EntityDeveloper
{
    public class ValidationErrorList : List<ValidationError>
    {
        public List<ValidationError> FilterItemsBySeverity(ValidationErrorSerevity serverity)
        {
            List<ValidationError> errorList = new List<ValidationError>();
            foreach (ValidationError item in this)
            {
                if (item.Severity == serverity)
                    errorList.Add(item);
            }
            return errorList;
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        public bool HasErrors
        {
            get { return Errors.Count > 0; }
        }

        public List<ValidationError> Warnings
        {
            get { return FilterItemsBySeverity(ValidationErrorSerevity.Warning); }
        }

        public List<ValidationError> Errors
        {
            get { return FilterItemsBySeverity(ValidationErrorSerevity.Error); }
        }

        /// <summary>
        /// Errors whose Targets list is empty, meaning they have no object to point at.
        /// </summary>
        public List<ValidationError> UnbindingErrors
        {
            get 
            {
                List<ValidationError> list = new List<ValidationError>();
                foreach (ValidationError item in this)
                {
                    if (!item.Binded)
                        list.Add(item);
                }
                return list;
            }
        }

        private List<string> GetErrorMessages(List<ValidationError> list)
        {
            List<string> result = new List<string>();
            foreach (ValidationError item in list)
            {
                result.Add(item.Message);
            }
            return result;
        }

        public List<string> ErrorMessages
        {
            get { return GetErrorMessages(Errors); }
        }

        public List<string> WarningMessages
        {
            get { return GetErrorMessages(Warnings); }
        }
    }
}
