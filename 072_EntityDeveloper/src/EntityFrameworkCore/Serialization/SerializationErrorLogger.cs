/*
 * Builds a tree of error logs keyed by the object each error concerns; each node holds the
 * messages for one ErrorObject. The single-object indexer returns the child whose Object is the
 * same reference, or creates and attaches one. Reading the indexer therefore grows the tree. The
 * path indexer walks a sequence in reverse, treating its last element as the outermost ancestor.
 */
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.EntityFrameworkCore.Serialization
{

	public class ErrorObject
	{
		private string name;
		private string type;

		public ErrorObject(string type)
		{
			this.Type = type;
		}

		public ErrorObject(string type, string name)
		{
			this.Type = type;
			this.Name = name;
		}

		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.name = value;
			}
		}

		public string Type
		{
			get
			{
				return this.type;
			}

			set
			{
				this.type = value;
			}
		}
	}

	public class ErrorLog
	{
		private ErrorLog parentLog;
		private List<ErrorLog> childList;
		private List<string> messages;
		private ErrorObject errorObject;

		public ErrorLog(ErrorLog parent, ErrorObject errorObject)
		{
			this.parentLog = parent;
			this.childList = new List<ErrorLog>();
			this.messages = new List<string>();
			this.Object = errorObject;
		}


		public ErrorLog Parent
		{
			get
			{
				return this.parentLog;
			}
		}

		public List<ErrorLog> Childs
		{
			get
			{
				return this.childList;
			}
		}

		public List<string> Messages
		{
			get
			{
				return this.messages;
			}
		}

		public ErrorObject Object
		{
			get
			{
				return this.errorObject;
			}

			set
			{
				this.errorObject = value;
			}
		}

		public ErrorLog this[ErrorObject childObject]
		{
			get
			{
				// ErrorObject has no equality overload, so == compares references. Two instances
				// with equal Type and Name are different keys, and callers must reuse one instance
				// to reach an existing node.
				ErrorLog child = this.childList.Find(x => x.Object == childObject);

				if (child == null)
				{
					child = new ErrorLog(this, childObject);
					this.childList.Add(child);
				}


				return child;
			}
		}

		public ErrorLog this[System.Collections.Generic.IEnumerable<ErrorObject> childObjects]
		{
			get
			{
				ErrorLog result = this;
				// For example, given [field, class, model], the walk goes model, then class, then
				// field, creating any node that is missing.
				foreach (ErrorObject childObject in childObjects.Reverse())
				{
					result = result[childObject];
				}

				return result;
			}
		}
	}

}
