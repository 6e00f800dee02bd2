/*
 * A TimeSpan converter adds the keyword "infinite", which maps to TimeSpan.MaxValue in both
 * directions. Every other value is handled by the standard TimeSpanConverter. Because parsing
 * ignores case, the "Infinite" text it writes back reads in again as the same value.
 */
namespace Devart.Common.WorkflowFoundation.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    internal class InfiniteTimeSpanConverter : System.ComponentModel.TimeSpanConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context,
                                           CultureInfo cultureInfo,
                                           object value)
        {
            // The ordinal ignore-case comparison matches "INFINITE" and "infinite" alike. A null
            // value compares unequal and goes to the base converter.
            if (string.Equals((string)value, "infinite", StringComparison.OrdinalIgnoreCase))
            {
                return TimeSpan.MaxValue;
            }
            else
            {
                return base.ConvertFrom(context,
                                        cultureInfo,
                                        value);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context,
                                         CultureInfo cultureInfo,
                                         object value,
                                         Type destinationType)
        {
            // Only exactly MaxValue becomes the keyword. For example, one day still goes to the
            // base converter and is formatted as "1.00:00:00".
            if ((value is TimeSpan) && ((TimeSpan)value == TimeSpan.MaxValue))
            {
                return "Infinite";
            }
            else
            {
                return base.ConvertTo(context,
                                      cultureInfo,
                                      value,
                                      destinationType);
            }
        }
    }
}
