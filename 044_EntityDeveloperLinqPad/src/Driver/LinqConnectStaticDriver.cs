/*
 * Adapts LinqConnect data contexts to LINQPad as a static driver: it describes the connection,
 * builds the context from a custom connection string and provider when both are set, routes
 * generated SQL to the query window and disposes the context afterwards. GetSchema reflects over
 * the user's context type, turning generic properties that pass the Table<> check into explorer
 * nodes whose children are columns or links to other tables, and FunctionAttribute methods into a
 * sorted "Methods" category. GetContextConstructorParameters and GetContextConstructorArguments
 * test the same condition, so the declared parameter list and the argument array stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LINQPad;
using LINQPad.Extensibility.DataContext;
using Devart.Data.Linq;
using Devart.Data.Linq.Entity;
using Devart.Data.Linq.Mapping;
using EntityDeveloper.Linq;
using System.IO;

namespace EntityDeveloper.LinqPad.Driver
{
	public class LinqConnectStaticDriver : StaticDataContextDriver
	{
		public LinqConnectStaticDriver()
		{
			// Runs once per driver instance, before LINQPad calls any of the overrides below.
			AssemblyResolver.Subcribe();
		}

		#region Public Members

		public override string Name
		{
			get { return "Devart LinqConnect"; }
		}

		public override string Author
		{
			get { return "Devart"; }
		}

		public override Version Version
		{
			// Read from the loaded assembly that defines DataContext, so the reported version
			// follows the installed LinqConnect build.
			get { return typeof(DataContext).Assembly.GetName().Version; }
		}

		public override string GetConnectionDescription(IConnectionInfo cxInfo)
		{
			return cxInfo.CustomTypeInfo.GetCustomTypeDescription();
		}

		public override void InitializeContext(IConnectionInfo cxInfo, object context, QueryExecutionManager executionManager)
		{
			DataContext dataContext = context as DataContext;
			// Contexts that are not DataContext instances run without SQL logging.
			if (dataContext != null)
			{
				dataContext.Log = executionManager.SqlTranslationWriter;
			}
		}

		public override object[] GetContextConstructorArguments(IConnectionInfo r)
		{
			// Both values must be non-empty; otherwise the base constructor handling applies. The
			// vendor's connection becomes the single argument matching the "connection" descriptor
			// declared below.
			if (!string.IsNullOrEmpty(r.DatabaseInfo.CustomCxString) && !string.IsNullOrEmpty(r.DatabaseInfo.Provider))
			{
				Vendor vendor = ProvidersManager.GetVendor(
					r.DatabaseInfo.Provider,
					r.DatabaseInfo.CustomCxString);
				return new object[] { vendor.Connection };
			}

			return base.GetContextConstructorArguments(r);
		}

		public override ParameterDescriptor[] GetContextConstructorParameters(IConnectionInfo r)
		{
			if (!string.IsNullOrEmpty(r.DatabaseInfo.CustomCxString) && !string.IsNullOrEmpty(r.DatabaseInfo.Provider))
			{
				return
				  new[]
				  {
					new ParameterDescriptor("connection", "System.Data.IDbConnection")
				  };
			}

			return base.GetContextConstructorParameters(r);
		}

		public override IEnumerable<string> GetAssembliesToAdd(IConnectionInfo cxInfo)
		{
			List<string> assemblies = new List<string>();

			// LoadWithPartialName returns null instead of throwing when nothing matches, hence the
			// explicit check.
			Assembly dcAssembly = Assembly.LoadWithPartialName("Devart.Data.Linq");
			if (dcAssembly == null)
			{
				throw new EDApplicationException(string.Format("Could not load file or assembly '{0}' or one of its dependencies. The system cannot find the file specified.", "Devart.Data.Linq"));
			}
			assemblies.Add(dcAssembly.Location);
			return assemblies;
		}

		public override void TearDownContext(IConnectionInfo cxInfo, object context,
			QueryExecutionManager executionManager, object[] constructorArguments)
		{
			DataContext dataContext = context as DataContext;
			if (dataContext != null)
			{
				try
				{
					// Any exception from Dispose is swallowed so teardown cannot fail a query that
					// already finished.
					dataContext.Dispose();
				}
				catch
				{
				}
			}
		}

		public override bool ShowConnectionDialog(IConnectionInfo cxInfo, bool isNewConnection)
		{
			try
			{
				// A FileNotFoundException from setup or dialog construction is reported as a
				// missing or broken driver installation.
				DriverSetup.Initialize();
				StaticConnectionDialog dlg = new StaticConnectionDialog(cxInfo, new LinqConnectModelDescriptor());
				return dlg.ShowDialog() == DialogResult.OK;
			}
			catch (FileNotFoundException)
			{
				throw new ApplicationException("Devart LinqConnect driver is not installed or is installed incorrectly.");
			}
		}

		public override List<ExplorerItem> GetSchema(IConnectionInfo cxInfo, Type customType)
		{
			var propertyTables =
				from p in customType.GetProperties()
				where p.PropertyType.IsGenericType
					  && typeof(Table<>).IsAssignableFrom(p.PropertyType.GetGenericTypeDefinition())
				select new ExplorerItem(p.Name, ExplorerItemKind.QueryableObject, ExplorerIcon.Table)
				{
					DragText = p.Name,
					IsEnumerable = true,
					ToolTipText = FormatTypeName(p.PropertyType, false),
					Tag = p.PropertyType.GetGenericArguments().FirstOrDefault()
				};

			// Materialized once so the same ExplorerItem instances serve as both top-level nodes
			// and hyperlink targets; re-enumerating the query would create new items.
			var allTables = propertyTables.ToList();

			// Keyed by entity type (stored in Tag), letting GetPropertyDescription recognise
			// properties that point at other tables.
			var tableTypeLookup = allTables.ToLookup(t => t.Tag as Type);

			foreach (var table in allTables)
			{
				// Children are ordered by their ExplorerItemKind value, grouping columns,
				// reference links and collection links together.
				table.Children =
					(from p in ((Type)table.Tag).GetProperties()
					 let description = GetPropertyDescription(tableTypeLookup, p)
					 orderby description.Kind
					 select description)
					.ToList();
			}

			// Sorting happens after links are built; the lookup holds item references, so order
			// does not matter there.
			allTables = allTables.OrderBy(t => t.Text).ToList();

			var sprocMethods = new List<ExplorerItem>();
			foreach (MethodInfo method in customType.GetMethods().Where(m => m.GetCustomAttributes(true).Any(a => a is FunctionAttribute)))
			{
				// A void return gives Procedure; a generic return whose definition passes the
				// IFunctionResult check gives Scalar; everything else is MultipleResults.
				MethodType methodType =
					method.ReturnType == typeof(void)
						? MethodType.Procedure
						: method.ReturnType.IsGenericType && typeof(IFunctionResult).IsAssignableFrom(method.ReturnType.GetGenericTypeDefinition())
							? MethodType.Scalar
							: MethodType.MultipleResults;

				ExplorerItem sproc =
					new ExplorerItem(
						method.Name,
						ExplorerItemKind.QueryableObject,
						methodType == MethodType.Scalar
							? ExplorerIcon.TableFunction
							: methodType == MethodType.MultipleResults
								? ExplorerIcon.ScalarFunction
								: ExplorerIcon.StoredProc)
					{
						DragText = method.Name,
						ToolTipText = method.ToString(),
						IsEnumerable = methodType == MethodType.Scalar
					};

				sproc.Children = new List<ExplorerItem>();
				foreach (var sprocParam in method.GetParameters())
				{
					var sprocParamDescription =
						new ExplorerItem(
							sprocParam.Name,
							ExplorerItemKind.Parameter,
							ExplorerIcon.Parameter)
						{
							DragText = sprocParam.Name,
							ToolTipText = sprocParam.Name
						};

					sproc.Children.Add(sprocParamDescription);
				}

				sprocMethods.Add(sproc);
			}

			// The category is added only when at least one function exists, and after sorting, so
			// it always comes last.
			if (sprocMethods.Count > 0)
			{
				ExplorerItem methodsRoot =
					new ExplorerItem(
						"Methods",
						ExplorerItemKind.Category,
						ExplorerIcon.Box)
					{
						Children = sprocMethods.OrderBy(s => s.Text).ToList()
					};
				allTables.Add(methodsRoot);
			}

			return allTables;
		}

		private ExplorerItem GetPropertyDescription(ILookup<Type, ExplorerItem> tableTypeLookup, PropertyInfo p)
		{
			// The property's type is itself a table entity, so it becomes a many-to-one link to
			// that table's node.
			if (tableTypeLookup.Contains(p.PropertyType))
			{
				return new ExplorerItem(p.Name, ExplorerItemKind.ReferenceLink, ExplorerIcon.ManyToOne)
				{
					HyperlinkTarget = tableTypeLookup[p.PropertyType].First(),
					ToolTipText = FormatTypeName(p.PropertyType, true)
				};
			}

			// A string property implements IEnumerable<char>, so it reaches this branch but falls
			// through unless char were a table entity type.
			var interfaceType = p.PropertyType.GetInterface("System.Collections.Generic.IEnumerable`1");

			if (interfaceType != null)
			{
				var elementType = interfaceType.GetGenericArguments()[0];
				if (tableTypeLookup.Contains(elementType))
				{
					return new ExplorerItem(p.Name, ExplorerItemKind.CollectionLink, ExplorerIcon.OneToMany)
					{
						HyperlinkTarget = tableTypeLookup[elementType].First(),
						ToolTipText = FormatTypeName(p.PropertyType, false),
					};
				}
			}

			var column = p.GetCustomAttributes(true).OfType<ColumnAttribute>().FirstOrDefault();

			// Any other property is a column; the label appends its formatted type, and a
			// primary-key ColumnAttribute switches the icon to a key.
			return new ExplorerItem(p.Name + " (" + FormatTypeName(p.PropertyType, false) + ")", ExplorerItemKind.Property, column != null && column.IsPrimaryKey ? ExplorerIcon.Key : ExplorerIcon.Column)
			{
				DragText = p.Name
			};
		}

		public override ICustomMemberProvider GetCustomDisplayMemberProvider(object objectToWrite)
		{
			// Null values and every IEnumerable, strings included, are left to LINQPad's default
			// rendering.
			if (objectToWrite == null) return null;
			if (objectToWrite is IEnumerable) return null;
			return new ObjectMemberProvider(objectToWrite);
		}


		#endregion
	}
}
