/*
 * Copies the keys of a selection hashtable into a list of nodes, then answers membership, index
 * and positional lookups against that list.
 */
using System;
using System.Collections;

namespace Crownwood.DotNetMagic.Controls {

    public class SelectedNodeCollection : Crownwood.DotNetMagic.Common.CollectionWithEvents {

		internal SelectedNodeCollection(Hashtable selected) {
			// Hashtable key order is unspecified, so indexes need not follow the order nodes were
			// selected.
			foreach (Node node in selected.Keys)
				List.Add(node);
		}

        public bool Contains(Node value) {
            return List.Contains(value);
        }

        public Node this[int index] {
            get {
                return List[index] as Node;
            }
        }

		public int IndexOf(Node value) {
			return List.IndexOf(value);
		}
	
	}
}
