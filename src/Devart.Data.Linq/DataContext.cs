using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Devart.Data.Linq.Mapping;

namespace Devart.Data.Linq
{
  // The data context of a LinqConnect model: the connection, the provider the context type names (ProviderAttribute)
  // and the tables of its entity classes.
  public class DataContext : IDisposable
  {
    private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();
    private DataProvider provider;
    private IDbConnection connection;
    private readonly string connectionString;

    /// <summary>
    /// The provider makes the connection from this string; without a provider the context has none.
    /// </summary>
    public DataContext(string connection)
    {
      connectionString = connection;
      CreateProvider(null);
    }

    public DataContext(IDbConnection connection)
    {
      this.connection = connection;
      connectionString = connection.ConnectionString;
      CreateProvider(connection);
    }

    public TextWriter Log { get; set; }

    public IDbConnection Connection
    {
      get { return connection; }
    }

    /// <summary>
    /// One Table per entity class is made on first request, and later calls give the same instance.
    /// </summary>
    public Table<TEntity> GetTable<TEntity>() where TEntity : class
    {
      object table;
      if (!tables.TryGetValue(typeof(TEntity), out table))
        tables[typeof(TEntity)] = table = new Table<TEntity>(this);
      return (Table<TEntity>)table;
    }

    /// <summary>
    /// After the first call provider is null, so a second Dispose does nothing. The connection is
    /// closed only if the provider's manager opened it.
    /// </summary>
    public void Dispose()
    {
      if (provider != null)
        provider.Dispose();
      provider = null;
      tables.Clear();
    }

    // The provider named on the context type is made and initialized with the connection.
    private void CreateProvider(IDbConnection dbConnection)
    {
      // inherit is true, so a ProviderAttribute on a base context class also applies to derived
      // ones. With none, there is no provider and Connection stays as given.
      ProviderAttribute attribute = (ProviderAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ProviderAttribute), true);
      if (attribute == null)
        return;
      provider = (DataProvider)Activator.CreateInstance(attribute.Type);
      // The provider's Initialize tells an IDbConnection from a connection string by its type.
      provider.InitializeProvider((object)dbConnection ?? connectionString);
      if (connection == null)
        connection = provider.Connection;
    }
  }

  // The rows of one entity class; a LINQ query on it is an expression the context's provider translates.
  public sealed class Table<TEntity> : IQueryable<TEntity>, IQueryProvider where TEntity : class
  {
    private readonly DataContext context;

    internal Table(DataContext context)
    {
      this.context = context;
    }

    public DataContext Context { get { return context; } }

    Type IQueryable.ElementType { get { return typeof(TEntity); } }

    /// <summary>
    /// The query root is a constant holding the table, and Queryable operators wrap calls around
    /// it.
    /// </summary>
    Expression IQueryable.Expression { get { return Expression.Constant(this); } }

    IQueryProvider IQueryable.Provider { get { return this; } }

    IQueryable IQueryProvider.CreateQuery(Expression expression)
    {
      Type element = TypeOfElements(expression.Type);
      return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(element), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { this, expression }, null);
    }

    IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression)
    {
      return new Query<TElement>(this, expression);
    }

    /// <summary>
    /// A table's queries use the table as their provider, so enumerating a table or any query built
    /// on it always ends here and throws.
    /// </summary>
    object IQueryProvider.Execute(Expression expression)
    {
      throw new NotSupportedException("Running a query needs the provider's query translator, which this runtime does not hold.");
    }

    TResult IQueryProvider.Execute<TResult>(Expression expression)
    {
      return (TResult)((IQueryProvider)this).Execute(expression);
    }

    public IEnumerator<TEntity> GetEnumerator()
    {
      return ((IQueryProvider)this).Execute<IEnumerable<TEntity>>(Expression.Constant(this)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private static Type TypeOfElements(Type sequence)
    {
      // For IQueryable<Order> this gives Order, and for string it gives char. A type that is not a
      // sequence is returned as it is.
      Type enumerable = sequence.IsGenericType && sequence.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? sequence : sequence.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
      return enumerable != null ? enumerable.GetGenericArguments()[0] : sequence;
    }

    private sealed class Query<TElement> : IQueryable<TElement>
    {
      private readonly IQueryProvider provider;
      private readonly Expression expression;

      public Query(IQueryProvider provider, Expression expression)
      {
        this.provider = provider;
        this.expression = expression;
      }

      public Type ElementType { get { return typeof(TElement); } }
      public Expression Expression { get { return expression; } }
      public IQueryProvider Provider { get { return provider; } }

      public IEnumerator<TElement> GetEnumerator()
      {
        return provider.Execute<IEnumerable<TElement>>(expression).GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }
  }

  // The result of a mapped function call (marks the context's function methods).
  public interface IFunctionResult
  {
    object ReturnValue { get; }
  }
}
