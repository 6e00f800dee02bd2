/*
 * Holds a .NET type together with its length details: whether it is long, whether its length is
 * fixed, and the length itself, each as a plain get/set property with no checks.
 */
using System;


namespace EntityDeveloper.NHibernate {

  public class DataTypeInfo {
    #region Fields

    private Type dataType;

    private bool isLong;

    private bool isFixedLength;

    private int length;

    #endregion

    public DataTypeInfo() {
    }

    #region Properties
    public Type DataType {
      get { return dataType; }

      set { dataType = value; }
    }

    public bool IsLong {
      get { return isLong; }

      set { isLong = value; }
    }

    public bool IsFixedLength {
      get { return isFixedLength; }

      set { isFixedLength = value; }
    }

    public int Length {
      get { return length; }

      set { length = value; }
    }

    #endregion
  }

}
