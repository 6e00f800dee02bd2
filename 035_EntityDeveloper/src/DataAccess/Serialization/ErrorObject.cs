/*
 * Builds a tree of error messages keyed by the objects they concern. ErrorObject is a type and
 * name pair. Each ErrorLog node holds one such object, a message list, child nodes and a back link
 * to its parent. Indexing a log by an ErrorObject finds or creates the matching child, and
 * indexing by a sequence walks several levels at once, creating any missing nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.DataAccess.Serialization
{
	public class ErrorObject
	{
		string name;
		public string Name
		{
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        string type;
        
		public string Type
		{
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public ErrorObject(string type)
        {
            Type = type;
        }
        public ErrorObject(string type, string name)
        {
            Type = type;
            Name = name;
        }
	}

	public class ErrorLog
	{
        ErrorLog parent;
		public ErrorLog Parent
		{
            get
            {
                return parent;
            }
        }

        List<ErrorLog> childs;
        public List<ErrorLog> Childs
        {
            get
            {
                return childs;
            }
        }

        List<string> messages;
        public List<string> Messages
        {
            get
            {
                return messages;
            }
        }

        ErrorObject errorObject;
        
		public ErrorObject Object
		{
            get
            {
                return errorObject;
            }
            set
            {
                errorObject = value;
            }
        }
		
		/// <summary>
		/// Parent is fixed here and has no setter; the child and message lists start empty.
		/// </summary>
		public ErrorLog(ErrorLog parent, ErrorObject errorObject)
		{
            this.parent = parent;
            childs = new List<ErrorLog>();
            messages= new List<string>();
            Object = errorObject;
        }

        public ErrorLog this[ErrorObject childObject]
        {
            get
            {
                // Children are matched by reference, since ErrorObject does not overload ==, so
                // two objects with equal Type and Name get separate nodes. Reading this indexer
                // adds a node when none matches.
                ErrorLog log = childs.Find((x) => x.Object == childObject);
                if (log == null)
                {
                    log = new ErrorLog(this, childObject);
                    childs.Add(log);
                }
                return log;
            }
        }
        public ErrorLog this[IEnumerable<ErrorObject> childObjects]
        {
            get
            {
                ErrorLog log = this;
                // The sequence is walked from its last element, so that element becomes the
                // top-level child; for example [a, b] yields this[b][a].
                foreach (var childObject in childObjects.Reverse())
                {
                    log = log[childObject];
                }
                return log;
            }
        }
    }
}
