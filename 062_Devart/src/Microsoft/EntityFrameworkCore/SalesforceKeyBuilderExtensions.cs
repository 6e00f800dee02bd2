using System;
using System.ComponentModel;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	/// <summary>
	/// Obsolete key helper kept for existing callers.
	/// </summary>
	public static class SalesforceKeyBuilderExtensions
	{
		/// <summary>
		/// Obsolete. Use the HasName method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasName() method instead.")]
		public static KeyBuilder ForSalesforceHasName(this KeyBuilder builder, string name)
		{
			// The name itself is not validated, so null or empty is passed straight to SetName.
			ArgumentGuard.ThrowIfNull(builder, "builder");
			builder.Metadata.SetName(name);
			return builder;
		}
	}
}
