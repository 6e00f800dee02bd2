/*
 * Holds per-entity request options on top of the base entity definition: whether to batch, the
 * keys used in request and response JSON, and whether to add the minor version parameter.
 * BatchBuilder reads UseRequestKey, RequestKey and UseMinorVersion when it builds and posts
 * batches.
 */
using Devart.Common;

namespace Devart.Data.QuickBooks
{
	internal sealed class ProviderSettings : EntityDefinition
	{
		private bool useBatch;
		private bool useRequestKey;
		private string requestKey;
		private string responseKey;
		private bool useMinorVersion;

		internal ProviderSettings(EntityMapperBase mapper) : base(mapper)
		{
		}

		public bool UseBatch
		{
			get
			{
				return this.useBatch;
			}
			set
			{
				this.useBatch = value;
			}
		}

		public bool UseRequestKey
		{
			get
			{
				return this.useRequestKey;
			}
			set
			{
				this.useRequestKey = value;
			}
		}

		public string RequestKey
		{
			get
			{
				return this.requestKey;
			}
			set
			{
				this.requestKey = value;
			}
		}

		public string ResponseKey
		{
			get
			{
				return this.responseKey;
			}
			set
			{
				this.responseKey = value;
			}
		}

		public bool UseMinorVersion
		{
			get
			{
				return this.useMinorVersion;
			}
			set
			{
				this.useMinorVersion = value;
			}
		}

		/// <summary>
		/// Factory override, so every column the base class creates for this entity is a
		/// QuickBooksColumn.
		/// </summary>
		protected override FieldBase CreateColumn()
		{
			return new QuickBooksColumn();
		}
	}
}
