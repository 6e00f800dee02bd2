/*
 * Holds per-column metadata for a QuickBooks field: the API name, parent and child field names and
 * a parent-node path for nested values, a required-for-update flag, an array object name and
 * custom-field identity.
 */
using Devart.Common;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks
{
	internal sealed class QuickBooksColumn : FieldBase
	{
		private string apiName;

		private string parentFieldName;

		private string childFieldName;

		private string[] parentNodes;

		private bool isUpdatable;

		private string arrayObject;

		internal string ApiName
		{
			get { return this.apiName; }
			set { this.apiName = value; }
		}

		internal string ParentFieldName
		{
			get { return this.parentFieldName; }
			set { this.parentFieldName = value; }
		}

		internal string ChildFieldName
		{
			get { return this.childFieldName; }
			set { this.childFieldName = value; }
		}

		internal string[] ParentNodes
		{
			get { return this.parentNodes; }
			set { this.parentNodes = value; }
		}

		/// <summary>
		/// True when the column has a non-empty parent-node path, or when both ParentFieldName and
		/// ChildFieldName are set; having only one of the two names gives false.
		/// </summary>
		internal bool IsComplexType => (ParentNodes != null && ParentNodes.Length > 0) ||
		                               (!string.IsNullOrEmpty(ParentFieldName) && !string.IsNullOrEmpty(ChildFieldName));

		/// <summary>
		/// Backed by isUpdatable; the loader adds these columns to its key columns for update and
		/// delete.
		/// </summary>
		internal bool RequiredForUpdate
		{
			get { return this.isUpdatable; }
			set { this.isUpdatable = value; }
		}

		public string ArrayObject
		{
			get { return this.arrayObject; }
			set { this.arrayObject = value; }
		}

		public bool IsCustomField { get; set; }

		public string CustomFieldId { get; set; }
	}
}
