/*
 * Groups seven optional error-message strings, one per validation kind, into a single expandable
 * property-grid node. Each setter calls SendPropertyChanging, stores the value, then calls
 * SendPropertyChanged. There is no equality check, so assigning the current value still makes both
 * calls, and null is stored as given. ExpandableObjectConverter lists the seven properties under
 * the node, and ToString leaves the collapsed node's text blank.
 */
using System;
using System.ComponentModel;

namespace EntityDeveloper.TemplateEngine
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ValidationErrorMessages : NotifiedPropertyObjectBase
    {
        public ValidationErrorMessages()
        {
        }

        /// <summary>
        /// Starts as null, so a new instance does not match the empty-string DefaultValue below
        /// until the property is set to an empty string.
        /// </summary>
        private string rangeMessage;
        
        /// <summary>
        /// Only RangeMessage and LengthMessage declare a DefaultValue; the other five have no
        /// declared default for the grid to compare against.
        /// </summary>
        [Category("Validation")]
        [DefaultValue("")]
        [DisplayName("Range Message")]
        [Description("Specifies the error message to associate with a validation control if range validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string RangeMessage
        {
            get
            {
                return rangeMessage;
            }
            // Both calls are made on every assignment, even when value already equals
            // rangeMessage, unlike the equality-checked setters of OutputInfo.
            set
            {
                SendPropertyChanging("RangeMessage");
                rangeMessage = value;
                SendPropertyChanged("RangeMessage");
            }
        }

        /// <summary>
        /// Like rangeMessage, this starts as null while its declared default is an empty string.
        /// </summary>
        private string lengthMessage;

        [Category("Validation")]
        [DefaultValue("")]
        [DisplayName("Length Message")]
        [Description("Specifies the error message to associate with a validation control if length validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string LengthMessage
        {
            get
            {
                return lengthMessage;
            }
            set
            {
                SendPropertyChanging("LengthMessage");
                lengthMessage = value;
                SendPropertyChanged("LengthMessage");
            }
        }

        /// <summary>
        /// Starts as null and has no DefaultValue attribute.
        /// </summary>
        private string expressionMessage;

        [Category("Validation")]
        [DisplayName("Expression Message")]
        [Description("Specifies the  error message to associate with a validation control if regular expression validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string ExpressionMessage
        {
            get
            {
                return expressionMessage;
            }
            // The field is written between the two calls, so code run during SendPropertyChanging
            // still reads the old message through ExpressionMessage.
            set
            {
                SendPropertyChanging("ExpressionMessage");
                expressionMessage = value;
                SendPropertyChanged("ExpressionMessage");
            }
        }

        /// <summary>
        /// Null until assigned; the setter accepts any string, including null, without checking its
        /// content.
        /// </summary>
        private string requiredMessage;

        [Category("Validation")]
        [DisplayName("Required Message")]
        [Description("Specifies the error message to associate with a validation control if required validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string RequiredMessage
        {
            get
            {
                return requiredMessage;
            }
            set
            {
                SendPropertyChanging("RequiredMessage");
                requiredMessage = value;
                SendPropertyChanged("RequiredMessage");
            }
        }

        /// <summary>
        /// Like the other message fields, this is null until assigned and has no DefaultValue.
        /// </summary>
        private string emailMessage;

        [Category("Validation")]
        [DisplayName("Email Message")]
        [Description("Specifies the error message to associate with a validation control if email validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string EmailMessage
        {
            get
            {
                return emailMessage;
            }
            set
            {
                SendPropertyChanging("EmailMessage");
                emailMessage = value;
                SendPropertyChanged("EmailMessage");
            }
        }

        private string iPAddressMessage;

        [Category("Validation")]
        [DisplayName("IPAddress Message")]
        [Description("Specifies the error message to associate with a validation control if IPAddress validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string IPAddressMessage
        {
            get
            {
                return iPAddressMessage;
            }
            set
            {
                SendPropertyChanging("IPAddressMessage");
                iPAddressMessage = value;
                SendPropertyChanged("IPAddressMessage");
            }
        }

        private string numericMessage;

        [Category("Validation")]
        [DisplayName("Numeric Message")]
        [Description("Specifies the error message to associate with a validation control if numeric validation fails. You can specify the name of the resource type for error messages in the following format: ResourceType=<type name>. In this case the resource name for an error message for the corresponding validator must equal the name of a property from the ValidationErrorMessages property.")]
        public string NumericMessage
        {
            get
            {
                return numericMessage;
            }
            // Follows the same order as the other six setters: the changing call, the write, then
            // the changed call, each naming NumericMessage.
            set
            {
                SendPropertyChanging("NumericMessage");
                numericMessage = value;
                SendPropertyChanged("NumericMessage");
            }
        }

        /// <summary>
        /// Returns an empty string whatever messages are set, so the summary text never shows which
        /// of the seven properties hold a message.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
