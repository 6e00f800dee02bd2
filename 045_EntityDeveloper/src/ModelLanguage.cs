namespace EntityDeveloper
{
	public enum ModelLanguage
	{
		CS,
		VB,
		Unknown
	}
}
