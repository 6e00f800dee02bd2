/*
 * Holds the Salesforce session side of the connection: logging in, building the SOAP client, and
 * turning service faults into SalesforceException. SafeCreateConnection builds the client at most
 * once under a lock. It logs in with one of three authentication types and stores the client,
 * session header and binding in shared fields. InvokeApiCall wraps each API call: it creates the
 * connection first and logs in again once when the session id is rejected. SafeCloseConnection
 * clears those fields, so the next call logs in again. The same fields are read by the bulk,
 * analytics and query members of the class.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Devart.Data.Internal.PartnerService;
using Devart.Data.Salesforce.Bulk;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO.Compression;
using Newtonsoft.Json.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;

namespace Devart.Data.Salesforce
{
  internal partial class SalesforceConnection2
  {
    /// <summary>
    /// Connects first if needed and returns the user details captured at login. Only LoginSync
    /// fills loginUserInfo, so with the refresh-token or session-id authentication types this
    /// returns null.
    /// </summary>
    public UserInfo GetUserInfo()
    {
      SafeCreateConnection();
      return loginUserInfo;
    }

    UserInfo BulkApi.GetUserInfo()
    {
      return GetUserInfo();
    }

    /// <summary>
    /// Returns one array per requested field, in the order given. A field that is not found, or has
    /// no picklist values, gets an empty array. If the describe call returns null or no fields, the
    /// list comes back empty, with fewer entries than fieldNames.
    /// </summary>
    public List<PicklistEntry[]> GetPicklistValues(string objectName, params string[] fieldNames)
    {
      this.SafeCreateConnection();
      var result = this.DescribeSObject(objectName);
      List<PicklistEntry[]> values = new List<PicklistEntry[]>(fieldNames.Length);
      if (result != null)
      {
        if (result.fields != null)
        {
          // Keyed by field name so each requested name is a single lookup.
          Dictionary<string, Devart.Data.Internal.PartnerService.Field> fieldDict = result.fields.ToDictionary(f => f.name);
          foreach (string fieldName in fieldNames)
          {
            List<Devart.Data.Salesforce.PicklistEntry> targetValues = new List<Devart.Data.Salesforce.PicklistEntry>();
            Devart.Data.Internal.PartnerService.Field fieldDescr;
            if (fieldDict.TryGetValue(fieldName, out fieldDescr))
            {
              if (fieldDescr.picklistValues != null)
              {
                foreach (Devart.Data.Internal.PartnerService.PicklistEntry pickEntry in fieldDescr.picklistValues)
                {
                  targetValues.Add(new Devart.Data.Salesforce.PicklistEntry()
                  {
                    Active = pickEntry.active,
                    DefaultValue = pickEntry.defaultValue,
                    Label = pickEntry.label,
                    Value = pickEntry.value
                  });
                }

              }
            }
            // An entry is added for every requested name, even an unknown one, so index i of the
            // result always matches fieldNames[i] here.
            values.Add(targetValues.ToArray());
          }
        }
      }
      return values;
    }

    /// <summary>
    /// Double-checked locking: the unlocked null test skips the lock once connected, and the second
    /// test inside the lock stops two threads from both logging in.
    /// </summary>
    private void SafeCreateConnection()
    {
      if (syncBinding == null)
      {
        lock (lockObject)
        {
          if (syncBinding == null)
          {
            #region Timeout definition
            // A setting of zero or less means no limit; for example, Timeout = 30 gives a
            // 30-second open/close/operation timeout, and 0 gives TimeSpan.MaxValue.
            TimeSpan timeout = TimeSpan.MaxValue;
            if (_settings.Timeout > 0)
              timeout = TimeSpan.FromSeconds(_settings.Timeout);

            TimeSpan sendTimeout = TimeSpan.MaxValue;
            if (this.sendTimeout > 0)
              sendTimeout = TimeSpan.FromSeconds(this.sendTimeout);
            #endregion

            // Transport mode means the SOAP traffic must go over HTTPS.
            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            NameQuoting.SetProperty(binding, "MaxReceivedMessageSize", Int32.MaxValue);
            NameQuoting.SetProperty(binding, "MaxBufferSize", Int32.MaxValue);
            binding.OpenTimeout = timeout;
            binding.CloseTimeout = timeout;
            binding.SendTimeout = sendTimeout;
            NameQuoting.SetProperty(binding, "UseDefaultWebProxy", true);

            #region Proxy setting

            // WebRequest.DefaultWebProxy is process-wide, so this also changes the proxy for every
            // other WebRequest in the process, not only this connection.
            if (!string.IsNullOrEmpty(_settings.ProxyAddress))
              WebRequest.DefaultWebProxy = new WebProxy(_settings.ProxyAddress, _settings.ProxyPort)
              {
                Credentials = new NetworkCredential(_settings.ProxyLogin, _settings.ProxyPassword)
              };
            else
              WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
            #endregion

            string sessionId, serverUrl;
            try
            {
              #region Authentication
              // Each branch yields the session id and the SOAP server URL that the client below is
              // built on.
              if (_settings.AuthType == AuthenticationType.UserNamePassword)
                LoginSync(binding, _settings.InstanceUrl, callOptions, _settings.UserName, _settings.Password, _settings.SecurityToken, out sessionId, out serverUrl, out loginUserInfo);
              else if (_settings.AuthType == AuthenticationType.AccessRefreshToken)
                RefreshAccessToken(_settings.RefreshToken, _settings.ClientId, _settings.ClientSecret, _settings.InstanceUrl, out sessionId, out serverUrl);
              else if (_settings.AuthType == AuthenticationType.SessionId)
              {
                sessionId = _settings.SessionId;
                // Joined with a slash, so an InstanceUrl of "A" and a ServiceUrl of "B" give
                // "A/B"; neither value should carry its own slash at the joint.
                serverUrl = string.Concat(_settings.InstanceUrl, "/", _settings.ServiceUrl);
              }
              else
                throw new InvalidOperationException(String.Format("Unknown authentication type '{0}'.", this._settings.AuthType));
              #endregion
            }
            catch (System.Exception)
            {
              // Clear all in case of login error
              SafeCloseConnection();
              throw;
            }

            // The client talks to the server URL returned by login, not to the login URL itself.
            EndpointAddress address = new EndpointAddress(serverUrl);

            sessionHeader = new SessionHeader();
            sessionHeader.sessionId = sessionId;
            NameQuoting.SetProperty(binding, "MaxReceivedMessageSize", Int32.MaxValue);
            NameQuoting.SetProperty(binding, "MaxBufferSize", Int32.MaxValue);
            if (binding.ReaderQuotas == null)
              binding.ReaderQuotas = new XmlDictionaryReaderQuotas();
            // Math.Max only ever raises the quotas, so larger defaults are kept; large describe
            // and query responses would otherwise exceed the reader limits.
            binding.ReaderQuotas.MaxArrayLength = Math.Max(16 * 1024 * 1024, binding.ReaderQuotas.MaxArrayLength);
            binding.ReaderQuotas.MaxDepth = Math.Max(320, binding.ReaderQuotas.MaxDepth);
            binding.ReaderQuotas.MaxBytesPerRead = Math.Max(8 * 1024 * 1024, binding.ReaderQuotas.MaxBytesPerRead);
            binding.ReaderQuotas.MaxNameTableCharCount = Math.Max(16 * 1024 * 1024, binding.ReaderQuotas.MaxNameTableCharCount);
            binding.ReaderQuotas.MaxStringContentLength = Math.Max(16 * 1024 * 1024, binding.ReaderQuotas.MaxStringContentLength);
            SoapClient soapClient = new SoapClient(binding, address);
            soapClient.InnerChannel.OperationTimeout = timeout;
            soapClient.ChannelFactory.Endpoint.Behaviors.Add(new GzipAcceptBehavior());
            // syncBinding is set only after the client is fully configured, because the unlocked
            // check above treats a non-null value as ready to use.
            syncBinding = soapClient;
            this.binding = binding;
          }
        }
      }
    }

    /// <summary>
    /// Uses a separate, temporary SOAP client against the login endpoint to get a session id,
    /// server URL and user details. The caller then builds its own client on the returned server
    /// URL.
    /// </summary>
    private static void LoginSync(BasicHttpBinding basicHttpBinding, string partnerEndpoint, CallOptions callOptions, string userName, string password, string userPackage, out string sessionId, out string serverUrl, out UserInfo userInfo)
    {
      EndpointAddress address = new EndpointAddress(partnerEndpoint);

      GzipAcceptBehavior apiTrace = new GzipAcceptBehavior();

      SoapClient soapClient = new SoapClient(basicHttpBinding, address);
      // Reuses CloseTimeout, which SafeCreateConnection sets to the same value as OpenTimeout, as
      // the operation timeout for the login call.
      soapClient.InnerChannel.OperationTimeout = basicHttpBinding.CloseTimeout;
      try
      {
        soapClient.ChannelFactory.Endpoint.Behaviors.Add(apiTrace);
        // The security token is appended directly to the password, as the login call expects; an
        // empty token leaves the password unchanged.
        LoginResult loginResult = soapClient.login(null, callOptions, userName, password + userPackage);

        sessionId = loginResult.sessionId;
        serverUrl = loginResult.serverUrl;

        GetUserInfoResult getUserInfoResult = loginResult.userInfo;
        userInfo = new UserInfo();
        userInfo.AccessibilityMode = getUserInfoResult.accessibilityMode;
        userInfo.CurrencySymbol = getUserInfoResult.currencySymbol;
        userInfo.OrganizationDefaultCurrencyIsoCode = getUserInfoResult.orgDefaultCurrencyIsoCode;
        userInfo.OrganizationId = getUserInfoResult.organizationId;
        userInfo.OrganizationMultiCurrency = getUserInfoResult.organizationMultiCurrency;
        userInfo.OrganizationName = getUserInfoResult.organizationName;
        userInfo.ProfileID = getUserInfoResult.profileId;
        userInfo.RoleID = getUserInfoResult.roleId;
        userInfo.SessionSecondsValid = getUserInfoResult.sessionSecondsValid;
        userInfo.UserDefaultCurrencyIsoCode = getUserInfoResult.userDefaultCurrencyIsoCode;
        userInfo.UserEmail = getUserInfoResult.userEmail;
        userInfo.UserFullName = getUserInfoResult.userFullName;
        userInfo.UserID = getUserInfoResult.userId;
        userInfo.UserLanguage = getUserInfoResult.userLanguage;
        userInfo.UserLocale = getUserInfoResult.userLocale;
        userInfo.UserName = getUserInfoResult.userName;
        userInfo.UserTimeZone = getUserInfoResult.userTimeZone;
        userInfo.UserType = getUserInfoResult.userType;
        userInfo.UserUiSkin = getUserInfoResult.userUiSkin;
      }
      catch (FaultException<LoginFault> ex)
      {
        // Login faults become SalesforceException with the "Login" context from
        // GetExceptionContext.
        throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
      }
    }

    /// <summary>
    /// Trades a refresh token for an access token, then reads the identity URL from the token
    /// response to find the SOAP endpoint. The access token itself becomes the session id.
    /// </summary>
    private void RefreshAccessToken(string refreshToken, string clientId, string clientSecret, string instanceUrl, out string sessionId, out string serverUrl)
    {
      Uri uri = new Uri(instanceUrl);
      // Only the host of InstanceUrl is kept; its scheme, port and path are replaced by HTTPS and
      // the OAuth token path.
      uri = new Uri("https://" + uri.Host + "/services/oauth2/token");
      StringBuilder postData = new StringBuilder();
      postData.Append("grant_type=refresh_token");
      postData.Append("&client_id=").Append(clientId);
      if (!string.IsNullOrEmpty(clientSecret))
        postData.Append("&client_secret=").Append(clientSecret);
      postData.Append("&refresh_token=").Append(refreshToken);

      byte[] data = Encoding.UTF8.GetBytes(postData.ToString());

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
      request.Headers.Add("Accept-Encoding", "gzip");
      request.UserAgent = "dotConnect for Salesforce";
      request.Method = "POST";
      request.ContentType = "application/x-www-form-urlencoded;charset=\"utf-8\"";
      request.ContentLength = data.Length;
      using (Stream resStream = request.GetRequestStream())
      {
        resStream.Write(data, 0, data.Length);
      }

      HttpWebResponse response = (HttpWebResponse)request.GetResponse();
      // The token response supplies both the access token and the identity URL (id) used by the
      // next request.
      AuthorizationResult authorization = ReadJObject<AuthorizationResult>(response);

      // A second request, authorised with the new token, fetches the identity document that lists
      // the service URLs.
      request = (HttpWebRequest)WebRequest.Create(authorization.id);
      request.Headers.Add("Authorization", "Bearer " + authorization.access_token);
      request.Headers.Add("Content-Encoding", "gzip");
      request.Headers.Add("Accept-Encoding", "gzip");
      request.UserAgent = "dotConnect for Salesforce";
      request.Accept = "application/json";
      request.ContentType = "application/json;charset=\"utf-8\"";
      request.Method = "GET";

      response = (HttpWebResponse)request.GetResponse();
      IdResult id = ReadJObject<IdResult>(response);

      sessionId = authorization.access_token;
      // The partner URL holds a "{version}" placeholder, which is filled with 59.0, the same API
      // version as the bulk and analytics endpoints.
      serverUrl = id.urls.partner.Replace("{version}", "59.0");
    }

    /// <summary>
    /// Deserialises a JSON response into T with DataContractJsonSerializer, unzipping it first when
    /// the Content-Encoding header is gzip.
    /// </summary>
    private static T ReadJObject<T>(HttpWebResponse response)
    {
      Stream stream = response.GetResponseStream();
      if (response.ContentEncoding == "gzip")
        stream = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);
      using (StreamReader reader = new StreamReader(stream))
      {
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
        return (T)serializer.ReadObject(stream);
      }
    }

    #region InvokeApiCall
    /// <summary>
    /// Runs a service call with a connection guaranteed by SafeCreateConnection. It converts SOAP
    /// faults and ApiRequestException into SalesforceException. Exceptions of other types pass
    /// through unchanged.
    /// </summary>
    private T InvokeApiCall<T>(Func<T> call)
    {
      bool retryAllowed = true;
      while (true)
      {
        SafeCreateConnection();
        try
        {
          return call();
        }
        catch (FaultException<UnexpectedErrorFault> ex)
        {
          // Only one re-login is attempted: an invalid session clears the connection and loops, so
          // SafeCreateConnection logs in again. A second INVALID_SESSION_ID is then thrown as an
          // error.
          if (retryAllowed && ex.Detail.exceptionCode == ExceptionCode.INVALID_SESSION_ID)
          {
            retryAllowed = false;
            SafeCloseConnection();
            continue;
          }
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<InvalidFieldFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<MalformedQueryFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<InvalidQueryLocatorFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<InvalidSObjectFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<InvalidIdFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<InvalidNewPasswordFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<ApiQueryFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<MalformedSearchFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (FaultException<LoginFault> ex)
        {
          throw new SalesforceException(ex.Detail.exceptionMessage, (int)ex.Detail.exceptionCode, GetExceptionContext(ex.Detail));
        }
        catch (ApiRequestException ex)
        {
          // For REST calls, the first element's "message" in a JSON error array replaces the
          // transport message when present. An empty array or a non-array body keeps the
          // WebException text.
          string errorMessage = ex.Message;

          if (ex.GetJsonBody() != null && ex.GetJsonBody() is JArray && ((JArray)ex.GetJsonBody()).Count > 0)
          {
            var error = (JArray)ex.GetJsonBody();
            var errorDes = (string)error[0]["message"];
            if (!String.IsNullOrEmpty(errorDes))
              errorMessage = errorDes;
          }

          throw new SalesforceException(errorMessage, ex.InnerException);
        }
      }
    }

    /// <summary>
    /// Clears the client, user info and binding so the next SafeCreateConnection performs a full
    /// login; the session header is left to be overwritten then.
    /// </summary>
    private void SafeCloseConnection()
    {
      syncBinding = null;
      loginUserInfo = null;
      this.binding = null;
    }

    /// <summary>
    /// Gathers every error from every SaveResult or DeleteResult in the batch into one collection.
    /// If there is at least one, it throws a single SalesforceException whose message quotes the
    /// first error. If no result has errors, it returns quietly.
    /// </summary>
    private void ProcessErrors(Array results)
    {
      Error[] errors = null;
      SalesforceErrorCollection internalErrors = new SalesforceErrorCollection();
      foreach (var result in results)
      {
        errors = GetErrors(result);
        if (errors != null)
        {
          foreach (var error in errors)
          {
            SalesforceError salesforceError = new SalesforceError((int)error.statusCode, error.message, error.fields);
            internalErrors.AddError(salesforceError);
          }
        }
      }

      if (internalErrors.Count > 0)
        throw new SalesforceException("Execute command failed: \"" + internalErrors[0].Message + "\", other errors are collected in SalesforceException.Errors.", 0, "Execute Failed", internalErrors);
    }

    /// <summary>
    /// Result types other than SaveResult and DeleteResult yield null and so contribute no errors.
    /// </summary>
    private Error[] GetErrors(object result)
    {
      if (result is SaveResult)
        return ((SaveResult)result).errors;
      if (result is DeleteResult)
        return ((DeleteResult)result).errors;

      return null;
    }

    #endregion InvokeApiCall

    #region Exception Handling
    /// <summary>
    /// Maps a fault to a short context label; fault types not listed here, such as InvalidIdFault
    /// or ApiQueryFault, are labelled "Unexpected".
    /// </summary>
    private static string GetExceptionContext(ApiFault fault)
    {
      if (fault is LoginFault)
        return "Login";
      if (fault is InvalidFieldFault)
        return "Invalid Field";
      if (fault is InvalidQueryLocatorFault)
        return "Invalid Query Locator";
      if (fault is InvalidSObjectFault)
        return "Invalid SObject";
      if (fault is MalformedQueryFault)
        return "Malformed Query";

      return "Unexpected";
    }
    #endregion Exception Handling

    /// <summary>
    /// Derives a per-account cache file path in the user's application data folder. The name is the
    /// user name, or a fresh GUID, followed by a hash of the credentials and the cache-related
    /// settings. Connections with the same inputs therefore map to the same file.
    /// </summary>
    private static string BuildCacheFileName(ConnectionSettings settings)
    {
      int hash = 0;

      string cacheKey = string.Empty;
      if (settings.AuthType == AuthenticationType.UserNamePassword)
      {
        // Without a user name a new GUID is used on every call, so such connections never share a
        // cache file.
        if (String.IsNullOrEmpty(settings.UserName))
          cacheKey = Guid.NewGuid().ToString("N");
        else
          cacheKey = settings.UserName;

        hash = settings.Password.GetHashCode();
        if (!String.IsNullOrEmpty(settings.SecurityToken))
          hash = hash ^ settings.SecurityToken.GetHashCode();
      }
      else if (settings.AuthType == AuthenticationType.AccessRefreshToken)
      {
        hash = settings.RefreshToken.GetHashCode();
        hash = hash ^ settings.ClientId.GetHashCode();
        hash = hash ^ settings.ClientSecret.GetHashCode();
      }
      else if (settings.AuthType == AuthenticationType.SessionId)
      {
        hash = settings.ServiceUrl.GetHashCode();
      }
      else
        throw new InvalidOperationException(String.Format("Unknown authentication type '{0}'.", settings.AuthType));

      // Each flag is XORed into a different bit, so changing sandbox, cache or read-only settings
      // leads to a different file name.
      if (settings.UseSandboxEnvironment)
        hash = hash ^ 0x1;
      if (settings.EnableCache)
        hash = hash ^ 0x2;
      if (settings.ReadOnlyCache)
        hash = hash ^ 0x4;
      if (!String.IsNullOrEmpty(settings.Namespace))
        hash = hash ^ settings.Namespace.GetHashCode();

      // The cast keeps the number non-negative: a hash of -1 becomes 4294967295, giving a name
      // such as "user4294967295.db".
      cacheKey += (uint)hash + ".db";
      // Characters the file system rejects are replaced with '_'. The char array is only copied
      // when the first such character is found.
      HashSet<char> invalidFileNameChars = new HashSet<char>(Path.GetInvalidFileNameChars());
      char[] tmpCacheKey = null;
      for (int charIdx = 0; charIdx < cacheKey.Length; ++charIdx)
      {
        if (invalidFileNameChars.Contains(cacheKey[charIdx]))
        {
          if (tmpCacheKey == null)
            tmpCacheKey = cacheKey.ToCharArray();
          tmpCacheKey[charIdx] = '_';
        }
      }

      if (tmpCacheKey != null)
        cacheKey = new string(tmpCacheKey);

      // Falls back to expanding %APPDATA% if the special folder lookup returns nothing.
      string localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      if (string.IsNullOrEmpty(localApplicationData))
        localApplicationData = Environment.ExpandEnvironmentVariables("%APPDATA%");
      cacheKey = Path.Combine(localApplicationData, cacheKey);
      return cacheKey;
    }

    /// <summary>
    /// Assumes syncBinding and sessionHeader are set, which holds when it is run through
    /// InvokeApiCall.
    /// </summary>
    private DescribeGlobalResult DescribeGlobalCore()
    {
      DescribeGlobalResult describeGlobalResult;
      syncBinding.describeGlobal(sessionHeader, callOptions, packageVersionHeader, out describeGlobalResult);
      return describeGlobalResult;
    }

    /// <summary>
    /// Unwraps the timestamp from the result; like DescribeGlobalCore, it is meant to run inside
    /// InvokeApiCall.
    /// </summary>
    private DateTime GetServerTimestampCore()
    {
      GetServerTimestampResult result;
      syncBinding.getServerTimestamp(sessionHeader, callOptions, out result);

      return result.timestamp;
    }
  }
}
