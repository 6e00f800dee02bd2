/*
 * Supplies property-grid converters and drop-down editors for storage functions, their parameters
 * and storage relations. ComposableFunctionConverter shows an empty return type as "(None)" or
 * "(Table-Valued)" and blocks editing for table-valued composable functions on Entity Framework 6
 * or later. ParameterTypeSelectorEditor lists the provider's primitive types. The delete-action
 * editor and converter share the labels "(None)", "Cascade" and "Restrict", and
 * NoConversionConverter reports no conversion in either direction.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace EntityDeveloper.EntityFramework.Storage
{
	internal class ComposableFunctionConverter : StringConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Reverses the display mapping in ConvertTo, so choosing "(None)" sets an empty
			// string.
			if (object.Equals(value, "(None)"))
				return "";
			return base.ConvertFrom (context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Non-string or empty values get a placeholder: "(Table-Valued)" when the edited
			// object is a composable function with result columns on version 6 or later, otherwise
			// "(None)".
			if (!(value is string) || ((string) value == ""))
			{
				if (context != null)
				{
					var func = context.Instance as StorageFunction;

					if (func != null && func.IsComposable && func.ResultColumns.Count > 0 &&
					    func.StorageModel.EntityContextModel.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6)
						return "(Table-Valued)";
				}

				return "(None)";
			}
			return value;
		}

		/// <summary>
		/// Accepts a single StorageFunction or a collection holding only StorageFunctions, and
		/// returns false if any of them is a table-valued composable function on version 6 or
		/// later; an empty collection returns true.
		/// </summary>
		private bool IsValidValue(object obj)
		{
			var funcs = new List<StorageFunction>();

			if (obj is StorageFunction)
				funcs.Add((StorageFunction)obj);
			else if (obj is IEnumerable)
			{
				foreach (var item in (IEnumerable)obj)
				{
					if (item is StorageFunction)
						funcs.Add((StorageFunction)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (var func in funcs)
			{
				if (func.IsComposable && func.ResultColumns.Count > 0 &&
				    func.StorageModel.EntityContextModel.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version6)
					return false;
			}

			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// When this is false, typed text is not converted into a value, so the field cannot be
			// edited as text.
			return context != null && IsValidValue(context.Instance);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return IsValidValue(context.Instance);
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var standardValues = new List<string>();
			// For a multi-selection the first StorageFunction supplies the list.
			var func = context.Instance as StorageFunction ?? ((IEnumerable)context.Instance).Cast<StorageFunction>().First();

			// A function that is neither composable nor concealed offers only "(None)"; otherwise
			// the choices are the provider's primitive type names sorted by name, and the list is
			// empty when no manifest provider is set.
			if (!func.IsComposable && !func.IsConcealedFunction)
				standardValues.Add("(None)");
			else if (func.StorageModel != null && func.StorageModel.EntityContextModel != null)
			{
				var returnType = func.ReturnType;
				if (func.StorageModel.EntityContextModel.ManifestProvider != null)
				{
					foreach (var edmPrimitiveType in func.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(x => x.Name))
					{
						standardValues.Add(edmPrimitiveType.Name);
					}
				}
			}

			return new TypeConverter.StandardValuesCollection(standardValues);
		}
	}

	internal class ParameterTypeSelectorEditor : ObjectSelectorEditor
	{
		protected override void FillTreeWithData(Selector selector,
		                                         ITypeDescriptorContext context, IServiceProvider provider)
		{
			base.FillTreeWithData(selector, context, provider);

			var param = (StorageParameter)context.Instance;

			// Drops whatever the base class added, so only primitive types appear.
			selector.Clear();
			if (param.Function != null && param.Function.StorageModel != null &&
				param.Function.StorageModel.EntityContextModel != null)
			{
				SelectorNode selectedNode = null;
				var curValue = param.Type;

				if (param.Function.StorageModel.EntityContextModel.ManifestProvider != null)
				{
					foreach (var edmPrimitiveType in param.Function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(x => x.Name))
					{
						// Matches the parameter's current type case-insensitively; if nothing
						// matches, no node is selected.
						if (curValue.ToLower() == edmPrimitiveType.Name.ToLower())
							selectedNode = selector.AddNode(edmPrimitiveType.Name, edmPrimitiveType.Name, null);
						else
							selector.AddNode(edmPrimitiveType.Name, edmPrimitiveType.Name, null);
					}

					selector.SelectedNode = selectedNode;
				}
			}
		}

		public override bool IsDropDownResizable
		{
			get { return true; }
		}
	}

	internal class NoConversionConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
	}

	internal class DeleteActionSelectorEditor : ObjectSelectorEditor
	{
		protected override void FillTreeWithData(Selector selector,
		                                         ITypeDescriptorContext context, IServiceProvider provider)
		{
			base.FillTreeWithData(selector, context, provider);

			SelectorNode selectedNode = null;
			ChangeAction? currentAction = null;

			// For a multi-selection the current action is set only when every relation shares it;
			// a mixed or empty selection leaves it null, so no node is preselected.
			if (context.Instance is StorageRelation)
				currentAction = ((StorageRelation)context.Instance).DeleteAction;
			else if (context.Instance is IList && ((IList)context.Instance).Count > 0)
			{
				int index = 0;
				foreach (StorageRelation relation in (IList)context.Instance)
				{
					if (index == 0)
						currentAction = relation.DeleteAction;
					else if (currentAction != relation.DeleteAction)
					{
						currentAction = null;
						break;
					}
					index++;
				}
			}

			selector.Clear();

			// The three nodes are added in a fixed order every time, and only the one matching the
			// current action is selected.
			if (currentAction == ChangeAction.None)
				selectedNode = selector.AddNode("(None)", ChangeAction.None, null);
			else
				selector.AddNode("(None)", ChangeAction.None, null);

			if (currentAction == ChangeAction.Cascade)
				selectedNode = selector.AddNode("Cascade", ChangeAction.Cascade, null);
			else
				selector.AddNode("Cascade", ChangeAction.Cascade, null);

			if (currentAction == ChangeAction.Restrict)
				selectedNode = selector.AddNode("Restrict", ChangeAction.Restrict, null);
			else
				selector.AddNode("Restrict", ChangeAction.Restrict, null);

			selector.SelectedNode = selectedNode;
		}

		public override bool IsDropDownResizable
		{
			get { return false; }
		}
	}

	internal class DeleteActionConverter : EnumConverter
	{
		public DeleteActionConverter() : base(typeof(ChangeAction))
		{
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The cast assumes a non-null value is a ChangeAction, whatever destinationType is.
			// Other enum members fall back to the standard enum text.
			if (value == null)
				return base.ConvertTo(context, culture, value, destinationType);
			// These labels match the node captions in DeleteActionSelectorEditor.
			switch ((ChangeAction)value)
			{
				case ChangeAction.None:
					return "(None)";
				case ChangeAction.Cascade:
					return "Cascade";
				case ChangeAction.Restrict:
					return "Restrict";
				default:
					return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
