/*
 * Declares a handler delegate with the standard sender and EventArgs signature.
 */
using System;

namespace EntityDeveloper.SourceControl
{
    public delegate void CheckoutPerformedHandler(object sender, EventArgs e);
}
