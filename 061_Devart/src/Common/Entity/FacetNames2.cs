/*
 * Holds the standard facet names as shared string constants, so facet lookups use one spelling
 * instead of repeated literals.
 */
using System;

namespace Devart.Common.Entity
{
  internal static class FacetNames2
  {
    public static readonly string FixedLengthFacet = "FixedLength";

    public static readonly string MaxLengthFacet = "MaxLength";

    public static readonly string NullableFacet = "Nullable";

    public static readonly string PrecisionFacet = "Precision";

    public static readonly string ScaleFacet = "Scale";

    public static readonly string UnicodeFacet = "Unicode";
  }
}
