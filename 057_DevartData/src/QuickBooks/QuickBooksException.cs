using System;
using System.Data.Common;
using System.Runtime.Serialization;
#if NETSTANDARD || NETCOREAPP
using System.Security;
#endif

namespace Devart.Data.QuickBooks
{
  /// <summary>
  /// Represents an exception that is thrown when an error in QuickBooks occurs.
  /// </summary>
  [Serializable]
  public sealed class QuickBooksException : DbException
  {
    internal QuickBooksException(string message, Exception innerException) : base(message, innerException)
    {
    }

    internal QuickBooksException(string message) : base(message)
    {
			ErrorType = "Unexpected";
    }

		internal QuickBooksException(string message, string errorType) : base(message)
		{
			ErrorType = errorType;
		}
		
		internal QuickBooksException(string message, string errorType, QuickBooksErrorCollection errors) : this(message, errorType)
		{
			Errors = errors;
		}

		internal QuickBooksException(SerializationInfo si, StreamingContext context) :
		  base(si, context)
		{
			ErrorType = si.GetString("errortype");
			Errors = (QuickBooksErrorCollection)si.GetValue("errors", typeof(QuickBooksErrorCollection));
		}

    public string ErrorType { get; private set; }

    public QuickBooksErrorCollection Errors { get; private set; }

#if !SILVERLIGHT
#if !(NETSTANDARD || NETCOREAPP)
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
#endif
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("errortype", ErrorType, typeof(string));
      info.AddValue("errors", Errors, typeof(QuickBooksErrorCollection));
    }
#endif
  }

	#region QuickBooksErrorsCollection
	/// <summary>
	/// Implements a collection of QuickBooks errors.
	/// </summary>
	[Serializable]
	public class QuickBooksErrorCollection : System.Collections.ICollection, System.Runtime.Serialization.ISerializable
	{
		private System.Collections.ArrayList errors;
		internal QuickBooksErrorCollection()
		{
			this.errors = new System.Collections.ArrayList();
		}
		internal QuickBooksErrorCollection(QuickBooksError[] errs) : this()
		{ 
			this.errors.AddRange(errs);
		}

		internal QuickBooksErrorCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : this()
		{
			this.errors = (System.Collections.ArrayList)info.GetValue("errors", typeof(System.Collections.ArrayList));
		}
		/// <summary>
		/// Gets the <see cref="QuickBooksError"/> instance specified by the index.
		/// </summary>
		public QuickBooksError this[int index]
		{ 
			get { return (QuickBooksError)this.errors[index]; }
		}
		#region ICollection Members
		/// <summary>
		/// Copies the QuickBooksErrorCollection elements to the existing one-dimensional Array, starting at the specified Array index.
		/// </summary>
		public void CopyTo(System.Array array, int index)
		{ 
			this.errors.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the number of elements actually contained in the QuickBooksErrorCollection.
		/// </summary>
		public int Count
		{
			get { return this.errors.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether access to the QuickBooksErrorCollection is synchronized (thread-safe).
		/// </summary>
		public bool IsSynchronized
		{
			get { return this.errors.IsSynchronized; }
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the QuickBooksErrorCollection.
		/// </summary>
		public object SyncRoot
		{
			get { return this.errors.SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that can iterate through QuickBooksErrorCollection.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.errors.GetEnumerator();
		}


#if !SILVERLIGHT
#if !(NETSTANDARD || NETCOREAPP)
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
#endif
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("errors", this.errors, typeof(System.Collections.ArrayList));
		}
#endif

		#endregion

		internal int AddError(QuickBooksError error)
		{
			return this.errors.Add(error);
		}
	}
	#endregion QuickBooksErrorCollection

	#region QuickBooksError
	/// <summary>
	/// Provides detailed information about QuickBooks error.
	/// </summary>
	[Serializable]
	public class QuickBooksError : System.Runtime.Serialization.ISerializable
	{ 
		private int code;
		private string message;
		private string detail;
		private string field;

		internal QuickBooksError(int codeArg, string messageArg, string detailArg, string fieldArg)
		{ 
			this.Code = codeArg;
			this.Message = messageArg;
			this.Detail = detailArg;
			this.Field = fieldArg;
		}

		internal QuickBooksError(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
      Code = info.GetInt32("code");
      Message = info.GetString("message");
      Detail = info.GetString("detail");
			Field = info.GetString("field");
		}
		/// <summary>
		/// Gets the numeric code of the error. 
		/// </summary>
		public int Code
		{ 
			get { return this.code; }
			private set { this.code = value; }
		}
		/// <summary>
		/// Gets the message of the error. 
		/// </summary>
		public string Message
		{
			get { return this.message; }
			private set { this.message = value; }
		}
		/// <summary>
		/// Gets the detailed additional description of the error.
		/// </summary>
		public string Detail
		{
			get { return this.detail; }
			private set { this.detail = value; }
		}
		/// <summary>
		/// Gets the name of the erroneous field.
		/// </summary>
		public string Field
		{
			get { return this.field; }
			private set { this.field = value; }
		}

		/// <summary>
		/// Returns the string that represents current instance.
		/// </summary>
		public override string ToString()
		{
			return this.Message;
		}
#if !SILVERLIGHT
#if !(NETSTANDARD || NETCOREAPP)
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
#endif
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("code", Code, typeof(int));
			info.AddValue("message", Message, typeof(string));
			info.AddValue("detail", Detail, typeof(string));
			info.AddValue("field", Field, typeof(string));
		}
#endif
	}
#endregion QuickBooksError
}
