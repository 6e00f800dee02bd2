/*
 * Pairs an Edwards-curve parameter set with a hash algorithm name and the field and scalar
 * operation objects used with them. The constructor rejects any hash whose output is not twice the
 * field's bit length. Equality and the hash code cover the hash name, the curve and the scalar
 * operations, but not the field operations. The named subclass adds a curve name that takes no
 * part in equality.
 */
using System;

namespace Devart.Cryptography.Ed
{
	internal class EdHashSpec
	{
		private readonly EdCurveParameters publicKeyCurve;
		private readonly string digestName;
		private readonly EdFieldOperations group;
		private readonly EdScalarOperations encoding;

		public EdHashSpec(EdCurveParameters publicKeyCurve, string digestName, EdFieldOperations group, EdScalarOperations encoding)
		{
			// Field bits divided by 4 must equal the digest's byte count. For example, a 256-bit
			// field needs a 512-bit digest, since 256 / 4 = 64 = 512 / 8.
			if ((publicKeyCurve.GetField().GetBitLength() / 4) != System.Security.Cryptography.HashAlgorithm.Create(digestName).HashSize / 8)
			{
				throw new ArgumentException("Hash output is not 2b-bit");
			}

			this.publicKeyCurve = publicKeyCurve;
			this.digestName = digestName;
			this.group = group;
			this.encoding = encoding;
		}

		public EdCurveParameters GetCurveParameters()
		{
			return this.publicKeyCurve;
		}

		public string GetHashAlgorithmName()
		{
			return this.digestName;
		}

		public EdFieldOperations GetFieldOperations()
		{
			return this.group;
		}

		public EdScalarOperations GetScalarOperations()
		{
			return this.encoding;
		}

		public override int GetHashCode()
		{
			// Uses the same three members as Equals, so equal specs always get equal hash codes.
			return this.digestName.GetHashCode() ^ this.publicKeyCurve.GetHashCode() ^ this.encoding.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			if (this == obj)
			{
				return true;
			}
			
			EdHashSpec other = obj as EdHashSpec;
			if (other == null)
			{
				return false;
			}

			return this.digestName.Equals(other.GetHashAlgorithmName())
					&& this.publicKeyCurve.Equals(other.GetCurveParameters())
					&& this.encoding.Equals(other.GetScalarOperations());
		}
	}

	internal class EdNamedHashSpec : EdHashSpec
	{
		private readonly string publicKeyCurveName;

		public EdNamedHashSpec(string publicKeyCurveName, EdCurveParameters publicKeyCurve, string digestName, EdFieldOperations group, EdScalarOperations encoding)
			: base(publicKeyCurve, digestName, group, encoding)
		{
			this.publicKeyCurveName = publicKeyCurveName;
		}

		public string GetCurveName()
		{
			return this.publicKeyCurveName;
		}
	}
}
