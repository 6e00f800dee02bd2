namespace Devart.Shell.Utils
{
	// Named values an option group is loaded from and saved to (RegistryStorage: a registry key).
	public interface IObjectStorage
	{
		object GetValue(string name);
		void SetValue(string name, object value);
	}
}
