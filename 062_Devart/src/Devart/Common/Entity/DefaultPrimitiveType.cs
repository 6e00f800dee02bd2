/*
 * Defines a fallback type mapping named "default_" plus the CLR type name, with size 0. Its With
 * methods return the same instance, so new parameters, store types and converters are dropped.
 * SetTypeKind can later record a CLR type, which ClrType then reports in place of the base type.
 */
namespace Devart.Common.Entity
{
    #region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Debug = System.Diagnostics.Debug;

using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#endregion

	internal class DefaultPrimitiveType : PrimitiveTypeMapping
	{
		public DefaultPrimitiveType(System.Type type) : base(string.Concat("default_", type.Name), type, 0)
		{
		}

		protected override PrimitiveTypeMapping WithParameters(Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping.RelationalTypeMappingParameters parameters)
		{
			return this;
		}

		protected override PrimitiveTypeMapping WithStoreType(string name, int? size)
		{
			return this;
		}

		protected override PrimitiveTypeMapping WithValueConverter(ValueConverter converter)
		{
			return this;
		}

		public override PrimitiveTypeKind GetTypeKind()
		{
			return this.PrimitiveTypeKind;
		}

		public override void SetTypeKind(PrimitiveTypeKind structuralType)
		{
			// Setting the kind it already has does nothing, so repeated calls leave any override
			// untouched.
			bool isKindChanged = this.PrimitiveTypeKind != structuralType;
			if (isKindChanged)
			{
				switch (structuralType)
				{
				// Enum and Dictionary only update the stored kind and keep the current CLR type.
				case PrimitiveTypeKind.Enum:
				case PrimitiveTypeKind.Dictionary:
					break;
				default:
				{
				    Type type = ClrTypeMapper.GetClrType(structuralType);
					// An existing override is kept when its underlying type equals the kind's
					// mapped type. Otherwise, or when no override exists yet, the mapped type
					// replaces it.
					bool replacesOverride = this.clrTypeOverride == null || ClrTypeMapper.GetUnderlyingType(this.clrTypeOverride) != type;
					if (replacesOverride)
					{
						this.clrTypeOverride = type;
					}
					break;
				}
				}
				this.PrimitiveTypeKind = structuralType;
			}
		}

		public override Type ClrType
		{
			get
			{
				return this.clrTypeOverride ?? base.ClrType;
			}
		}
	}
}
