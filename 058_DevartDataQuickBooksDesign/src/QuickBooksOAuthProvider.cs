/*
 * Runs the two OAuth 1 steps for connecting to QuickBooks. GetAuthorizationUrl gets a request
 * token, returns it in state and builds the authorization address the user opens. After the
 * redirect to CallbackHost, GetConnectionString parses the callback query, checks that its token
 * matches the one in state, exchanges it for an access token and writes everything into a
 * connection string. The sandbox flag set at construction chooses which consumer key and secret
 * both steps use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.Common.Vs.DDEX;

namespace Devart.Data.QuickBooks.Design
{
  internal class QuickBooksOAuthProvider : OAuthProvider
  {
    private bool sandbox;

    private const string RequestTokenUrl = "https://oauth.intuit.com/oauth/v1/get_request_token";
    private const string AccessTokenUrl = "https://oauth.intuit.com/oauth/v1/get_access_token";
    private const string AuthorizeUrl = "https://appcenter.intuit.com/connect/begin";
    private const string ConsumerKey = "YOUR_CONSUMER_KEY";
    private const string ConsumerSecret = "YOUR_CONSUMER_SECRET";
    private const string SandboxConsumerKey = "YOUR_SANDBOX_CONSUMER_KEY";
    private const string SandboxConsumerSecret = "YOUR_SANDBOX_CONSUMER_SECRET";

    public QuickBooksOAuthProvider(bool sandbox)
    {
      this.sandbox = sandbox;
    }

    public override string GetAuthorizationUrl(out Dictionary<string, string> state)
    {
      string callbackUrl = "https://www.devart.com/excel-addins";
      string token = null;
      string tokenSecret = null;
      string consumerKey = sandbox ? SandboxConsumerKey : ConsumerKey;
      string consumerSecret = sandbox ? SandboxConsumerSecret : ConsumerSecret;
      // token and tokenSecret are filled in through out; the helper throws when the server gives
      // none.
      OAuth1Helper.GetRequestToken(RequestTokenUrl, callbackUrl, consumerKey, consumerSecret, ProductName, out token, out tokenSecret);

      // The request token and its secret are kept in state so GetConnectionString can check the
      // callback token and sign the access-token request.
      state = new Dictionary<string, string>(2);
      state.Add("Token", token);
      state.Add("TokenSecret", tokenSecret);

      StringBuilder url = new StringBuilder(AuthorizeUrl.Length + token.Length + 32);
      url.Append(AuthorizeUrl);
      url.Append("?oauth_token=");
      // The token is escaped so that reserved characters stay inside one query value.
      url.Append(Uri.EscapeDataString(token));
      return url.ToString();
    }

    public override string CallbackHost
    {
      get { return "www.devart.com"; }
    }

    public override string GetConnectionString(string query, Dictionary<string, string> state)
    {
      string token = null;
      string verifier = null;
      string realmId = null;

      if (!string.IsNullOrEmpty(query))
      {
        query = query.TrimStart('?');
        foreach (string pair in query.Split('&'))
        {
          // Values are used as they appear, without URL decoding; e.g.
          // ?oauth_token=abc&realmId=123 gives token abc and realmId 123, and unknown keys are
          // ignored.
          string[] parts = pair.Split('=');
          if (parts[0] == "oauth_token")
            token = parts[1];
          else if (parts[0] == "oauth_verifier")
            verifier = parts[1];
          else if (parts[0] == "realmId")
            realmId = parts[1];
        }
      }

      string requestToken = state["Token"];
      string requestTokenSecret = state["TokenSecret"];
      // A missing or different token throws, which rejects a callback from another authorization
      // attempt.
      if (token != requestToken)
        throw new InvalidOperationException("Invalid oauth_token value.");

      string consumerKey = sandbox ? SandboxConsumerKey : ConsumerKey;
      string consumerSecret = sandbox ? SandboxConsumerSecret : ConsumerSecret;
      string accessToken = null;
      string accessTokenSecret = null;
      OAuth1Helper.GetAccessToken(AccessTokenUrl, consumerKey, consumerSecret, verifier, token, requestTokenSecret, ProductName, out accessToken, out accessTokenSecret);

      // The callback's realmId becomes CompanyId, and Sandbox is stored so a later connect reads
      // the same mode back.
      return new QuickBooksConnectionStringBuilder()
      {
        CompanyId = realmId,
        AccessToken = accessToken,
        AccessTokenSecret = accessTokenSecret,
        ConsumerKey = consumerKey,
        ConsumerSecret = consumerSecret,
        Sandbox = sandbox
      }.ToString();
    }

    public override string DisplayName
    {
      get { return "dotConnect for QuickBooks"; }
    }
  }
}
