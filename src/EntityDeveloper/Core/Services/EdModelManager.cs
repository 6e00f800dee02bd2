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
      ModelDescriptor descriptor = EdGenericConfiguration.Instance.GetOrmProviders().OfType<ModelDescriptor>()
        .FirstOrDefault(d => d.FileExtensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)));
      if (descriptor == null)
        return null;
      ContextModel model = descriptor.CreateContextModel();
      Services.GetModelSerializer(model).Load(fileName);
      return model;
    }
  }
}
