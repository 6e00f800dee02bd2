/*
 * Sets the default TPH discriminator column rule for DataAccess model-first settings.
 */
namespace EntityDeveloper.DataAccess
{
    public class DataAccessModelFirstSettings : ModelFirstSettings
    {
		public DataAccessModelFirstSettings()
		{
			TPHDiscriminatorColumnRule = "voa_class";
		}
    }
}
