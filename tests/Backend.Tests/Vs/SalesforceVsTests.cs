using Devart.Data.Salesforce.Vs.DDEX;
using Xunit;

namespace Backend.Tests.Vs
{
    // Salesforce's Server Explorer parts (part 064) that don't need the Salesforce provider.
    [Collection("Program")]
    public class SalesforceVsTests
    {
        // Job 5 (connection UI): the connection dialog's properties are complete once User Id and Password are set;
        // Host and Security Token are optional.
        [Fact]
        public void ConnectionPropertiesAreCompleteWithUserAndPassword()
        {
            SalesforceConnectionProperties properties = new SalesforceConnectionProperties("Host=login.salesforce.com;User Id=ann@example.com");
            Assert.False(properties.IsComplete);

            properties["Password"] = "secret";
            Assert.True(properties.IsComplete);
        }
    }
}
