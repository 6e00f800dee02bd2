using System;
using System.ComponentModel;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Defines identity generator that copies the value of another entity to the entity.
    /// </summary>
    public class ForeignGenerator : IdGenerator {

        /// <summary>
        /// Initializes a new instance of the <see cref="ForeignGenerator"/> class.
        /// </summary>
        public ForeignGenerator() {
            // "foreign" is the generator name written to the mapping, and the "property" parameter
            // is created here with an empty value so the Property getter can index it without a
            // missing-key check.
            name = "foreign";

            base.Parameters.Add("property", String.Empty);
        }

        /// <summary>
        /// Gets or sets the name of a property of the associated class that its primary key should be copied from.
        /// </summary>
        [Description("Property to copy value from."), DisplayName("Property")]
        public string Property {
            get { return base.Parameters["property"]; }
            set {
                // Change notifications are raised only when the value actually differs, and the
                // parameter is written between the changing and changed events.
                if (this.Property != value) {
                    SendPropertyChanging("Property");
                    base.Parameters["property"] = value;
                    SendPropertyChanged("Property");
                }
            }
        }
    }
}
