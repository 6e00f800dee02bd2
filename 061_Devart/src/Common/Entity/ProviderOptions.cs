/*
 * Groups four option objects into one container: delete behaviour, connection string, model
 * behaviour and generation settings. The setters are private and only the constructor calls them,
 * so each reference stays fixed for the life of the instance. Callers change settings by mutating
 * the objects the getters return.
 */
namespace Devart.Common.Entity
{
  internal class ProviderOptions
  {
    /// <summary>
    /// Every sub-object is created here, so the getters do not return null after construction. Each
    /// sub-object applies its own defaults in its own constructor.
    /// </summary>
    internal ProviderOptions()
    {
      this.DeleteOptions(new DatabaseDeleteOptions());
      this.ConnectionOptions(new ConnectionStringOption());
      this.ModelOptions(new ModelBehaviorOptions());
      this.GenerationOptions(new GenerationOptionsSet());
    }

    public DatabaseDeleteOptions DeleteOptions()
    {
      return this.deleteOptions;
    }

    private void DeleteOptions(DatabaseDeleteOptions value)
    {
        this.deleteOptions = value;
    }

    public ConnectionStringOption ConnectionOptions()
    {
      return this.connectionOptions;
    }

    private void ConnectionOptions(ConnectionStringOption value)
    {
        this.connectionOptions = value;
    }

    public ModelBehaviorOptions ModelOptions()
    {
      return this.modelOptions;
    }

    private void ModelOptions(ModelBehaviorOptions value)
    {
        this.modelOptions = value;
    }

    public GenerationOptionsSet GenerationOptions()
    {
      return this.generationOptions;
    }

    private void GenerationOptions(GenerationOptionsSet value)
    {
        this.generationOptions = value;
    }

    private DatabaseDeleteOptions deleteOptions;
    private ConnectionStringOption connectionOptions;
    private ModelBehaviorOptions modelOptions;
    private GenerationOptionsSet generationOptions;
  }
}
