/*
 * Holds the old and new string values of one changed property.
 */
namespace EntityDeveloper.UpdatingServices
{
    internal class DifferenceContent
    {
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
