/*
 * Works out the .NET type that a LINQ method's generated call returns, based on its MethodType,
 * and exposes its context model as an MsLinqContextModel. Rowset methods return IQueryable or
 * ISingleResult of the result class. The class name is namespace-qualified only when its namespace
 * differs from the context's.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Linq;
using EntityDeveloper.Common;

namespace EntityDeveloper.Linq
{
    public class MsLinqMethod : LinqMethod
    {
        public MsLinqMethod()
        {
        }

        public override System.Type GetReturnSignature()
        {
            switch (MethodType)
            {
                case MethodType.None:
                    return typeof(int);      // ExecuteNonQuery        
                case MethodType.SPA:
                    // The type is built from ReturnType's name text and made nullable, because a
                    // scalar call can return no value.
                    return TypeHelpers.MakeNullable(TypeHelpers.GetFakeType(ReturnType.ToString()));   // ExecuteScalar
                case MethodType.SPRS:
                case MethodType.TVFRS:
                    {
                        string returnType = ((BaseClass)ReturnType).Name;

                        // Falls back to the model name when ContextNamespace is null or empty.
                        string contextNamespace = !string.IsNullOrEmpty(((LinqContextModel)Model).ContextNamespace) ? ((LinqContextModel)Model).ContextNamespace : Model.Name;
                        // Complex types count as living in the context namespace, so their names
                        // are never qualified.
                        string returnTypeNamespace = (ReturnType is ComplexType) ? contextNamespace : ((BaseClass)ReturnType).NamespaceUsed;

                        // Example: with context namespace A and entity Order in namespace B, the
                        // name becomes B.Order; if both are A, it stays Order.
                        if (contextNamespace != returnTypeNamespace)
                        {
                            returnType = ((BaseClass)ReturnType).NamespaceUsed + "." + returnType;
                        }

                        // Pipelined methods return a composable IQueryable; other rowset methods
                        // return ISingleResult.
                        if (Pipelined)
                            return typeof(IQueryable<>).MakeGenericType(new System.Type[] { TypeHelpers.GetFakeType(returnType) });
                        else
                            return typeof(ISingleResult<>).MakeGenericType(new System.Type[] { TypeHelpers.GetFakeType(returnType) });
                    }
                case MethodType.SPMRS:
                    return typeof(IMultipleResults);
                default:
                    throw new InvalidOperationException();
            }
        }

        [Browsable(false)]
        internal MsLinqContextModel ContextModel
        {
            // The as cast returns null when the stored model is not an MsLinqContextModel.
            get { return contextModel as MsLinqContextModel; }
            set { contextModel = value; }
        }
    }

}
