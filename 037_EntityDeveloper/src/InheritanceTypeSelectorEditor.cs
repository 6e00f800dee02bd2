/*
 * Supplies the property-grid drop-down for choosing an inheritance's mapping kind, with one entry
 * for TPH and one for TPT, and preselects the one the edited Inheritance currently has. The base
 * editor fills the tree first. This override then clears it and rebuilds it, so no entries the
 * base added remain.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;

using EntityDeveloper.CodeGeneration.Linq;

namespace EntityDeveloper
{
	internal class InheritanceTypeSelectorEditor : ObjectSelectorEditor
	{
		public InheritanceTypeSelectorEditor()
		{
		}

		protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
		{
			base.FillTreeWithData(selector, context, provider);

			SelectorNode selectedNode = null;

			// context.Instance must be an Inheritance, or the cast throws.
			InheritanceType currentType = ((Inheritance)context.Instance).Type;

			selector.Clear();

			if (currentType == InheritanceType.TPH)
			{
				selectedNode = selector.AddNode(Inheritance.TypeDescriptions[0], InheritanceType.TPH, null);
			}
			else
			{
				selector.AddNode(Inheritance.TypeDescriptions[0], InheritanceType.TPH, null);
			}

			if (currentType == InheritanceType.TPT)
			{
				selectedNode = selector.AddNode(Inheritance.TypeDescriptions[1], InheritanceType.TPT, null);
			}
			else
			{
				selector.AddNode(Inheritance.TypeDescriptions[1], InheritanceType.TPT, null);
			}

			// If the current type is neither TPH nor TPT, selectedNode stays null and no entry is
			// selected.
			selector.SelectedNode = selectedNode;
		}

		public override bool IsDropDownResizable
		{
			get
			{
				return false;
			}
		}
	}
}
