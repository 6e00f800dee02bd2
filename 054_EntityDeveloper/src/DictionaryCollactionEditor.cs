/*
 * Lets the designer's collection editor edit a Dictionary<string, string> as a list of
 * GeneratorParameter items. GetItems turns each key/value pair into an editable item, the form
 * edits that list, and SetItems rebuilds the same dictionary from it. The edit value must be a
 * Dictionary<string, string>, because both methods cast to it or to its pair type.
 */
using System;
using System.Collections.Generic;


namespace EntityDeveloper
{
    class DictionaryCollactionEditor : System.ComponentModel.Design.CollectionEditor
    {
        public DictionaryCollactionEditor()
            : base(typeof(List<GeneratorParameter>))
        {
        }

        protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
        {
            System.ComponentModel.Design.CollectionEditor.CollectionForm collectionForm = base.CreateCollectionForm();
            collectionForm.Text = "Generator Parameters Editor";
            return collectionForm;
        }

        protected override object[] GetItems(object editValue)
        {
            object[] items = base.GetItems(editValue);
            for (int i = 0; i < items.Length; i++)
            {
                // The base items come from enumerating the dictionary, so each one is a
                // KeyValuePair<string, string>.
                items[i] = new GeneratorParameter(((KeyValuePair<string, string>)items[i]).Key, ((KeyValuePair<string, string>)items[i]).Value);
            }
            return items;
        }

        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(GeneratorParameter) };
        }

        protected override object SetItems(object editValue, object[] value)
        {
            Dictionary<string, string> dictionary = (Dictionary<string, string>)editValue;
            // Clearing first makes the edited list the only source, so items deleted in the form
            // drop out.
            dictionary.Clear();
            foreach (GeneratorParameter gp in value)
            {
                string s = gp.Name;
                int i = 1;
                // A repeated name gets a numeric suffix instead of making Add throw: a second "p"
                // becomes "p1", and if "p1" is taken it becomes "p2". The item's own Name is
                // changed as well.
                while (dictionary.ContainsKey(gp.Name))
                {
                    gp.Name = s + i.ToString();
                    i++;
                }
                dictionary.Add(gp.Name, gp.Value);
            }
            return dictionary;
        }
    }
}
