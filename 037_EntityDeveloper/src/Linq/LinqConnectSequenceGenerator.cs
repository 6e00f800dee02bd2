/*
 * Extends the sequence generator with an IsDbGenerated flag stored as text in the inherited
 * Parameters collection. Because it lives there, a GeneratorParameter element with that name, read
 * by the serializer, sets the flag directly.
 */
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
    public class LinqConnectSequenceGenerator : SequenceGenerator
    {
        public LinqConnectSequenceGenerator()
            : base()
        {
            // Defaults to "True". The getter uses bool.Parse, so it throws if this entry is later
            // given text that is not a boolean.
            Parameters.Add("IsDbGenerated", "True");
        }

        [DisplayName("IsDbGenerated"), Browsable(true), RefreshProperties(RefreshProperties.Repaint),
        Description("Determines whether the value is generated at the server side during the insert operation. True if value is generated during the insert, False if it is generated before the insert and bound to the insert command as a parameter.")]
		public bool IsDbGenerated
        {
            get
            {
                return bool.Parse(Parameters["IsDbGenerated"]);
            }   
            set
            {
                if (bool.Parse(Parameters["IsDbGenerated"]) != value)
                {
                    SendPropertyChanging("IsDbGenerated");
                    Parameters["IsDbGenerated"] = value.ToString();
                    SendPropertyChanged("IsDbGenerated");
                }
            }
        }
    }
}
