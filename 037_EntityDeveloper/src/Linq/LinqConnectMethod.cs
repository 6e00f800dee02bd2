/*
 * Computes the return type for a model method from its method type. Non-query methods return int,
 * and scalar methods return the nullable form of the return type. Procedure and function wrappers
 * return a query or single-result type over the named result class. Multiple-result wrappers
 * return IMultipleResults, and any other kind throws.
 */
using System;
using System.Linq;
using System.Data.Linq;
using EntityDeveloper;

namespace EntityDeveloper.Linq
{
  /// <summary>
  /// Represents a LINQ to Connect method.
  /// </summary>
  public class LinqConnectMethod : LinqMethod
  {
    /// <summary>
    /// Initializes a new instance of a LinqConnectMethod.
    /// </summary>
    public LinqConnectMethod(){
    }

    public override Type GetReturnSignature()
    {
      string outputType;
      string modelNamespace;
      switch (MethodType){
        case MethodType.NonQuery:
          return typeof (int);
        case MethodType.Scalar:
          // The scalar result is made nullable so a null from the database can be represented.
          return TypeHelpers.MakeNullable(TypeHelpers.GetFakeType(ReturnType.ToString()));
        case MethodType.SprocWrapper:
        case MethodType.FunctionWrapper:
          outputType = ((ModelObjectBase)ReturnType).Name;
          // Falls back to the model name when the context has no namespace of its own.
          modelNamespace = string.IsNullOrEmpty(((LinqContextModel) Model).ContextNamespace) ? Model.Name : ((LinqContextModel) Model).ContextNamespace;
          // Qualifies the name only when the namespaces differ. A result class in namespace A.B
          // under a model namespace C yields "A.B.Name".
          if (modelNamespace != ((BaseClass)ReturnType).NamespaceUsed)
            outputType = ((BaseClass)ReturnType).NamespaceUsed + "." + outputType;
          // Pipelined methods are composable, so they return IQueryable<T>; others return
          // ISingleResult<T>.
          if (this.Pipelined)
            return typeof (IQueryable<>).MakeGenericType(new Type[]{TypeHelpers.GetFakeType(outputType)});
          return typeof (ISingleResult<>).MakeGenericType(new Type[]{TypeHelpers.GetFakeType(outputType)});
        case MethodType.MultipleSprocWrapper:
          return typeof (IMultipleResults);
        default:
          throw new InvalidOperationException();
      }
    }

    [System.ComponentModel.Browsable(false)]
    internal LinqConnectContextModel ContextModel
    {
      get{
        // Returns null when the stored context model is not a LinqConnectContextModel.
        return contextModel as LinqConnectContextModel;
      }
      set{
        contextModel = value;
      }
    }
  }
}
