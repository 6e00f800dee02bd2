/*
 * Defines a result column of a storage function and a drop-down editor that lists the model's
 * primitive type names. The column validates its name against sibling result columns, forwards
 * validity changes to its parent function and reaches the model through that parent. The editor
 * reads the column from the property grid context and walks Parent, StorageModel and
 * EntityContextModel to the manifest provider's types.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace EntityDeveloper.EntityFramework.Storage
{
	public class StorageTableValuedFunctionColumn : EntityStorageColumnBase, IValidable, IModelAccessor
	{
		private Validator validator;

		public StorageTableValuedFunctionColumn()
		{
			this.validator = new StorageModelObjectValidator(this);
		}

		/// <summary>
		/// The comparison is exact and covers every column in Parent.ResultColumns, this one
		/// included; a column without a parent only gets the empty-name check.
		/// </summary>
		public override void ValidateName(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));

			if (Parent != null)
			{
				foreach (StorageTableValuedFunctionColumn collection in Parent.ResultColumns)
					if (name == collection.Name)
						throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", name));
			}
		}

		[Browsable(false)]
		public new StorageFunction Parent
		{
			get { return (StorageFunction)base.Parent; }
			set { base.Parent = value; }
		}

		Validator IValidable.Validator { get { return validator; } }

		/// <summary>
		/// Only a currently valid parent is updated, so false on a column marks a valid parent
		/// invalid, while true never revalidates an invalid parent.
		/// </summary>
		public override void SetIsValid(bool value)
		{
			if (Parent != null && Parent.IsValid)
				Parent.SetIsValid(value);
			base.SetIsValid(value);
		}

		#region IModelAccessor Members

		[Browsable(false)]
		ContextModel IModelAccessor.Model
		{
			// Null when the column has no parent function.
			get
			{
				if (Parent != null)
					return ((IModelAccessor)Parent).Model;

				return null;
			}
		}

		#endregion
	}

	class PrimitiveTypeSelectorEditor : ObjectSelectorEditor
	{
		public PrimitiveTypeSelectorEditor() : base() { }

		protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
		{
			// The base fill runs first and is then cleared, so only the names added below appear.
			base.FillTreeWithData(selector, context, provider);

			EntityStorageColumnBase parameter = ((EntityStorageColumnBase)context.Instance);
			selector.Clear();

			// Without a parent, storage model or context model, the tree is left empty.
			if (parameter.Parent != null && parameter.Parent.StorageModel != null 
				&& ((EntityStorageModel)parameter.Parent.StorageModel).EntityContextModel != null)
			{
				ObjectSelectorEditor.SelectorNode sel = null;

				// A null data type is treated as empty text, which matches no type name unless one
				// is empty.
				string functionReturnType = parameter.DataType != null ? parameter.DataType : string.Empty;

				if (((EntityStorageModel)parameter.Parent.StorageModel).EntityContextModel.ManifestProvider != null)
				{
					foreach (StoragePrimitiveType ct in ((EntityStorageModel)parameter.Parent.StorageModel).EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(t => t.Name))
					{
						// Case-insensitive through ToLower, so a data type "INT32" selects the
						// node "Int32".
						if (functionReturnType.ToLower() == ct.Name.ToLower())
						{
							sel = selector.AddNode(ct.Name, ct.Name, null);
						}
						else
						{
							selector.AddNode(ct.Name, ct.Name, null);
						}
					}

					// If no name matched, sel is still null and no node is selected.
					selector.SelectedNode = sel;
				}
			}
		}

		public override bool IsDropDownResizable { get { return true; } }
	}
}
