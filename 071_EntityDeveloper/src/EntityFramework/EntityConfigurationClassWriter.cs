/*
 * Writes C# and VB.NET source text for generated query-invoker code that registers Entity
 * Framework 6 provider services. The QueryInvokerConstructor writers emit constructor statements
 * that use reflection on the Entity Framework assembly. Those statements build a new
 * DbConfigurationManager from a fresh loader and finder, store it in a non-public static field,
 * and then call DbConfiguration.SetConfiguration with a MyConfiguration. The ConfigurationClass
 * writers emit that MyConfiguration class, whose constructor registers each listed provider. Every
 * writer returns without output for an empty provider list, so the constructor code, which refers
 * to MyConfiguration, and the class appear together only when both are called with the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntityDeveloper.Core.Object;

namespace EntityDeveloper.EntityFramework
{
   /// <summary>
   /// Holds no state. Each method only appends to the caller's StringBuilder, so the generated text
   /// follows the order in which the caller invokes the writers.
   /// </summary>
   internal static class EntityConfigurationClassWriter
   {
      /// <summary>
      /// The emitted C# checks each reflection lookup for null. At run time it throws
      /// InvalidOperationException if any of the three types or the _configManager field is
      /// missing, so it stops before doing a partial setup.
      /// </summary>
      public static void WriteCsCodeInQueryInvokerConstructor(StringBuilder sb, List<string> ef6Providers)
      {
         if (!RegistrationNeeded(ef6Providers))
            return;

         // In the emitted code, the loader and finder must be built first because they are the two
         // arguments of the manager constructor. The new manager is then written into the static
         // field before SetConfiguration is called.
         sb.AppendLine(@"
      Type managerType = typeof(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager"", false);
      Type dbConfigurationLoaderType = typeof(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader"", false);
      Type dbConfigurationFinderType = typeof(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder"", false);

      if (managerType == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."");
      if (dbConfigurationLoaderType == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader implementation."");
      if (dbConfigurationFinderType == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder implementation."");

      ConstructorInfo managerConstructor = managerType.GetConstructor(new Type[] { dbConfigurationLoaderType, dbConfigurationFinderType });
      ConstructorInfo dbConfigurationLoaderConstructor = dbConfigurationLoaderType.GetConstructor(new Type[] { });
      ConstructorInfo dbConfigurationFinderConstructor = dbConfigurationFinderType.GetConstructor(new Type[] { });

      object arg1 = dbConfigurationLoaderConstructor.Invoke(new object[] {});
      object arg2 = dbConfigurationFinderConstructor.Invoke(new object[] {});
      object managerInstance = managerConstructor.Invoke(new object[] { arg1, arg2 });

      FieldInfo configManagerField = managerType.GetField(""_configManager"", BindingFlags.Static | BindingFlags.NonPublic);
      if (configManagerField == null)
        throw new InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."");

      configManagerField.SetValue(null, managerInstance);

      var config = new MyConfiguration();
      System.Data.Entity.DbConfiguration.SetConfiguration(new MyConfiguration());
");
      }

      /// <summary>
      /// Emits the MyConfiguration class as a DbConfiguration subclass, with one registration block
      /// per provider in list order inside its constructor.
      /// </summary>
      public static void WriteCsConfigurationClass(StringBuilder sb, List<string> ef6Providers)
      {
         if (!RegistrationNeeded(ef6Providers))
            return;

         sb.Append(@"
  public class MyConfiguration : System.Data.Entity.DbConfiguration {

    public MyConfiguration() {
");
         // Numbers only the providers handled by the generic branch, so emitted local names stay
         // unique. For a list of the Firebird name, then two others, the locals are config1 and
         // config2, because the Firebird entry takes no number.
         int counter = 0;
         foreach (var provider in ef6Providers)
         {
            // Puts a blank line before each provider's block in the emitted text.
            sb.AppendLine();
            // The two names checked first are matched exactly and case-sensitively. They get
            // provider services constructed directly, with the name itself written as a quoted
            // string literal.
            if (provider == "FirebirdSql.Data.FirebirdClient")
            {
               sb.AppendLine("SetProviderServices(\"" + provider + "\", new FirebirdSql.Data.FirebirdClient.FbProviderServices());");
            }
            else if (provider == "MySql.Data.MySqlClient")
            {
               sb.AppendLine("SetProviderServices(\"" + provider + "\", new MySql.Data.MySqlClient.MySqlProviderServices());");
            }
            else
            {
               counter++;
               var configVariableName = "config" + counter;
               // For any name missing from GetConfigurationClass's switch, this throws
               // InvalidOperationException at generation time. By then the class header has
               // already been appended to sb.
               var configurationClass = GetConfigurationClass(provider);

               sb.AppendLine("var " + configVariableName + " = new " + configurationClass + "();");
               // The emitted call takes the invariant name from the configuration object's
               // InvariantName rather than from the list string.
               sb.AppendLine("SetProviderServices(" + configVariableName + ".InvariantName, " + configVariableName + ".CreateProviderServices());");
               sb.AppendLine("if (" + configVariableName + ".IsMigrationSupported)");
               // The migration SQL generator is registered only when the configuration object
               // reports IsMigrationSupported. It is passed as a Func factory bound to that
               // object's CreateMigrationSqlGenerator, not as a generator instance.
               sb.AppendLine("  SetMigrationSqlGenerator(" + configVariableName + ".InvariantName, new Func<System.Data.Entity.Migrations.Sql.MigrationSqlGenerator>(" + configVariableName + ".CreateMigrationSqlGenerator));");
            }
         }
         // Closes the constructor and the class opened at the start of this method.
         sb.Append(@"
    }
  }
");
      }


      /// <summary>
      /// VB.NET counterpart of WriteCsCodeInQueryInvokerConstructor, with the same lookups, null
      /// checks and call order. New Type(-1) {} and New Object(-1) {} are empty VB arrays, since VB
      /// array bounds give the upper index. The MyConfiguration held in config is the instance
      /// passed to SetConfiguration.
      /// </summary>
      public static void WriteVbCodeInQueryInvokerConstructor(StringBuilder sb, List<string> ef6Providers)
      {
         if (!RegistrationNeeded(ef6Providers))
            return;

         sb.AppendLine(@"
            Dim managerType As Type = GetType(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager"", False)
            Dim dbConfigurationLoaderType As Type = GetType(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader"", False)
            Dim dbConfigurationFinderType As Type = GetType(System.Data.Entity.DbContext).Assembly.GetType(""System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder"", False)

            If (managerType Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."")
            End If
            If (dbConfigurationLoaderType Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationLoader implementation."")
            End If
            If (dbConfigurationFinderType Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationFinder implementation."")
            End If

            Dim managerConstructor As ConstructorInfo = managerType.GetConstructor(New Type() {dbConfigurationLoaderType, dbConfigurationFinderType})
            Dim dbConfigurationLoaderConstructor As ConstructorInfo = dbConfigurationLoaderType.GetConstructor(New Type(-1) {})
            Dim dbConfigurationFinderConstructor As ConstructorInfo = dbConfigurationFinderType.GetConstructor(New Type(-1) {})

            Dim arg1 = dbConfigurationLoaderConstructor.Invoke(New Object(-1) {})
            Dim arg2 = dbConfigurationFinderConstructor.Invoke(New Object(-1) {})
            Dim managerInstance = managerConstructor.Invoke(New Object() {arg1, arg2})

            Dim configManagerField As FieldInfo = managerType.GetField(""_configManager"", BindingFlags.Static Or BindingFlags.NonPublic)
            If (configManagerField Is Nothing) Then
                Throw New InvalidOperationException(""Unexpected System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager implementation."")
            End If

            configManagerField.SetValue(Nothing, managerInstance)

            Dim config = New MyConfiguration()
            System.Data.Entity.DbConfiguration.SetConfiguration(config)
");
      }

      /// <summary>
      /// VB.NET counterpart of WriteCsConfigurationClass. It uses the same counter numbering and
      /// the same three provider branches, emitting VB syntax and line-ending statements without
      /// semicolons.
      /// </summary>
      public static void WriteVbConfigurationClass(StringBuilder sb, List<string> ef6Providers)
      {
         if (!RegistrationNeeded(ef6Providers))
            return;

         sb.Append(@"
  Public Class MyConfiguration 
         Inherits System.Data.Entity.DbConfiguration

    Public Sub New()
");
         int counter = 0;
         foreach (var provider in ef6Providers)
         {
            sb.AppendLine();
            if (provider == "FirebirdSql.Data.FirebirdClient")
            {
               sb.AppendLine("SetProviderServices(\"" + provider + "\", New FirebirdSql.Data.FirebirdClient.FbProviderServices())");
            }
            else if (provider == "MySql.Data.MySqlClient")
            {
               sb.AppendLine("SetProviderServices(\"" + provider + "\", New MySql.Data.MySqlClient.MySqlProviderServices())");
            }
            else
            {
               counter++;
               var configVariableName = "config" + counter;
               var configurationClass = GetConfigurationClass(provider);

               sb.AppendLine("Dim " + configVariableName + " = New " + configurationClass + "()");
               sb.AppendLine("SetProviderServices(" + configVariableName + ".InvariantName, " + configVariableName + ".CreateProviderServices())");
               // VB needs the explicit End If appended below, because the migration registration
               // is emitted as a block If rather than a single-line one.
               sb.AppendLine("If (" + configVariableName + ".IsMigrationSupported) Then");
               sb.AppendLine("  SetMigrationSqlGenerator(" + configVariableName + ".InvariantName, New Func(Of System.Data.Entity.Migrations.Sql.MigrationSqlGenerator)(AddressOf " + configVariableName + ".CreateMigrationSqlGenerator))");
               sb.AppendLine("End If");
            }
         }
         sb.Append(@"
    End Sub
  End Class
");
      }

      /// <summary>
      /// Returns true exactly when the list has at least one entry. A null list throws
      /// NullReferenceException here, before any text is appended.
      /// </summary>
      private static bool RegistrationNeeded(List<string> ef6Providers)
      {
         return ef6Providers.Count > 0;
      }

      /// <summary>
      /// Builds the fully qualified configuration class name from the invariant name, ".Entity."
      /// and a class name chosen by exact, case-sensitive match. For example, the Oracle case gives
      /// the invariant name followed by ".Entity.OracleEntityProviderServicesConfiguration".
      /// </summary>
      private static string GetConfigurationClass(string invariantName)
      {
         string sufix;
         switch (invariantName)
         {
            case "Devart.Data.Oracle": sufix = "OracleEntityProviderServicesConfiguration"; break;
            case "Devart.Data.MySql": sufix = "MySqlEntityProviderServicesConfiguration"; break;
            case "Devart.Data.PostgreSql": sufix = "PgSqlEntityProviderServicesConfiguration"; break;
            case "Devart.Data.SQLite": sufix = "SQLiteEntityProviderServicesConfiguration"; break;
            case "Devart.Data.DB2": sufix = "DB2EntityProviderServicesConfiguration"; break;
            case "Devart.Data.Salesforce": sufix = "SalesforceEntityProviderServicesConfiguration"; break;
            case "Devart.Data.Zoho": sufix = "ZohoEntityProviderServicesConfiguration"; break;
            case "Devart.Data.Sugar": sufix = "SugarEntityProviderServicesConfiguration"; break;
            case "Devart.Data.Dynamics": sufix = "DynamicsEntityProviderServicesConfiguration"; break;
            case "Devart.Data.MailChimp": sufix = "MailChimpEntityProviderServicesConfiguration"; break;
            case "Devart.Data.Magento": sufix = "MagentoEntityProviderServicesConfiguration"; break;
            case "Devart.Data.ExactTarget": sufix = "ExactTargetEntityProviderServicesConfiguration"; break;
            case "Devart.Data.FreshBooks": sufix = "FreshBooksEntityProviderServicesConfiguration"; break;
            case "Devart.Data.QuickBooks": sufix = "QuickBooksEntityProviderServicesConfiguration"; break;
            case "Devart.Data.Bigcommerce": sufix = "BigcommerceEntityProviderServicesConfiguration"; break;
            // Any name outside the listed cases is rejected, and the message includes the name so
            // the failing provider can be identified.
            default:
               throw new InvalidOperationException(String.Format("Unexpected EF6 provider '{0}' for configuration registration.", invariantName));
         }
         return invariantName + ".Entity." + sufix;
      }
   }
}
