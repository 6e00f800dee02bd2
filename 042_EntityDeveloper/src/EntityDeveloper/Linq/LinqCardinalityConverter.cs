/*
 * Limits the designer's drop-down for LinqCardinality properties to two choices, One and
 * ZeroOrOne, while the inherited EnumConverter still converts values to and from text.
 */
using System.ComponentModel;
using EntityDeveloper.Common;

namespace EntityDeveloper.Linq
{
	internal class LinqCardinalityConverter : EnumConverter
	{
		public LinqCardinalityConverter() : base(typeof(LinqCardinality)) { }

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)    { return true; }

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
            LinqCardinality[] cardSet = new LinqCardinality[] { LinqCardinality.One, LinqCardinality.ZeroOrOne };
			return new StandardValuesCollection(cardSet);
		}
	}
}
