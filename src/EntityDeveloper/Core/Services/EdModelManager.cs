using System;
using System.IO;
using System.Linq;

namespace EntityDeveloper
{
  // Opens model files: the ORM is chosen by the file's extension.
  public static class EdModelManager
  {
    // The model read from the file; null when no configured ORM owns the extension.
    public static ContextModel LoadFromFile(string fileName)
    {
      string extension = Path.GetExtension(fileName);
      ModelDescriptor[] owners = EdGenericConfiguration.Instance.GetOrmProviders().OfType<ModelDescriptor>()
        .Where(d => d.FileExtensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase))).ToArray();
      if (owners.Length == 0)
        return null;
      ModelDescriptor descriptor = owners.Length == 1 ? owners[0] : ChooseByProvider(owners, fileName);
      ContextModel model = descriptor.CreateContextModel();
      Services.GetModelSerializer(model).Load(fileName);
      return model;
    }

    // Of the ORMs that share an extension (LINQ to SQL and LinqConnect), LinqConnect takes the files
    // in its own namespace (a Model First one names no provider, and both serve SQL Server); else the
    // file goes to the first whose database providers include the one the file names, else to one
    // whose providers no configuration section narrows, else to the first.
    private static ModelDescriptor ChooseByProvider(ModelDescriptor[] owners, string fileName)
    {
      ModelDescriptor linqConnect = EdConfiguration.GetLinqConnectDescriptor();
      if (owners.Contains(linqConnect) && File.ReadAllText(fileName).Contains("http://schemas.devart.com/linqconnect/mapping"))
        return linqConnect;
      string provider;
      using (Stream stream = File.OpenRead(fileName))
        provider = owners[0].GetProviderFromStream(stream);
      if (string.IsNullOrEmpty(provider))
        return owners[0];
      return owners.FirstOrDefault(d => d.GetDatabaseProviders().Contains(provider))
        ?? owners.FirstOrDefault(d => string.IsNullOrEmpty(d.ConfigurationSectionName))
        ?? owners[0];
    }
  }
}
