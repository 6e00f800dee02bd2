/*
 * Builds a tree of error messages, one node for each error object. A node's indexer finds the
 * child for an object or creates it on first use. The sequence indexer walks a path of objects
 * from the last element to the first, creating any missing nodes on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace EntityDeveloper.NHibernate.Serialization {
  public class ErrorLog {
    private ErrorLog fParent;
    private List<ErrorLog> fChilds;
    private List<String> fMessages;
    private ErrorObject fObject;

    public ErrorLog(ErrorLog parent, ErrorObject errorObject) {
      fParent = parent;
      fChilds = new List<ErrorLog>();
      fMessages = new List<string>();

      this.Object = errorObject;
    }

    public ErrorLog Parent {
      get { return fParent; }
    }

    public List<ErrorLog> Childs {
      get { return fChilds; }
    }

    public List<String> Messages {
      get { return fMessages; }
    }

    public ErrorObject Object {
      get { return fObject; }
      set { fObject = value; }
    }

    public ErrorLog this[ErrorObject childObject] {
      get {
        // Children are matched with ==, and a missing child is added, so looking a child up never
        // returns null.
        var result = fChilds.Find(item => item.Object == childObject);
        if (result == null) {
          result = new ErrorLog(this, childObject);
          fChilds.Add(result);
        }
        return result;
      }
    }

    public ErrorLog this[IEnumerable<ErrorObject> childObjects] {
      get {
        var result = this;
        // The sequence is read in reverse, so [C, B, A] resolves to this[A][B][C]: the last
        // element is the top-level child.
        foreach (var child in childObjects.Reverse()) {
          result = result[child];
        }
        return result;
      }
    }
  }
}
