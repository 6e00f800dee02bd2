/*
 * Edits an entity class's trigger collection with the standard collection editor, as one undoable
 * step. EditValue stores the collection before the form opens, so that CreateInstance can give
 * each added trigger the first unused TriggerN name. The whole edit runs inside the model's
 * UndoHelper transaction.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Linq;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class TriggerCollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		public TriggerCollectionEditor(Type type)
			: base(type)
		{
		}
		
		protected override CollectionEditor.CollectionForm CreateCollectionForm()
		{
			CollectionEditor.CollectionForm collectionForm = base.CreateCollectionForm();
			collectionForm.Text = "Trigger Collection Editor";
			return collectionForm;
		}
		
		protected override object CreateInstance(Type itemType)
		{
			string name = null;
			EntityTrigger itemValue = new EntityTrigger();
			int itemCounter = 1;

			// If the edited value wasn't a Collection<EntityTrigger>, the new trigger keeps its
			// empty name.
			if (this._triggerCollection != null)
			{
				// Example: with Trigger1 and Trigger3 present, the loop tries Trigger1, then
				// settles on Trigger2.
				do
				{
					name = "Trigger" + itemCounter.ToString(System.Globalization.CultureInfo.InvariantCulture);
					itemCounter++;
				} while (this._triggerCollection.Any(p => p.Name == name));
				
				itemValue.Name = name;
			}

			return itemValue;
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			this._triggerCollection = value as Collection<EntityTrigger>;
			
			UndoHelper undoHelper = Services.GetService<UndoHelper>(((EntityClass)context.Instance).Model);
			
			object result = value;
			
			undoHelper.ExecuteInTransaction("Triggers Edit", delegate() { result = base.EditValue(context, provider, value); return true; } );
			
			return result;
		}

		Collection<EntityTrigger> _triggerCollection;
	}
}
