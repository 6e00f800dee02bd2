using System.Xml.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data.Common;
using System.Xml.XPath;
using System.Drawing.Design;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors;
using EntityDeveloper.Core.Design;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// Represent stored procedures mapping object
	/// </summary>
	public class EntityClassMethodMapping : ClassMethodMapping
	{
		/// <summary>
		/// Default initializer
		/// </summary>
		/// <param name="parentClass">Parent object</param>
		/// <param name="behavior">Behavior</param>
		public EntityClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
			: base(parentClass, behavior)
		{
		}



		/// <summary>
		/// Get value that shows that mapping is empty
		/// </summary>
		public override bool IsEmpty
		{
			// Always empty, whatever the behavior, so any stored procedure mapping on the class is
			// reported as unset.
			get
			{
				return true;
			}
		}
	}
}
