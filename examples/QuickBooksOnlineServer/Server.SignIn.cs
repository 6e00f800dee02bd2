using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace QuickBooksOnlineServer
{
    // The OAuth 1.0a sign-in of the service, with the parameters in the query string:
    //   GET /oauth/v1/get_request_token     (oauth_callback; signed by the consumer) a request token and its secret
    //   GET /connect/begin?oauth_token=<t>  the user agrees at once: back to the callback with oauth_token,
    //                                       oauth_verifier and realmId (the company id)
    //   GET /oauth/v1/get_access_token      (oauth_token, oauth_verifier; signed by the consumer and the request
    //                                       token) the access token and secret the REST calls are signed with
    // Signatures are checked over the address of the service's own sign-in host (https://oauth.intuit.com), which
    // the client signs before its request is sent here. A failure answers 401 with the reason as the body.
    public sealed partial class Server
    {
        private const string OAuthHost = "https://oauth.intuit.com";
        private readonly Dictionary<string, string[]> requestTokens = new Dictionary<string, string[]>();

        private bool SignIn(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (path != "/oauth/v1/get_request_token" && path != "/oauth/v1/get_access_token" && path != "/connect/begin")
                return false;
            Dictionary<string, string> query = request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
            string answer;
            int status = 200;
            lock (gate)
            {
                Log.Add(request.HttpMethod + " " + request.Url.PathAndQuery);
                string[] issued;
                string value;
                if (path == "/connect/begin")
                {
                    if (query.TryGetValue("oauth_token", out value) && requestTokens.TryGetValue(value, out issued))
                    {
                        context.Response.Redirect(issued[1] + "?oauth_token=" + Uri.EscapeDataString(value) + "&oauth_verifier=" + issued[2] + "&realmId=" + companyId);
                        context.Response.Close();
                        return true;
                    }
                    status = 401;
                    answer = "Unknown request token.";
                }
                else if (!query.TryGetValue("oauth_consumer_key", out value) || value != consumerKey)
                {
                    status = 401;
                    answer = "Unknown consumer.";
                }
                else if (path == "/oauth/v1/get_request_token")
                {
                    if (!Signed(path, query, ""))
                    {
                        status = 401;
                        answer = "The request is not signed by the consumer.";
                    }
                    else
                    {
                        string requestToken = Guid.NewGuid().ToString("N"), secret = Guid.NewGuid().ToString("N");
                        requestTokens[requestToken] = new[] { secret, query["oauth_callback"], Guid.NewGuid().ToString("N") };
                        answer = "oauth_token_secret=" + secret + "&oauth_callback_confirmed=true&oauth_token=" + requestToken;
                    }
                }
                else if (!query.TryGetValue("oauth_token", out value) || !requestTokens.TryGetValue(value, out issued) || !Signed(path, query, issued[0]))
                {
                    status = 401;
                    answer = "The request is not signed by the consumer and a request token.";
                }
                else if (!query.TryGetValue("oauth_verifier", out value) || value != issued[2])
                {
                    status = 401;
                    answer = "Wrong verifier.";
                }
                else
                {
                    requestTokens.Remove(query["oauth_token"]);
                    answer = "oauth_token_secret=" + Uri.EscapeDataString(tokenSecret) + "&oauth_token=" + Uri.EscapeDataString(token);
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return true;
        }

        private bool Signed(string path, Dictionary<string, string> query, string tokenSecret)
        {
            string signature;
            if (!query.TryGetValue("oauth_signature", out signature))
                return false;
            string normalized = string.Join("&", query.Where(p => p.Key != "oauth_signature").Select(p => new KeyValuePair<string, string>(Escape(p.Key), Escape(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            string baseString = "GET&" + Escape(OAuthHost + path) + "&" + Escape(normalized);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret) + "&" + Escape(tokenSecret))))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString))) == signature;
        }
    }
}
