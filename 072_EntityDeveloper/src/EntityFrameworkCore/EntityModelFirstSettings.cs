/*
 * Model-first settings type that adds nothing to what ModelFirstSettings provides.
 */
namespace EntityDeveloper.EntityFrameworkCore
{
	public class EntityModelFirstSettings: ModelFirstSettings
	{		
		
	}
}
