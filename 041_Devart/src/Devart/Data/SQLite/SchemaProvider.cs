using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using Devart.Common;

namespace Devart.Data.SQLite
{
  internal class SQLiteErrorKeys : ResourceStrings
  {
    internal const string InvalidAutoVacuum = "InvalidAutoVacuum";
    internal const string InvalidLocking = "InvalidLocking";
    internal const string InvalidSynchronous = "InvalidSynchronous";
    internal const string InvalidTempStore = "InvalidTempStore";
    internal const string InvalidWalCheckpoint = "InvalidWALCheckpoin";
    internal const string InvalidEncryption = "InvalidEncryption";
    internal const string InvalidDateTimeFormat = "InvalidDateTimeFormat";
    internal const string InvalidForeignKeyConstraints = "InvalidForeignKeyConstraints";
    internal const string InvalidSecureDelete = "InvalidSecureDelete";
    internal const string Int16TypeName = "int16";
    internal const string IntTypeName = "int";
    internal const string Int64TypeName = "int64";
    internal const string BlobTypeName = "blob";
    internal const string DateTimeTypeName = "datetime";
    internal const string TimeTypeName = "time";
    internal const string GuidTypeName = "guid";
    internal const string DoubleTypeName = "double";
    internal const string NullTypeName = "null";
    internal const string TextTypeName = "text";
    internal const string ParameterMissing = "ParameterMissing";

    public SQLiteErrorKeys()
    {
    }
  }
}

namespace Devart.Data.Internal.PartnerService
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [XmlTypeAttribute(Namespace = "urn:fault.partner.soap.sforce.com")]
  public class LoginFault : global::Devart.Data.Internal.PartnerService.ApiFault
  {
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [XmlIncludeAttribute(typeof(MalformedQueryFault))]
  [XmlIncludeAttribute(typeof(InvalidQueryLocatorFault))]
  [XmlIncludeAttribute(typeof(InvalidFieldFault))]
  [XmlIncludeAttribute(typeof(ApiQueryFault))]
  [XmlIncludeAttribute(typeof(InvalidNewPasswordFault))]
  [DesignerCategory("code")]
  [XmlIncludeAttribute(typeof(UnexpectedErrorFault))]
  [XmlIncludeAttribute(typeof(InvalidSObjectFault))]
  [XmlIncludeAttribute(typeof(InvalidIdFault))]
  [XmlIncludeAttribute(typeof(MalformedSearchFault))]
  [XmlIncludeAttribute(typeof(LoginFault))]
  [XmlIncludeAttribute(typeof(InvalidOldPasswordFault))]
  [XmlTypeAttribute(Namespace = "urn:fault.partner.soap.sforce.com")]
  public class ApiFault : object, INotifyPropertyChanged
  {

    private global::Devart.Data.Internal.PartnerService.ExceptionCode exceptionCodeField;

    private string exceptionMessageField;

    private global::Devart.Data.Internal.PartnerService.ExtendedErrorDetails[] extendedErrorDetailsField;

    [XmlElementAttribute(Order = 0)]
    public global::Devart.Data.Internal.PartnerService.ExceptionCode exceptionCode {
      get { return exceptionCodeField; }
      set {
        exceptionCodeField = value;
        RaisePropertyChanged("exceptionCode");
      }
    }

    [XmlElementAttribute(Order = 1)]
    public string exceptionMessage {
      get { return exceptionMessageField; }
      set {
        exceptionMessageField = value;
        RaisePropertyChanged("exceptionMessage");
      }
    }

    [XmlElementAttribute("extendedErrorDetails", Order = 2, IsNullable = true)]
    public global::Devart.Data.Internal.PartnerService.ExtendedErrorDetails[] extendedErrorDetails {
      get { return extendedErrorDetailsField; }
      set {
        extendedErrorDetailsField = value;
        RaisePropertyChanged("extendedErrorDetails");
      }
    }

    #region INotifyPropertyChanged members
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged(string propertyName) {
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if ((propertyChanged != null)) {
        propertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
  public class ExtendedErrorDetails : object, INotifyPropertyChanged
  {

    private global::Devart.Data.Internal.PartnerService.ExtendedErrorCode extendedErrorCodeField;

    private System.Xml.XmlElement[] anyField;

    [XmlElementAttribute(Order = 0)]
    public global::Devart.Data.Internal.PartnerService.ExtendedErrorCode extendedErrorCode {
      get { return extendedErrorCodeField; }
      set {
        extendedErrorCodeField = value;
        RaisePropertyChanged("extendedErrorCode");
      }
    }

    [XmlAnyElementAttribute(Namespace = "urn:partner.soap.sforce.com", Order = 1)]
    public System.Xml.XmlElement[] Any {
      get { return this.anyField; }
      set {
        anyField = value;
        RaisePropertyChanged("Any");
      }
    }

    #region INotifyPropertyChanged members
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged(string propertyName) {
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if ((propertyChanged != null)) {
        propertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion
  }
}
