namespace EntityDeveloper
{
	// The manifest token a vendor works out for a live connection.
	internal abstract class ProviderManifestToken
	{
		protected string token;

		public string Token
		{
			get { return token; }
		}

		public override string ToString()
		{
			return token;
		}
	}
}
