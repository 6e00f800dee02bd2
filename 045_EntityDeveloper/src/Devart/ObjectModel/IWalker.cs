/*
 * Contract for a traversal that starts at one element and raises events for visited items, visited
 * lists, and its start and end.
 */
using System;

namespace Devart.ObjectModel
{
	public delegate void VisitEventHandler(object sender, VisitEventArgs e);

	public delegate void VisitListEventHandler(object sender, VisitListEventArgs e);

	public interface IWalker
	{
		bool Traverse(object element);

		event VisitEventHandler Visit;
		event VisitListEventHandler VisitList;
		event EventHandler StartTraverse;
		event EventHandler EndTraverse;
	}
}
