/*
 * Wraps a connection provider's transport in a TLS layer that is configured before the connection
 * opens and switched on or off afterwards. The constructor takes the SSL mode from the provider
 * context and builds two contexts: a TLS one allowing all cipher strengths, and a pass-through
 * one. The certificate, key, protocol and cipher setters fill fields and the TLS context.
 * OnConnect opens the provider and creates the stream, and ApplySslMode then attaches one of the
 * two contexts to that stream, so it needs OnConnect to have run first. The client certificate
 * callback is registered only if LoadClientCertificate ran before TLS was enabled.
 */
using System;
using System.IO;
using System.Text;

using Devart.Common;
using System.Security.Authentication;
using Devart.Security;
using Devart.Security.SSL;
using Devart.Cryptography;

namespace Devart.Common
{
  #region TLS settings

  internal partial class SslStreamHandler : SslConnectionBase
  {
    /// <summary>
    /// The mode is read from the context and then reset to None there, after IsSSLSettingsLoaded is
    /// cleared. From then on this handler, not the context, holds the mode. Providers that are not
    /// a ConnectionContext skip this step and keep the base class mode.
    /// </summary>
    public SslStreamHandler(ConnectionProvider connectionProvider)
    {
      this.connectionProvider = connectionProvider;
      ConnectionContext sslProperties = connectionProvider as ConnectionContext;
      if (sslProperties != null)
      {
        sslProperties.IsSSLSettingsLoaded = false;
        SetSSLMode(sslProperties.GetSSLModeValue());
        sslProperties.SetSSLModeValue(SSLMode.None);
      }
      sslContext = new SslContext(SslMethod.Tls);
      sslContext.SetCertificateValidationMode(SslOptions.SelfSigned);
      sslContext.SetCipherStrength(CipherAlgorithm.All);
      passThroughContext   = new SslContext(SslMethod.None);
      passThroughContext.SetCertificateValidationMode(SslOptions.SelfSigned);
    }

    #region TLS assings

    /// <summary>
    /// Valid only between OnConnect and OnClose, while sslStream is set.
    /// </summary>
    protected override Stream GetSslStream()
    {
      return sslStream.GetSSLStream();
    }

    public override void LoadCaCertificate(string certificateStore)
    {
      StorageType storageType;
      string location;

      // The setting string is split into a storage type and a location, and the switch below
      // chooses how that location is read.
      SslConnectionBase.TryStringToLocation(certificateStore, out storageType, out location);
      
      try
      {
        switch (storageType)
        {
          case StorageType.File:
            caCertificates = Certificate.LoadFromFile(location);
            break;
          case StorageType.WinStorage:
            caCertificates = new Certificate[] { GetCertificate(location) };
            break;
          case StorageType.Resource:
            caCertificates = new Certificate[] { Certificate.LoadFromResource(location) };
            break;
          case StorageType.Binary:
            // Binary treats the location text itself as the certificate data, taken as ASCII
            // bytes.
            caCertificates = Certificate.LoadFromBytes(Encoding.ASCII.GetBytes(location));
            break;
          case StorageType.Memory:
            caCertificates = new Certificate[] { MemoryStorage.GetCertificate(location) };
            break;
          case StorageType.None:
            // A null CA list makes ApplySslMode skip remote certificate verification.
            caCertificates = null;
            break;
          default:
            throw new ArgumentException(String.Format("Storage type {0} is not supported.", storageType));
        }
      }
      catch (Exception exception)
      {
        // Any failure, including the unsupported-type ArgumentException, reaches the caller
        // wrapped in an SslException.
        throw new SslException(exception, SslErrorCode.InternalError, "Cannot load CA certificate.");
      }
    }

    public override void LoadClientCertificate(string certificateStoreName, string keyStoreName)
    {
      StorageType storageType;
      string location;

      SslConnectionBase.TryStringToLocation(certificateStoreName, out storageType, out location);

      try
      {
        switch (storageType)
        {
          case StorageType.File:
            clientCertificate = Certificate.FromFile(location);
            break;
          case StorageType.WinStorage:
            clientCertificate = GetCertificate(location);
            break;
          case StorageType.Resource:
            clientCertificate = Certificate.LoadFromResource(location);
            break;
          case StorageType.Binary:
            clientCertificate = Certificate.FromArray(Encoding.ASCII.GetBytes(location));
            break;
          case StorageType.Memory:
            clientCertificate = MemoryStorage.GetClientCertificate(location);
            break;
          case StorageType.None:
            // Returning here skips the key entirely, so with no certificate no key is read and
            // none is offered to the server.
            clientCertificate = null;
            return;
          default:
            throw new ArgumentException(String.Format("Storage type {0} is not supported.", storageType));
        }
      }
      catch (Exception exception)
      {
        throw new SslException(exception, SslErrorCode.InternalError, "Cannot load client certificate.");
      }

      // The key location is parsed on its own. WinStorage is not a key case, so it falls to
      // default and throws. None also throws, because a loaded certificate needs a key here.
      SslConnectionBase.TryStringToLocation(keyStoreName, out storageType, out location);

      try
      {
        switch (storageType)
        {
          case StorageType.File:
            clientCertificate.LoadPrivateKeyFromFile(location);
            break;
          case StorageType.Resource:
            clientCertificate.LoadPrivateKeyFromResource(location);
            break;
          case StorageType.Binary:
            clientCertificate.LoadPrivateKeyFromArray(Encoding.ASCII.GetBytes(location));
            break;
          case StorageType.Memory:
            clientCertificate.LoadPrivateKeyFromArray(MemoryStorage.GetKey(location));
            break;
          case StorageType.None:
            throw new ArgumentException("Client key not found.");
          default:
            throw new ArgumentException(String.Format("Key storage type {0} is not supported.", storageType));
        }
      }
      catch (Exception exception)
      {
        throw new SslException(exception, SslErrorCode.InternalError, "Cannot load client private key.");
      }
    }

    public override void SetTlsVersion(string tlsVersion)
    {
      // Null or empty selects TLS 1.2. Otherwise the trimmed value must be exactly "1.0", "1.1" or
      // "1.2": " 1.1 " selects Tls11, while "1.3" throws with the ProtocolVersion code.
      if (String.IsNullOrEmpty(tlsVersion))
      {
        sslContext.SetProtocol(TlsVersion.Tls12);
      }
      else
      {
        string version = tlsVersion.Trim();
        if (version == "1.0")
        {
          sslContext.SetProtocol(TlsVersion.Tls10);
        }
        else
        {
          if (version == "1.1")
          {
            sslContext.SetProtocol(TlsVersion.Tls11);
          }
          else
            if (version == "1.2")
            {
              sslContext.SetProtocol(TlsVersion.Tls12);
            }
            else
            {
              throw new SslException(SslErrorCode.ProtocolVersion, String.Format("The specified TLS protocol version '{0}' is not valid.", version));
            }
        }
      }      
    
    }
    #endregion

    #region TLS methods

    protected override void OnConnect()
    {
      // The provider is opened only if it is not already connected. The stream is built over this
      // handler, so later reads and writes go through it.
      if (!connectionProvider.IsConnected)
        connectionProvider.Connect();
      sslStream = new SslStream(this);
    }

    protected override void OnClose()
    {
      if (sslStream != null)
      {
        sslStream.Close();
        // Clearing the field lets a later OnConnect create a fresh stream.
        sslStream = null;
      }
    }

    /// <summary>
    /// Expects "&lt;store location&gt;.&lt;subject&gt;" and splits at the first dot: "My.server"
    /// gives store "My" and subject "server", and "My.a.b" gives subject "a.b". A missing dot or an
    /// empty part throws ArgumentException, and a certificate that is not found throws Exception;
    /// the Load methods wrap both in SslException.
    /// </summary>
    private Certificate GetCertificate(string certString)
    {
      int splitPos = certString.IndexOf(".");
      if (splitPos == -1)
        throw new ArgumentException("Invalid certificate string.");
      
      string storeLocation = certString.Substring(0, splitPos++);
      string subject       = certString.Substring(splitPos, certString.Length - splitPos);
      
      if (storeLocation == "" || subject == "")
        throw new ArgumentException("Invalid certificate string.");
      
      CertificateStore certStore = new CertificateStore(storeLocation);

      Certificate result = certStore.Find(subject);
      if (result == null)
        throw new Exception("Certificate is not found.");
      return result;
    }

    public override void ApplySslMode(bool useSSL)
    {
      // Repeating the current mode is a no-op, so the stream's context is replaced only on an
      // actual switch.
      if (sslEnabled == useSSL)
        return;

      SslContext context;
      if (useSSL)
      {
        sslContext.SetRole(SslContextRole.Client);
        // The callback is registered only when a client certificate was loaded before this call.
        if (clientCertificate != null)
        {
          sslContext.AddCertificate(
            new CertificateValidationCallback(this.AssignSSLCertificate));
        }
        // Remote verification is enabled only when at least one CA certificate was loaded;
        // otherwise no certificate check is set.
        if (caCertificates != null && caCertificates.Length != 0)
        {
          sslContext.SetCertCheck(ClientCertificateMode.SelfIssued);
          sslContext.AddVerificationCheck(
            new RemoteCertificateValidator(this.VerifyCertificateDynamic));
        }
        else
        {
          sslContext.SetCertCheck(ClientCertificateMode.None);
        }
        context = sslContext;
      }
      else
      {
        // Disabling TLS swaps in the pass-through context rather than removing the stream.
        context = passThroughContext;
      }
      sslStream.GetSSLStream().AssignSecurityContext(context);
      sslEnabled = useSSL;
    }

    public void InitializeCrypto()
    {
      CryptoSettings.Init();
    }

    /// <summary>
    /// Adds every loaded CA certificate as a root of the remote certificate's chain, then looks up
    /// its issuer in that chain's store. The certificate is accepted only when the lookup returns a
    /// non-zero handle and chainLen comes back as 0; any other outcome throws with
    /// CertificateUnknown.
    /// </summary>
    private void VerifyCertificateDynamic(
            SslConnection sender, Certificate certificate, CertificateChainPolicy chain, SslPolicyErrors result)
    {
      foreach (Certificate cert in caCertificates)
        certificate.Chain.AddRootCertificate(cert);

      int chainLen = 3;
      if (CertificateApi.CertGetIssuerCertificateFromStore(certificate.Chain.CertStore,
        certificate.Handle, IntPtr.Zero, ref chainLen) != IntPtr.Zero && chainLen == 0)
      {
        return;
      }

      throw new SslException(SslErrorCode.CertificateUnknown, "Verification check of remote certificate failed.");
    }

    private void AssignSSLCertificate(
      SslConnection sender, CertificateVerificationContext result, CertificateSelection clientContext)
    {
      // Hands the certificate loaded by LoadClientCertificate to the handshake.
      clientContext.SSLCertificate = clientCertificate;
    }

    /// <summary>
    /// Reads a colon-separated list from left to right. "ALL" adds every algorithm, "-X" clears X's
    /// bits and any other entry adds them. So "ALL:-RC4" gives All without RC4_128 and RC4_56, and
    /// "AES:DES" gives AES256 | DES56. A null string gives All, and NoNull is always added.
    /// </summary>
    private CipherAlgorithm GetCipherStrength(string CipherModeString)
    {
      if (Strings.IsNull(CipherModeString))
        return CipherAlgorithm.All;

      CipherAlgorithm result = CipherAlgorithm.None;
      string[] algorithms = CipherModeString.Split(new char[] { ':' });
      foreach (string item in algorithms)
      {
        string cipherMode = item.Trim();
        if (cipherMode == "ALL")
        {
          result = result | CipherAlgorithm.All;
        }
        else if (cipherMode[0] == '-')
        {
          result = result & (CipherAlgorithm.All ^ GetCipherAlgorithm(cipherMode));
        }
        else
        {
          result = result | GetCipherAlgorithm(cipherMode);
        }
      }
      return CipherAlgorithm.NoNull | result;
    }

    private CipherAlgorithm GetCipherAlgorithm(string cipherModeString)
    {
      // One leading sign is dropped and the name is trimmed. Bare names pick the listed variant:
      // "RC4" yields both RC4_128 and RC4_56. Unknown names throw ArgumentException.
      if (cipherModeString.StartsWith("+") || cipherModeString.StartsWith("-"))
      {
        cipherModeString = cipherModeString.Substring(1, cipherModeString.Length - 1);
      }
      cipherModeString = cipherModeString.Trim();
      switch (cipherModeString)
      {
        case "DES(40)":
          return CipherAlgorithm.DES40;
        case "DES(56)":
        case "DES":
          return CipherAlgorithm.DES56;
        case "3DES(168)":
        case "3DES":
          return CipherAlgorithm.TripleDES128;
        case "AES(128)":
          return CipherAlgorithm.AES128;
        case "AES(256)":
        case "AES":
          return CipherAlgorithm.AES256;
        case "RC4(40)":
          return CipherAlgorithm.RC4_40;
        case "RC4(128)":
        case "RC4":
          return CipherAlgorithm.RC4_128 | CipherAlgorithm.RC4_56;
        case "RC2(40)":
        case "RC2":
          return CipherAlgorithm.RC2_128;
        case "None":
        case "Fortezza":
        case "IDEA":
        default:
          throw new ArgumentException(String.Format("'{0}' ciphering algorithm  is not supported.", cipherModeString));
      }
    }

    public override void SetCipherSuites(string cipherModeString)
    {
      sslContext.SetCipherStrength(
        CipherAlgorithm.NoNull | GetCipherStrength(cipherModeString));
    }

    public ConnectionProvider ConnectionProvider
    {
      get { return connectionProvider; }
    }
    #endregion
    
  }
  
  #endregion
}
