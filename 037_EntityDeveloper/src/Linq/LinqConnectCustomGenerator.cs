/*
 * Adds to the custom id generator a flag saying whether the database produces the value during
 * insert. The flag is kept in a plain field, and change notifications are raised only when the
 * value actually changes.
 */
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
    public class LinqConnectCustomGenerator : CustomGenerator
    {
        bool isDbGenerated;
        
        public LinqConnectCustomGenerator()
            : base()
        {
        }

        [DefaultValue(false), DisplayName("IsDbGenerated"), Browsable(true),
        RefreshProperties(RefreshProperties.Repaint), Description("Determines whether the value is generated at the server side during the insert operation. True if value is generated during the insert, False if it is generated before the insert and bound to the insert command as a parameter.")]
		public bool IsDbGenerated
        {
            get
            {
                return isDbGenerated;
            }   
            set
            {
                // Assigning the current value again raises neither PropertyChanging nor
                // PropertyChanged.
                if (isDbGenerated != value)
                {
                    SendPropertyChanging("IsDbGenerated");
                    isDbGenerated = value;
                    SendPropertyChanged("IsDbGenerated");
                }
            }
        }
    }
}
