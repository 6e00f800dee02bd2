// Own code: the delegates of the internal SQLite classes and of the Salesforce
// adapter, written from where they are raised and subscribed.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
	internal delegate void SQLiteRowUpdatingEventHandler(object sender, SQLiteRowUpdatingEventArgs e);

	internal delegate void SQLiteRowUpdatedEventHandler(object sender, SQLiteRowUpdatedEventArgs e);

	internal delegate void SQLiteErrorEventHandler(object sender, SQLiteErrorEventArgs e);

	// Called while a statement runs; true interrupts it.
	public delegate bool ProgressHandler();

	// The native function callbacks (NativeCallbackBinding): a step of a scalar or aggregate function, the end of
	// an aggregate, and a collation's comparison of two strings.
	internal delegate void NativeScalarCallback(IntPtr context, int argumentCount, IntPtr arguments);

	internal delegate void NativeFinalCallback(IntPtr context);

	internal delegate int NativeDestroyCallback(IntPtr userData, int length1, IntPtr string1, int length2, IntPtr string2);
}

namespace Devart.Data.Salesforce
{
	public delegate void SalesforceRowUpdatingEventHandler(object sender, SalesforceRowUpdatingEventArgs e);

	public delegate void SalesforceRowUpdatedEventHandler(object sender, SalesforceRowUpdatedEventArgs e);

	// HeaderOptions tells its subscriber the keyword of a changed property and the new value.
	internal delegate void SObjectPropertyChangedEventHandler(string name, object value);
}
