/*
 * Exposes a CriticalOptionChanged event for subscribers and a Close method.
 */
using System;
using EntityDeveloper.NetShell;
using EntityDeveloper.Options.Diagram;

namespace EntityDeveloper.Options.Diagram
{
	internal interface IOptionsObserver
	{
		event EventHandler CriticalOptionChanged;
		void Close();
	}
}
