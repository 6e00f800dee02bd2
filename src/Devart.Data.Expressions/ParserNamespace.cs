// Own code: 041's SqlObjects.cs imports the namespace of the SQL parsers (the Salesforce provider's and the cloud
// layer's, built in those assemblies); nothing of it is built here.
namespace Devart.Data.Internal.Parser
{
}
