using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.Shell;
using EntityDeveloper.ModelServices;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper
{
  // The services of each open model, made on first use by the model's descriptor and kept while
  // the model lives.
  public static class Services
  {
    private class ModelServices
    {
      public ModelDescriptor Descriptor;
      public readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
      public Vendor Vendor;
      public string VendorProvider, VendorConnectionString;
    }

    private static readonly ConditionalWeakTable<ContextModel, ModelServices> models = new ConditionalWeakTable<ContextModel, ModelServices>();

    public static void Register(ContextModel model, ModelDescriptor descriptor)
    {
      ModelServices services = models.GetOrCreateValue(model);
      services.Descriptor = descriptor;
      services.Instances[typeof(ModelDescriptor)] = descriptor;
    }

    public static T GetService<T>(ContextModel model) where T : class
    {
      if (model == null)
        throw new ArgumentNullException("model");
      ModelServices services;
      if (!models.TryGetValue(model, out services))
        throw new InvalidOperationException("The model has no registered descriptor.");
      object service;
      if (!services.Instances.TryGetValue(typeof(T), out service))
      {
        service = services.Descriptor.CreateService(typeof(T), model);
        if (service == null)
          return null;
        services.Instances[typeof(T)] = service;
        IModelContainer container = service as IModelContainer;
        if (container != null)
          container.Initialize(model);
      }
      return (T)service;
    }

    public static ModelDescriptor GetModelDescriptor(this ContextModel model)
    {
      return GetService<ModelDescriptor>(model);
    }

    public static ModelActionProvider GetActionProvider(this ContextModel model)
    {
      return GetService<ModelActionProvider>(model);
    }

    public static ModelDialogProvider GetDialogProvider(this ContextModel model)
    {
      return GetService<ModelDialogProvider>(model);
    }

    public static UndoHelper GetUndoHelper(ContextModel model)
    {
      return GetService<UndoHelper>(model);
    }

    public static Serialization.ModelSerializer GetModelSerializer(ContextModel model)
    {
      return GetService<Serialization.ModelSerializer>(model);
    }

    public static SelectionService GetSelectionService(this ContextModel model)
    {
      return GetService<SelectionService>(model);
    }

    public static ModelSynchronizator GetModelSynchronizationService(ContextModel model)
    {
      return GetService<ModelSynchronizator>(model);
    }

    // Null when the ORM has no mapper.
    public static ModelMappingSyncService GetModelMappingSyncService(ContextModel model)
    {
      return GetService<ModelMappingSyncService>(model);
    }

    public static ModelBuilder GetModelBuilder(ContextModel model)
    {
      return GetService<ModelBuilder>(model);
    }

    // A new executor for each query; null when the ORM runs no queries.
    public static ModelQueryExecutor CreateQueryExecutor(ContextModel model)
    {
      ModelQueryExecutorService service = GetService<ModelQueryExecutorService>(model);
      return service == null ? null : service.CreateExecutor();
    }

    // The Express Edition limit: while the product is not licensed a model holds at most
    // ExpressMaxEntityCount entities, so adding another is refused.
    public static bool ExpressConditionValid(ContextModel model)
    {
      if (EdProductInfo.Instance.LaysenseStatus != Devart.Common.LaysenseStatus.Error)
        return true;
      return model.Classes.Count < EntityDeveloperConstants.ExpressMaxEntityCount;
    }

    public static IErrorListHelperService GetErrorListService()
    {
      return ServiceManager.GetService<IErrorListHelperService>();
    }

    public static IPreviewDocumentFactoryService GetPreviewDocumentFactoryService()
    {
      return ServiceManager.GetService<IPreviewDocumentFactoryService>();
    }

    // The vendor of the model's connection; the same one (and its open connection) until the
    // model's provider or connection string changes.
    public static Vendor GetVendor(this ContextModel model)
    {
      // A model not yet connected to a database provider has no vendor; its callers then take the
      // model-first target server or leave the provider out.
      if (model.Connection == null || string.IsNullOrEmpty(model.Connection.ProviderName))
        return null;
      ModelServices services;
      if (!models.TryGetValue(model, out services))
        return ProvidersManager.GetVendor(model.Connection);
      Connection connection = model.Connection;
      if (services.Vendor == null || services.VendorProvider != connection.ProviderName || services.VendorConnectionString != connection.ConnectionString)
      {
        Vendor vendor = ProvidersManager.GetVendor(connection);
        if (services.Vendor != null)
          services.Vendor.Close();
        services.Vendor = vendor;
        services.VendorProvider = connection.ProviderName;
        services.VendorConnectionString = connection.ConnectionString;
      }
      return services.Vendor;
    }
  }
}
