/*
 * Describes the provider's connection string properties to the Visual Studio connection dialog,
 * naming four basic properties and deciding when enough has been entered to connect.
 */
using System.Windows.Forms;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  internal class SalesforceConnectionProperties : AdoDotNetConnectionProperties
  {
    public SalesforceConnectionProperties()
      : base("Devart.Data.Salesforce")
    {
    }

    public SalesforceConnectionProperties(string connectionString)
      : base("Devart.Data.Salesforce", connectionString)
    {
    }

    public override string[] GetBasicProperties()
    {
      return new string[] { "Host", "User Id", "Password", "Security Token" };
    }

    public override bool IsComplete
    {
      get
      {
        // Only User Id and Password are checked, so a string with those two set and no Host or
        // Security Token still counts as complete.
        if (string.IsNullOrEmpty(this["User Id"] as string) || string.IsNullOrEmpty(this["Password"] as string))
          return false;

        return true;
      }
    }
  }
}
