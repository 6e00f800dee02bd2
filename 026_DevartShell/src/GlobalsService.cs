/*
 * Keeps named values in an in-memory table for the life of the service. The indexer setter adds or
 * replaces a value, the getter throws ArgumentException for an unknown name, and Unload empties
 * the table and drops it. Persistence is not offered here, and subclasses may override those two
 * virtual methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.VisualStudio.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Interfaces;

namespace Devart.Shell
{
	public class GlobalsService : IGlobalsService
	{
		private Hashtable variables;

		public GlobalsService()
		{
			this.variables = new Hashtable();
		}

		#region IGlobalsService Members

		public virtual void Unload()
		{
			if (this.variables != null)
			{
				this.variables.Clear();
				this.variables = null;
			}
		}

		public string[] GetVariableNames()
		{
			string[] ret = new string[this.variables.Count];
			this.variables.Keys.CopyTo(ret, 0);
			return ret;
		}

		/// <summary>
		/// Reading a name that was never stored throws rather than returning null, so callers can
		/// check GetVariableExists first.
		/// </summary>
		public object this[string variableName]
		{
			get
			{
				if (this.variables.ContainsKey(variableName))
					return this.variables[variableName];
				else
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Variable {0} does not exist.", variableName));
			}

			set
			{
				this.variables[variableName] = value;
			}
		}

		public bool GetVariableExists(string variableName)
		{
			return this.variables.ContainsKey(variableName);
		}

		public virtual bool GetVariablePersists(string variableName)
		{
			return false;
		}

		public virtual void SetVariablePersists(string variableName, bool value)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
