/*
 * Lets a property grid expand an OutputInfo into its properties. It refuses text input and shows
 * the fixed label (OutputInfo) for the value whatever the destination type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Globalization;
using Devart.Shell;

namespace EntityDeveloper.TemplateEngine
{
    public class OutputInfoConvertor : ExpandableObjectConverter
    {
        public OutputInfoConvertor()
            : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // No source type is accepted, so the value cannot be typed in as text.
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return "(OutputInfo)";
        }
    }
}
