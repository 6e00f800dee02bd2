/*
 * Adds an HTTP Basic Authorization header built from a user name and an optional password.
 */
using System;
using System.Net;

namespace Devart.Data.Rest
{
  class BasicAuthenticator : IRequestAuthenticator
  {
    private const string AuthHeaderName = "Authorization";
    private string user;
    private string password;

    public BasicAuthenticator(string user, string password)
    {
      // Only the user is required; a null or empty password is accepted and changes the header
      // format.
      if (string.IsNullOrEmpty(user))
        throw new InvalidOperationException("User cannot be empty for the Basic authentication type.");
      this.user = user;
      this.password = password;
    }

    public void Authenticate(WebRequest request)
    {
      // Without a password the encoded text is the bare user name with no colon; with one it is
      // "user:password" in UTF-8, so user "a" and password "b" give "Basic YTpi".
      if (string.IsNullOrEmpty(password))
      {
        request.Headers.Add(AuthHeaderName, "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}", user))));
      }
      else
      {
        request.Headers.Add(AuthHeaderName, "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", user, password))));
      }
    }

  }
}
