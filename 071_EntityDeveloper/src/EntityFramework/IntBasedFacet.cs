/*
 * Integer facet of a provider manifest type, whose minimum, maximum and default value come either
 * from XML attributes (ReadFacet) or from a FacetDescription (ConvertFacet). A constant facet
 * keeps no range and needs an explicit default. A facet that is not constant takes its range from
 * the source and, when no default is given, uses the minimum. For example, Minimum="1" and
 * Maximum="100" with no DefaultValue give a default of 1. ReadFacet throws EDApplicationException,
 * naming the tag and line, when a required attribute is absent or empty.
 */
using System;
using System.Xml;

namespace EntityDeveloper.EntityFramework
{
	public abstract class IntBasedFacet : Facet
	{
		protected IntBasedFacet()
		{
		}

		public IntBasedFacet(
			int minimum, int maximum, int defaultValue,
			bool isConstant) : base(minimum, maximum, defaultValue, isConstant)
		{
		}

		protected override void ReadFacet(XmlTextReader reader)
		{
			// Reads the constant flag first because it decides which attributes are required
			// below.
			ReadConstant(reader);

			if (!IsConstant)
			{
				string str = reader.GetAttribute(ProviderManifestAttribute.Minimum);

				if (string.IsNullOrEmpty(str))
				{
					throw new EDApplicationException(string.Format(
						"The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
						ProviderManifestAttribute.Minimum, reader.Name, reader.LineNumber));
				}

				// int.Parse throws for text that is not an integer, so a malformed value stops
				// reading with a parse error, not EDApplicationException.
				minValue = int.Parse(str);

				str = reader.GetAttribute(ProviderManifestAttribute.Maximum);

				if (string.IsNullOrEmpty(str))
				{
					throw new EDApplicationException(string.Format(
						"The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
						ProviderManifestAttribute.Maximum, reader.Name, reader.LineNumber));
				}

				maxValue = int.Parse(str);
			}

			string value = reader.GetAttribute(ProviderManifestAttribute.DefaultValue);

			if (string.IsNullOrEmpty(value))
			{
				if (IsConstant)
					throw new EDApplicationException(string.Format(
						"The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
						ProviderManifestAttribute.DefaultValue, reader.Name, reader.LineNumber));

				// Falls back to the minimum just read; this branch is only reached for a facet
				// that is not constant.
				defaultValue = MinValue;
			}
			else
			    defaultValue = int.Parse(value);
		}

	    protected void ConvertFacet(FacetDescription facetDescription)
		{
			isConstant = facetDescription.IsConstant;

			// Range values missing from the description leave the current minimum and maximum
			// unchanged.
			if (!IsConstant)
			{
				if (facetDescription.MinValue.HasValue)
					minValue = facetDescription.MinValue.Value;

				if (facetDescription.MaxValue.HasValue)
					maxValue = facetDescription.MaxValue.Value;
			}

			if (facetDescription.DefaultValue == null)
			{
				// A constant facet with no default in the description keeps whatever default it
				// already had.
				if (!IsConstant)
					defaultValue = MinValue;
			}
			else
				defaultValue = Convert.ToInt32(facetDescription.DefaultValue);
		}

		#region Properies

		public int DefaultValue
		{
			// Unboxes the stored default, so it must hold an int or this cast throws.
			get {return (int)this.defaultValue;}
		}

		#endregion
	}

}
