/*
 * Holds a data provider name and a connection string. Each actual change raises PropertyChanging
 * before it and PropertyChanged after it, so bound editors can react. Both strings read back as
 * empty instead of null. The provider description and runtime class name are looked up through
 * ProvidersManager on every read rather than stored.
 */
using System;
using System.ComponentModel;
using EntityDeveloper;

namespace EntityDeveloper
{
  public class Connection: INotifyPropertyChanging, INotifyPropertyChanged
  {
    private string providerName;
    private string connectionString = string.Empty;

    public Connection()
    {
      this.providerName = string.Empty;
      this.connectionString = string.Empty;
    }

    [Browsable(false)]
    [Description("The name of data provider used by this connection.")]
    [DefaultValue("")]
    [DisplayName("Provider Name")]
    [RefreshProperties(RefreshProperties.Repaint)]
	public string ProviderName
	{
	  get
	  {
		// The setter accepts null, so the getter maps null to empty and callers can compare
		// against string.Empty without a null check.
		if (this.providerName == null)
		  return string.Empty;
		return this.providerName;
	  }
	  set
	  {
		// Assigning an equal value raises no events, and the changing event fires while the old
		// value is still readable.
		if (this.providerName != value)
		{
		  this.SendPropertyChanging("ProviderName");
		  this.providerName = value;
		  this.SendPropertyChanged("ProviderName");
		}
	  }
	}

    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Description("Connection string for data context.")]
	[DisplayName("Connection String")]
	[Browsable(false)]
	public string ConnectionString
	{
	  get
	  {
		if (this.connectionString == null)
		  return string.Empty;
		return this.connectionString;
	  }
	  set
	  {
		if (this.connectionString != value)
		{
		  this.SendPropertyChanging("ConnectionString");
		  this.connectionString = value;
		  this.SendPropertyChanged("ConnectionString");
		}
	  }
	}

    [Browsable(false)]
    public string ProviderDescription
    {
        get
        {
            // Reads the raw field and falls back to the provider name itself when the provider is
            // not supported.
            if (ProvidersManager.IsSupportProvider(providerName, false))
                return ProvidersManager.GetVendor(this.providerName, "").Description;
            else
                return providerName;
        }
    }

    [Browsable(false)]
    public string RuntimeProviderName
    {
        get
        {
            // An unsupported provider yields an empty class name rather than its own name.
            if (ProvidersManager.IsSupportProvider(providerName, false))
                return ProvidersManager.GetVendor(this.providerName, "").LinqConnectClassName;
            else
                return string.Empty;
        }
    }

    public override string ToString()
    {
        // Returns empty only when both properties are empty. Otherwise, with ConnectionString
        // "Data Source=db", the result is the provider description followed by "(Data Source=db)".
        if (this.ProviderName == string.Empty && this.ConnectionString == string.Empty)
            return string.Empty;
        else
            return string.Format("{0}({1})", this.ProviderDescription, this.ConnectionString);
    }

	public event PropertyChangingEventHandler PropertyChanging;
	public event PropertyChangedEventHandler PropertyChanged;

	protected virtual void SendPropertyChanging(string propertyName)
	{
	  if (this.PropertyChanging != null)
		this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
	}

	protected virtual void SendPropertyChanged(string propertyName)
	{
	  if (this.PropertyChanged != null)
		this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
	}
  }
}
