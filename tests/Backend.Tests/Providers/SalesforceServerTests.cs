using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests.Providers
{
    // The loopback stand-in of the Salesforce service (examples/SalesforceServer), fed the SOAP envelopes that the
    // provider's SoapClient sends (the provider does not compile yet; provider-level tests replace this one).
    [Collection("Program")]
    public class SalesforceServerTests
    {
        private static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace P = "urn:partner.soap.sforce.com";
        private static readonly XNamespace S = "urn:sobject.partner.soap.sforce.com";

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // One call as SoapClient writes it: the headers, then <operation> with its arguments; the reply's body element.
        private static XElement Call(string url, string session, string body)
        {
            string header = session == null ? "" : "<s:Header><SessionHeader xmlns=\"urn:partner.soap.sforce.com\"><sessionId>" + session + "</sessionId></SessionHeader></s:Header>";
            byte[] data = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\">" + header + "<s:Body>" + body + "</s:Body></s:Envelope>");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"\"");
            using (Stream stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
                return XDocument.Load(response.GetResponseStream()).Root.Element(Env + "Body").Elements().First();
        }

        [Fact]
        public void LoginCreateAndQueryAnswerAsThePartnerApi()
        {
            using (var server = new SalesforceServer.Server(FreePort(), "admin", "secret" + "TOKEN"))
            {
                const string partner = "xmlns=\"urn:partner.soap.sforce.com\"";
                XElement refused = Call(server.Url, null, "<login " + partner + "><username>admin</username><password>wrong</password></login>");
                Assert.Equal("sf:INVALID_LOGIN", (string)refused.Element("faultcode"));

                XElement login = Call(server.Url, null, "<login " + partner + "><username>admin</username><password>secretTOKEN</password></login>").Element(P + "result");
                string serverUrl = (string)login.Element(P + "serverUrl"), session = (string)login.Element(P + "sessionId");
                Assert.StartsWith(server.Url + "services/Soap/u/59.0/", serverUrl);

                XElement created = Call(serverUrl, session, "<create " + partner + "><sObjects><type xmlns=\"urn:sobject.partner.soap.sforce.com\">Account</type>" +
                    "<Name>Acme</Name><Industry>Energy</Industry></sObjects><sObjects><type xmlns=\"urn:sobject.partner.soap.sforce.com\">Account</type>" +
                    "<Industry>Retail</Industry></sObjects></create>");
                var results = created.Elements(P + "result").ToList();
                Assert.Equal(new[] { "true", "false" }, results.Select(r => (string)r.Element(P + "success")));
                Assert.Equal("REQUIRED_FIELD_MISSING", (string)results[1].Element(P + "errors").Element(P + "statusCode"));
                string id = (string)results[0].Element(P + "id");

                XElement query = Call(serverUrl, session, "<query " + partner + "><queryString>SELECT Name, Id, Industry FROM Account WHERE Name LIKE 'ac%' AND Industry != null</queryString></query>").Element(P + "result");
                Assert.Equal("1", (string)query.Element(P + "size"));
                XElement record = query.Element(P + "records");
                Assert.Equal(new[] { "type", "Id", "Name", "Id", "Industry" }, record.Elements().Select(e => e.Name.LocalName));
                Assert.Equal(new[] { "Account", id, "Acme", id, "Energy" }, record.Elements().Select(e => (string)e));
                Assert.True(record.Elements().All(e => e.Name.Namespace == S));

                XElement stale = Call(serverUrl, "expired", "<query " + partner + "><queryString>SELECT Id FROM Account</queryString></query>");
                Assert.Equal("sf:INVALID_SESSION_ID", (string)stale.Element("faultcode"));
            }
        }
    }
}
