/*
 * A help context holding keywords and nested contexts, with a dirty flag that records changes made
 * since the last Update. Both lists are created on first access as collections that set IsDirty on
 * their owning context whenever they are changed through the IList or ICollection interface.
 * Changing Priority to a new value sets the flag as well. Update raises Updated and then clears
 * the flag, so tracking of changes starts again from that point.
 */
using System;
using System.Collections.Generic;

using Devart.Shell;

using System.Collections;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    internal class HelpContext : IHelpContext
    {
        /// <summary>
        /// Declared as List, but the only assignment is in the Keywords getter, which stores a
        /// KeywordCollection.
        /// </summary>
        private List<HelpKeyword> keywords;
        private List<IHelpContext> subcontexts;
        private bool isDirty;
        private HelpContextPriority priority;

        public HelpContext()
        {
        }

        public event EventHandler Updated;

        public IList<HelpKeyword> Keywords
        {
            get
            {
                if (keywords == null)
                    keywords = new KeywordCollection(this);
                return keywords;
            }
        }

        /// <summary>
        /// Reads the field directly so that checking does not create an empty collection.
        /// </summary>
        public bool HasSubContexts 
        {
            get { return ((subcontexts != null) && (subcontexts.Count > 0)); }
        }

        public IList<IHelpContext> SubContexts 
        {
            get
            {
                if (subcontexts == null)
                    subcontexts = new SubContextCollection(this);
                return subcontexts;
            }
        }

        public bool IsDirty 
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        /// <summary>
        /// Setting the same priority again leaves IsDirty unchanged.
        /// </summary>
        public HelpContextPriority Priority 
        {
            get { return priority; }
            set 
            {
                if (priority != value)
                {
                    priority = value;
                    isDirty = true;
                }
            }
        }

        /// <summary>
        /// Handlers run while IsDirty is still true; any change they make is marked dirty and then
        /// cleared by the next line, so those changes do not show as pending.
        /// </summary>
        public void Update()
        {
            if (Updated != null)
                Updated(this, System.EventArgs.Empty);
            IsDirty = false;
        }
    }

    /// <summary>
    /// Listing IList and ICollection again in the base list lets these explicit implementations
    /// replace the ones List provides, so calls made through an interface reference, such as the
    /// one the Keywords property returns, mark the context dirty. Calls made on the class type
    /// itself, including AddRange, Sort or the public indexer, go straight to List and leave the
    /// flag alone.
    /// </summary>
    internal class KeywordCollection : List<HelpKeyword>, IList<HelpKeyword>, ICollection<HelpKeyword>
    {
        private IHelpContext context;

        /// <summary>
        /// Takes the concrete HelpContext but stores it as IHelpContext, which is all that setting
        /// the dirty flag requires.
        /// </summary>
        public KeywordCollection(HelpContext context)
        {
            this.context = context;
        }

        #region IList<HelpKeyword> Members

        void IList<HelpKeyword>.Insert(int index, HelpKeyword item)
        {
			base.Insert(index, item);
            context.IsDirty = true;
        }

        void IList<HelpKeyword>.RemoveAt(int index)
        {
			base.RemoveAt(index);
            context.IsDirty = true;
        }

        HelpKeyword IList<HelpKeyword>.this[int index]
        {
            get { return base[index]; }
            set { base[index] = value; context.IsDirty = true; }
        }

        #endregion

        #region ICollection<HelpKeyword> Members

        void ICollection<HelpKeyword>.Add(HelpKeyword item)
        {
			base.Add(item);
            context.IsDirty = true;
        }

        void ICollection<HelpKeyword>.Clear()
        {
			base.Clear();
            context.IsDirty = true;
        }

		/// <summary>
		/// IsDirty is set even when the item is not found and nothing is removed.
		/// </summary>
		bool ICollection<HelpKeyword>.Remove(HelpKeyword item)
        {
            bool result = base.Remove(item);
            context.IsDirty = true;
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Same pattern as KeywordCollection, but it marks parentContext; adding or removing children
    /// flags the parent, while a change inside a HelpContext child marks only that child.
    /// </summary>
    internal class SubContextCollection : List<IHelpContext>, IList<IHelpContext>, ICollection<IHelpContext>
    {
        private IHelpContext parentContext;

        public SubContextCollection(IHelpContext parentContext)
        {
            this.parentContext = parentContext;
        }

        #region IList<IHelpContext> Members

        void IList<IHelpContext>.Insert(int index, IHelpContext item)
        {
			base.Insert(index, item);
            parentContext.IsDirty = true;
        }

		void IList<IHelpContext>.RemoveAt(int index)
        {
			base.RemoveAt(index);
            parentContext.IsDirty = true;
        }

		IHelpContext IList<IHelpContext>.this[int index]
        {
            get { return base[index]; }
            set { base[index] = value; parentContext.IsDirty = true; }
        }

        #endregion

        #region ICollection<IHelpContext> Members

		void ICollection<IHelpContext>.Add(IHelpContext item)
        {
			base.Add(item);
            parentContext.IsDirty = true;
        }

		void ICollection<IHelpContext>.Clear()
        {
			base.Clear();
            parentContext.IsDirty = true;
        }

		/// <summary>
		/// As with keywords, Remove marks the parent dirty whether or not the item was present.
		/// </summary>
		bool ICollection<IHelpContext>.Remove(IHelpContext item)
        {
			bool result = base.Remove(item);
            parentContext.IsDirty = true;
            return result;
		}
        #endregion
    }
}
