/*
 * Holds UI contexts with unique names. Both Add overloads throw on a duplicate name, and contexts
 * can be looked up by index or by name. A context added by name and Guid is built by the
 * UIContextsService passed to the constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
	#region UIContextCollection

	internal class UIContextCollection : CollectionBase, IUIContextCollection
	{
		private UIContextsService uiContextsService = null;

        public UIContextCollection(UIContextsService uiContextsService)
        {
            this.uiContextsService = uiContextsService;
        }

		/// <summary>
		/// Returns the index of the first context whose Name matches exactly, or -1.
		/// </summary>
		private int IndexOf(string contextName)
		{
			int res = -1;
			for(int i = 0; i < Count; ++i)
				if (this[i].Name == contextName)
				{
					res = i;
					break;
				}
			return res;
		}

		#region IUIContextCollection Members

		public int Add(IUIContext context)
		{
			if (IndexOf(context.Name) > -1)
				throw new Exception(string.Format(CultureInfo.CurrentCulture, "Context {0} already exists.", context.Name));
			return List.Add(context);
		}

		/// <summary>
		/// The duplicate check runs before the service is asked to create the context, so a name
		/// clash throws before any context is created.
		/// </summary>
		public IUIContext Add(string name, Guid id)
		{
			if (IndexOf(name) > -1)
				throw new Exception(string.Format(CultureInfo.CurrentCulture, "Context {0} already exists.", name));
			IUIContext context = uiContextsService.CreateContext(this, name, id);
			List.Add(context);
			return context;
		}

		public void Remove(IUIContext context)
		{
			List.Remove(context);
		}

		public IUIContext this[int index]
		{
			get { return (IUIContext)List[index];}
		}

		/// <summary>
		/// Returns null rather than throwing when no context has the name.
		/// </summary>
		public IUIContext this[string name]
		{
			get
			{
				int index = IndexOf(name);
				if (index > -1)
					return this[index];
				else 
					return null;
			}
		}
		#endregion
	}

	#endregion
}
