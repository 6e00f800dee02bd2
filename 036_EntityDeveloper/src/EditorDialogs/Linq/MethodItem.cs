/*
 * Wraps a model method as a combo box item whose text is the method signature, and shows a null
 * method as "(None)".
 */
namespace EntityDeveloper.EditorDialogs.Linq
{
  using EntityDeveloper;

  internal class MethodItem
  {
    private Method method;

    public MethodItem(Method method)
    {
      this.method = method;
    }

    public override string ToString()
    {
      if (this.method != null)
      {
        return this.method.MethodSignature;
      }
      return "(None)";
    }

    public Method Method
    {
      get
      {
        return this.method;
      }
    }
  }
}
